// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine input). The state is set by the host
// (headless input): SetMousePosition, SimulateMouseButtonDown/Up, SimulateKeyDown/Up, SimulateTouch. A "down"/"up"
// event set between frames is seen by GetKeyDown/GetMouseButtonDown/... during the next frame only (the frame loop
// counts Time.frameCount up at the end of each frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public partial struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static partial class Input
	{
		private static readonly object s_lock = new object();
		private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		private static readonly Dictionary<KeyCode, int> s_downFrame = new Dictionary<KeyCode, int>();
		private static readonly Dictionary<KeyCode, int> s_upFrame = new Dictionary<KeyCode, int>();
		private static Touch[] s_touches = new Touch[0];
		private static bool s_lifted;

		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled { get; set; } = true;

		private static int NextFrame
		{
			get { return Time.frameCount; }
		}

		private static bool IsFrame(Dictionary<KeyCode, int> frames, KeyCode key)
		{
			lock (s_lock)
			{
				int frame;
				return frames.TryGetValue(key, out frame) && frame == Time.frameCount;
			}
		}

		/// <summary>Forgets the keys held and pressed (Player.Reset: a new start counts its frames from 0 again).</summary>
		internal static void Reset()
		{
			lock (s_lock)
			{
				s_held.Clear();
				s_downFrame.Clear();
				s_upFrame.Clear();
				s_touches = new Touch[0];
				s_lifted = false;
			}
		}

		// ---- host side ----

		public static void SetMousePosition(Vector3 position)
		{
			mousePosition = position;
		}

		public static void SimulateKeyDown(KeyCode key)
		{
			lock (s_lock)
			{
				s_held.Add(key);
				s_downFrame[key] = NextFrame;
			}
		}

		public static void SimulateKeyUp(KeyCode key)
		{
			lock (s_lock)
			{
				s_held.Remove(key);
				s_upFrame[key] = NextFrame;
			}
		}

		public static void SimulateMouseButtonDown(int button)
		{
			SimulateKeyDown(KeyCode.Mouse0 + button);
		}

		public static void SimulateMouseButtonUp(int button)
		{
			SimulateKeyUp(KeyCode.Mouse0 + button);
		}

		/// <summary>The host's pointer as one touch: Began on a press, Moved on a move, Ended on a lift. The next frame sees
		/// it as last set (a touch lifted before any frame saw it still Began), and after that frame an ended touch is gone
		/// and a pressed one stands still.</summary>
		public static void SimulateTouch(Vector2 position, TouchPhase phase)
		{
			bool unseen = s_touches.Length > 0 && s_touches[0].phase == TouchPhase.Began;
			s_touches = new[] { new Touch { position = position, phase = unseen ? TouchPhase.Began : phase } };
			s_lifted = phase == TouchPhase.Ended;
		}

		/// <summary>At the end of a frame (Player.Frame): an ended touch is gone, a pressed one stands still.</summary>
		internal static void EndFrame()
		{
			if (s_lifted)
			{
				s_touches = new Touch[0];
				s_lifted = false;
			}
			for (int i = 0; i < s_touches.Length; i++)
			{
				s_touches[i].phase = TouchPhase.Stationary;
			}
		}

		// ---- app side ----

		public static bool GetKey(KeyCode key)
		{
			lock (s_lock)
			{
				return s_held.Contains(key);
			}
		}

		public static bool GetKeyDown(KeyCode key) { return IsFrame(s_downFrame, key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])s_touches.Clone(); }
		}

	}
}
