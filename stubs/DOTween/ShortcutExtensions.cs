/*
 * Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions for Transform and any
 * Component, ShortcutExtensions46 for the UI: RectTransform, Graphic, CanvasGroup), written from the
 * app's callers: DOMove, DOLocalMove, DOLocalMoveX/Y, DOScale, DOScaleX/Y, DORotate (shortest way),
 * DOAnchorPos, DOSizeDelta, DOFade, DOColor, DOKill. Each makes a tweener whose target is the object,
 * so DOKill / DOTween.Kill(object) find it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		private static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * t;
		}

		private static float Snap(float value, bool snapping)
		{
			return snapping ? Mathf.Round(value) : value;
		}

		private static Vector3 Snap(Vector3 value, bool snapping)
		{
			return snapping ? new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z)) : value;
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<Vector3>(() => target.position, x => target.position = Snap(x, snapping), endValue, duration, Lerp), target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<Vector3>(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration, Lerp), target);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<float>(() => target.localPosition.x,
				x => target.localPosition = new Vector3(Snap(x, snapping), target.localPosition.y, target.localPosition.z), endValue, duration, Lerp), target);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<float>(() => target.localPosition.y,
				y => target.localPosition = new Vector3(target.localPosition.x, Snap(y, snapping), target.localPosition.z), endValue, duration, Lerp), target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(new ValueTweener<Vector3>(() => target.localScale, x => target.localScale = x, endValue, duration, Lerp), target);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return DOTween.Add(new ValueTweener<float>(() => target.localScale.x,
				x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration, Lerp), target);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return DOTween.Add(new ValueTweener<float>(() => target.localScale.y,
				y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration, Lerp), target);
		}

		/// Turns the euler angles to endValue; with RotateMode.Fast each axis takes the shorter way round.
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return DOTween.Add(new ValueTweener<Vector3>(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, Lerp,
				start => mode == RotateMode.Fast
					? new Vector3(start.x + ShortestDelta(start.x, endValue.x), start.y + ShortestDelta(start.y, endValue.y), start.z + ShortestDelta(start.z, endValue.z))
					: endValue), target);
		}

		private static float ShortestDelta(float from, float to)
		{
			float delta = (to - from) % 360f;
			if (delta > 180f)
			{
				delta -= 360f;
			}
			else if (delta < -180f)
			{
				delta += 360f;
			}
			return delta;
		}

		/// Kills the tweens whose target is this component (completing them first when asked); returns how many.
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}

	public static class ShortcutExtensions46
	{
		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<Vector2>(() => target.anchoredPosition,
				x => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(x.x), Mathf.Round(x.y)) : x, endValue, duration, (a, b, t) => a + (b - a) * t), target);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return DOTween.Add(new ValueTweener<Vector2>(() => target.sizeDelta,
				x => target.sizeDelta = snapping ? new Vector2(Mathf.Round(x.x), Mathf.Round(x.y)) : x, endValue, duration, (a, b, t) => a + (b - a) * t), target);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return DOTween.Add(new ValueTweener<Color>(() => target.color, x => target.color = x, default(Color), duration, DOTween.LerpColor,
				start => new Color(start.r, start.g, start.b, endValue)), target);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return DOTween.Add(new ValueTweener<Color>(() => target.color, x => target.color = x, endValue, duration, DOTween.LerpColor), target);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return DOTween.Add(new ValueTweener<float>(() => target.alpha, x => target.alpha = x, endValue, duration, (a, b, t) => a + (b - a) * t), target);
		}
	}
}
