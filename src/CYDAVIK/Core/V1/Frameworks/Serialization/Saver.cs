/*
 * Writes model objects with the saving strategy for the serialization type in use (JSON): a document into its
 * folder, <folder>/<model>/<subFolder>/<document>/main.json.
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

        /// <summary>Writes the object to <folder>/<model>/<subFolder>/<document>/main.json (its textures beside it); the
        /// written text, or empty with the error message.</summary>
        public string SaveObjectInFolder(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, SerializableObject doc, out string errorMessage)
        {
            errorMessage = null;
            return strategy.SaveObjectInFolder(documentFolderType, modelName, subFolderName, documentName, doc, ref errorMessage);
        }

        /// <summary>The property's value as the string it is saved as.</summary>
        public string GetPropertyAsString(object data, PropertyInfo propertyInfo)
        {
            return strategy.GetPropertyAsString(data, propertyInfo);
        }
    }
}
