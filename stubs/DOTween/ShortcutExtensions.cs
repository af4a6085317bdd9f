// Stand-in for DOTween (DG.Tweening): shortcut tweens on transforms, UI, sprites, cameras, lines and 2D bodies.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v; }
		static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }

		static Tweener V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping = false)
		{
			return DOTween.Make(target, getter, setter, endValue, duration, (a, b, p) => Snap(DOTween.Lerp(a, b, p), snapping), (a, b) => a + b);
		}

		static Tweener F(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping = false)
		{
			return DOTween.Make(target, getter, setter, endValue, duration, (a, b, p) => Snap(DOTween.Lerp(a, b, p), snapping), (a, b) => a + b);
		}

		static Tweener C(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return DOTween.Make(target, getter, setter, endValue, duration, DOTween.Lerp, DOTween.Add);
		}

		static Tweener Fade(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return F(target, () => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);
		}

		// Euler angles tween; Fast takes the shortest way round on each axis.
		static Tweener Rotate(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
		{
			Vector3 from = default, to = default;
			Tweener t = null;
			t = DOTween.Custom(target, duration, () =>
			{
				from = getter();
				to = t.isRelative || mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd ? from + endValue : endValue;
				if (mode == RotateMode.Fast) to = from + new Vector3(Delta(from.x, to.x), Delta(from.y, to.y), Delta(from.z, to.z));
			}, p => setter(DOTween.Lerp(from, to, p)));
			return t;
		}

		static float Delta(float a, float b) { float d = ((b - a) % 360 + 540) % 360 - 180; return d; }

		static Sequence Jump(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
		{
			Vector3 from = default;
			int jumps = Math.Max(1, numJumps);
			var jump = DOTween.Custom(target, duration, () => from = getter(), p =>
			{
				float u = p * jumps - Mathf.Floor(p * jumps);
				setter(Snap(DOTween.Lerp(from, endValue, p) + Vector3.up * (4 * u * (1 - u) * jumpPower), snapping));
			}).SetEase(Ease.Linear);
			return DOTween.Sequence().Append(jump).SetTarget(target);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return V3(target, () => target.position, v => target.position = v, endValue, duration, snapping); }
		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return F(target, () => target.position.x, x => { var v = target.position; v.x = x; target.position = v; }, endValue, duration, snapping); }
		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return F(target, () => target.position.y, y => { var v = target.position; v.y = y; target.position = v; }, endValue, duration, snapping); }
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping); }
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return F(target, () => target.localPosition.x, x => { var v = target.localPosition; v.x = x; target.localPosition = v; }, endValue, duration, snapping); }
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration); }
		public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }
		public static Tweener DOScaleX(this Transform target, float endValue, float duration) { return F(target, () => target.localScale.x, x => { var v = target.localScale; v.x = x; target.localScale = v; }, endValue, duration); }
		public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return F(target, () => target.localScale.y, y => { var v = target.localScale; v.y = y; target.localScale = v; }, endValue, duration); }
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode); }
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode); }
		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) { return Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration, snapping); }

		// Punch: swings around the start scale, fading out, and ends where it started.
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			Vector3 from = default;
			return DOTween.Custom(target, duration, () => from = target.localScale, p =>
			{
				float s = Mathf.Sin(Mathf.Clamp01(p) * Math.Max(1, vibrato) * Mathf.PI) * (1 - Mathf.Clamp01(p));
				target.localScale = from + punch * (s < 0 ? s * elasticity : s);
			});
		}

		// Path through the waypoints at an even speed, starting from where the target is; waypoint 0 is that start.
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			Vector3[] pts = null;
			float[] at = null;
			int waypoint = -1;
			Tweener t = null;
			t = DOTween.Custom(target, duration, () =>
			{
				pts = new Vector3[path.Length + 1];
				pts[0] = target.position;
				path.CopyTo(pts, 1);
				at = new float[pts.Length];
				for (int i = 1; i < pts.Length; i++) at[i] = at[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
			}, p =>
			{
				int last = pts.Length - 1, i = 0;
				float d = Mathf.Clamp01(p) * at[last];
				while (i < last - 1 && d >= at[i + 1]) i++;
				if (last == 0) { target.position = pts[0]; return; }
				float len = at[i + 1] - at[i], u = len > 0 ? (d - at[i]) / len : 1;
				target.position = pathType == PathType.CatmullRom
					? CatmullRom(pts[Math.Max(i - 1, 0)], pts[i], pts[i + 1], pts[Math.Min(i + 2, last)], u)
					: DOTween.Lerp(pts[i], pts[i + 1], u);
				int reached = d >= at[last] ? last : i;
				while (waypoint < reached && t.active)
				{
					int w = ++waypoint;
					Tween.Call(() => t.onWaypointChange?.Invoke(w));
				}
			});
			return t;
		}

		static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
		{
			return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * u * u + (3 * p1 - p0 - 3 * p2 + p3) * u * u * u);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) { return V3(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping); }
		public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) { return Jump(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, jumpPower, numJumps, duration, snapping); }

		public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) { return F(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration); }

		public static Tweener DOColor(this Graphic target, Color endValue, float duration) { return C(target, () => target.color, c => target.color = c, endValue, duration); }
		public static Tweener DOFade(this Graphic target, float endValue, float duration) { return Fade(target, () => target.color, c => target.color = c, endValue, duration); }
		public static Tweener DOFillAmount(this Image target, float endValue, float duration) { return F(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration); }
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) { return F(target, () => target.alpha, v => target.alpha = v, endValue, duration); }
		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) { return C(target, () => target.color, c => target.color = c, endValue, duration); }
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) { return Fade(target, () => target.color, c => target.color = c, endValue, duration); }

		public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration)
		{
			return DOTween.Custom(target, duration, null, p =>
			{
				target.startColor = DOTween.Lerp(startValue.ca, endValue.ca, p);
				target.endColor = DOTween.Lerp(startValue.cb, endValue.cb, p);
			});
		}

		public static Tweener DORotate(this Rigidbody2D target, float endValue, float duration) { return F(target, () => target.rotation, v => target.rotation = v, endValue, duration); }

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
	}
}
