using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.PickIt
{
    /// <summary>
    /// The JSON key that holds the class's children instead of "children" ("this": the node itself).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class AlternativeChildrenName : Attribute
    {
        public string name;

        public AlternativeChildrenName(string name)
        {
            this.name = name;
        }
    }
}
