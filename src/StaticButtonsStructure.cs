
/// <summary>
/// Top-level JSON envelope holding a success flag and the navigation payload.
/// </summary>
public class StaticButtonsStructure : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
{
    public bool success { get; set; }

    public StaticButtonsInfo payload { get; set; }
}
