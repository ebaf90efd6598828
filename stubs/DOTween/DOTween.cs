/*
 * Stand-in for DOTween's static entry point (DG.Tweening.DOTween), written from the app's callers:
 * Init, To (float, Vector2, Color), ToAlpha, Shake, Sequence, Kill(target or id). Every tween made
 * runs from one hidden updater object ("[DOTween]", made on first use and kept across scene loads)
 * that advances the active tweens once a frame by Time.deltaTime. In safe mode (the default) a tween
 * whose target was destroyed, or whose step throws, is killed instead of stopping the frame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> s_Active = new List<Tween>();
		private static DOTweenComponent s_Component;

		public static bool useSafeMode = true;
		public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;

		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			if (useSafeMode.HasValue)
			{
				DOTween.useSafeMode = useSafeMode.Value;
			}
			if (logBehaviour.HasValue)
			{
				DOTween.logBehaviour = logBehaviour.Value;
			}
			EnsureComponent();
		}

		private static void EnsureComponent()
		{
			if (s_Component != null)
			{
				return;
			}
			GameObject go = new GameObject("[DOTween]");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_Component = go.AddComponent<DOTweenComponent>();
		}

		internal static T Add<T>(T t, object target = null) where T : Tween
		{
			EnsureComponent();
			t.target = target;
			s_Active.Add(t);
			return t;
		}

		internal static void Remove(Tween t)
		{
			s_Active.Remove(t);
		}

		internal static void Fire(TweenCallback callback)
		{
			if (callback == null)
			{
				return;
			}
			if (!useSafeMode)
			{
				callback();
				return;
			}
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
			}
		}

		/// One frame of every active tween (called by the hidden updater).
		internal static void Update(float deltaTime)
		{
			foreach (Tween t in s_Active.ToArray())
			{
				if (t.killed || t.sequenceParent != null)
				{
					continue;
				}
				UnityEngine.Object unityTarget = t.target as UnityEngine.Object;
				if (useSafeMode && (object)unityTarget != null && unityTarget == null)
				{
					// Safe mode: a tween whose target was destroyed is killed quietly.
					t.Kill();
					continue;
				}
				try
				{
					t.Step(deltaTime);
				}
				catch (Exception e)
				{
					if (!useSafeMode)
					{
						throw;
					}
					Debug.LogWarning("DOTween: a tween that failed was killed: " + e.Message);
					t.Kill();
				}
			}
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new ValueTweener<float>(() => getter(), x => setter(x), endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Add(new ValueTweener<Vector2>(() => getter(), x => setter(x), endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Add(new ValueTweener<Vector3>(() => getter(), x => setter(x), endValue, duration, (a, b, t) => a + (b - a) * t));
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Add(new ValueTweener<Color>(() => getter(), x => setter(x), endValue, duration, LerpColor));
		}

		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return Add(new ValueTweener<Color>(() => getter(), x => setter(x), default(Color), duration, LerpColor,
				start => new Color(start.r, start.g, start.b, endValue)));
		}

		public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool ignoreZAxis = true, bool fadeOut = true)
		{
			return Add(new ShakeTweener(() => getter(), x => setter(x), duration, strength, vibrato, randomness, ignoreZAxis, fadeOut));
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		/// Kills every tween whose id or target is targetOrId (completing them first when asked); returns how many.
		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null)
			{
				return 0;
			}
			int count = 0;
			foreach (Tween t in s_Active.ToArray())
			{
				if (!t.killed && (Equals(targetOrId, t.id) || ReferenceEquals(targetOrId, t.target)))
				{
					t.Kill(complete);
					count++;
				}
			}
			return count;
		}

		internal static Color LerpColor(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	/// The hidden updater object of the tweens.
	public class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Update(Time.deltaTime);
		}
	}
}
