using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.PickIt
{
    /// <summary>
    /// Another JSON key the property is read from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class AlternativeName : Attribute
    {
        public string name;

        public AlternativeName(string name)
        {
            this.name = name;
        }
    }
}
