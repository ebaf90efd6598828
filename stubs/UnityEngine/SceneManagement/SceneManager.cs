// Stand-in for Unity's engine: UnityEngine.SceneManagement (no Unity source recalled; written from the app's callers
// and Unity's documented behaviour). A scene is built from its plain file <AssetsRoot>/Scenes/<name>.json
// ({ "roots": [ view, ... ] }, see StandIn/ViewBuilder.cs). LoadScene and LoadSceneAsync take effect at the start of
// the next frame; a Single load first destroys every root not kept by DontDestroyOnLoad, then builds the new scene
// (Awake/OnEnable run), then raises activeSceneChanged and sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene : IEquatable<Scene>
	{
		private readonly int m_Handle;

		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		private SceneData Data
		{
			get { return Engine.SceneByHandle(m_Handle); }
		}

		public int handle
		{
			get { return m_Handle; }
		}

		public string name
		{
			get { return Data == null ? null : Data.Name; }
		}

		public string path
		{
			get { return Data == null ? null : Data.Path; }
		}

		public int buildIndex
		{
			get { return Data == null ? -1 : Data.BuildIndex; }
		}

		public bool isLoaded
		{
			get { return Data != null && Data.IsLoaded; }
		}

		public int rootCount
		{
			get { return Data == null ? 0 : Data.Roots.Count; }
		}

		public bool IsValid()
		{
			return Data != null;
		}

		public GameObject[] GetRootGameObjects()
		{
			return Data == null ? new GameObject[0] : Data.Roots.ToArray();
		}

		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			if (Data != null)
			{
				rootGameObjects.AddRange(Data.Roots);
			}
		}

		public static bool operator ==(Scene lhs, Scene rhs)
		{
			return lhs.m_Handle == rhs.m_Handle;
		}

		public static bool operator !=(Scene lhs, Scene rhs)
		{
			return lhs.m_Handle != rhs.m_Handle;
		}

		public bool Equals(Scene other)
		{
			return m_Handle == other.m_Handle;
		}

		public override bool Equals(object other)
		{
			return other is Scene && Equals((Scene)other);
		}

		public override int GetHashCode()
		{
			return m_Handle;
		}
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount
		{
			get { return Engine.LoadedScenes.Count; }
		}

		public static Scene GetActiveScene()
		{
			return Engine.ActiveSceneData.Handle;
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData scene in Engine.LoadedScenes)
			{
				if (scene.Name == name || scene.Path == name)
				{
					return scene.Handle;
				}
			}
			return default(Scene);
		}

		public static Scene GetSceneAt(int index)
		{
			return Engine.LoadedScenes[index].Handle;
		}

		public static bool SetActiveScene(Scene scene)
		{
			SceneData data = Engine.SceneByHandle(scene.handle);
			if (data == null || !data.IsLoaded || !Engine.LoadedScenes.Contains(data))
			{
				return false;
			}
			SceneData old = Engine.ActiveSceneData;
			Engine.ActiveSceneData = data;
			if (old != data)
			{
				RaiseActiveSceneChanged(old, data);
			}
			return true;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		/// <summary>Loads on the next frame, as Unity does.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (Engine.ScenePath(sceneName) == null)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			SceneLoads.Queue(sceneName, mode, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		/// <summary>Loads at the start of a later frame (once allowSceneActivation is true); the operation is done then.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (Engine.ScenePath(sceneName) == null)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			SceneLoads.Queue(sceneName, mode, op);
			return op;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances.")]
		public static bool UnloadScene(Scene scene)
		{
			SceneData data = Engine.SceneByHandle(scene.handle);
			if (data == null || !data.IsLoaded)
			{
				return false;
			}
			SceneLoads.Unload(data);
			return true;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances.")]
		public static bool UnloadScene(string sceneName)
		{
			return UnloadScene(GetSceneByName(sceneName));
		}

		internal static void RaiseSceneLoaded(SceneData scene, LoadSceneMode mode)
		{
			UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
			if (handlers == null)
			{
				return;
			}
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try
				{
					((UnityAction<Scene, LoadSceneMode>)d)(scene.Handle, mode);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		internal static void RaiseSceneUnloaded(SceneData scene)
		{
			UnityAction<Scene> handlers = sceneUnloaded;
			if (handlers == null)
			{
				return;
			}
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try
				{
					((UnityAction<Scene>)d)(scene.Handle);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		internal static void RaiseActiveSceneChanged(SceneData from, SceneData to)
		{
			UnityAction<Scene, Scene> handlers = activeSceneChanged;
			if (handlers == null)
			{
				return;
			}
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try
				{
					((UnityAction<Scene, Scene>)d)(from == null ? default(Scene) : from.Handle, to.Handle);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}

namespace UnityEngine.StandIn
{
	using UnityEngine.SceneManagement;

	/// <summary>The queued scene loads and the load itself.</summary>
	internal static class SceneLoads
	{
		private sealed class Request
		{
			public string Name;
			public LoadSceneMode Mode;
			public AsyncOperation Operation;
		}

		private static readonly List<Request> s_queue = new List<Request>();

		internal static void Clear()
		{
			s_queue.Clear();
		}

		internal static void Queue(string name, LoadSceneMode mode, AsyncOperation op)
		{
			s_queue.Add(new Request { Name = name, Mode = mode, Operation = op });
		}

		/// <summary>Start of a frame: the queued loads run in order; an async one held back by
		/// allowSceneActivation = false stops at progress 0.9 and holds back the ones after it.</summary>
		internal static void Process()
		{
			while (s_queue.Count > 0)
			{
				Request request = s_queue[0];
				if (request.Operation != null && !request.Operation.allowSceneActivation)
				{
					request.Operation.SetProgress(0.9f);
					return;
				}
				s_queue.RemoveAt(0);
				LoadNow(request.Name, request.Mode);
				if (request.Operation != null)
				{
					request.Operation.Complete();
				}
			}
		}

		internal static bool LoadNow(string sceneName, LoadSceneMode mode)
		{
			string file = Engine.ScenePath(sceneName);
			if (file == null)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no file " + sceneName + ".json under " + System.IO.Path.Combine(Player.AssetsRoot, "Scenes"));
				return false;
			}
			string name = Engine.SceneName(sceneName);
			SceneData old = Engine.HasActiveScene ? Engine.ActiveSceneData : null;
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData loaded in Engine.LoadedScenes.ToArray())
				{
					Unload(loaded);
				}
			}
			SceneData scene = Engine.NewScene(name, "Assets/Scenes/" + name + ".unity", Engine.BuildIndexOf(name));
			Engine.LoadedScenes.Add(scene);
			if (mode == LoadSceneMode.Single)
			{
				Engine.ActiveSceneData = scene;
				Engine.LevelLoadTime = Engine.GameTime;
			}
			ViewBuilder.BuildScene(scene, file);
			scene.IsLoaded = true;
			if (mode == LoadSceneMode.Single && old != scene)
			{
				SceneManager.RaiseActiveSceneChanged(old, scene);
			}
			SceneManager.RaiseSceneLoaded(scene, mode);
			return true;
		}

		/// <summary>Destroys the scene's roots (OnDisable/OnDestroy at once) and raises sceneUnloaded.</summary>
		internal static void Unload(SceneData scene)
		{
			foreach (GameObject root in scene.Roots.ToArray())
			{
				Engine.DestroyNow(root);
			}
			scene.Roots.Clear();
			scene.IsLoaded = false;
			Engine.LoadedScenes.Remove(scene);
			if (Engine.HasActiveScene && Engine.ActiveSceneData == scene)
			{
				Engine.ActiveSceneData = Engine.LoadedScenes.Count > 0 ? Engine.LoadedScenes[0] : null;
			}
			SceneManager.RaiseSceneUnloaded(scene);
		}
	}
}
