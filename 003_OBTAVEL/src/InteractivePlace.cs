/*
 * Turns a tagged collider into a tap or swipe target, checked every frame. In Easy mode, or when
 * swipes are off, each press on the place counts a tap, and OnTapsCountReached fires when the
 * count hits the target. In Hard mode with swipes on, distinct points dragged over the place are
 * collected, and on release OnSwipeSuccess fires if there were enough of them. Both events pass
 * _responseDelay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class InteractivePlace : MonoBehaviour
{
    public event Action<Transform> OnMouseBDown;
    public event Action<float> OnTapsCountReached;
    public event Action<float> OnSwipeSuccess;

    public InteractiblePlace interactiblePlace;

    [SerializeField] private int _countTapsForComplete;
    [SerializeField] private int _countSwipePointForComplete;
    /// <summary>
    /// _deltaSwipe is not read by this class's code.
    /// </summary>
    [SerializeField] private float _deltaSwipe = 1;
    [SerializeField] private float _responseDelay;

    private InteractibleMode _interactibleMode;

    private BoxCollider2D _boxCollider = null;

    private int _currentTapsCount;
    public bool swipeAvailable = false;

    private Vector3 _mouseDownPosition;
    private Vector3 _mouseUpPosition;
    private List<Vector3> _swipePoints = new List<Vector3>();

    private void Awake()
    {
        // The mode is read once in Awake, so later changes to GameProperties do not affect this
        // instance.
        _interactibleMode = GameProperties.interactibleMode;
        _boxCollider = GetComponent<BoxCollider2D>();
    }

    private void Update()
    {
        Process();
    }

    public void Process()
    {        
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The z is zeroed so the 2D ray tests the point on the sprites' plane.
            mouse_pos.z = 0;
            RaycastHit2D raycast_hit = Physics2D.Raycast(mouse_pos, Vector2.zero);

            if (!raycast_hit.collider) return;
            // A hit counts only when the collider's tag equals the enum name of interactiblePlace.
            // Any collider with that tag qualifies, not just this object's own.
            if (raycast_hit.collider.tag.Equals(interactiblePlace.ToString()))
            {
                if(_interactibleMode == InteractibleMode.Easy || !swipeAvailable)
                {
                    AddTap(1);
                    if (OnMouseBDown != null) OnMouseBDown(transform);
                    // The event fires only when the count equals the target exactly. Once the
                    // count passes the target, further taps do not fire it again.
                    if (_currentTapsCount != _countTapsForComplete) return;
                    if (OnTapsCountReached != null) OnTapsCountReached(_responseDelay);
                    AudioController.PlaySound("choose", StreamGroup.FX, 1);
                }
                else
                {
                    // A press on the place starts a new swipe with an empty point list.
                    _swipePoints.Clear();
                }
            }
        }

        if (_interactibleMode == InteractibleMode.Hard && swipeAvailable)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D raycast_hit = Physics2D.Raycast(mouse_pos, Vector2.zero);

                if (!raycast_hit.collider) return;
                if (raycast_hit.collider.tag.Equals(interactiblePlace.ToString()))
                {
                    // Points within 0.1 units of one already collected are skipped, so holding
                    // still or moving slowly does not inflate the count.
                    if (_swipePoints.Any(p=>Vector3.Distance(p,mouse_pos)<0.1f)) return;

                    _swipePoints.Add(mouse_pos);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (ItWasSwipe())
                {
                    if (OnSwipeSuccess != null) OnSwipeSuccess(_responseDelay);
                    AudioController.PlaySound("choose", StreamGroup.FX, 1);
                }
                // The points are cleared on every release, whether or not the swipe succeeded.
                _swipePoints.Clear();
            }
        }
    }

    public void SetInteractible(bool enabled)
    {
        _boxCollider.enabled = enabled;
    }

    public void AddTap(int tapsCount)
    {
        // Zero or negative amounts are ignored only while the count is zero. Otherwise they are
        // added, so a negative amount lowers the count.
        if (_currentTapsCount == 0 && tapsCount <= 0) return;
        _currentTapsCount += tapsCount;
    }

    public float GetFillForBar()
    {
        // Gives the tap progress ratio. For example, 3 taps of 5 yields 0.6.
        return (float)_currentTapsCount / (float)_countTapsForComplete;
    }

    public bool ItWasSwipe()
    {
        // The check is strictly greater than. For example, a threshold of 5 needs 6 distinct
        // points.
        return _swipePoints.Count() > _countSwipePointForComplete;
    }
}
