// Stand-in for UnityEngine.GUI and GUIStyle (Unity engine immediate-mode GUI, used by debug overlays in OnGUI).
// Nothing is drawn headless and no control is ever clicked: Button is false, text fields give their text back.
using System;

namespace UnityEngine
{
	public partial class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public partial class GUIStyle
	{
		public GUIStyle()
		{
			normal = new GUIStyleState();
		}

		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public GUIStyleState normal { get; set; }
	}

	public static partial class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }

		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return text; }

		public static string TextArea(Rect position, string text) { return text; }
		public static string TextArea(Rect position, string text, GUIStyle style) { return text; }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
