/*
 * Attribute types that a property grid can read from members: handler names for buttons and
 * toggles, an alternative object name, a child-strategy type, and a named type converter with an
 * optional argument. None declares AttributeUsage, so each can be applied to any target, at most
 * once per member, and is inherited.
 */
using System;

namespace CYDAVIK.Core.V1.Forms
{
    /// <summary>
    /// By default PropertyGrid will call method with the same name for Button/Toggle class
    /// This attributes allow to set up custom parameters with any name you want
    /// </summary>
    public class BindedHandlerForButton : Attribute
    {
        public string name;

        public BindedHandlerForButton(string name)
        {
            this.name = name;
        }
    }


    /// <summary>
    /// Counterpart for toggles; name holds the handler to bind.
    /// </summary>
    public class BindedHandlerForToggle : Attribute
    {
        public string name;

        public BindedHandlerForToggle(string name)
        {
            this.name = name;
        }
    }


    public class AlternativeFormObjectName : Attribute
    {

        public string name;

        public AlternativeFormObjectName(string name)
        {
            this.name = name;
        }
    }


    public class AlternativeFormChildStrategy : Attribute
    {
        public Type type;

        public AlternativeFormChildStrategy(Type type)
        {
            this.type = type;
        }
    }


    public class AlternativeFormTypeConvertor : Attribute
    {
        public string typeConvertorName;

        public object typeConvertorParam;


        /// <summary>
        /// The one-argument form leaves typeConvertorParam null.
        /// </summary>
        public AlternativeFormTypeConvertor(string name)
        {
            this.typeConvertorName = name;
        }

        public AlternativeFormTypeConvertor(string name, object param)
        {
            this.typeConvertorName = name;
            this.typeConvertorParam = param;
        }
    }
}
