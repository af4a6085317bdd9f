/*
 * Controls one map button whose GoToSceneButton target, turned into a string, is also its
 * completion key in PlayerPrefs. SetState switches between three states: locked, shown instantly,
 * or current. The current state fades the icons in, then pulses the scale without end, and presses
 * the button by itself after _autoLoadingTime. The way leading on from this point is stored here
 * by the map controller and read back when the ways are built.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GoToSceneButton))]
public class MapPoint : MonoBehaviour {

    public MapPointState state;
    [SerializeField] ButtonParts _buttonParts;
    [SerializeField] float _autoLoadingTime;
    [SerializeField] Vector3 _pulsationValue;

    GoToSceneButton _goToSceneButton;
    MapWay _mapWay;

    Sequence _sequence;
    Button _button;
    RectTransform _transform;
    Vector3 _startScale;
    Animator _pointAnimator;

    void Awake() {
        _goToSceneButton = GetComponent<GoToSceneButton>();
        _transform = GetComponent<RectTransform>();
        _button = GetComponent<Button>();
        _pointAnimator = GetComponent<Animator>();
        _startScale = _transform.localScale;
        _pointAnimator.enabled = false;
    }

    #region State Control

    public void SetState(MapPointState state) {
        switch(state) {
            case MapPointState.Inactive: {
                _button.interactable = false;
                break;
            }

            case MapPointState.Current: {
                TweenAppearance();
                // Invoking onClick runs the button's listeners just as a real click would, so the
                // current point opens on its own after the delay.
                DelayedCallHandler.DelayedCall(() => _button.onClick.Invoke(), _autoLoadingTime, false);
                _button.interactable = true;
                break;
            }

            case MapPointState.Active: {
                QuickAppearance();
                _button.interactable = true;
                break;
            }
        }
    }

    void TweenAppearance() {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(_buttonParts.enableIcon.DOFade(1, 1));
        sequence.Join(_buttonParts.disableIcon.DOFade(0, 1));
        // Pulsation starts only after the one-second fade has completed.
        sequence.OnComplete(Pulsation);
    }

    void QuickAppearance() {
        // Vector4.one is opaque white and Vector4.zero is fully transparent, so the icons swap at
        // once with no tween.
        _buttonParts.enableIcon.color = Vector4.one;
        _buttonParts.disableIcon.color = Vector4.zero;
    }

    void Pulsation() {
        _sequence = DOTween.Sequence();
        // One cycle lasts 2 s: with a start scale of 1 and a pulsation value of 0.1, the scale
        // goes 0.9, 1, 1.1, 1. SetLoops(-1) repeats the cycle forever.
        _sequence.Append(_transform.DOScale(_startScale - _pulsationValue, 0.5f).SetEase(Ease.Linear));
        _sequence.Append(_transform.DOScale(_startScale, 0.5f).SetEase(Ease.Linear));
        _sequence.Append(_transform.DOScale(_startScale + _pulsationValue, 0.5f).SetEase(Ease.Linear));
        _sequence.Append(_transform.DOScale(_startScale, 0.5f).SetEase(Ease.Linear));
        _sequence.SetLoops(-1);
    }

    public bool IsCompleted() {
        string name = _goToSceneButton.target.ToString();
        // GetInt returns 0 for a missing key, so any value other than 1 counts as not completed.
        return PlayerPrefs.GetInt(name) == 1;
    }

    public void SetCompleted() {
        string name = _goToSceneButton.target.ToString();
        PlayerPrefs.SetInt(name, 1);
        // Kill(true) completes the pulsation sequence before it removes it.
        _sequence.Kill(true);
    }

    public void SetMapWay(MapWay mapWay) {
        _mapWay = mapWay;
    }

    public MapWay GetMapWay() {
        return _mapWay;
    }
    #endregion
}
