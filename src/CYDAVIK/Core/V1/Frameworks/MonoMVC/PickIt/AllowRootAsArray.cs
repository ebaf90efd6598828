using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.PickIt
{
    /// <summary>
    /// The class's children may be given as the JSON node itself (an array, or numbered keys) instead
    /// of a "children" array.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class AllowRootAsArray : Attribute
    {
    }
}
