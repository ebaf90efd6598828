// Part of the stand-in for Unity's engine (no Unity source recalled; written from Unity's documented behaviour):
// Object.Instantiate. A GameObject (or a component's GameObject) is copied with its whole hierarchy: names, activity,
// tags, layers, transforms, and each component's serialized fields as Unity serializes them (public or
// [SerializeField], not static, readonly or [NonSerialized]; values, strings, enums, structs, UnityEngine.Object
// references - re-pointed to the copy when they point inside the copied hierarchy -, arrays, lists and
// [Serializable] classes copied deep). Fields Unity does not serialize (dictionaries, delegates, interfaces, plain
// classes without [Serializable]) keep what the new component's constructor gave them. The copy then joins the
// scene (or the parent) and Awake/OnEnable run on its active components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
	internal static class Cloner
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxDepth = 10;

		private sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object o)
			{
				return RuntimeHelpers.GetHashCode(o);
			}
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (!Object.IsAlive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
			{
				source = ((Component)original).siGameObject;
			}
			if ((object)source == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				ScriptableObject so = copy as ScriptableObject;
				if ((object)so != null)
				{
					Lifecycle life = Lifecycle.Of(so.GetType());
					Lifecycle.Call(so, life.Awake);
					Lifecycle.Call(so, life.OnEnable);
				}
				return copy;
			}

			Vector3 sourcePosition = source.siTransform.position;
			Quaternion sourceRotation = source.siTransform.rotation;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
				}
			}

			bool live = true;
			if (Object.IsAlive(parent))
			{
				Engine.SetParent(clone.siTransform, parent, false);
				live = parent.root.siGameObject.siState == ObjectState.Live;
				if (position.HasValue)
				{
					clone.siTransform.position = position.Value;
					clone.siTransform.rotation = rotation.Value;
				}
				else if (worldPositionStays)
				{
					clone.siTransform.position = sourcePosition;
					clone.siTransform.rotation = sourceRotation;
				}
			}
			else
			{
				Engine.AddRoot(clone, Engine.ActiveSceneData);
				clone.siTransform.position = position.HasValue ? position.Value : sourcePosition;
				clone.siTransform.rotation = rotation.HasValue ? rotation.Value : sourceRotation;
			}
			if (live)
			{
				Engine.MakeLive(clone);
				if (clone.activeInHierarchy)
				{
					Engine.Activate(clone);
				}
			}
			else
			{
				foreach (GameObject go in Engine.Subtree(clone))
				{
					go.siState = parent.root.siGameObject.siState;
				}
			}
			Object result;
			return map.TryGetValue(original, out result) ? result : clone;
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, ObjectState.Building);
			map[source] = copy;
			copy.siActiveSelf = source.siActiveSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			foreach (Component c in source.siComponents)
			{
				if (c.siDestroyed)
				{
					continue;
				}
				Transform t = c as Transform;
				if ((object)t != null)
				{
					if (!c.GetType().IsInstanceOfType(copy.siTransform))
					{
						Engine.AddComponent(copy, c.GetType());
					}
					Transform ct = copy.siTransform;
					ct.siLocalPosition = t.siLocalPosition;
					ct.siLocalRotation = t.siLocalRotation;
					ct.siLocalScale = t.siLocalScale;
					RectTransform rt = t as RectTransform;
					if ((object)rt != null)
					{
						((RectTransform)ct).CopyRectFrom(rt);
					}
					map[c] = ct;
					continue;
				}
				Component nc;
				try
				{
					nc = (Component)Activator.CreateInstance(c.GetType(), true);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
					continue;
				}
				nc.siGameObject = copy;
				copy.siComponents.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.siTransform.siChildren)
			{
				if (child.siGameObject.siDestroyed)
				{
					continue;
				}
				GameObject childCopy = CloneTree(child.siGameObject, map);
				Engine.SetParent(childCopy.siTransform, copy.siTransform, false);
			}
			return copy;
		}

		/// <summary>Copies the serialized fields declared on the type and its bases (up to the engine's own bases).</summary>
		private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (!IsSerialized(f))
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
				}
			}
		}

		/// <summary>As Unity's serializer leaves a new component: its serialized lists and arrays are empty, not null.</summary>
		internal static void FillEmptyCollections(Component c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (!IsSerialized(f) || f.GetValue(c) != null)
					{
						continue;
					}
					if (f.FieldType.IsArray)
					{
						f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					}
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(c, Activator.CreateInstance(f.FieldType));
					}
				}
			}
		}

		private static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				&& IsSerializableType(f.FieldType);
		}

		private static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
			{
				return true;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializableType(t.GetGenericArguments()[0]);
			}
			return IsSerializableClass(t);
		}

		private static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false)
				&& !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
		}

		private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object unityObject = value as Object;
			if ((object)unityObject != null)
			{
				Object mapped;
				return map != null && map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
			}
			if (type.IsValueType || value is string)
			{
				return value;
			}
			if (type.IsArray)
			{
				Array source = (Array)value;
				Type element = type.GetElementType();
				Array copy = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), element, map, depth), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, element, map, depth));
				}
				return copy;
			}
			if (depth >= MaxDepth)
			{
				return null;
			}
			object instance;
			try
			{
				instance = Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				instance = RuntimeHelpers.GetUninitializedObject(type);
			}
			CopyFields(value, instance, type, map, depth + 1);
			return instance;
		}

		/// <summary>For a shallow copy of a plain engine object: its arrays and lists become its own.</summary>
		internal static void DuplicateCollections(object copy)
		{
			for (Type t = copy.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsStatic || f.IsInitOnly)
					{
						continue;
					}
					object value = f.GetValue(copy);
					if (value is Array)
					{
						f.SetValue(copy, ((Array)value).Clone());
					}
					else if (value != null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(copy, Activator.CreateInstance(f.FieldType, value));
					}
				}
			}
		}
	}
}
