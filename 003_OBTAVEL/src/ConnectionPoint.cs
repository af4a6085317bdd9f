/*
 * A touch target that grows in from zero scale when activated and then pulses between half and
 * full size until the pointer enters it. Entering marks it connected, stops the pulse, hides the
 * object, plays a sound and reports itself through OnConnected.
 */
using System;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;
using UnityEngine.EventSystems;

public class ConnectionPoint : MonoBehaviour, IPointerEnterHandler
{
    public event Action<ConnectionPoint> OnConnected;

    public bool isConnected;

    private Sequence _sequence;

    private void Awake()
    {
        transform.localScale = Vector3.zero;
    }

    public void Activate()
    {
        // Pulsation runs only after the 0.5 s grow-in finishes.
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.Linear).OnComplete(Pulsation);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isConnected = true;
        _sequence.Kill();
        gameObject.SetActive(false);
        AudioController.PlaySound("choose");

        if (OnConnected != null)
        {
            OnConnected(this);
        }
    }

    private void Pulsation()
    {
        // Stops a pulse from starting if the point was connected before its grow-in ended.
        if (isConnected)
        {
            return;
        }

        _sequence = DOTween.Sequence();
        _sequence.Append(transform.DOScale(Vector3.one / 2, 0.25f).SetEase(Ease.Linear));
        _sequence.Append(transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.Linear));
        // -1 loops the half-second shrink-and-grow cycle with no end.
        _sequence.SetLoops(-1);
    }
}
