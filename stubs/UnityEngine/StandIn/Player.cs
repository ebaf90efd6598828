// Part of the stand-in for Unity's engine (no Unity source recalled): the player loop that Unity would run, driven by
// the host (or a test). Settings (assets folder, data folder, frame step, platform, version), Boot(first scene),
// Frame() and helpers, Post() for callbacks from other threads, and the list of live root objects.
//
// One frame: pending scene loads; Start of the components that have not started; the posted callbacks; FixedUpdate
// (fixed step); Update; due Invokes; coroutines; LateUpdate; OnGUI; WaitForEndOfFrame coroutines; due Destroys; the
// touches age; then the game clock advances one step and frameCount by one.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine.StandIn
{
	public static class Player
	{
		private static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
		private static readonly SemaphoreSlim s_postSignal = new SemaphoreSlim(0);
		private static int s_pendingAsync;
		private static string s_assetsRoot;
		private static string s_persistentDataPath;

		/// <summary>Game seconds per frame (default 0.05).</summary>
		public static float FrameSeconds = 0.05f;

		/// <summary>Application.platform (default Android: the app's plugin calls go to the Android stand-ins, which do nothing).</summary>
		public static RuntimePlatform Platform = RuntimePlatform.Android;

		/// <summary>Application.version (default "1.0.0").</summary>
		public static string Version = "1.0.0";

		/// <summary>Application.identifier.</summary>
		public static string Identifier = "com.cydavik.app";

		/// <summary>Application.productName.</summary>
		public static string ProductName = "CYDAVIK";

		/// <summary>Application.systemLanguage.</summary>
		public static SystemLanguage SystemLanguage = SystemLanguage.English;

		/// <summary>Every URL passed to Application.OpenURL, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; private set; }

		/// <summary>The folder holding Resources/ and Scenes/: env CYDAVIK_ASSETS, else the first
		/// "Assets" found walking up from the program's folder or the current folder.</summary>
		public static string AssetsRoot
		{
			get
			{
				if (s_assetsRoot == null)
				{
					s_assetsRoot = FindAssetsRoot();
				}
				return s_assetsRoot;
			}
			set
			{
				s_assetsRoot = value;
				Resources.ClearCache();
			}
		}

		/// <summary>Application.persistentDataPath: env CYDAVIK_DATA, else a folder under the system temp folder.</summary>
		public static string PersistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("CYDAVIK_DATA");
					s_persistentDataPath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Path.GetTempPath(), "CYDAVIK", "persistent");
				}
				return s_persistentDataPath;
			}
			set
			{
				s_persistentDataPath = value;
			}
		}

		private static string FindAssetsRoot()
		{
			string env = Environment.GetEnvironmentVariable("CYDAVIK_ASSETS");
			if (!string.IsNullOrEmpty(env))
			{
				return env;
			}
			foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "Assets");
					if (Directory.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return Path.Combine(Environment.CurrentDirectory, "Assets");
		}

		/// <summary>Destroys every object (OnDisable/OnDestroy run), forgets the scenes, the clock, the queues, the input
		/// and the loaded assets.</summary>
		public static void Reset()
		{
			// Outside work of the previous start (an HTTP request still under way) ends first, so that its completion
			// is dropped with the rest instead of reaching the next start.
			SpinWait.SpinUntil(() => Volatile.Read(ref s_pendingAsync) <= 0, TimeSpan.FromSeconds(10));
			Action ignored;
			while (s_posted.TryDequeue(out ignored))
			{
			}
			SceneLoads.Clear();
			Engine.Reset();
			Input.Reset();
			Resources.ClearCache();
			OpenedUrls.Clear();
			QuitRequested = false;
		}

		/// <summary>Reset, then loads the first scene at once (its objects' Awake/OnEnable run); Start comes with the
		/// first Frame().</summary>
		public static void Boot(string firstScene)
		{
			Reset();
			if (!SceneLoads.LoadNow(firstScene, SceneManagement.LoadSceneMode.Single))
			{
				throw new InvalidOperationException("Scene '" + firstScene + "' not found under " + Path.Combine(AssetsRoot, "Scenes"));
			}
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			WaitForAsyncWork();
			SceneLoads.Process();

			List<Component> components = Engine.Components;
			// Start: also for the components added by another's Start in this pass.
			for (int i = 0; i < components.Count; i++)
			{
				Component c = components[i];
				if (c.siStarted || !c.siAwoken || !Runs(c))
				{
					continue;
				}
				c.siStarted = true;
				Lifecycle life = Lifecycle.Of(c.GetType());
				object result = Lifecycle.Call(c, life.Start);
				System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
				MonoBehaviour mb = c as MonoBehaviour;
				if (routine != null && (object)mb != null)
				{
					mb.StartCoroutine(routine);
				}
			}

			// The posted callbacks (web replies) come after the Start pass, as Unity delivers them in the frame's
			// update: a component's Start runs before the first frame in which it can get a reply.
			int count = s_posted.Count;
			Action action;
			for (int i = 0; i < count && s_posted.TryDequeue(out action); i++)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}

			Component[] started = components.ToArray();
			while (Engine.FixedTime + Engine.FixedDeltaTime <= Engine.GameTime + 1e-6)
			{
				Engine.FixedTime += Engine.FixedDeltaTime;
				CallAll(started, l => l.FixedUpdate);
			}
			CallAll(started, l => l.Update);
			Engine.RunInvokes();
			CoroutineRunner.RunFramePass();
			CallAll(components.ToArray(), l => l.LateUpdate);
			GUI.siButtons.Clear();
			CallAll(components.ToArray(), l => l.OnGUI);
			CoroutineRunner.RunEndOfFramePass();
			Engine.ProcessPendingDestroys();
			Engine.Compact();
			Input.EndFrame();

			Engine.GameTime += FrameSeconds * Engine.TimeScale;
			Engine.UnscaledTime += FrameSeconds;
			Engine.FrameCount++;
		}

		private static bool Runs(Component c)
		{
			return !c.siDestroyed && c.siGameObject.siState == ObjectState.Live && c.IsEnabledForLifecycle && c.siGameObject.activeInHierarchy;
		}

		private static void CallAll(Component[] list, Func<Lifecycle, System.Reflection.MethodInfo> pick)
		{
			foreach (Component c in list)
			{
				if (!c.siStarted || !Runs(c))
				{
					continue;
				}
				System.Reflection.MethodInfo method = pick(Lifecycle.Of(c.GetType()));
				if (method != null)
				{
					Lifecycle.Call(c, method);
				}
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		/// <summary>Runs frames until that many seconds have gone by on the (unscaled) clock.</summary>
		public static void Wait(float seconds)
		{
			double until = Engine.UnscaledTime + seconds;
			while (Engine.UnscaledTime + 1e-6 < until)
			{
				Frame();
			}
		}

		/// <summary>Runs frames until cond() holds (checked before each frame); false if maxFrames ran out first.</summary>
		public static bool RunUntil(Func<bool> cond, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (cond())
				{
					return true;
				}
				Frame();
			}
			return cond();
		}

		/// <summary>Queues an action for the start of the next frame (any thread).</summary>
		public static void Post(Action action)
		{
			if (action == null)
			{
				return;
			}
			s_posted.Enqueue(action);
			s_postSignal.Release();
		}

		/// <summary>Tells the loop that outside work (an HTTP request...) is under way; end it with EndAsync. While any
		/// is under way and nothing is posted, a frame waits up to FrameSeconds of real time for a post, so frames
		/// keep pace with the outside work instead of racing past it.</summary>
		public static void BeginAsync()
		{
			Interlocked.Increment(ref s_pendingAsync);
		}

		/// <summary>Posts the completion (may be null) and ends the outside work begun with BeginAsync.</summary>
		public static void EndAsync(Action completion)
		{
			if (completion != null)
			{
				s_posted.Enqueue(completion);
			}
			Interlocked.Decrement(ref s_pendingAsync);
			s_postSignal.Release();
		}

		private static void WaitForAsyncWork()
		{
			while (s_postSignal.CurrentCount > 0 && s_postSignal.Wait(0))
			{
			}
			if (s_posted.IsEmpty && Volatile.Read(ref s_pendingAsync) > 0)
			{
				s_postSignal.Wait(TimeSpan.FromSeconds(FrameSeconds));
			}
		}

		/// <summary>The live root objects: the loaded scenes' (active scene first) then the DontDestroyOnLoad ones.</summary>
		public static GameObject[] Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			if (Engine.HasActiveScene)
			{
				roots.AddRange(Engine.ActiveSceneData.Roots);
			}
			foreach (SceneData scene in Engine.LoadedScenes)
			{
				if (!Engine.HasActiveScene || scene != Engine.ActiveSceneData)
				{
					roots.AddRange(scene.Roots);
				}
			}
			roots.AddRange(Engine.DontDestroyScene.Roots);
			return roots.ToArray();
		}

		/// <summary>Registers how a missing art asset of that type (Texture2D, Sprite, AudioClip...) is made for
		/// Resources.Load: the function gets the Resources path and returns the object (or null for none).
		/// Without one, a blank object of the type is made with its parameterless constructor. The type's static
		/// constructor runs before the lookup, so a type can register its own factory there.</summary>
		public static void RegisterAssetFactory(Type type, Func<string, Object> factory)
		{
			Resources.Factories[type] = factory;
		}

		/// <summary>Sends OnApplicationPause(paused) to every live component that has it.</summary>
		public static void Pause(bool paused)
		{
			Engine.Broadcast(l => l.OnApplicationPause, new object[] { paused });
		}

		/// <summary>Sends OnApplicationFocus(focused) to every live component that has it.</summary>
		public static void Focus(bool focused)
		{
			Engine.Broadcast(l => l.OnApplicationFocus, new object[] { focused });
		}

		internal static void Quit()
		{
			if (QuitRequested)
			{
				return;
			}
			QuitRequested = true;
			Engine.Broadcast(l => l.OnApplicationQuit, null);
		}
	}
}
