/*
 * Stand-in for DOTween's tween objects (DG.Tweening: Tween, Tweener, Sequence, TweenCallback, Ease,
 * the tween settings and callback extensions), written from the app's callers: SetId, SetEase,
 * SetDelay, OnComplete, OnKill, OnUpdate, Kill, Sequence.Append. State and timing only: a tweener
 * waits out its delay, takes its start value, then moves the value to its end value over its duration
 * on the frame clock (Time.deltaTime) through its ease (OutQuad unless set), calling OnUpdate each
 * step and OnComplete at the end, after which it is killed (OnKill). No rendering.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Unset = 0,
		Linear = 1,
		InQuad = 5,
		OutQuad = 6,
		InOutQuad = 7,
		OutBack = 27
	}

	public enum RotateMode { Fast = 0, FastBeyond360 = 1, WorldAxisAdd = 2, LocalAxisAdd = 3 }

	public enum LogBehaviour { Default = 0, Verbose = 1, ErrorsOnly = 2 }

	public abstract class Tween
	{
		public object id;
		public object target;
		public TweenCallback onUpdate;
		public TweenCallback onComplete;
		public TweenCallback onKill;

		internal float duration;
		internal float delay;
		internal Ease easeType = Ease.OutQuad;
		internal float position;
		internal float delayElapsed;
		internal bool started;
		internal bool completed;
		internal bool killed;
		internal bool playing = true;
		internal Sequence sequenceParent;

		public float Duration()
		{
			return duration;
		}

		public float Elapsed()
		{
			return position;
		}

		public bool IsActive()
		{
			return !killed;
		}

		public bool IsPlaying()
		{
			return !killed && playing && !completed;
		}

		public bool IsComplete()
		{
			return completed;
		}

		public void Kill(bool complete = false)
		{
			if (killed)
			{
				return;
			}
			if (complete && !completed)
			{
				Complete();
			}
			if (killed)
			{
				return;
			}
			killed = true;
			OnKilled();
			DOTween.Remove(this);
			DOTween.Fire(onKill);
		}

		public void Complete()
		{
			if (killed || completed)
			{
				return;
			}
			Goto(delay + duration);
		}

		internal virtual void OnKilled()
		{
		}

		/// Advances by dt seconds of the clock (while playing).
		internal void Step(float dt)
		{
			if (killed || !playing || completed)
			{
				return;
			}
			Goto(delayElapsed + position + dt);
		}

		/// Moves to `time` seconds after the tween was made (delay included), applying the value and firing callbacks.
		internal void Goto(float time)
		{
			if (killed || completed)
			{
				return;
			}
			if (time < delay)
			{
				delayElapsed = Mathf.Max(0f, time);
				return;
			}
			delayElapsed = delay;
			if (!started)
			{
				started = true;
				Startup();
			}
			position = Mathf.Min(time - delay, duration);
			bool done = position >= duration;
			ApplyAt(position);
			DOTween.Fire(onUpdate);
			if (done && !killed)
			{
				completed = true;
				DOTween.Fire(onComplete);
				if (sequenceParent == null)
				{
					Kill();
				}
			}
		}

		internal abstract void Startup();

		internal abstract void ApplyAt(float elapsed);

		internal float EasedRatio(float elapsed)
		{
			float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
			return EaseManager.Evaluate(easeType, t);
		}
	}

	/// A tween that moves one value from a start value (read when it starts) to an end value.
	public abstract class Tweener : Tween
	{
	}

	internal sealed class ValueTweener<T> : Tweener
	{
		private readonly Func<T> m_getter;
		private readonly Action<T> m_setter;
		private readonly Func<T, T, float, T> m_lerp;
		private readonly Func<T, T> m_endFromStart;
		private T m_start;
		private T m_end;

		internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T> endFromStart = null)
		{
			m_getter = getter;
			m_setter = setter;
			m_end = endValue;
			m_lerp = lerp;
			m_endFromStart = endFromStart;
			this.duration = Mathf.Max(0f, duration);
		}

		internal override void Startup()
		{
			m_start = m_getter();
			if (m_endFromStart != null)
			{
				m_end = m_endFromStart(m_start);
			}
		}

		internal override void ApplyAt(float elapsed)
		{
			m_setter(m_lerp(m_start, m_end, EasedRatio(elapsed)));
		}
	}

	/// DOTween.Shake: the value jumps around its start value `vibrato` times a second, within `strength`, and is back at the start at the end.
	internal sealed class ShakeTweener : Tweener
	{
		private static readonly System.Random s_Random = new System.Random();

		private readonly Func<Vector3> m_getter;
		private readonly Action<Vector3> m_setter;
		private readonly float m_strength;
		private readonly int m_vibrato;
		private readonly float m_randomness;
		private readonly bool m_ignoreZAxis;
		private readonly bool m_fadeOut;
		private Vector3 m_start;
		private Vector3[] m_offsets;

		internal ShakeTweener(Func<Vector3> getter, Action<Vector3> setter, float duration, float strength, int vibrato, float randomness, bool ignoreZAxis, bool fadeOut)
		{
			m_getter = getter;
			m_setter = setter;
			m_strength = strength;
			m_vibrato = vibrato;
			m_randomness = randomness;
			m_ignoreZAxis = ignoreZAxis;
			m_fadeOut = fadeOut;
			this.duration = Mathf.Max(0f, duration);
			easeType = Ease.Linear;
		}

		internal override void Startup()
		{
			m_start = m_getter();
			int count = Mathf.Max(1, Mathf.RoundToInt(m_vibrato * duration));
			m_offsets = new Vector3[count + 1];
			float angle = (float)(s_Random.NextDouble() * 360.0);
			for (int i = 0; i < count; i++)
			{
				float strength = m_fadeOut ? m_strength * (1f - (float)i / count) : m_strength;
				angle = angle + 180f + (float)((s_Random.NextDouble() * 2.0 - 1.0) * m_randomness);
				float rad = angle * Mathf.Deg2Rad;
				float z = m_ignoreZAxis ? 0f : (float)((s_Random.NextDouble() * 2.0 - 1.0) * strength);
				m_offsets[i] = new Vector3(Mathf.Cos(rad) * strength, Mathf.Sin(rad) * strength, z);
			}
			m_offsets[count] = Vector3.zero;
		}

		internal override void ApplyAt(float elapsed)
		{
			float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
			float segment = t * (m_offsets.Length - 1);
			int index = Mathf.Min(Mathf.FloorToInt(segment), m_offsets.Length - 2);
			Vector3 from = index == 0 ? Vector3.zero : m_offsets[index - 1];
			Vector3 to = m_offsets[index];
			if (t >= 1f)
			{
				from = to = Vector3.zero;
			}
			m_setter(m_start + Vector3.Lerp(from, to, segment - index));
		}
	}

	/// Tweens played one after another (Append) on one clock.
	public sealed class Sequence : Tween
	{
		private readonly List<KeyValuePair<float, Tween>> m_children = new List<KeyValuePair<float, Tween>>();

		internal Sequence()
		{
			easeType = Ease.Linear;
		}

		public Sequence Append(Tween t)
		{
			if (t == null || t.killed || t.sequenceParent != null)
			{
				return this;
			}
			DOTween.Remove(t);
			t.sequenceParent = this;
			m_children.Add(new KeyValuePair<float, Tween>(duration, t));
			duration += t.delay + t.duration;
			return this;
		}

		internal override void Startup()
		{
		}

		internal override void ApplyAt(float elapsed)
		{
			foreach (KeyValuePair<float, Tween> child in m_children.ToArray())
			{
				if (elapsed >= child.Key)
				{
					child.Value.Goto(elapsed - child.Key);
				}
			}
		}

		internal override void OnKilled()
		{
			foreach (KeyValuePair<float, Tween> child in m_children)
			{
				child.Value.sequenceParent = null;
				child.Value.Kill();
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetId<T>(this T t, object id) where T : Tween
		{
			if (t != null)
			{
				t.id = id;
			}
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
			{
				t.easeType = ease == Ease.Unset ? Ease.OutQuad : ease;
			}
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null && !t.started)
			{
				t.delay = Mathf.Max(0f, delay);
			}
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onComplete = action;
			}
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onKill = action;
			}
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null)
			{
				t.onUpdate = action;
			}
			return t;
		}
	}

	internal static class EaseManager
	{
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InQuad:
					return t * t;
				case Ease.InOutQuad:
					return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.OutBack:
					const float s = 1.70158f;
					float u = t - 1f;
					return u * u * ((s + 1f) * u + s) + 1f;
				default:
					return -t * (t - 2f);
			}
		}
	}
}
