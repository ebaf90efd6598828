/*
 * Base class for loaders. It sets documentFolderType to STREAMING_ASSETS and declares virtual
 * loading entry points that return null or do nothing unless a subclass such as
 * JSONLoadingStrategy overrides them.
 */
using UnityEngine;

using System; 
using System.Reflection;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.MonoMVC.PickIt;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{		
	public class LoadingStrategy:SerializationStrategy
	{

		public LoadingStrategy ()
		{
			documentFolderType = DocumentFolderType.STREAMING_ASSETS;
		}
		public virtual SerializableObject LoadObjectInFolder (DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, ref string errorMessage, Type recomendedType)
		{
		
			return null;
		}




		public virtual SerializableObject LoadByFileContent (string fileContent, Type recomendedType)
		{
		
		
			return null;
		}


		public virtual void SetPropertyFromString (object data, PropertyInfo propertyInfo, string valueStr)
		{
		}
	}

}
