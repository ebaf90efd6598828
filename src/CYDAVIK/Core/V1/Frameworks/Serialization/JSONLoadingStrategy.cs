/*
 * Builds a tree of SerializableObject instances from JSON text using reflection.
 * LoadObjectInFolder reads main.json and hands its text to LoadByFileContent, which parses it and
 * calls LoadObjectFromNode on the root. LoadObjectFromNode either loads an "import" file or picks
 * a type to instantiate, then fills it in two steps: LoadAttributesToObjectFromNode for fields and
 * properties, then LoadChildToObjFromNode for children. Both steps call back into
 * LoadObjectFromNode, so nesting is handled by recursion. Imported files are read from the
 * inherited documentFolderType, which the LoadingStrategy constructor sets to STREAMING_ASSETS.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC.PickIt;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization.PHP;
using System;
using CYDAVIK.Core.V1.Navigation;
using System.Reflection;
using System.ComponentModel;
using Newtonsoft.Json.Linq;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
	public class JSONLoadingStrategy:LoadingStrategy
	{
		/// <summary>
		/// Shared instance, created on the first read of instance.
		/// </summary>
		private static JSONLoadingStrategy m_instance;

		public JSONLoadingStrategy ()
		{
		}


		public static JSONLoadingStrategy instance {
			get {
				if (m_instance == null) {
					Loader.instance.GetNextInstanceId ();
					m_instance = new JSONLoadingStrategy ();
				}
				return m_instance;
			}

		}
		/// <summary>
		/// Null or empty text returns null. Otherwise the root is built with no parent and no
		/// property, so its type comes from its "class"/"namespace" keys, or from recomendedType
		/// when both keys are absent. JToken.Parse throws on malformed JSON; LoadObjectInFolder
		/// catches that.
		/// </summary>
		public override SerializableObject LoadByFileContent (string fileContent, Type recomendedType)
		{


			if (string.IsNullOrEmpty (fileContent)) {
				Debug.LogError ("can not read xml fileName  = " + fileContent);
				return null;
			}

			JToken node_root = JToken.Parse (fileContent);

			if (node_root == null) {
				Debug.LogError ("can not find root node in xml fileName  = " + fileContent);
				return null;
			}

		
			SerializableObject main_doc = LoadObjectFromNode (node_root, null, null, recomendedType);

		

			return main_doc;
		}


		/// <summary>
		/// Used for "import" and "importChild" entries: reads the named file from
		/// documentFolderType and parses it as a separate root.
		/// </summary>
		SerializableObject LoadFromFileByFileName (string fileName, Type recomendedType)
		{
		
			string fileContent = FileSystem.instance.GetFileContent (documentFolderType, 
				fileName);

			return LoadByFileContent (fileContent, recomendedType);



		}


		/// <summary>
		/// The child array is searched for in this order: the node itself if it is an array, the
		/// "children" key, then the key named by the type's AlternativeChildrenName. Each element
		/// is loaded with obj as parent, so an element without "class" takes the container's child
		/// type or obj's own type. For example, {"children":[{...},{...}]} adds two children in
		/// array order. A null child is logged with its index and skipped.
		/// </summary>
		public void LoadChildToObjFromNode (SerializableObject obj, JToken parentToken)
		{
			string childContainerrName = GetChildrenContainerName (obj.GetType ());

			JArray childrenToken = (parentToken is JArray) ? parentToken as JArray : parentToken ["children"] as JArray;

			if (childrenToken == null) {

				childrenToken = parentToken[childContainerrName] as JArray;

				if (childrenToken == null) {
					if (childContainerrName == "this" || obj.GetType ().IsClassMarkedByAttibute (typeof(AllowRootAsArray))) {
						childrenToken = parentToken as JArray;
					}
				}
			}

			if (childrenToken != null) {
				int childInd = 0;
				foreach (JObject childNode in childrenToken) {
					SerializableObject childObj = LoadObjectFromNode (childNode, obj, null, null);
					if (childObj != null) {
						obj.Add (childObj);
					} else {
						UnityEngine.Debug.LogError ("[JSONLOADER ERROR]: Can not add child to object " + obj.name + " in object whith type " + obj.GetType ().Name + "because child is null XML child index is " + childInd);
					}

					childInd++;
				}

			} else {
				if (obj is NavigationNode) {
					var vb = obj.GetType ().IsClassMarkedByAttibute (typeof(AllowRootAsArray));
					Debug.Log ("b = " + vb);
				}

				// Fallback when no array was found and the container name is "this" or the type is
				// marked AllowRootAsArray. Each property whose name ViewExtensions.ToInt turns
				// into a nonzero value becomes a child with that id. For example, {"5":{...}} adds
				// a child with id 5. The id is assigned after loading, so it overrides any "id"
				// inside the child.
				if (childContainerrName == "this" || obj.GetType ().IsClassMarkedByAttibute (typeof(AllowRootAsArray))) {
					
					foreach (JToken token in  parentToken) {

						if (token is JProperty == false) {
							continue;
						}

						JProperty prop = token as JProperty;
						string atrName = prop.Name.ToString ();
						JToken atrNodeValue = prop.Value; 
					
					
						int id = ViewExtensions.ToInt (atrName);
					
						if (id != 0) {

							SerializableObject childObj = LoadObjectFromNode (atrNodeValue, obj, null, null);
							if (childObj != null) {
								childObj.id = id; 
								obj.Add (childObj);
							} else {
								UnityEngine.Debug.LogError ("[JSONLOADER ERROR]: Child is empty atrName =  " + atrName + " atrValue = " + atrNodeValue + " obj.type=" + obj.GetType ());
							}
						}
					}
				}
			}
		


		}//end LoadChidrenToObjFromNode







		/// <summary>
		/// Chooses the type to create. If "class" and "namespace" are both absent and
		/// recomendedType is set, that type is used directly. A node with no parent is resolved by
		/// tag name. With a parent, the order is: the explicit class; the container's child type;
		/// the declared type of the owning property; and finally the parent's own type.
		/// </summary>
		SerializableObject CreateObjectByTagNameAndParentType (string className, string namespaceName, object parentObject, PropertyInfo	thisObjectPropertyInParent, Type recomendedType)
		{
		

			if (className == null && namespaceName == null && recomendedType != null) {
				return (Activator.CreateInstance (recomendedType) as SerializableObject);

			}

			if (parentObject == null) {
				return CreateObjectByTagName (className, namespaceName);
			}





			if (className != null) {
				return CreateObjectByTagName (className, namespaceName);
			} else if (parentObject != null && parentObject is SerializableContainerBase) {
				Type genetricType = (parentObject as SerializableContainerBase).GetChildType ();
				className = (genetricType.Name);
				namespaceName = genetricType.Namespace;
				return CreateObjectByTagName (className, namespaceName);


			} else if (parentObject != null && thisObjectPropertyInParent != null) {

				className = thisObjectPropertyInParent.PropertyType.Name;
				namespaceName = thisObjectPropertyInParent.PropertyType.Namespace;

				return CreateObjectByTagName (className, namespaceName);


			} else if (parentObject != null) {
				//obj is child
				className = parentObject.GetType ().Name;
				namespaceName = parentObject.GetType ().Namespace;

				return CreateObjectByTagName (className, namespaceName);

			}


			if (recomendedType != null) {

				return (Activator.CreateInstance (recomendedType) as SerializableObject);

			}

			UnityEngine.Debug.LogError ("no data to create class ");
			return null;
		

		}

		/// <summary>
		/// Arrays carry no keys, so id, class, namespace, import and importChild are read only from
		/// JSON objects. The id read here only feeds the import error message.
		/// </summary>
		SerializableObject LoadObjectFromNode (JToken node, object parentObject, PropertyInfo thisObjectPropertyInParent, Type recomendedType)
		{
			int id = 0;		
			if (node.Type == JTokenType.Array) {
				Debug.Log ("JA");
			}

			if (node is JArray == false && node ["id"] != null) {
				id = ViewExtensions.ToInt (node ["id"].ToString ());
			}

			string className = (node is JArray == false) ? (string)node ["class"] : null;
			string namespaceName = (node is JArray == false) ? (string)node ["namespace"] : null;

			SerializableObject obj = null;


			JToken importNode = (node is JArray == false) ? node ["import"] : null;

			// An imported object still goes through attribute and child loading below, so keys in
			// this node are applied on top of the imported content.
			if (importNode != null) {
				string importFileName = (string)importNode;

				obj = LoadFromFileByFileName (importFileName, recomendedType);

				if (obj == null) {
					Debug.LogError ("Try import node " + className + " id=" + id + " from file=" + importFileName + "but failfull node is " + node.ToString ());
				}

			} else {
				obj = CreateObjectByTagNameAndParentType (className, namespaceName, parentObject, thisObjectPropertyInParent, recomendedType); 
			}

		
		
			if (obj == null) {
				return null;
			}

			// Attributes are loaded before children.
			LoadAttributesToObjectFromNode (obj, node);

			LoadChildToObjFromNode (obj, node);
		

			string importChilds = (node is JArray == false) ? (string)node ["importChild"] : null;


			if (importChilds != null) {

				// The directory is taken from obj.importChild, the value just set during attribute
				// loading, not from the raw node string. Each file there is loaded as its own root
				// with recomendedType and appended after the inline children.
				List<string> fileNames = FileSystem.instance.GetFileNamesInDirectory (documentFolderType, obj.importChild);

				foreach (string childFileName in fileNames) {

					SerializableObject childObj = LoadFromFileByFileName (childFileName, recomendedType);

					if (childObj != null) {
						obj.Add (childObj);

					} else {
						UnityEngine.Debug.LogError ("[JSONLOADER ERROR]: Can not add child to object " + obj.name + " in object whith type " + obj.GetType ().Name + "because child is null. Try load child from file childFileName= " + childFileName);
					}

				}//end foreach

			}



			

			return obj;


		}//end LoadObjFromNode 






		/// <summary>
		/// Returns the first public property carrying an AlternativeName attribute (including
		/// inherited ones) whose name matches, or null if none matches.
		/// </summary>
		PropertyInfo GetPropertyByAlterName (Type t, string alterName)
		{
			PropertyInfo[] props = t.GetProperties ();
			foreach (PropertyInfo prop in props) {

				object[] attrs = prop.GetCustomAttributes (typeof(AlternativeName), true);
				foreach (object attr in attrs) {
		
					var atr = attr as AlternativeName;

					if (atr.name == alterName) {
						return prop;
					}

				}
			}

			return null;

		}




		/// <summary>
		/// An AlternativeChildrenName declared directly on the type wins over an inherited one.
		/// With neither, the key is "children".
		/// </summary>
		string GetChildrenContainerName (Type t)
		{
		
			object[] attrs = t.GetCustomAttributes (typeof(AlternativeChildrenName), false);
			foreach (object attr in attrs) {

				var atr = attr as AlternativeChildrenName;

				return atr.name;

			}
				


			attrs = t.GetCustomAttributes (typeof(AlternativeChildrenName), true);
			foreach (object attr in attrs) {

				var atr = attr as AlternativeChildrenName;

				return atr.name;

			}
	

			return "children"; 
		}




		/// <summary>
		/// Creates a fresh container of the property's type and loads each array element with that
		/// container as parent, so elements without "class" take the container's child type. Null
		/// elements are dropped.
		/// </summary>
		void JArrayToContainer (SerializableObject obj, PropertyInfo containerPropertyInfo, JArray jArray)
		{
		

			if (containerPropertyInfo.PropertyType.IsSubclassOf (typeof(SerializableContainerBase))) {

				SerializableContainerBase br_for_children = (CreateObjectByTagName (containerPropertyInfo.PropertyType.Name, containerPropertyInfo.PropertyType.Namespace)) as SerializableContainerBase;
				foreach (JToken childNode in jArray) {
					SerializableObject element = LoadObjectFromNode (childNode, br_for_children, null, null);
					if (element != null) {
						br_for_children.Add (element);
					}
				}
			
			} else {
				UnityEngine.Debug.LogError ("[JSONLOADER ERROR]: JArray requiare property type SerializableContainer propertyInfo.name=" + containerPropertyInfo.Name + "jArray = " + jArray.ToString ());
			}
		


		
		}



		/// <summary>
		/// For each JSON property other than the children key, "class" and "namespace", the target
		/// is looked up in this order: a public field with the exact name, a public property with
		/// that name, then a property with a matching AlternativeName. Names that parse to a
		/// nonzero number are not reported when unmatched, because the "this" layout uses them as
		/// child ids. For an array node, Children() yields elements rather than JProperty items, so
		/// nothing is set.
		/// </summary>
		public void LoadAttributesToObjectFromNode (SerializableObject obj, JToken node)
		{
			string childrenContainerName = GetChildrenContainerName (obj.GetType ());

			Type t = obj.GetType ();
			foreach (JToken nodeToken in node.Children()) {
			
				if (nodeToken is JProperty == false) {
					continue;
				}

				JProperty prop = nodeToken as JProperty;
				string atrName = prop.Name.ToString ();

				if (atrName == childrenContainerName)
					continue;
				if (atrName == "class")
					continue;
				if (atrName == "namespace")
					continue;

				JToken atrNodeValue = prop.Value; 
					
				// For navigation nodes, "navigation_node_id" also sets obj.id and then continues
				// through the normal field/property lookup.
				if (obj is NavigationNode && atrName == "navigation_node_id") {
					obj.id = atrNodeValue.ToString ().ToInt ();
				}
					
				FieldInfo finfo = t.GetField (atrName);
				if (finfo != null) {
					SetValueFromFieldAndObj (obj, finfo, atrName, atrNodeValue);
				} else {
					PropertyInfo propInfo = t.GetProperty (atrName);
					if (propInfo == null) {
						propInfo = GetPropertyByAlterName (t, atrName);
					}

					if (propInfo != null) {			
						SetValueFromPropertyAndObj (obj, propInfo, propInfo.Name, atrNodeValue);
					} else {
						string objId = "id not set";
					
						if (node ["id"] != null) {
							objId = node ["id"].ToString ();
						}

						int isInt = ViewExtensions.ToInt (atrName);
						if (isInt == 0) {
							UnityEngine.Debug.LogError ("[JSONLOADER ERROR]: Can not find public field/property with name=\"" + atrName + "\" in object whith type=\"" + obj.GetType ().Name + "\" id = \"" + objId + "\"");
						}
					}
				}

			}

		
		}







		/// <summary>
		/// Any exception during reading or parsing is caught: errorMessage receives the type,
		/// message and stack, both the error and the path parts are logged, and null is returned.
		/// On success errorMessage is left untouched.
		/// </summary>
		public override SerializableObject LoadObjectInFolder (DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, ref string errorMessage, Type recomendedType)
		{
		


			SerializableObject ui = null;

			InitCurentDocPath (documentFolderType, modelName, subFolderName, documentName);
		
			try {

			


				string xomlFileContent = FileSystem.instance.GetFileContent (documentFolderType, 
					modelName, 
					subFolderName, 
					documentName,
					"main.json");

				ui = LoadByFileContent (xomlFileContent, recomendedType);

			

				return ui;
			} catch (Exception ex) {

				errorMessage = ex.GetType ().Name + " : " + ex.Message + " STACK : " + ex.StackTrace;

				Debug.LogError ("[JSONLOADER ERROR] " + errorMessage);

				Debug.LogError ("[JSONLOADER ERROR] " + 		documentFolderType +
					modelName + 
					subFolderName + 
					documentName +
					"main.json");

	
	
			}

			return null;
		}









		/// <summary>
		/// A property whose type derives from SerializableObject and has no custom converter is
		/// loaded as a nested object, with the PropertyInfo passed so a node without "class" takes
		/// the declared property type. Every other property gets token.ToString(), which is the
		/// bare value for a JSON scalar and JSON text for objects or arrays, and that text goes to
		/// the base string setter.
		/// </summary>
		void SetValueFromPropertyAndObj (object obj, PropertyInfo propertyInfo, string atrName, JToken token)
		{
		
			if (atrName == "activityContainer") {
				Debug.Log ("2.2");
			}

			if (propertyInfo.PropertyType.IsSubclassOf (typeof(SerializableObject))) {

				if (atrName == "activityContainer") {
					Debug.Log ("2.3");
				}

				CustomTypeConverter converter = CustomTypeDescriptor.GetCustomConverter (propertyInfo.PropertyType);
				if (converter == null) {
					if (atrName == "activityContainer") {
						Debug.Log ("2.4");
					}

					SerializableObject val = LoadObjectFromNode (token, obj, propertyInfo, null);
				
					propertyInfo.SetValue (obj, val, null);
					return;
				}
			}

			if (atrName == "activityContainer") {
				Debug.Log ("2.7");
			}
				
		

			SetValueFromProperty (obj, propertyInfo, atrName, token.ToString ());
		}






		/// <summary>
		/// Field counterpart of SetValueFromPropertyAndObj. It passes the field type as
		/// recomendedType. For example, a field of type Foo holding {"x":1} with no "class" or
		/// "namespace" is created as Foo by the first branch of CreateObjectByTagNameAndParentType.
		/// </summary>
		void SetValueFromFieldAndObj (object obj, FieldInfo fieldInfo, string atrName, JToken token)
		{
		

			if (fieldInfo.FieldType.IsSubclassOf (typeof(SerializableObject))) {
				CustomTypeConverter converter = CustomTypeDescriptor.GetCustomConverter (fieldInfo.FieldType);
				if (converter == null) {
					SerializableObject val = LoadObjectFromNode (token, obj, null, fieldInfo.FieldType);
					fieldInfo.SetValue (obj, val);
					return;
				}
			}

			SetValueFromField (obj, fieldInfo, atrName, token.ToString ());
		}

		public override void SetPropertyFromString (object obj, PropertyInfo propertyInfo, string valueStr)
		{
			SetValueFromProperty (obj, propertyInfo, propertyInfo.Name, valueStr);
		}

	}

}
