namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
  public enum EnumDataTypeExample
  {
    first,
    second
  }
}
