namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
  public class ChlidContainerExample : SerializableContainer<ChlidElementExample>
  {
    public ChlidContainerExample()
    {
    }
  }
}
