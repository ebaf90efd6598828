namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// A rectangle value of the example config model; nothing reads its parts.
    /// </summary>
    public struct Rectangle
    {
    }
}
