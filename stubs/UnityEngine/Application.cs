// Stand-in for Unity's engine: UnityEngine.Application (no Unity source recalled; written from the callers and Unity's
// documented behaviour). Paths come from the stand-in's settings (StandIn.Player: AssetsRoot, PersistentDataPath);
// platform, version and identifier are settings too; OpenURL is recorded; Quit sends OnApplicationQuit.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Spanish = 34,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}

	public enum UserAuthorization
	{
		WebCam = 1,
		Microphone = 2
	}

	public static partial class Application
	{
		public static RuntimePlatform platform
		{
			get { return Player.Platform; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isMobilePlatform
		{
			get { return Player.Platform == RuntimePlatform.IPhonePlayer || Player.Platform == RuntimePlatform.Android; }
		}

		public static string version
		{
			get { return Player.Version; }
		}

		public static string unityVersion
		{
			get { return "5.6.0f3"; }
		}

		public static string productName
		{
			get { return Player.ProductName; }
		}

		public static string identifier
		{
			get { return Player.Identifier; }
		}

		[Obsolete("bundleIdentifier is deprecated. Please use identifier instead.")]
		public static string bundleIdentifier
		{
			get { return Player.Identifier; }
		}

		/// <summary>The web player's data file path: empty, this is no web player.</summary>
		public static string srcValue
		{
			get { return ""; }
		}

		public static string dataPath
		{
			get { return Player.AssetsRoot; }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(Player.AssetsRoot, "StreamingAssets"); }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Player.PersistentDataPath;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Player.PersistentDataPath, "Cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get { return Player.SystemLanguage; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static void OpenURL(string url)
		{
			Player.OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Player.Quit();
		}

		/// <summary>True when the scene's plain file is there (Assets/Scenes/&lt;name&gt;.json).</summary>
		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return Engine.ScenePath(levelName) != null;
		}

		private static UserAuthorization s_granted;

		/// <summary>The request is answered at once: the user allows it (the stand-in devices are there to be used).</summary>
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
		{
			s_granted |= mode;
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		public static bool HasUserAuthorization(UserAuthorization mode)
		{
			return (s_granted & mode) == mode;
		}
	}
}
