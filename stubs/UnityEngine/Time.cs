// Stand-in for Unity's engine: UnityEngine.Time (no Unity source recalled; written from the callers and Unity's
// documented behaviour). The game clock advances a fixed step each frame (StandIn.Player.FrameSeconds), scaled by
// timeScale; the unscaled and "realtime" clocks advance the same step unscaled, so runs are repeatable.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static partial class Time
	{
		/// <summary>Game time at the start of this frame, in seconds.</summary>
		public static float time
		{
			get { return (float)Engine.GameTime; }
		}

		public static float deltaTime
		{
			get { return Player.FrameSeconds * Engine.TimeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return Player.FrameSeconds; }
		}

		public static float unscaledTime
		{
			get { return (float)Engine.UnscaledTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)Engine.UnscaledTime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(Engine.GameTime - Engine.LevelLoadTime); }
		}

		public static float timeScale
		{
			get { return Engine.TimeScale; }
			set { Engine.TimeScale = value < 0f ? 0f : value; }
		}

		public static int frameCount
		{
			get { return Engine.FrameCount; }
		}

		public static float fixedDeltaTime
		{
			get { return Engine.FixedDeltaTime; }
			set { Engine.FixedDeltaTime = value; }
		}
	}
}
