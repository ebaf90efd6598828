/*
 * Stand-in for the MEC coroutine runner (MovementEffects.Timing), written from the app's callers:
 * RunCoroutine(IEnumerator<float>[, tag] or [, Segment]), WaitForSeconds (returns the time to wait
 * until), KillCoroutines(tag), KillAllCoroutines. Coroutines advance once a frame on a hidden runner
 * object (made on first use, kept across scene loads): a yielded value at or below the local time
 * (e.g. 0) waits one frame, a larger one waits until the local time reaches it. The local time is the
 * sum of Time.deltaTime over the frames; a coroutine steps at most once a frame. Segment is the tree's own enum (src/MovementEffects).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
	public class Timing : MonoBehaviour
	{
		private sealed class Routine
		{
			public IEnumerator<float> enumerator;
			public string tag;
			public Segment segment;
			public float waitUntil;
			public int frame;
			public bool killed;
		}

		private static Timing s_Instance;
		private static float s_LocalTime;
		private static readonly List<Routine> s_Routines = new List<Routine>();

		/// The time of the segment now running, in seconds since the runner started.
		public static float LocalTime
		{
			get { return s_LocalTime; }
		}

		private static void EnsureInstance()
		{
			if (s_Instance != null)
			{
				return;
			}
			GameObject go = new GameObject("[Timing]");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<Timing>();
		}

		public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine)
		{
			return RunCoroutine(coroutine, Segment.Update, null);
		}

		public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, string tag)
		{
			return RunCoroutine(coroutine, Segment.Update, tag);
		}

		public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, Segment segment)
		{
			return RunCoroutine(coroutine, segment, null);
		}

		public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
		{
			if (coroutine == null)
			{
				return null;
			}
			EnsureInstance();
			Routine routine = new Routine { enumerator = coroutine, tag = tag, segment = segment, frame = Time.frameCount };
			s_Routines.Add(routine);
			// Like MEC, the coroutine runs up to its first yield at once.
			Advance(routine);
			return coroutine;
		}

		public static float WaitForSeconds(float waitTime)
		{
			if (float.IsNaN(waitTime))
			{
				waitTime = 0f;
			}
			return s_LocalTime + waitTime;
		}

		public static int KillCoroutines(string tag)
		{
			int count = 0;
			foreach (Routine routine in s_Routines.ToArray())
			{
				if (!routine.killed && routine.tag == tag)
				{
					routine.killed = true;
					s_Routines.Remove(routine);
					count++;
				}
			}
			return count;
		}

		public static int KillAllCoroutines()
		{
			int count = 0;
			foreach (Routine routine in s_Routines.ToArray())
			{
				routine.killed = true;
				count++;
			}
			s_Routines.Clear();
			return count;
		}

		private static void Advance(Routine routine)
		{
			bool more;
			try
			{
				more = routine.enumerator.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				routine.killed = true;
				s_Routines.Remove(routine);
				return;
			}
			routine.waitUntil = routine.enumerator.Current;
		}

		private static void RunSegment(Segment segment)
		{
			foreach (Routine routine in s_Routines.ToArray())
			{
				if (routine.killed || routine.segment != segment || routine.frame == Time.frameCount)
				{
					continue;
				}
				if (float.IsNaN(routine.waitUntil) || routine.waitUntil <= s_LocalTime)
				{
					routine.frame = Time.frameCount;
					Advance(routine);
				}
			}
		}

		private void Update()
		{
			s_LocalTime += Time.deltaTime;
			RunSegment(Segment.Update);
			RunSegment(Segment.SlowUpdate);
		}

		private void FixedUpdate()
		{
			RunSegment(Segment.FixedUpdate);
		}

		private void LateUpdate()
		{
			RunSegment(Segment.LateUpdate);
		}
	}
}
