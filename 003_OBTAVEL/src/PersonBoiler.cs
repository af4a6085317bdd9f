/*
 * Drives George in the boiler scene. ChangePosition moves him to a random ThrowPoint, applies that
 * point's sorting and plays look_out. Throw spawns a random prefab that jumps into the target, and
 * Hide plays the hide animation and parks him off screen. Clicking him sets _wasCached, which
 * hides him and blocks the pending look_out callback. OnHide fires after each finished hide,
 * whether a throw or a click led to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

public class PersonBoiler : PersonBase
{
    public event Action OnHide;

    [SerializeField] private Transform _targetThrowing;
    [SerializeField] private Transform _objectSpawnPoint;

    [SerializeField] private List<ThrowPoint> _throwPoints;
    [SerializeField] private List<GameObject> _throwingObjects;
    [SerializeField] private List<BodyPart> _bodyParts;

    private ThrowPoint _currentThrowPoint;

    /// <summary>
    /// _wasCached marks a click since the last ChangePosition; it is cleared there and again when
    /// look_out ends.
    /// </summary>
    private bool _wasCached;

    protected override void Start()
    {
        base.Start();

        // Only the first click per appearance calls Hide; any click turns interaction off.
        OnMouseBDown += cur =>
        {
            if (!_wasCached)
            {
                _wasCached = true;
                Hide();
            }
            SetInteractible(false);
        };
    }

    public void ChangePosition(TweenCallback OnPositionChange, bool isInteractible = true)
    {
        _wasCached = false;
        _currentThrowPoint = _throwPoints.GetRandomElement();
        transform.position = _currentThrowPoint.transform.position;
        // LookAt.Right is chosen when the target's x is smaller than George's, otherwise
        // LookAt.Left.
        var lookAt = _targetThrowing.position.x < transform.position.x ? LookAt.Right : LookAt.Left;
        SetLookAt(lookAt);
        SetInteractible(isInteractible);
        
        // Must follow picking _currentThrowPoint, since body part sorting is read from it.
        UpdatePersonProp();
        _personAnimator.SwitchAnimation(AnimatorState.look_out, false, () =>
        {
            // If a click already hid George, the caller's callback (the throw) is skipped.
            if (!_wasCached)
            {
                OnPositionChange();
            }
            _wasCached = false;
        });
    }

    public void Throw(TweenCallback OnComplete)
    {
        SetInteractible(false);
        var current_object = _throwingObjects.GetRandomElement();
        // Spawned as a child of _objectSpawnPoint at local zero, so it moves with that point until
        // the key below detaches it.
        var throwing_object = Instantiate(current_object, _objectSpawnPoint);

        var keySimulators = new List<KeySimulator>
        {
            new KeySimulator(0.6f, () =>
            {
                throwing_object.transform.parent = null;
                throwing_object.transform.DOJump(_targetThrowing.position, 1f, 1, 0.75f).SetEase(Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        Destroy(throwing_object);
                        OnComplete?.Invoke();
                        AudioController.PlaySound("berry_hit", StreamGroup.FX);
                    }); // на 0.75 секунды обьект ложиться в котелок
                AudioController.PlaySound("appearance", StreamGroup.FX);
            })
        };

        UpdateThrowingObjectLayer(throwing_object.GetComponent<SpriteRenderer>());

        throwing_object.transform.localPosition = Vector3.zero; // точка из которой обьект выпадает

        // Hide is the completion callback, so each finished throw animation ends with George
        // hiding.
        _personAnimator.SwitchAnimation(AnimatorState.throw1, false, Hide, keySimulators);
    }

    public void Hide()
    {
        _personAnimator.SwitchAnimation(AnimatorState.hide, false, () =>
        {
            // Moves him to x three units left of GetScreen.left, with y and z at zero, before
            // raising OnHide.
            transform.position = (GetScreen.left - 3) * Vector3.right;
            OnHide?.Invoke();
        });
    }

    private void UpdatePersonProp()
    {
        var rightHandPart = _bodyParts.First(p => p.bodyPart == PersonSortingPart.RightHand);
        var otherBodyPart = _bodyParts.First(p => p.bodyPart == PersonSortingPart.OtherBody);
        foreach (var part in _bodyParts)
        {
            // Each body part's MeshRenderer takes the layer and order the current ThrowPoint gives
            // for that part.
            part.transform.GetComponent<MeshRenderer>().sortingLayerName = _currentThrowPoint.GetSortingLayer(part.bodyPart);
            part.transform.GetComponent<MeshRenderer>().sortingOrder = _currentThrowPoint.GetSortingOrder(part.bodyPart);
        }
    }

    private void UpdateThrowingObjectLayer(SpriteRenderer throwingObject)
    {
        throwingObject.sortingLayerName = _currentThrowPoint.GetSortingLayer(PersonSortingPart.ThrowingObject);
        throwingObject.sortingOrder = _currentThrowPoint.GetSortingOrder(PersonSortingPart.ThrowingObject);
    }
}
