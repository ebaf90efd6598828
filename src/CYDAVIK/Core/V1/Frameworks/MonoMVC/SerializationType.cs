namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The file form that Loader and Saver read and write documents in.
    /// </summary>
    public enum SerializationType
    {
        JSON
    }
}
