// Stand-in for Unity's engine: UnityEngine.GameObject (no Unity source recalled; written from the app's callers and
// Unity's documented behaviour). AddComponent adds the [RequireComponent] types first (skipping those present), then
// calls Awake and OnEnable at once on an active object; SetActive runs OnEnable/OnDisable down the hierarchy;
// GetComponent(s)InChildren/InParent see inactive objects only when asked to.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> siComponents = new List<Component>();
		internal Transform siTransform;
		internal bool siActiveSelf = true;
		/// <summary>Live: in a scene, with lifecycle. Otherwise an asset (a loaded prefab) or a hierarchy being built.</summary>
		internal ObjectState siState;
		/// <summary>The scene of a root object (children take their root's).</summary>
		internal SceneData siScene;
		private string m_siTag = "Untagged";
		private int m_siLayer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, ObjectState.Live)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, ObjectState.Live)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		/// <summary>A new object: live ones become roots of the active scene at once.</summary>
		internal GameObject(string name, ObjectState state)
		{
			this.name = name;
			siState = state;
			siTransform = Transform.CreatePlain();
			siTransform.siGameObject = this;
			siComponents.Add(siTransform);
			if (state == ObjectState.Live)
			{
				Engine.AddRoot(this, Engine.ActiveSceneData);
				Engine.Register(this);
			}
		}

		public Transform transform
		{
			get { return siTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_siTag; }
			set { m_siTag = value; }
		}

		public int layer
		{
			get { return m_siLayer; }
			set { m_siLayer = value; }
		}

		public Scene scene
		{
			get
			{
				SceneData data = Engine.SceneOf(this);
				return data == null ? default(Scene) : data.Handle;
			}
		}

		public bool CompareTag(string tag)
		{
			return m_siTag == tag;
		}

		// ---- activity ----

		public bool activeSelf
		{
			get { return siActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = siTransform; (object)t != null; t = t.siParent)
				{
					if (!t.siGameObject.siActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (siActiveSelf == value || siDestroyed)
			{
				return;
			}
			bool was = activeInHierarchy;
			siActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now && siState == ObjectState.Live)
			{
				if (now)
				{
					Engine.Activate(this);
				}
				else
				{
					Engine.Deactivate(this);
				}
			}
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (siDestroyed)
			{
				return null;
			}
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added");
				return null;
			}
			return Engine.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in siComponents)
			{
				if (!c.siDestroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in siComponents)
			{
				if (!c.siDestroyed && (c.GetType().Name == type || c.GetType().FullName == type))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			GetComponents(list);
			return list.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in siComponents)
			{
				if (!c.siDestroyed && c is T)
				{
					results.Add((T)(object)c);
				}
			}
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in siComponents)
			{
				if (!c.siDestroyed && type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in ComponentsInChildren(type, includeInactive))
			{
				return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			GetComponentsInChildren(false, results);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in ComponentsInChildren(typeof(T), includeInactive))
			{
				results.Add((T)(object)c);
			}
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return new List<Component>(ComponentsInChildren(type, includeInactive)).ToArray();
		}

		/// <summary>Depth first, this object first; inactive objects only if asked.</summary>
		internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			if (siDestroyed || (!includeInactive && !activeInHierarchy))
			{
				yield break;
			}
			foreach (Component c in siComponents.ToArray())
			{
				if (!c.siDestroyed && type.IsInstanceOfType(c))
				{
					yield return c;
				}
			}
			foreach (Transform child in siTransform.siChildren.ToArray())
			{
				foreach (Component c in child.siGameObject.ComponentsInChildren(type, includeInactive))
				{
					yield return c;
				}
			}
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T), false);
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInParent(typeof(T), includeInactive);
		}

		public Component GetComponentInParent(Type type)
		{
			return GetComponentInParent(type, false);
		}

		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			foreach (Component c in ComponentsInParent(type, includeInactive))
			{
				return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (Component c in ComponentsInParent(typeof(T), includeInactive))
			{
				list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		/// <summary>This object first, then up to the root; inactive objects only if asked.</summary>
		internal IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
		{
			for (Transform t = siTransform; (object)t != null; t = t.siParent)
			{
				GameObject go = t.siGameObject;
				if (!includeInactive && !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.siComponents.ToArray())
				{
					if (!c.siDestroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		// ---- finding ----

		/// <summary>An active object by name, or by path "a/b" ("/a/b": from a root).</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string path = fromRoot ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.name != first || (fromRoot && (object)go.siTransform.siParent != null) || !go.activeInHierarchy)
				{
					continue;
				}
				if (slash < 0)
				{
					return go;
				}
				Transform found = go.siTransform.Find(path.Substring(slash + 1));
				if ((object)found != null && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.m_siTag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (go.m_siTag == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
