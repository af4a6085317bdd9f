/*
 * Walks an object through a list of points with DOTween, one linear leg per point, switching the
 * Spine animator to a move clip and at the end to an end clip. Each leg's tween starts the next
 * from its OnComplete, and _tween holds the running leg so Stop or a new move can kill it. A
 * nonzero scale per unit grows the object as it goes down and shrinks it as it goes up.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PersonMovement : MonoBehaviour
{
    [SerializeField] private float _speed = 2f;
    private float _scalePerUnit;
    private Vector3 _startPosition;
    private Tween _tween;

    private void Start()
    {
        // Taken in Start, so later moves don't change what GetStartPosition returns.
        _startPosition = transform.position;
    }

    public void MoveTo(Vector3 target, TweenCallback onComplete = null, AnimatorState moveState = AnimatorState.walk,
        AnimatorState endState = AnimatorState.Idle, TweenCallback onUpdate = null)
    {
        MovePath(new List<Vector3> { target }, onComplete, moveState, endState, onUpdate);
    }

    public void MovePath(List<Vector3> path, TweenCallback onComplete, AnimatorState moveState, AnimatorState endState,
        TweenCallback onUpdate = null)
    {
        Stop();
        Animate(moveState);
        MoveStep(path, 0, onComplete, endState, onUpdate);
    }

    // Walks path[index..] one straight leg at a time at _speed, facing each leg; at the end endState, then onComplete.
    private void MoveStep(List<Vector3> path, int index, TweenCallback onComplete, AnimatorState endState, TweenCallback onUpdate)
    {
        // An empty path ends on this call: end clip, then onComplete.
        if (index == path.Count)
        {
            _tween = null;
            Animate(endState);
            if (onComplete != null)
                onComplete();
            return;
        }
        Vector3 start = transform.position, startScale = transform.localScale, target = path[index];
        var person = GetComponent<PersonBase>();
        // Legs under 0.01 apart in x keep the current facing.
        if (person != null && Mathf.Abs(target.x - start.x) > 0.01f)
            person.SetLookAt(target.x < start.x ? LookAt.Left : LookAt.Right);
        // Time is distance over speed, at least 0.01 s: 4 units at speed 2 take 2 s.
        _tween = transform.DOMove(target, Mathf.Max(Vector3.Distance(start, target) / _speed, 0.01f)).SetEase(Ease.Linear)
            .OnUpdate(() =>
            {
                if (_scalePerUnit != 0)
                    transform.localScale = startScale * (1 + (start.y - transform.position.y) * _scalePerUnit);
                if (onUpdate != null)
                    onUpdate();
            })
            .OnComplete(() => MoveStep(path, index + 1, onComplete, endState, onUpdate));
    }

    private void Animate(AnimatorState state)
    {
        var animator = GetComponent<PersonSpineAnimator>();
        if (animator != null)
            animator.SwitchAnimation(state, true);
    }

    public void Stop()
    {
        // Kill does not run the leg's OnComplete, so later legs, the end clip and onComplete are
        // all dropped.
        if (_tween != null)
            _tween.Kill();
        _tween = null;
    }

    public Vector3 GetStartPosition()
    {
        return _startPosition;
    }

    public void SetSpeed(float speed)
    {
        _speed = speed;
    }

    public float GetSpeed()
    {
        return _speed;
    }

    public void SetScalePerUnit(float scalePerUnit)
    {
        _scalePerUnit = scalePerUnit;
    }
}
