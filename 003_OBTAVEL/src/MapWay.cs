/*
 * Draws the dotted path between two map points by changing the alpha of every Image under this
 * object. Hide makes all dots transparent white. Build either shows them at once or fades them in
 * one after another.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapWay : MonoBehaviour {

    [SerializeField] float _fadeDuration;
    List<Image> _dotImages;

    #region Unity methods

    void Awake() {
        _dotImages = transform.GetComponentsInChildren<Image>().ToList();
    }

    #endregion

    public void Build(FastMode mode, TweenCallback OnComplete = null) {
        if(mode == FastMode.Fast) {
            foreach(Image dot in _dotImages) {
                dot.color = Vector4.one;
            }
            if(OnComplete != null) {
                // In fast mode the callback runs right away, before Build returns.
                OnComplete();
            }
        } else {
            Sequence sequence = DOTween.Sequence();
            // The total fade time is split evenly: 2 s over 8 dots gives each dot 0.25 s, and the
            // dots play in sequence.
            float duration = _fadeDuration / _dotImages.Count();
            foreach(Image dot in _dotImages) {
                Tween tween = dot.DOFade(1, duration).SetEase(Ease.Linear);
                sequence.Append(tween);
            }
            sequence.OnComplete(OnComplete);
        }
    }

    public void Hide() {
        foreach(Image dot in _dotImages) {
            dot.color = new Vector4(1f, 1f, 1f, 0);
        }
    }
}
