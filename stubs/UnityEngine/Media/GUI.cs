// Stand-in for UnityEngine.GUI and GUIStyle (Unity engine immediate-mode GUI, used by debug overlays in OnGUI).
// Nothing is drawn headless: text fields give their text back, and a text button is clicked only when the host
// names its label (siClick), on the next OnGUI pass, once.
using System;
using System.Collections.Generic;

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

		/// <summary>The labels of the text buttons drawn in the last OnGUI pass.</summary>
		public static readonly List<string> siButtons = new List<string>();

		/// <summary>The label of the button that the next OnGUI pass reports as clicked.</summary>
		public static string siClick;

		public static bool Button(Rect position, string text)
		{
			siButtons.Add(text);
			if (siClick != text)
			{
				return false;
			}
			siClick = null;
			return true;
		}

		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }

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
