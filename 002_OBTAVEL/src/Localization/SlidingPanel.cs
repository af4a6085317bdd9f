/*
 * Slides a panel between a hidden and a shown position by tweening its own RectTransform with
 * DOTween, and turns an optional Rotator 180 degrees while it opens. Start calls Init, which
 * collects the LangToggles under the scroller, resets the rotation and places the panel. Each
 * ShowMenu call flips the shown state. When the panel opens, it also scrolls the list so that the
 * toggle for the current language is in view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

namespace OBTAVEL.Localization
{
	public abstract class SlidingPanel : MonoBehaviour
	{
		public bool default_hidden = true;
		public float sliderDeuration = 0.5f;
		protected bool sliderShown;
		protected bool isMoving;
        protected RectTransform Slider;
		public RectTransform Rotator;
		public ScrollRect scroller;
		[Tooltip("Set y = 1 to slide up or y = -1 to slide down")]
		public Vector2 slide_direction;
		private Sequence seq;

		protected void Awake()
		{
			Slider = GetComponent<RectTransform>();
			if (!scroller)
				scroller = GetComponentInChildren<ScrollRect>();
		}

		/// <summary>
		/// Only active LangToggles are collected, so toggles that deactivated themselves in Awake
		/// are not counted.
		/// </summary>
		LangToggle[] children;
		public virtual void Init()
		{
			if (scroller)
				children = scroller.content.GetComponentsInChildren<LangToggle>(false);
			else
				Debug.Log("Scroller is null, not language panel");
			if (Rotator)
				Rotator.localRotation = Quaternion.identity;
			isMoving = false;
			sliderShown = !default_hidden;
			if (Slider && default_hidden)
				Slider.localPosition = GetSlidingTarget(sliderShown, Slider);
		}

		protected void Start()
		{
			Init();
		}

		public void ShowMenu()
		{
			// Killing the running sequence lets a new tween start from the panel's current
			// mid-motion position.
			if (seq != null && isMoving)
				seq.Kill();
			sliderShown = !sliderShown;

			if (sliderShown && scroller != null && children != null && children.Length > 0) {
				var lang = Languages.GetLanguage();
				int active_item = -1;
				for (int i = 0; i < children.Length; i++) {
					if (children[i].lang == lang) {
						active_item = i;
						break;
					}
				}

				if (active_item >= 0) {
					StartCoroutine(ScrollToActive(GetScrollPos(active_item)));
				}
			}

			isMoving = true;
			seq = DOTween.Sequence();
			if (Rotator != null)
				seq.Join(Rotator.DOLocalRotate(sliderShown ? new Vector3(0, 0, 180.0f) : Vector3.zero, sliderDeuration));
			if (Slider != null)
				seq.Join(Slider.DOLocalMove(GetSlidingTarget(sliderShown, Slider), sliderDeuration, true).SetEase(Ease.OutSine));
			seq.AppendCallback(() => isMoving = false);
		}

		Vector2 GetSlidingTarget(bool show, RectTransform t)
		{
			return new Vector2(show ? t.rect.width * slide_direction.x : 0,
							   show ? t.rect.height * slide_direction.y : 0);
		}

		private float GetScrollPos(int active_item)
		{
			float x;
			if (children.Length <= 1) {
				x = 1.0f;
			}
			else {
				// The active item is turned into a 0..1 scroll position. With 5 children and item
				// 3, the position is 3 / 4 = 0.75; a single child gives 1.
				x = active_item / (float)(children.Length - 1);
			}
			return x;
		}

		private IEnumerator ScrollToActive(float pos)
		{
			// Waits until the end of the frame before setting the position. A vertical list uses 1
			// - pos because its 1 is the top.
			yield return new WaitForEndOfFrame();
			if (scroller.vertical)
				scroller.verticalNormalizedPosition = 1 - pos;
			if (scroller.horizontal)
				scroller.horizontalNormalizedPosition = pos;
		}
	}
}
