// Stand-in for UnityEngine device APIs (Unity engine): Screen (size settable by the host), ScreenOrientation,
// SleepTimeout, SystemInfo, TouchScreenKeyboard (+ type), Caching, ColorUtility, LayerMask. Defaults describe a
// 1024x768 landscape tablet at 132 dpi.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
	}

	public static partial class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static partial class Screen
	{
		private static ScreenOrientation s_orientation = ScreenOrientation.LandscapeLeft;

		/// <summary>Settable so the host (and tests) can play a phone or a tablet.</summary>
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static float dpi { get; set; } = 132f;
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		/// <summary>Turning between portrait and landscape swaps width and height, as on a device.</summary>
		public static ScreenOrientation orientation
		{
			get { return s_orientation; }
			set
			{
				if (value == ScreenOrientation.Unknown || value == ScreenOrientation.AutoRotation)
				{
					return;
				}
				bool wasPortrait = width < height;
				bool nowPortrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if (wasPortrait != nowPortrait)
				{
					int w = width;
					width = height;
					height = w;
				}
				s_orientation = value;
			}
		}
	}

	public static partial class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))); } }
		public static string deviceModel { get { return "Headless"; } }
		public static string operatingSystem { get { return StandIn.Player.Platform == RuntimePlatform.Android ? "Android OS 13" : Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int maxTextureSize { get { return 8192; } }
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7,
	}

	/// <summary>An on-screen keyboard: open until the host (or the app) sets text and done, or deactivates it.</summary>
	public partial class TouchScreenKeyboard
	{
		private TouchScreenKeyboard(string text, TouchScreenKeyboardType type)
		{
			this.text = text ?? "";
			this.type = type;
			active = true;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return new TouchScreenKeyboard(text, keyboardType);
		}

		public string text { get; set; }
		public TouchScreenKeyboardType type { get; private set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }
	}

	public static partial class Caching
	{
		public static bool ready { get { return true; } }

		/// <summary>Forgets the bundles WWW.LoadFromCacheOrDownload keeps.</summary>
		public static bool ClearCache()
		{
			WWW.ClearBundleCache();
			return true;
		}
	}

	public static partial class ColorUtility
	{
		private static readonly Dictionary<string, Color> s_named = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
		{
			{ "red", Color.red }, { "cyan", new Color(0f, 1f, 1f) }, { "blue", Color.blue }, { "darkblue", new Color(0f, 0f, 160f / 255f) },
			{ "lightblue", new Color(173f / 255f, 216f / 255f, 230f / 255f) }, { "purple", new Color(128f / 255f, 0f, 128f / 255f) },
			{ "yellow", new Color(1f, 1f, 0f) }, { "lime", Color.green }, { "fuchsia", Color.magenta }, { "magenta", Color.magenta },
			{ "white", Color.white }, { "silver", new Color(192f / 255f, 192f / 255f, 192f / 255f) }, { "grey", new Color(128f / 255f, 128f / 255f, 128f / 255f) },
			{ "gray", new Color(128f / 255f, 128f / 255f, 128f / 255f) }, { "black", Color.black }, { "orange", new Color(1f, 165f / 255f, 0f) },
			{ "brown", new Color(165f / 255f, 42f / 255f, 42f / 255f) }, { "maroon", new Color(128f / 255f, 0f, 0f) },
			{ "green", new Color(0f, 128f / 255f, 0f) }, { "olive", new Color(128f / 255f, 128f / 255f, 0f) }, { "navy", new Color(0f, 0f, 128f / 255f) },
			{ "teal", new Color(0f, 128f / 255f, 128f / 255f) }, { "aqua", new Color(0f, 1f, 1f) },
		};

		/// <summary>"#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a named colour.</summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = Color.black;
			if (string.IsNullOrEmpty(htmlString))
			{
				return false;
			}
			if (htmlString[0] != '#')
			{
				return s_named.TryGetValue(htmlString, out color);
			}
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = "";
				foreach (char c in hex)
				{
					wide += new string(c, 2);
				}
				hex = wide;
			}
			if (hex.Length != 6 && hex.Length != 8)
			{
				return false;
			}
			uint value;
			if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
			{
				return false;
			}
			if (hex.Length == 6)
			{
				value = (value << 8) | 0xFF;
			}
			color = new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
			return true;
		}
	}

	public partial struct LayerMask
	{
		private static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public int value { get; set; }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

		/// <summary>Unity's built-in layers only (no project settings headless); -1 for any other name.</summary>
		public static int NameToLayer(string layerName)
		{
			int index = Array.IndexOf(s_layers, layerName);
			return string.IsNullOrEmpty(layerName) ? -1 : index;
		}
	}
}
