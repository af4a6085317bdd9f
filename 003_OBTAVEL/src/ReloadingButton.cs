/*
 * Hint button with a cooldown: an accepted click empties both child images and refills them
 * linearly over _reloadTime, and further clicks are ignored until the refill ends.
 */
using OBTAVEL;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ReloadingButton : MonoBehaviour
{
    public event Action OnClick;

    private Button _button;
    private Image _backImage;
    private Image _questionImage;

    private bool _isReloaded;

    public float _reloadTime;

    private void Awake()
    {
        _button = GetComponent<Button>();

        // Child 0 must be the background image and child 1 the question-mark image.
        _backImage = transform.GetChild(0).GetComponent<Image>();
        _questionImage = transform.GetChild(1).GetComponent<Image>();
    }

    private void Start()
    {
        _button.onClick.AddListener(Reload);

        // Until Start runs, the flag is false, so the button starts ready only from Start onward.
        _isReloaded = true;
    }

    private void Reload()
    {
        if (!IsReloaded()) return;

        _isReloaded = false;

        _backImage.fillAmount = 0;
        _questionImage.fillAmount = 0;

        _questionImage.DOFillAmount(1, _reloadTime).SetEase(Ease.Linear);
        // Readiness is restored only by the background tween's completion. Both tweens share the
        // same duration.
        _backImage.DOFillAmount(1, _reloadTime).SetEase(Ease.Linear).OnComplete(() => _isReloaded = true);

        // OnClick is raised only for accepted clicks, not for clicks during cooldown.
        if (OnClick != null) OnClick();
    }

    private bool IsReloaded()
    {
        return _isReloaded;
    }
}
