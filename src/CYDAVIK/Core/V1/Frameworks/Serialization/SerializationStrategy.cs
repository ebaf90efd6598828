/*
 * Assigns values parsed from text attributes to fields and properties of loaded objects, and
 * creates those objects from tag names by reflection. Callers set the document location with
 * InitCurentDocPath first, since textures are loaded relative to documentPath. Each setter picks a
 * path by member type: enum parsing, single texture, texture list, quoted list parsing, a
 * registered CustomTypeConverter, or Convert.ChangeType. Most failures are logged with
 * Debug.LogError rather than thrown.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Reflection;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Globalization;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization
{
	public class SerializationStrategy {

		/// <summary>
		/// Cached on first use by CreateObjectByTagName; it is the assembly of the runtime strategy
		/// type, so tag names resolve only to types in that assembly.
		/// </summary>
		private Assembly m_assembly;
		
		protected Dictionary<Type, object> m_defautObjects = new Dictionary<Type, object>();

		public SerializationStrategy()
		{


		}

		public DocumentFolderType documentFolderType { get; set; }
		public string modelName { get; set; }
		public string subFolderName { get; set; }
		public string documentName { get; set; }
		public string documentPath { get; set; }
		
		public void InitCurentDocPath( Serialization.DocumentFolderType documentFolderType, string modelName,  string subFolderName, string documentName)
		{
			this.documentFolderType = documentFolderType;
			this.modelName = modelName;
			this.subFolderName = subFolderName;
			this.documentName = documentName; 			
			
			// Nests the three names, e.g. "Car", "Parts", "door" gives Car/Parts/door with the
			// platform's separator; Path.Combine throws on a null name.
			documentPath = Path.Combine(Path.Combine(modelName,subFolderName),documentName);
			
		}

		public SerializableObject CreateObjectByTagName(string tagName, string namespaceName)
		{
			try
			{
				if (tagName == null)
				{
                    Debug.LogError("[XMLLOADER ERROR]: tagName is null");
					return null;
				}

				if (m_assembly == null)
				{
					m_assembly = Assembly.GetAssembly(this.GetType());
				}

				// A non-empty namespace is prefixed to form the full type name: tag "Door" in
				// "Game.Model" is looked up as Game.Model.Door.
				if (namespaceName != null && namespaceName != string.Empty)
				{
					tagName = namespaceName + "." + tagName;
				}

				Type type = m_assembly.GetType(tagName);
				if (type == null)
				{
                    Debug.LogError("Can not find class in this Assembly tagName, (may be you need add some alterName for tagName ="+tagName + " namespaceName =" + namespaceName + "'");
					return null;
				}

				// Needs a public parameterless constructor; otherwise the exception is caught
				// below and null is returned.
				object obj = Activator.CreateInstance(type);
				if (obj == null)
				{
                    Debug.LogError("[XMLLOADER ERROR]:"+ tagName + " can not create this type of instance please check default public constructor");
					return null;
				}

				// Types not derived from SerializableObject are created but discarded, and null is
				// returned after a log entry.
				if (obj is SerializableObject)
				{
					return obj as SerializableObject;
				}
				else
				{
					Debug.LogError("[XMLLOADER ERROR]:" + tagName + " is not derived form SerializableObject ");
					return null;
				}
			}
			catch(Exception e)
			{
                Debug.LogError("[XMLLOADER ERROR]: error when try create instance of " + tagName + " e= " + e.Message);
			}
			return null;
		}


		public void SetValueEnumFieldInfo(object obj, FieldInfo fieldInfo, string atrName, string atrValue)
		{
			try
			{
				// Parsing is case-sensitive; Enum.Parse also accepts numeric strings and
				// comma-separated flag names.
				object enumValue = System.Enum.Parse(fieldInfo.FieldType, atrValue, false);
				fieldInfo.SetValue(obj, enumValue);
			}
			catch (Exception e)
			{
				// The logged id is 0 for objects that are not SerializableObject, and the field
				// keeps its old value.
				int id = obj is SerializableObject ?  (obj as SerializableObject).id: 0;
                Debug.LogError("Error when try parse enum atr.Name =\"" + atrName + "\" atr.Value=\"" + atrValue + "\" obj.GetType()=" + obj.GetType() + "\" obj.id=\"" + id + "\"e = " + e.Message);
			}
		}
		
		public void SetValueEnumPropertyInfo(object obj, PropertyInfo propertyInfo, string atrName, string atrValue)
		{
			try
			{
				object enumValue = System.Enum.Parse(propertyInfo.PropertyType, atrValue, false);
				propertyInfo.SetValue(obj, enumValue, null);
			}
			catch (Exception e)
		    {
				int id = obj is SerializableObject ? (obj as SerializableObject).id : 0;
                Debug.LogError("Error when try parse enum atr.Name =\"" + atrName + "\" atr.Value=\"" + atrValue + "\" obj.GetType()=" + obj.GetType() + "\" obj.id=\"" + id + "\"e = " + e.Message);
			}
		}

		/// <summary>
		/// Splits on commas outside double quotes and keeps the quotes in each piece: "a,b","c"
		/// gives "a,b" and "c", both still quoted. The text after the last comma is always added,
		/// so an empty string yields one empty item.
		/// </summary>
		private static List<string> SplitQuotedItems(string value)
		{
			List<string> result = new List<string>();
			bool inQuotes = false;
			int start = 0;
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] == '"')
					inQuotes = !inQuotes;
				else if (value[i] == ',' && !inQuotes)
				{
					result.Add(value.Substring(start, i - start));
					start = i + 1;
				}
			}
			result.Add(value.Substring(start));
			return result;
		}

		private void ParseListFromJArray(object obj, PropertyInfo propertyInfo, string atrName, string atrValue)
		{
			// Arrays are collected in an ArrayList and copied to a typed array at the end; other
			// list types are created with their parameterless constructor and filled directly.
			IList list = propertyInfo.PropertyType.IsArray ? new ArrayList() : Activator.CreateInstance(propertyInfo.PropertyType) as IList;
			Type type = propertyInfo.PropertyType.IsArray ? propertyInfo.PropertyType.GetElementType() : propertyInfo.PropertyType.GetFirstGenericArgumentInHierarchy();
			CustomTypeConverter typeConverter = CustomTypeDescriptor.GetCustomConverter(type);

			string[] items = SplitQuotedItems(atrValue).ToArray();
			foreach(string item in items)
			{
				int pos1 = item.IndexOf('"');
				int pos2 = item.LastIndexOf('"');
				// Takes the text between the first and last quote, so a quoted x gives x; an item
				// with fewer than two quotes is trimmed instead, so " 5" gives 5.
				string val = pos2 > pos1 ? item.Substring(pos1+1,  pos2-pos1-1) : item.Trim();
				
				if (type == typeof(string))
				{
					list.Add(val);
				}
				else
				{
					object convertedVal = null;
					if (typeConverter != null)
					{
						convertedVal = typeConverter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, val);
					}
					else
					{
						try
						{
							convertedVal = System.Convert.ChangeType(val, type);
						}
						catch (Exception e)
						{
                            Debug.LogError("Can not convert val e =" + e.Message + " " + e.StackTrace);
						}
					}
					
					// Items that fail to convert are logged and skipped, so the list can be
					// shorter than the input.
					if (convertedVal == null)
					{
                        Debug.LogError("vall = nul Can not convert val = " + val + " to type =  " + type);
					}
					else  
					{
						list.Add(convertedVal);
					}	
				}
			}
			
			// The member is replaced by the new list, not merged with any existing one.
			propertyInfo.SetValue(obj, propertyInfo.PropertyType.IsArray ? (object)((ArrayList)list).ToArray(type) : list, null);
		}
		
		/// <summary>
		/// Checks run in order: enum, Texture2D, List&lt;Texture2D&gt;, any IList whose text
		/// contains a double quote, then the converter registry and finally Convert.ChangeType; the
		/// first match sets the value and returns.
		/// </summary>
		public void SetValueFromProperty(object obj, PropertyInfo propertyInfo, string atrName, string atrValue)
		{
			if (propertyInfo.PropertyType.IsEnum)
			{
				SetValueEnumPropertyInfo(obj, propertyInfo, atrName, atrValue);
				return;
			}

			if (propertyInfo.PropertyType == typeof(Texture2D))
			{
				string str = atrValue;
				// Loaded relative to documentPath, so InitCurentDocPath must have run for this
				// document; if loading fails the property keeps its old value.
				Texture2D tex =  FileSystem.instance.LoadTextureForCurrentDocument(documentFolderType, documentPath, str);
				if ( tex != null)
					propertyInfo.SetValue(obj, tex, null);
				else 
					{

                           int id = obj is SerializableObject? (obj as SerializableObject).id : 0;
						Debug.LogError("[XMLLOADER ERROR] can not load texture for attr  "+    atrName + "=" + atrValue          + "For object obj.type= " +obj.GetType() + "obj.id=" +id+ ". So create new filled by Color(0.5f, 0.5f, 0.5f, 0.5f)");

					}	
				return;
			}

			if (propertyInfo.PropertyType == typeof(List<Texture2D>))
			{
				
				string paths = atrValue;
				List<Texture2D> texScetch =  FileSystem.instance.LoadTextureListForCurrentDocument(documentFolderType, documentPath, paths);
				
				propertyInfo.SetValue(obj, texScetch, null);
				
				return;
			}

			// A list whose text has no double quote skips the quoted parser and goes through the
			// converter registry or ChangeType below.
			if (typeof(IList).IsAssignableFrom(propertyInfo.PropertyType) && atrValue.Contains("\""))
			{
				ParseListFromJArray(obj, propertyInfo, atrName, atrValue);
				return;
			}
			
			try
			{
				Type typeProp1 = propertyInfo.PropertyType;
				
				CustomTypeConverter typeConverter =  CustomTypeDescriptor.GetCustomConverter(typeProp1);
				
				
				if (typeConverter != null)
				{
					object val =  typeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, atrValue);
					
					propertyInfo.SetValue(obj, val, null);
				}
				else
				{
					// With no converter, empty or null text sets an int to 0 and leaves members of
					// any other type unchanged.
					if (atrValue ==  null || atrValue ==  string.Empty)
					{
						if (propertyInfo.PropertyType == typeof(int))
							propertyInfo.SetValue(obj, 0, null);
					}
					else 
					{
						object enumValue = System.Convert.ChangeType(atrValue, propertyInfo.PropertyType);
						propertyInfo.SetValue(obj, enumValue, null);
					}
				}
				
			}
			
			catch (Exception e)
			{
				Debug.LogError("[XMLLOADER ERROR]: error when try SetValue instance of \"" + obj.GetType() + "\" field = \"" + atrName + "\" value = \"" + atrValue + "\" e= \"" + e.Message + "\"");
				
				// The default ToString of .NET collections yields a type name starting with
				// System.Collections, so such a value points to a collection stored without a
				// converter.
				if ( atrValue != null && atrValue.Contains("System.Collections"))
				{
					Debug.LogError("[XMLLOADER ERROR] error reason: Thear no CustomTypeConvertor or it not registred in CustomTypeDescriptor for this type "+ atrValue 	+ ". For example, find all reference of ListPointConverter to undestasnd how to add new type converter ");
				}
			}

			return;
		}
		
		/// <summary>
		/// Same sequence as SetValueFromProperty but without quoted-list parsing or the empty-text
		/// case, so empty text for an int reaches ChangeType, throws a FormatException and is
		/// logged.
		/// </summary>
		public void SetValueFromField(object obj, FieldInfo fieldInfo, string atrName, string atrValue)
		{
			if (fieldInfo.FieldType.IsEnum)
			{
				SetValueEnumFieldInfo(obj, fieldInfo, atrName, atrValue);
				return;
			}

			if (fieldInfo.FieldType == typeof(Texture2D))
			{
				string str = atrValue;
				Texture2D tex = FileSystem.instance.LoadTextureForCurrentDocument(documentFolderType, documentPath, str);
				if (tex != null)
					fieldInfo.SetValue(obj, tex);
				
				else 
				{
                    int id = obj is SerializableObject ? (obj as SerializableObject).id : 0;
                    Debug.LogError("[XMLLOADER ERROR] can not load texture for attr  " + atrName + "=" + atrValue + "For object obj.type= " + obj.GetType() + "obj.id=" + id + ". So create new filled by Color(0.5f, 0.5f, 0.5f, 0.5f)");
				}
				
				return;
			}
			
			
			if (fieldInfo.FieldType == typeof(List<Texture2D>))
			{
				
				string paths = atrValue;
				List<Texture2D> texScetch =  FileSystem.instance.LoadTextureListForCurrentDocument(documentFolderType, documentPath, paths);
				fieldInfo.SetValue(obj, texScetch);
				return;
			}

			try
			{
				Type fieldType = fieldInfo.FieldType;
				CustomTypeConverter typeConverter = CustomTypeDescriptor.GetCustomConverter(fieldType);
				if (typeConverter != null)
				{
					object val = typeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, atrValue);
					fieldInfo.SetValue(obj, val);
				}
				else
				{
					// ChangeType formats through the current culture, so whether "1.5" parses as a
					// float depends on the decimal separator of the running locale.
					object enumValue = System.Convert.ChangeType(atrValue, fieldInfo.FieldType);
					fieldInfo.SetValue(obj, enumValue);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("[XMLLOADER ERROR]: error when try SetValue instance of \"" + obj.GetType() + "\" field = \"" + atrName + "\" value = \"" + atrValue + "\" e= \"" + e.Message + "\"");
				if (atrValue != null && atrValue.Contains("System.Collections"))
				{
					Debug.LogError("[XMLLOADER ERROR] error reason: Thear no CustomTypeConvertor or it not registred in CustomTypeDescriptor for this type " + atrValue + ". For example, find all reference of ListPointConverter to undestasnd how to add new type converter ");
				}
			}
			return;
		}
	}

}
