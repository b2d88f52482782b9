// Stand-in for DOTween (DG.Tweening): no frames are drawn, so a tween sets its end value at once
// (SetRelative: the start plus the value); loops are not played.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {

	public enum LoopType { Restart, Yoyo, Incremental }

	public class Tweener {
		readonly Action relative;
		internal Tweener (Action relative = null) { this.relative = relative; }
		public Tweener SetRelative () {
			relative?.Invoke ();
			return this;
		}
		public Tweener SetLoops (int loops, LoopType loopType) => this;
	}

	public static class DOTween {
		/// <summary>
		/// Kill stops nothing here and always returns 0, whereas DOTween kills the target's tweens
		/// and returns how many it killed.
		/// </summary>
		public static int Kill (object targetOrId, bool complete = false) => 0;
	}

	public static class DOTweenShortcuts {
		public static Tweener DOAnchorPosX (this RectTransform target, float endValue, float duration, bool snapping = false) {
			target.anchoredPosition = new Vector2 (endValue, target.anchoredPosition.y);
			return new Tweener ();
		}

		public static Tweener DOFade (this Image target, float endValue, float duration) {
			target.color.a = endValue;
			return new Tweener ();
		}

		public static Tweener DOColor (this TMP_Text target, Color endValue, float duration) {
			target.color = endValue;
			return new Tweener ();
		}

		public static Tweener DOScale (this Transform target, Vector3 endValue, float duration) {
			target.localScale = endValue;
			return new Tweener ();
		}

		public static Tweener DOMove (this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			Vector3 start = target.position;
			target.position = endValue;
			return new Tweener (() => target.position = start + endValue);
		}
	}
}
