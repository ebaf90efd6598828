using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
  public class ChlidElementExample : SipmpleElementExample
  {
    public ChlidElementExample()
    {
    }

    public ChlidElementExample(Vector2 position, int number, Color color) : base(position, number, color)
    {
    }
  }
}
