using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A public field or property that the savers do not write and the property grid does not edit.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class NoSerialization : Attribute
    {
    }
}
