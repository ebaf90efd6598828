/*
 * Saving strategy whose virtual members return null unless a subclass overrides them.
 * SaveFileInFolder writes one text file into the document folder and reports success as a bool.
 */
using System.IO;
using System;
using UnityEngine;
using System.Xml.Serialization;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization
{

	public class SavingStrategy : SerializationStrategy {


		public SavingStrategy (){}

		public virtual string SaveObjectInFolder(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, SerializableObject  doc, ref string errorMessage)
		{
			return null;
		}


		public virtual string ConvertSerializebleObjectToString(SerializableObject obj)
		{

			return null;
		}


		public virtual object GetDefaultObject(Type type)
		{

			return null;
		}


		public virtual string GetPropertyAsString(System.Object data, System.Reflection.PropertyInfo propertyInfo)
		{
			return null;
		}




		public bool SaveFileInFolder(Serialization.DocumentFolderType documentFolderType, string modelName,  string subFolderName, string documentName, string mainFileName, string docInStr)
		{
			
			try
			{      
				
				
				// Sets the shared documentPath first, which both the file name below and later
				// texture loading rely on.
				InitCurentDocPath(documentFolderType, modelName,  subFolderName, documentName);
				string fileName = Path.Combine(documentPath, mainFileName);
				
				
				// An existing folder goes through ClearDir before the write; otherwise the folder
				// is created before SaveFile is called.
				if (FileSystem.instance.IsDirectoryExists(documentFolderType, documentPath))
				{
					FileSystem.instance.ClearDir(documentFolderType, documentPath);
				}
				else 
					FileSystem.instance.CreateDirectory(documentFolderType, documentPath);
				FileSystem.instance.SaveFile(documentFolderType, fileName, docInStr, false);
				
				
				
			}
			
			catch (Exception e)
			{
				 // Any exception from path building or the file system is logged and reported as
				 // false instead of propagating.
				 Debug.LogException (e);
				return false;
			}
			
			
			return true;
			
		}
	}

}
