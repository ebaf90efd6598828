/*
 * Reads model objects (SerializableObject trees) with the loading strategy for the serialization
 * type in use (JSON): from a string, or from <folder>/<model>/<subFolder>/<document>/main.json.
 */
using System;
using System.Reflection;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    public class Loader
    {
        private static Loader m_instance;

        private int m_nextInstanceId = 1;

        public static Loader instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Loader();
                }
                return m_instance;
            }
        }

        private LoadingStrategy strategy
        {
            get
            {
                SerializationType type = MonoFacade.instance != null ? MonoFacade.instance.serializationType : SerializationType.JSON;
                switch (type)
                {
                    default:
                        return JSONLoadingStrategy.instance;
                }
            }
        }

        /// <summary>A new id, one higher at each call.</summary>
        public int GetNextInstanceId()
        {
            return m_nextInstanceId++;
        }

        public SerializableObject LoadObjectFromString(string fileContent, Type recomendedType)
        {
            return strategy.LoadByFileContent(fileContent, recomendedType);
        }

        public SerializableObject LoadObjectInFolder(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, out string errorMessage, Type recomendedType)
        {
            errorMessage = null;
            return strategy.LoadObjectInFolder(documentFolderType, modelName, subFolderName, documentName, ref errorMessage, recomendedType);
        }

        public void SetPropertyFromString(object data, PropertyInfo propertyInfo, string valueStr)
        {
            strategy.SetPropertyFromString(data, propertyInfo, valueStr);
        }
    }
}
