// Stand-in for DOTween: every tween ends at once, setting its end value and running its callback.
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { InBack, OutBack }

	public class Tween { }

	public static class ShortcutExtensions
	{
		public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
		{
			target.alpha = endValue;
			return new Tween();
		}

		public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
		{
			target.localScale = endValue;
			return new Tween();
		}

		/// <summary>Nothing runs long enough to be killed.</summary>
		public static int DOKill(this Component target, bool complete = false) { return 0; }

		public static T SetEase<T>(this T tween, Ease ease) where T : Tween { return tween; }

		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			action();
			return tween;
		}
	}
}
