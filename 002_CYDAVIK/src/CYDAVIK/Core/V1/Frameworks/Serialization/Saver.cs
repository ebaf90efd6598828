/*
 * Writes model objects with the saving strategy for the serialization type in use (JSON).
 */
using System.Reflection;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    public class Saver
    {
        private static Saver m_instance;

        private JSONSavingStrategy m_jsonSavingStrategy;

        public static Saver instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Saver();
                }
                return m_instance;
            }
        }

        private SavingStrategy strategy
        {
            get
            {
                SerializationType type = MonoFacade.instance != null ? MonoFacade.instance.serializationType : SerializationType.JSON;
                switch (type)
                {
                    default:
                        if (m_jsonSavingStrategy == null)
                        {
                            m_jsonSavingStrategy = new JSONSavingStrategy();
                        }
                        return m_jsonSavingStrategy;
                }
            }
        }

        /// <summary>The property's value as the string it is saved as.</summary>
        public string GetPropertyAsString(object data, PropertyInfo propertyInfo)
        {
            return strategy.GetPropertyAsString(data, propertyInfo);
        }
    }
}
