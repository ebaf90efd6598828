// Part of the stand-in for Unity's engine (no Unity source recalled; written from Unity's documented behaviour): the
// object world behind GameObject/Component. Live objects in creation order, the loaded scenes and their roots,
// AddComponent with [RequireComponent], activation (Awake/OnEnable, OnDisable), re-parenting, Destroy at the end of
// the frame and DestroyImmediate at once, Invoke timers, and the clocks the frame loop (Player) advances.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	internal enum ObjectState
	{
		Live,
		Asset,
		Building
	}

	internal sealed class SceneData
	{
		private static int s_nextHandle;

		public readonly int HandleId;
		public readonly string Name;
		public readonly string Path;
		public readonly int BuildIndex;
		public bool IsLoaded;
		public readonly List<GameObject> Roots = new List<GameObject>();

		public SceneData(string name, string path, int buildIndex)
		{
			HandleId = ++s_nextHandle;
			Name = name;
			Path = path;
			BuildIndex = buildIndex;
		}

		public Scene Handle
		{
			get { return new Scene(HandleId); }
		}
	}

	internal static class Engine
	{
		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<Component> s_components = new List<Component>();
		private static readonly Dictionary<int, SceneData> s_scenes = new Dictionary<int, SceneData>();
		internal static readonly List<SceneData> LoadedScenes = new List<SceneData>();
		private static SceneData s_active;
		private static SceneData s_dontDestroy;
		private static readonly List<KeyValuePair<Object, double>> s_pendingDestroy = new List<KeyValuePair<Object, double>>();
		private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		private static readonly HashSet<KeyValuePair<GameObject, Type>> s_adding = new HashSet<KeyValuePair<GameObject, Type>>();

		internal static double GameTime;
		internal static double UnscaledTime;
		internal static double LevelLoadTime;
		internal static double FixedTime;
		internal static float TimeScale = 1f;
		internal static float FixedDeltaTime = 0.02f;
		internal static int FrameCount;

		private sealed class InvokeEntry
		{
			public MonoBehaviour Target;
			public string Method;
			public double Due;
		}

		// ---- reset ----

		internal static void Reset()
		{
			foreach (SceneData scene in new List<SceneData>(LoadedScenes))
			{
				foreach (GameObject root in scene.Roots.ToArray())
				{
					DestroyNow(root);
				}
			}
			if (s_dontDestroy != null)
			{
				foreach (GameObject root in s_dontDestroy.Roots.ToArray())
				{
					DestroyNow(root);
				}
			}
			foreach (GameObject go in s_objects.ToArray())
			{
				DestroyNow(go);
			}
			s_objects.Clear();
			s_components.Clear();
			s_scenes.Clear();
			LoadedScenes.Clear();
			s_active = null;
			s_dontDestroy = null;
			s_pendingDestroy.Clear();
			s_invokes.Clear();
			CoroutineRunner.Clear();
			GameTime = 0;
			UnscaledTime = 0;
			LevelLoadTime = 0;
			FixedTime = 0;
			TimeScale = 1f;
			FrameCount = 0;
		}

		// ---- scenes ----

		internal static SceneData ActiveSceneData
		{
			get
			{
				if (s_active == null)
				{
					// Objects made before any scene load live in an unsaved scene, as in a new editor scene.
					s_active = NewScene("Untitled", "", -1);
					s_active.IsLoaded = true;
					LoadedScenes.Add(s_active);
				}
				return s_active;
			}
			set
			{
				s_active = value;
			}
		}

		internal static SceneData DontDestroyScene
		{
			get
			{
				if (s_dontDestroy == null)
				{
					s_dontDestroy = NewScene("DontDestroyOnLoad", "", -1);
					s_dontDestroy.IsLoaded = true;
				}
				return s_dontDestroy;
			}
		}

		internal static SceneData NewScene(string name, string path, int buildIndex)
		{
			SceneData scene = new SceneData(name, path, buildIndex);
			s_scenes[scene.HandleId] = scene;
			return scene;
		}

		internal static SceneData SceneByHandle(int handle)
		{
			SceneData scene;
			return s_scenes.TryGetValue(handle, out scene) ? scene : null;
		}

		internal static bool HasActiveScene
		{
			get { return s_active != null; }
		}

		/// <summary>The plain scene file for a scene name (or path), or null when there is none.</summary>
		internal static string ScenePath(string sceneName)
		{
			if (string.IsNullOrEmpty(sceneName))
			{
				return null;
			}
			string name = SceneName(sceneName);
			string path = System.IO.Path.Combine(Player.AssetsRoot, "Scenes", name + ".json");
			return File.Exists(path) ? path : null;
		}

		/// <summary>"Assets/Scenes/Foo.unity" or "Foo" -> "Foo".</summary>
		internal static string SceneName(string sceneName)
		{
			string name = sceneName.Replace('\\', '/');
			int slash = name.LastIndexOf('/');
			if (slash >= 0)
			{
				name = name.Substring(slash + 1);
			}
			if (name.EndsWith(".unity", StringComparison.OrdinalIgnoreCase))
			{
				name = name.Substring(0, name.Length - 6);
			}
			return name;
		}

		/// <summary>Position of the scene among the scene files (sorted by name), as a build list.</summary>
		internal static int BuildIndexOf(string name)
		{
			string dir = System.IO.Path.Combine(Player.AssetsRoot, "Scenes");
			if (!Directory.Exists(dir))
			{
				return -1;
			}
			List<string> names = new List<string>();
			foreach (string file in Directory.GetFiles(dir, "*.json"))
			{
				names.Add(System.IO.Path.GetFileNameWithoutExtension(file));
			}
			names.Sort(StringComparer.Ordinal);
			return names.IndexOf(name);
		}

		internal static SceneData SceneOf(GameObject go)
		{
			if ((object)go == null)
			{
				return null;
			}
			return go.siTransform.root.siGameObject.siScene;
		}

		internal static void AddRoot(GameObject go, SceneData scene)
		{
			go.siScene = scene;
			scene.Roots.Add(go);
		}

		internal static void MoveRootToScene(GameObject go, SceneData scene)
		{
			if (go.siScene == scene)
			{
				return;
			}
			if (go.siScene != null)
			{
				go.siScene.Roots.Remove(go);
			}
			AddRoot(go, scene);
		}

		// ---- live objects ----

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
			foreach (Component c in go.siComponents)
			{
				s_components.Add(c);
			}
		}

		/// <summary>A hierarchy built as a copy or from a plain file joins the world (no lifecycle yet).</summary>
		internal static void MakeLive(GameObject root)
		{
			foreach (GameObject go in Subtree(root))
			{
				go.siState = ObjectState.Live;
				Register(go);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < s_objects.Count; i++)
			{
				GameObject go = s_objects[i];
				if (!go.siDestroyed)
				{
					yield return go;
				}
			}
		}

		internal static List<Component> Components
		{
			get { return s_components; }
		}

		internal static IEnumerable<GameObject> Subtree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.siTransform.siChildren.ToArray())
			{
				foreach (GameObject go in Subtree(child.siGameObject))
				{
					yield return go;
				}
			}
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
		{
			if (type == null)
			{
				yield break;
			}
			if (type == typeof(GameObject))
			{
				foreach (GameObject go in LiveObjects())
				{
					if (go.activeInHierarchy)
					{
						yield return go;
					}
				}
				yield break;
			}
			for (int i = 0; i < s_components.Count; i++)
			{
				Component c = s_components[i];
				if (!c.siDestroyed && type.IsInstanceOfType(c) && c.siGameObject.activeInHierarchy)
				{
					yield return c;
				}
			}
		}

		/// <summary>Drops destroyed entries from the live lists (end of frame).</summary>
		internal static void Compact()
		{
			s_objects.RemoveAll(go => go.siDestroyed);
			s_components.RemoveAll(c => c.siDestroyed);
		}

		// ---- components ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return ReplaceTransform(go, type);
			}
			KeyValuePair<GameObject, Type> key = new KeyValuePair<GameObject, Type>(go, type);
			if (!s_adding.Add(key))
			{
				return null;
			}
			try
			{
				foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				{
					AddRequired(go, require.m_Type0);
					AddRequired(go, require.m_Type1);
					AddRequired(go, require.m_Type2);
				}
			}
			finally
			{
				s_adding.Remove(key);
			}
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			Cloner.FillEmptyCollections(c);
			c.siGameObject = go;
			go.siComponents.Add(c);
			if (go.siState == ObjectState.Live)
			{
				s_components.Add(c);
				if (go.activeInHierarchy)
				{
					AwakeAndEnable(c);
				}
			}
			return c;
		}

		private static void AddRequired(GameObject go, Type required)
		{
			if (required == null || go.siDestroyed || (object)go.GetComponent(required) != null)
			{
				return;
			}
			if (required.IsAbstract || !typeof(Component).IsAssignableFrom(required))
			{
				Debug.LogWarning("RequireComponent: cannot add '" + required + "' to '" + go.name + "'");
				return;
			}
			AddComponent(go, required);
		}

		/// <summary>A RectTransform takes the place of the plain Transform (same hierarchy and values).</summary>
		private static Component ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.siTransform;
			if (type.IsInstanceOfType(old))
			{
				return old;
			}
			Transform t = (Transform)Activator.CreateInstance(type, true);
			t.siGameObject = go;
			t.siParent = old.siParent;
			t.siLocalPosition = old.siLocalPosition;
			t.siLocalRotation = old.siLocalRotation;
			t.siLocalScale = old.siLocalScale;
			t.siChildren.AddRange(old.siChildren);
			foreach (Transform child in t.siChildren)
			{
				child.siParent = t;
			}
			if ((object)old.siParent != null)
			{
				List<Transform> siblings = old.siParent.siChildren;
				siblings[siblings.IndexOf(old)] = t;
			}
			old.siChildren.Clear();
			old.siParent = null;
			old.siDestroyed = true;
			go.siComponents[go.siComponents.IndexOf(old)] = t;
			go.siTransform = t;
			if (go.siState == ObjectState.Live)
			{
				s_components.Add(t);
			}
			return t;
		}

		// ---- lifecycle ----

		internal static void AwakeAndEnable(Component c)
		{
			Lifecycle life = Lifecycle.Of(c.GetType());
			if (!c.siAwoken)
			{
				c.siAwoken = true;
				Lifecycle.Call(c, life.Awake);
			}
			if (!c.siDestroyed && !c.siEnableCalled && c.IsEnabledForLifecycle && c.siGameObject.activeInHierarchy)
			{
				c.siEnableCalled = true;
				Lifecycle.Call(c, life.OnEnable);
			}
		}

		private static void Disable(Component c)
		{
			if (c.siEnableCalled)
			{
				c.siEnableCalled = false;
				Lifecycle.Call(c, Lifecycle.Of(c.GetType()).OnDisable);
			}
		}

		/// <summary>The hierarchy under go has just become active: Awake (first time) and OnEnable.</summary>
		internal static void Activate(GameObject go)
		{
			if (go.siDestroyed || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.siComponents.ToArray())
			{
				if (!c.siDestroyed && go.activeInHierarchy)
				{
					AwakeAndEnable(c);
				}
			}
			foreach (Transform child in go.siTransform.siChildren.ToArray())
			{
				if (child.siGameObject.siActiveSelf)
				{
					Activate(child.siGameObject);
				}
			}
		}

		/// <summary>The hierarchy under go has just become inactive: OnDisable, and its coroutines stop.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Subtree(go))
			{
				foreach (Component c in g.siComponents.ToArray())
				{
					Disable(c);
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null)
					{
						CoroutineRunner.StopAll(mb);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b.siGameObject;
			if ((object)go == null || go.siState != ObjectState.Live || b.siDestroyed || !go.activeInHierarchy)
			{
				return;
			}
			if (b.enabled)
			{
				AwakeAndEnable(b);
			}
			else
			{
				Disable(b);
			}
		}

		/// <summary>Sends OnApplicationPause/Focus/Quit to every live component that has it.</summary>
		internal static void Broadcast(Func<Lifecycle, System.Reflection.MethodInfo> pick, object[] args)
		{
			foreach (Component c in s_components.ToArray())
			{
				if (!c.siDestroyed && c.siAwoken)
				{
					Lifecycle.Call(c, pick(Lifecycle.Of(c.GetType())), args);
				}
			}
		}

		// ---- hierarchy ----

		internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
		{
			if ((object)parent != null && parent.IsChildOf(t))
			{
				Debug.LogError("SetParent: '" + t.name + "' cannot become a child of itself or of its own child.");
				return;
			}
			if (ReferenceEquals(t.siParent, parent))
			{
				return;
			}
			GameObject go = t.siGameObject;
			bool wasActive = go.activeInHierarchy;
			Vector3 worldPosition = t.position;
			Quaternion worldRotation = t.rotation;
			Vector3 worldScale = t.lossyScale;
			SceneData oldScene = SceneOf(go);
			if ((object)t.siParent != null)
			{
				t.siParent.siChildren.Remove(t);
			}
			else if (go.siScene != null)
			{
				go.siScene.Roots.Remove(go);
			}
			go.siScene = null;
			t.siParent = parent;
			if ((object)parent != null)
			{
				parent.siChildren.Add(t);
			}
			else
			{
				SceneData scene = oldScene ?? (go.siState == ObjectState.Live ? ActiveSceneData : null);
				if (scene != null)
				{
					AddRoot(go, scene);
				}
			}
			if (worldPositionStays)
			{
				t.position = worldPosition;
				t.rotation = worldRotation;
				if ((object)parent == null)
				{
					t.siLocalScale = worldScale;
				}
				else
				{
					Vector3 ps = parent.lossyScale;
					t.siLocalScale = new Vector3(ps.x == 0f ? worldScale.x : worldScale.x / ps.x,
						ps.y == 0f ? worldScale.y : worldScale.y / ps.y, ps.z == 0f ? worldScale.z : worldScale.z / ps.z);
				}
			}
			bool nowActive = go.activeInHierarchy;
			if (go.siState == ObjectState.Live && wasActive != nowActive)
			{
				if (nowActive)
				{
					Activate(go);
				}
				else
				{
					Deactivate(go);
				}
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_pendingDestroy.Add(new KeyValuePair<Object, double>(obj, GameTime + delay));
		}

		/// <summary>End of frame: the destroys that are due take effect.</summary>
		internal static void ProcessPendingDestroys()
		{
			if (s_pendingDestroy.Count == 0)
			{
				return;
			}
			List<KeyValuePair<Object, double>> due = new List<KeyValuePair<Object, double>>();
			for (int i = 0; i < s_pendingDestroy.Count; i++)
			{
				if (s_pendingDestroy[i].Value <= GameTime + 1e-6)
				{
					due.Add(s_pendingDestroy[i]);
					s_pendingDestroy.RemoveAt(i);
					i--;
				}
			}
			foreach (KeyValuePair<Object, double> entry in due)
			{
				if (Object.IsAlive(entry.Key))
				{
					DestroyNow(entry.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.siDestroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				DestroyComponent(c);
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if ((object)so != null)
			{
				so.siDestroy();
			}
			obj.siDestroyed = true;
			Resources.Forget(obj);
		}

		private static void DestroyComponent(Component c)
		{
			GameObject go = c.siGameObject;
			if ((object)go != null && go.siState == ObjectState.Live)
			{
				Disable(c);
				if (c.siAwoken)
				{
					Lifecycle.Call(c, Lifecycle.Of(c.GetType()).OnDestroy);
				}
			}
			Forget(c);
			if ((object)go != null)
			{
				go.siComponents.Remove(c);
			}
		}

		private static void Forget(Component c)
		{
			c.siDestroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				CoroutineRunner.StopAll(mb);
				s_invokes.RemoveAll(e => ReferenceEquals(e.Target, mb));
			}
		}

		private static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = new List<GameObject>(Subtree(root));
			if (root.siState == ObjectState.Live)
			{
				foreach (GameObject go in all)
				{
					foreach (Component c in go.siComponents.ToArray())
					{
						Disable(c);
					}
				}
				foreach (GameObject go in all)
				{
					foreach (Component c in go.siComponents.ToArray())
					{
						if (c.siAwoken && !c.siDestroyed)
						{
							Lifecycle.Call(c, Lifecycle.Of(c.GetType()).OnDestroy);
						}
					}
				}
			}
			if (root.siDestroyed)
			{
				return;
			}
			Transform t = root.siTransform;
			if ((object)t.siParent != null)
			{
				t.siParent.siChildren.Remove(t);
				t.siParent = null;
			}
			else if (root.siScene != null)
			{
				root.siScene.Roots.Remove(root);
			}
			foreach (GameObject go in all)
			{
				go.siDestroyed = true;
				foreach (Component c in go.siComponents)
				{
					Forget(c);
				}
			}
			Resources.Forget(root);
		}

		// ---- Invoke ----

		internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay)
		{
			s_invokes.Add(new InvokeEntry { Target = target, Method = method, Due = GameTime + delay });
		}

		internal static void RunInvokes()
		{
			List<InvokeEntry> due = s_invokes.FindAll(e => e.Due <= GameTime + 1e-6);
			s_invokes.RemoveAll(e => e.Due <= GameTime + 1e-6);
			foreach (InvokeEntry entry in due)
			{
				if (!Object.IsAlive(entry.Target))
				{
					continue;
				}
				System.Reflection.MethodInfo method = Lifecycle.FindMethod(entry.Target.GetType(), entry.Method);
				if (method == null || method.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + entry.Target.GetType().Name + "." + entry.Method + " couldn't be called.");
					continue;
				}
				Lifecycle.Call(entry.Target, method);
			}
		}
	}
}
