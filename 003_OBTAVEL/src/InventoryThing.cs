/*
 * Handles taps on one inventory item: a non-target item shrinks and jumps aside, and a target item
 * pulses, pauses and grows, while events tell listeners which of these happened. Taps are ignored
 * unless isClickable is set, and the flag is cleared after each accepted tap.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

using OBTAVEL;

public class InventoryThing : MonoBehaviour, IPointerDownHandler 
{
    public event Action OnWrong;
    public event Action OnRight;
    public event Action OnEffectCompleted;
   

    [HideInInspector]
    public RectTransform rectTransform;

    public bool isTarget;
    public bool isClickable;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();   
    }

    public void OnPointerDown(PointerEventData eventData) 
    {
        if ( !isClickable )
            return;
        Sequence sequence = DOTween.Sequence();

        if ( !isTarget )
        {
            WrongThing();

            if ( OnWrong != null ) OnWrong();
        }
        else
        {
            if ( OnRight != null ) OnRight();

            sequence.Append (   rectTransform.DOPunchScale ( -1 * Vector3.one / 2, 0.25f ) );

            sequence.AppendInterval ( 1 );
            // The target scale is read from the scale at tap time, so an item at normal scale
            // grows to twice its size after the punch and the one-second pause, and
            // OnEffectCompleted fires only then.
            sequence.Append ( rectTransform.DOScale ( rectTransform.localScale * 2, 0.5f ) );
            sequence.OnComplete ( () => 
                {  
                if ( OnEffectCompleted != null ) OnEffectCompleted();
                });
        }

        AudioController.PlaySound ( "appearance", StreamGroup.FX );
        // Moving the item to the last sibling draws it above its siblings while it animates.
        rectTransform.SetAsLastSibling();
        isClickable = false;

    }

    public void WrongThing()
    {
        List<float> sideOffsets = new List<float> { -250, 250 };
        Vector3 bottom_position = new Vector3 ( rectTransform.anchoredPosition.x + sideOffsets.ElementAt(UnityEngine.Random.Range(0, sideOffsets.Count)), 
                                                rectTransform.anchoredPosition.y - 500 );

        Sequence sequence = DOTween.Sequence();
        sequence.Append (   rectTransform.DOPunchScale ( -1 * Vector3.one, 0.25f ) );
        sequence.Join (   rectTransform.DOJumpAnchorPos ( bottom_position, 250, 1, 1 ) );

    }
}
