/*
 * Lets the player drag a sprite object with the mouse and drop it onto registered target
 * transforms, raising events at each stage. A press saves the start position and moves every
 * collected sprite renderer to the drag sorting layer. While dragging, each frame checks the
 * target lists: a nearby return-to-start target sends the object back with a DOTween move, and a
 * nearby placement target installs it. The state field gates this, so once the object is Installed
 * or reset to Empty, later drag frames and the release leave it alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using MyLibrary;

[RequireComponent(typeof(BoxCollider2D))]
public class DraggableObject : MonoBehaviour
{
    public event Action<Transform> OnMouseBDown;
    public event Action<Transform> OnMouseBUp;
    /// <summary>
    /// Arguments are this object and the matched target. Start subscribes a handler that sets
    /// Installed, so after Start the null check before invoking always passes.
    /// </summary>
    public event Action<Transform, Transform> OnStayOnPlace;
    public event Action<Transform, Transform> OnStartReturnToStart;
    public event Action<Transform> OnEndReturnToStart;

    [SerializeField]
    private float _speed;
    [SerializeField]
    private float _returnDuration;
    [SerializeField]
    private float _minDistance;
    private List<Transform> _targets = new List<Transform>();
    private List<Transform> _returnToStartTargets = new List<Transform>();
    public InteractibleMode interactibleMode;

    [SerializeField]
    private string _dragLayer;
    private BoxCollider2D _boxCollider;

    public DraggableObjectState state;

    private Vector3 _startPosition;
    private List<SortingSave> _startRendrersSorting = new List<SortingSave>();

    void Awake()
    {
        _boxCollider = GetComponent<BoxCollider2D>();
    }

    void Start()
    {
        interactibleMode = GameProperties.interactibleMode;
        SaveSortingLayers();
        SetMinDistance();

        // Installed ends the drag: OnMouseDrag returns early and OnMouseUp skips DragReset, so the
        // object stays where it was placed.
        OnStayOnPlace += (Transform arg1, Transform arg2) =>
        {
            state = DraggableObjectState.Installed;
        };
    }
    
    private void OnMouseDown()
    {

        SetDragLayers();
        state = DraggableObjectState.Drag;
        _startPosition = transform.position;
        if (OnMouseBDown != null)
        {
            OnMouseBDown(transform);
        }
    }

    void OnMouseDrag()
    {
        if(state != DraggableObjectState.Drag)
        {
            return;
        }
        // Only Hard mode moves the object. The target checks below run in either mode, and Easy's
        // 10000-unit distance matches almost any target on the first drag frame.
        if(interactibleMode == InteractibleMode.Hard)
        {
            Move();
        }
        {
            // Return-to-start targets are checked before placement targets and win when both are
            // in range.
            if (IsReturnToStartTarget())
            {
                var targets = _returnToStartTargets.Where(target => Vector2.Distance(transform.position, target.position) < _minDistance);

                if (targets.Count() > 0)
                {
                    var target = targets.First();
                        if (OnStartReturnToStart != null)
                        {
                            OnStartReturnToStart(transform, target);
                        }
                }

                DragReset();
            }
            else if (IsCanStayOnPlace())
            {
                {
                    // A target whose name already contains this object's name is skipped, and the
                    // match gets the name appended, so an object installs on a given target once;
                    // e.g. object "Cup" turns target "Slot" into "SlotCup".
                    var targets = _targets.Where(target => Vector2.Distance(transform.position, target.position) < _minDistance && !target.name.Contains(gameObject.name));

                    if (targets.Count() > 0)
                    {
                        var target = targets.First();
                        target.name += gameObject.name;
                        if (OnStayOnPlace != null)
                        {
                            OnStayOnPlace(transform, target);
                            OBTAVEL.AudioController.PlaySound("choose", OBTAVEL.StreamGroup.FX);
                        }
                        
                    }
                }

            }
        }
        
        
    }

    void OnMouseUp()
    {
        // Only a drag still in progress returns home on release; OnMouseBUp is raised either way.
        if (state == DraggableObjectState.Drag)
        {
            DragReset();
        }
        if (OnMouseBUp != null)
        {
            OnMouseBUp(transform);
        }
    }

    void Move()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The Lerp factor is 50 * deltaTime: at 60 fps the object covers about 0.83 of the gap per
        // frame, and at 50 fps or slower Vector3.Lerp clamps it to 1 so the object snaps to the
        // cursor. The z position is kept.
        transform.position = Vector3.Lerp(transform.position, new Vector3(ray.origin.x, ray.origin.y, transform.position.z), 50f * Time.deltaTime);
    }
    
    public void AddTarget(Transform target)
    {
        _targets.Add(target);
    }

    public void AddReturnToStartTarget(Transform target)
    {
        _returnToStartTargets.Add(target);
    }

    public void DragReset()
    {
        state = DraggableObjectState.Empty;
        ReturnToStart();
    }

    public void SetInteractible(bool enabled)
    {
        _boxCollider.enabled = enabled;
    }

    private void ReturnToStart()
    {
        // Sorting layers are restored and OnEndReturnToStart is raised only when the tween
        // completes, not when it starts.
        transform.DOMove(_startPosition, _returnDuration)
            .OnComplete(() =>
            {
                SetStartLayers();
                if (OnEndReturnToStart != null)
                {
                    OnEndReturnToStart(transform);
                }
            });
    }

    private bool IsCanStayOnPlace()
    {
        return _targets.Any(target => Vector2.Distance(transform.position, target.position) < _minDistance);
    }

    private bool IsReturnToStartTarget()
    {
        return _returnToStartTargets.Any(target => Vector2.Distance(transform.position, target.position) < _minDistance);
    }

    private void SetMinDistance()
    {
        // Replaces the inspector value: 10000 in Easy mode, 1 otherwise.
        _minDistance = interactibleMode == InteractibleMode.Easy ? 10000 : 1;
    }

    private void SaveSortingLayers()
    {
        StartCoroutine(OverrideAllChildren(transform));
    }

    private void SetDragLayers()
    {
        _startRendrersSorting.ForEach(renderer => renderer.spriteRendrer.sortingLayerName = _dragLayer);
    }

    private void SetStartLayers()
    {
        _startRendrersSorting.ForEach(renderer => renderer.spriteRendrer.sortingLayerName = renderer.sortingLayer);
    }

    /// <summary>
    /// StartCoroutine runs this up to its yield at once, nested calls included, so the renderer
    /// list is full as soon as Start's call returns.
    /// </summary>
    IEnumerator OverrideAllChildren(Transform parent)
    {
        if (parent.GetComponent<SpriteRenderer>())
        {
            SortingSave sorting = new SortingSave(parent.GetComponent<SpriteRenderer>());
            _startRendrersSorting.Add(sorting);
        }

        foreach (Transform child in parent)
        {
            if (child.GetComponent<SpriteRenderer>())
            {
                SortingSave sorting = new SortingSave(child.GetComponent<SpriteRenderer>());
                _startRendrersSorting.Add(sorting);
            }
            if (IsHasChildren(child))
            {
                StartCoroutine(OverrideAllChildren(child));
            }
        }

        yield return true;
    }

    private bool IsHasChildren(Transform parent)
    {
        return parent.childCount > 0;
    }
}
