/*
 * Turns a SerializableObject tree into JSON and writes it as main.json. SaveObjectInFolder
 * prepares the document directory and calls ConvertSerializebleObjectToString. That method goes
 * through SerializableObjectToJObject, which writes "class"/"namespace", then public fields, then
 * public properties. Nested SerializableObject values recurse, and
 * Dictionary<int,SerializableObject> values become arrays. Texture values are saved as separate
 * files under documentPath, and only their names go into the JSON. A value is omitted when it is
 * null or equal to the same member on a cached default instance from GetDefaultObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.MonoMVC.PickIt;
using CYDAVIK.Core.V1.Frameworks.Serialization.PHP;

using UnityEngine;
using Newtonsoft.Json.Linq;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
	public class JSONSavingStrategy :SavingStrategy
	{
		public JSONSavingStrategy ()
		{
			// Saving targets persistent data, whereas LoadingStrategy defaults to streaming
			// assets.
			documentFolderType = DocumentFolderType.PERSISTENT_DATA;

		}
		

		/// <summary>
		/// Returns the JSON that was written, or an empty string with errorMessage set on failure.
		/// An existing directory is cleared first, so texture files from an earlier save do not
		/// remain next to the new main.json.
		/// </summary>
		public override string SaveObjectInFolder (DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, SerializableObject doc, ref String errorMessage)
		{
			try {
				InitCurentDocPath (documentFolderType, modelName, subFolderName, documentName);

				string mainDocPath = Path.Combine (documentPath, "main.json");

				
				if (FileSystem.instance.IsDirectoryExists (documentFolderType, documentPath)) {
					FileSystem.instance.ClearDir(documentFolderType, documentPath);
				} else {
					FileSystem.instance.CreateDirectory (documentFolderType, documentPath);
				}
				
				string xmlString = ConvertSerializebleObjectToString (doc);
	
				FileSystem.instance.SaveFile (documentFolderType, mainDocPath, xmlString, false);


				return xmlString;
			} catch (Exception ex) {

				if (ex == null) {
					errorMessage = "unknown error";
					return string.Empty;
				}

				errorMessage = ex.GetType ().Name + " : " + ex.Message + " STACK : " + ex.StackTrace;
				return string.Empty;
			}
		}

		public override string ConvertSerializebleObjectToString (SerializableObject obj)
		{

			JObject node = SerializableObjectToJObject (obj, null);
			return node.ToString ();

		}

		/// <summary>
		/// "class" and "namespace" are left out when parentObj is a container whose first generic
		/// argument is exactly the object's type; the loader recovers the type through
		/// GetChildType. For example, a Foo inside a container of Foo has no "class", but a
		/// subclass Bar inside the same container keeps it.
		/// </summary>
		JObject SerializableObjectToJObject (SerializableObject obj, object parentObj)
		{
			
			JObject node = new JObject ();
		

			string ns = (obj.GetType ().Namespace == null) ? string.Empty : obj.GetType ().Namespace.ToString ();
		


			bool addClassNode = true;


			if (parentObj != null) {
			
				if (parentObj is SerializableContainerBase) {	

					Type parentType = parentObj.GetType ();
					Type	genericType = CanvasExtensions.GetFirstGenericArgumentInHierarchy (parentType);

					if (genericType == obj.GetType ()) {
						addClassNode = false;
					}
				}

			}

			if (addClassNode) {
				node.Add ("class", obj.GetType ().Name.ToString ());
				node.Add ("namespace", ns);
			}


			AddAttibutesFromField (obj, node, parentObj);
			AddAttibutesFromProperty (obj, node, parentObj);

			return node;

		}



		/// <summary>
		/// "id" is always written first, as a string. A SerializableObject field recurses with the
		/// same parentObj rather than obj. A dictionary field is written under "children", whatever
		/// the field is called.
		/// </summary>
		void AddAttibutesFromField (SerializableObject obj, JObject node, object parentObj)
		{
			node.Add ("id", obj.id.ToString ());
				



			FieldInfo[] props = obj.GetType ().GetFields ();
	
			object defaultObject = GetDefaultObject (obj.GetType ());
			foreach (FieldInfo prop in props) {
				object[] attrs = prop.GetCustomAttributes (typeof(NoSerialization), true);
				if (attrs.Length > 0) {
					continue;
				}

				object atrValue = prop.GetValue (obj);
			
				if (atrValue == null) {
					continue;
				}

				if (atrValue is Texture2D) {

					Texture2D icon = atrValue as Texture2D;

					if (string.IsNullOrEmpty (icon.name)) {
						icon.name = "objId_" + obj.id;
					}
				
					node.Add (prop.Name, icon.name);

					FileSystem.instance.SaveTextureToCurrentDocument (icon, documentFolderType, documentPath, icon.name);
				} else if (atrValue is List<Texture2D>) {

					List<Texture2D> iconList = atrValue as List<Texture2D>;
					node.Add (prop.Name, FileSystem.instance.SaveTextureListToCurrentDocument (iconList, documentFolderType, documentPath));

				} else if (atrValue is SerializableObject) {
					JObject childnode = SerializableObjectToJObject (atrValue as SerializableObject, parentObj);
					node.Add (prop.Name, childnode);

				} else if (atrValue is Dictionary<int,SerializableObject>) {

					if (atrValue != null && (atrValue as Dictionary<int,SerializableObject>).Count > 0) {
						node.Add("children", ChildListToJArray (atrValue as Dictionary<int,SerializableObject>, obj));
					
					}
				} else {

					// Values equal to a fresh instance's value are skipped. For example, an int
					// field left at its constructor value is not written, and loading then leaves
					// the constructor's value in place.
					if (atrValue.Equals (prop.GetValue (defaultObject))) {
						continue;
					}

					CustomTypeConverter converter = CustomTypeDescriptor.GetCustomConverter (prop.FieldType);
					if (converter != null) {
						ICollection atrValueAsCollection = null;


						if (prop.GetValue (obj) is ICollection) {
							atrValueAsCollection = prop.GetValue (obj) as ICollection;
						}

						// With a converter, an empty collection is not written, and neither is a
						// converter result that is null or empty.
						if ((atrValueAsCollection == null) || (atrValueAsCollection.Count > 0)) {

							string val = (string)converter.ConvertTo (null, CultureInfo.InvariantCulture,  
                           	                                        prop.GetValue (obj), typeof(string));
							if ((val != null) && (val.Length > 0)) {
								node.Add(prop.Name, val);
							}
						}
					} else {

						node.Add (prop.Name, prop.GetValue (obj).ToString ());
					}
				}
			}
	
	
		
		}


		/// <summary>
		/// Returns a string, a JToken, or null; null means the property is not written. The
		/// filtering rules are the same as for fields. A SerializableObject that has a custom
		/// converter skips recursion and falls through to the converter path below.
		/// </summary>
		object GetAttrValueForNode (PropertyInfo propertyInfo, object obj, object parentObj)
		{
			object 	defaultObject = GetDefaultObject (obj.GetType ());


			if (propertyInfo.Name == "id") {
				//obj.id has been saved
				return null;
			}

			object[] attrs = propertyInfo.GetCustomAttributes (typeof(NoSerialization), true);
			if (attrs.Length > 0) {
				return null;
			}


			object atrValue = propertyInfo.GetValue (obj, null);

			if (atrValue == null) {
				return null;
			}

			if (atrValue is Texture2D) {
				Texture2D icon = atrValue as Texture2D;

				if (string.IsNullOrEmpty (icon.name)) {
					// A texture without a name is named from the owner's hash code, and that name
					// becomes both the file name and the stored value.
					icon.name = "layer_hash_" + obj.GetHashCode ();
				}

				FileSystem.instance.SaveTextureToCurrentDocument (icon, documentFolderType, documentPath, icon.name);

				return icon.name;

			} else if (atrValue is List<Texture2D>) {

				List<Texture2D> iconList = atrValue as List<Texture2D>;

				return FileSystem.instance.SaveTextureListToCurrentDocument (iconList, documentFolderType, documentPath);

			} else if (atrValue is SerializableObject) {
				CustomTypeConverter converter = CustomTypeDescriptor.GetCustomConverter (propertyInfo.PropertyType);
				if (converter == null) {
					JObject childnode = SerializableObjectToJObject (atrValue as SerializableObject, parentObj);
					return childnode;
				}

			}

			if (atrValue is Dictionary<int,SerializableObject>) {
				if (atrValue != null && (atrValue as Dictionary<int,SerializableObject>).Count > 0) {
					return ChildListToJArray (atrValue as Dictionary<int,SerializableObject>, obj);

				} else {
					return null;
				}

			} else {
				if (atrValue.Equals (propertyInfo.GetValue (defaultObject, null))) {
					return null;
				}

				CustomTypeConverter converter = CustomTypeDescriptor.GetCustomConverter (propertyInfo.PropertyType);
				if (converter != null) {
					ICollection atrValueAsCollection = null;

					if (propertyInfo.GetValue (obj, null) is ICollection) {
						atrValueAsCollection = propertyInfo.GetValue (obj, null) as ICollection;
					}

					if ((atrValueAsCollection == null) || (atrValueAsCollection.Count > 0)) {
						string val = (string)converter.ConvertTo (null, CultureInfo.InvariantCulture,  
			                                      propertyInfo.GetValue (obj, null), typeof(string));
						if ((val != null) && (val.Length > 0)) {
							return val;
						}
					}
				}
			} 



			return propertyInfo.GetValue (obj, null).ToString ();



		}
		
		/// <summary>
		/// Only string and JToken results are added to the node; any other result type is logged
		/// and dropped.
		/// </summary>
		void AddOneProperty(PropertyInfo propertyInfo, object obj, JObject node, object parentObj)
		{
			string atrName = propertyInfo.Name;
			object objToNodeAttrValue = GetAttrValueForNode ( propertyInfo,  obj, parentObj);

			if (objToNodeAttrValue != null) {

				if (objToNodeAttrValue is string) {
					node.Add (atrName, objToNodeAttrValue as string);
				} else if (objToNodeAttrValue is JToken) {
					node.Add (atrName, objToNodeAttrValue as JToken);
				} else {
					Debug.Log ("JSON node  " +  "supporter type objToNodeAttrValue = " + objToNodeAttrValue.GetType ());
				}
			}



		}


		/// <summary>
		/// Properties are written after fields. JObject.Add throws if the key already exists, so a
		/// property whose name was already written as a field (or as "children" or "id") makes the
		/// conversion throw, and SaveObjectInFolder catches that.
		/// </summary>
		void AddAttibutesFromProperty (SerializableObject obj, JObject node, object parentObj)
		{
			PropertyInfo[] props = obj.GetType ().GetProperties ();
			foreach (PropertyInfo prop in props) {
				AddOneProperty (prop, obj, node, parentObj);
			}

		}
		

		

		/// <summary>
		/// Children are written in the dictionary's value order, and the keys are not written; each
		/// child carries its own "id". parentObj is the object that owns the dictionary, and it is
		/// used for the class-omission check.
		/// </summary>
		JArray ChildListToJArray (Dictionary<int,SerializableObject> dict, object parentObj)
		{
		

			JArray jarray = new JArray ();

			foreach (SerializableObject child in dict.Values) {
				JObject node = SerializableObjectToJObject (child, parentObj);

				if (node != null) {
				
				
					jarray.Add (node);
				}

			}


			return jarray;
		}


		/// <summary>
		/// Creates one default instance per type and caches it in m_defautObjects. If construction
		/// fails, the error is logged and the lookup on the return line then throws
		/// KeyNotFoundException.
		/// </summary>
		public override object GetDefaultObject (Type type)
		{
			if (m_defautObjects.ContainsKey (type)==false) {
				try {
					object newInstance = Activator.CreateInstance (type);
					m_defautObjects.Add (type, newInstance);
				} catch (Exception ex) {
					Debug.LogError ("Can not create instance of type type = " + type + " May be you need public constuctor by default");
				}
			}


			return m_defautObjects [type];

		}
		






		/// <summary>
		/// "id" is returned directly because GetAttrValueForNode never returns it. Other properties
		/// follow the same skip rules, so a value equal to the default yields null, and a nested
		/// object yields its JSON text.
		/// </summary>
		public override string GetPropertyAsString (object data, PropertyInfo propertyInfo)
		{

			if (propertyInfo.Name == "id") {
				return propertyInfo.GetValue (data, null).ToString ();
			}
			object val = GetAttrValueForNode (propertyInfo, data, null);

			if (val == null) {
				return null;
			}

			return val.ToString ();



		}


		

	}

}
