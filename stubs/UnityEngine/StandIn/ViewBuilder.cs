// Part of the stand-in for Unity's engine (no Unity source recalled): builds GameObjects from the plain view (prefab)
// and scene files that take the place of Unity's serialized prefabs and scenes.
//
// A view: { "name": ..., "active": false, "tag": ..., "layer": n, "components": [ { "type": "Full.Type.Name",
// "fields": { ... } } ], "children": [ view, ... ] }. A scene: { "roots": [ view, ... ] }.
// A component's "type" is a full type name looked up over all loaded assemblies; a component already there (the
// Transform, or one added for a [RequireComponent]) is reused. "fields" are set on public or [SerializeField] fields
// (base classes' private ones too), converted with Newtonsoft.Json; { "ref": "path" } is a GameObject of the view
// (relative to the component's object, else to the view's root, else found by name), or the component of the
// field's type on it; { "asset": "Resources/path" } is Resources.Load of the field's type. Fields are set before any
// Awake, as Unity does for a prefab or scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine.StandIn
{
	internal static class ViewBuilder
	{
		private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		private static readonly HashSet<string> s_viewKeys = new HashSet<string> { "name", "active", "tag", "layer" };
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private sealed class PendingFields
		{
			public Component Component;
			public JObject Fields;
		}

		private sealed class Context
		{
			public readonly List<GameObject> Roots = new List<GameObject>();
			public readonly HashSet<Component> Claimed = new HashSet<Component>();
			public readonly List<PendingFields> Pending = new List<PendingFields>();
		}

		/// <summary>True for a JSON object in the view form (has components/children, or only name/active/tag/layer).</summary>
		internal static bool IsView(JObject o)
		{
			if (o["components"] is JArray || o["children"] is JArray)
			{
				return true;
			}
			if (o["name"] == null || o["name"].Type != JTokenType.String)
			{
				return false;
			}
			foreach (JProperty p in o.Properties())
			{
				if (!s_viewKeys.Contains(p.Name))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>A prefab asset: no lifecycle, in no scene.</summary>
		internal static GameObject BuildAsset(JObject view, string name)
		{
			Context ctx = new Context();
			GameObject root = Create(view, null, ctx);
			root.name = name;
			ctx.Roots.Add(root);
			ApplyAll(ctx);
			foreach (GameObject go in Engine.Subtree(root))
			{
				go.siState = ObjectState.Asset;
			}
			return root;
		}

		/// <summary>Builds the scene's roots, then they join the scene and Awake/OnEnable run, root by root.</summary>
		internal static void BuildScene(SceneData scene, string file)
		{
			JObject json = JObject.Parse(File.ReadAllText(file));
			Context ctx = new Context();
			JArray roots = json["roots"] as JArray;
			if (roots != null)
			{
				foreach (JToken root in roots)
				{
					JObject spec = root as JObject;
					if (spec != null)
					{
						ctx.Roots.Add(Create(spec, null, ctx));
					}
				}
			}
			ApplyAll(ctx);
			foreach (GameObject root in ctx.Roots)
			{
				Engine.AddRoot(root, scene);
				Engine.MakeLive(root);
			}
			foreach (GameObject root in ctx.Roots)
			{
				if (!root.siDestroyed && root.siActiveSelf)
				{
					Engine.Activate(root);
				}
			}
		}

		private static GameObject Create(JObject spec, Transform parent, Context ctx)
		{
			string name = (string)spec["name"] ?? "GameObject";
			GameObject go = new GameObject(name, ObjectState.Building);
			if ((object)parent != null)
			{
				Engine.SetParent(go.siTransform, parent, false);
			}
			JToken active = spec["active"];
			if (active != null && active.Type == JTokenType.Boolean)
			{
				go.siActiveSelf = (bool)active;
			}
			if (spec["tag"] != null)
			{
				go.tag = (string)spec["tag"];
			}
			if (spec["layer"] != null)
			{
				go.layer = (int)spec["layer"];
			}
			JArray components = spec["components"] as JArray;
			if (components != null)
			{
				foreach (JToken entry in components)
				{
					JObject c = entry as JObject;
					if (c == null)
					{
						continue;
					}
					string typeName = (string)c["type"];
					Type type = ResolveType(typeName);
					if (type == null)
					{
						Debug.LogError("View '" + name + "': component type '" + typeName + "' not found");
						continue;
					}
					Component component = null;
					foreach (Component existing in go.siComponents)
					{
						if (existing.GetType() == type && !ctx.Claimed.Contains(existing))
						{
							component = existing;
							break;
						}
					}
					if ((object)component == null)
					{
						component = go.AddComponent(type);
					}
					if ((object)component == null)
					{
						continue;
					}
					ctx.Claimed.Add(component);
					JObject fields = c["fields"] as JObject;
					if (fields != null)
					{
						ctx.Pending.Add(new PendingFields { Component = component, Fields = fields });
					}
				}
			}
			JArray children = spec["children"] as JArray;
			if (children != null)
			{
				foreach (JToken child in children)
				{
					JObject childSpec = child as JObject;
					if (childSpec != null)
					{
						Create(childSpec, go.siTransform, ctx);
					}
				}
			}
			return go;
		}

		internal static Type ResolveType(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			Type type;
			if (s_types.TryGetValue(name, out type))
			{
				return type;
			}
			type = Type.GetType(name);
			if (type == null)
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = assembly.GetType(name);
					if (type != null)
					{
						break;
					}
				}
			}
			if (type != null)
			{
				s_types[name] = type;
			}
			return type;
		}

		private static void ApplyAll(Context ctx)
		{
			foreach (PendingFields pending in ctx.Pending)
			{
				Apply(pending.Component, pending.Fields, ctx);
			}
		}

		private static void Apply(Component component, JObject fields, Context ctx)
		{
			Type type = component.GetType();
			foreach (JProperty property in fields.Properties())
			{
				try
				{
					FieldInfo field = FindSerializedField(type, property.Name);
					if (field != null)
					{
						field.SetValue(component, Convert(property.Value, field.FieldType, ctx, component.siGameObject));
						continue;
					}
					PropertyInfo setter = IsEngineType(type) ? type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public) : null;
					if (setter != null && setter.CanWrite)
					{
						setter.SetValue(component, Convert(property.Value, setter.PropertyType, ctx, component.siGameObject));
						continue;
					}
					Debug.LogWarning("View: " + type.FullName + " on '" + component.name + "' has no serialized field '" + property.Name + "'");
				}
				catch (Exception e)
				{
					Debug.LogError("View: cannot set " + type.FullName + "." + property.Name + " on '" + component.name + "': " + e.Message);
				}
			}
		}

		/// <summary>Stand-in engine types (whose state is behind properties) may be given properties too.</summary>
		private static bool IsEngineType(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				string ns = t.Namespace ?? "";
				if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component))
				{
					return false;
				}
				if (ns.StartsWith("UnityEngine", StringComparison.Ordinal) || ns.StartsWith("TMPro", StringComparison.Ordinal))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>A public or [SerializeField] instance field of the type or a base class.</summary>
		internal static FieldInfo FindSerializedField(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Declared);
				if (f != null && !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
				{
					return f;
				}
			}
			return null;
		}

		private static bool HasSpecial(JToken token)
		{
			JObject o = token as JObject;
			if (o != null && (o["ref"] != null || o["asset"] != null))
			{
				return true;
			}
			if (token is JContainer)
			{
				foreach (JToken child in ((JContainer)token).Children())
				{
					if (HasSpecial(child))
					{
						return true;
					}
				}
			}
			return false;
		}

		private static object Convert(JToken token, Type type, Context ctx, GameObject self)
		{
			if (token == null || token.Type == JTokenType.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			JObject o = token as JObject;
			if (o != null && o["ref"] != null)
			{
				GameObject target = Resolve((string)o["ref"], self, ctx);
				if ((object)target == null)
				{
					Debug.LogWarning("View: ref '" + (string)o["ref"] + "' not found from '" + self.name + "'");
					return null;
				}
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					return target;
				}
				return target.GetComponent(type);
			}
			if (o != null && o["asset"] != null)
			{
				string path = (string)o["asset"];
				if (path.StartsWith("Resources/", StringComparison.OrdinalIgnoreCase))
				{
					path = path.Substring("Resources/".Length);
				}
				return Resources.Load(path, type);
			}
			if (!HasSpecial(token))
			{
				return token.ToObject(type);
			}
			JArray array = token as JArray;
			if (array != null && type.IsArray)
			{
				Type element = type.GetElementType();
				Array result = Array.CreateInstance(element, array.Count);
				for (int i = 0; i < array.Count; i++)
				{
					result.SetValue(Convert(array[i], element, ctx, self), i);
				}
				return result;
			}
			if (array != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JToken item in array)
				{
					list.Add(Convert(item, element, ctx, self));
				}
				return list;
			}
			if (o != null)
			{
				object instance = Activator.CreateInstance(type, true);
				foreach (JProperty property in o.Properties())
				{
					FieldInfo field = FindSerializedField(type, property.Name);
					if (field != null)
					{
						field.SetValue(instance, Convert(property.Value, field.FieldType, ctx, self));
					}
				}
				return instance;
			}
			return token.ToObject(type);
		}

		/// <summary>A GameObject of the view(s) being built by path: from the component's object, from its root (with or
		/// without the root's name), else the object whose path ends so.</summary>
		private static GameObject Resolve(string path, GameObject self, Context ctx)
		{
			if (string.IsNullOrEmpty(path) || path == ".")
			{
				return self;
			}
			path = path.Trim('/');
			Transform found = self.siTransform.Find(path);
			if ((object)found != null)
			{
				return found.siGameObject;
			}
			List<GameObject> roots = new List<GameObject>();
			roots.Add(self.siTransform.root.siGameObject);
			foreach (GameObject r in ctx.Roots)
			{
				if (!roots.Contains(r))
				{
					roots.Add(r);
				}
			}
			foreach (GameObject root in roots)
			{
				found = root.siTransform.Find(path);
				if ((object)found != null)
				{
					return found.siGameObject;
				}
				if (path == root.name)
				{
					return root;
				}
				if (path.StartsWith(root.name + "/", StringComparison.Ordinal))
				{
					found = root.siTransform.Find(path.Substring(root.name.Length + 1));
					if ((object)found != null)
					{
						return found.siGameObject;
					}
				}
			}
			string[] parts = path.Split('/');
			foreach (GameObject root in roots)
			{
				foreach (GameObject go in Engine.Subtree(root))
				{
					if (EndsWith(go, parts))
					{
						return go;
					}
				}
			}
			return null;
		}

		private static bool EndsWith(GameObject go, string[] parts)
		{
			Transform t = go.siTransform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if ((object)t == null || t.siGameObject.name != parts[i])
				{
					return false;
				}
				t = t.siParent;
			}
			return true;
		}
	}
}
