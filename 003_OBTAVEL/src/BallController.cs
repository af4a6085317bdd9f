/*
 * Moves a ball with DOTween along a circular arc. ShootToTarget builds the arc from the ball to
 * the shoot target plus an offset and tweens along it. When that tween completes, the OnShoot
 * event runs Fall, which bounces the ball to a fixed spot beside the target and returns it to
 * Idle. The _radius field is shared between shots: GetCenter reads the value left by the previous
 * shot (zero on the first), and ShootToTarget then overwrites it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallController : MonoBehaviour {
    public bool debug;
    public BallState state;

    [SerializeField] private float _speed;
    [SerializeField] private Transform _shootTarget;
    [SerializeField] private Animator _animator;
    [SerializeField] private GameObject _trajectoryPoint;

    private float _radius;
    /// <summary>
    /// States in this list only update the state field; every other state is also sent to the
    /// Animator as a trigger named after the enum value.
    /// </summary>
    private List<BallState> _stateWithoutTransition = new List<BallState> { BallState.Fall, BallState.Idle };

    public event TweenCallback OnShoot;

    private void Awake() {
        // Fall is subscribed here, so every completed shot ends with the rebound, ahead of
        // handlers added later.
        OnShoot += Fall;
    }

    public void SwitchAnimation(BallState state) {
        this.state = state;
        if (_stateWithoutTransition.Contains(state)) { return; }
        _animator.SetTrigger(state.ToString());
    }

    public void ShootToTarget(Vector3 offset) {
        Vector3 pointStart = transform.position;
        Vector3 pointEnd = _shootTarget.position + offset;
        Vector2 pointCenter = GetCenter(pointStart, pointEnd);
        // Both angles are measured around the center with the x difference reversed and then made
        // absolute. The loop below steps one degree at a time from startAngle up to endAngle, so
        // if startAngle is not below endAngle the path is empty.
        float startAngle = Mathf.Abs(Mathf.Atan2(pointCenter.y - pointStart.y, pointStart.x - pointCenter.x) * Mathf.Rad2Deg);
        float endAngle = Mathf.Abs(Mathf.Atan2(pointCenter.y - pointEnd.y, pointEnd.x - pointCenter.x) * Mathf.Rad2Deg);
        List<Vector3> path = new List<Vector3>();
        // This is set after GetCenter has already read the old value, so it sizes this arc's
        // points and the next shot's center.
        _radius = Mathf.Abs(pointStart.x - pointCenter.x) + 1f;
        for (float phi = startAngle; phi < endAngle; phi++) {
            float x = pointCenter.x + _radius * Mathf.Cos(phi * Mathf.Deg2Rad);
            float y = pointCenter.y + _radius * Mathf.Sin(phi * Mathf.Deg2Rad);
            Vector3 pointPath = new Vector3(x, y, 0);

            path.Add(pointPath);

            if (debug) {
                Instantiate(_trajectoryPoint, pointPath, Quaternion.identity);
            }
        }
        // The tween runs the whole path in one second with linear segments and an InExpo ease,
        // then invokes OnShoot.
        transform.DOPath(path.ToArray(), 1f, PathType.Linear, PathMode.Full3D, 10)
                .OnComplete(OnShoot).SetEase(Ease.InExpo);
    }

    private Vector2 GetCenter(Vector2 p1, Vector2 p2) {
        float r_2 = Mathf.Pow(_radius, 2);
        float d = Mathf.Sqrt(Mathf.Pow(p2.x - p1.x, 2) + Mathf.Pow(p2.y - p1.y, 2));
        float cX = (p1.x + p2.x) / 2;
        float cY = (p1.y + p2.y) / 2;
        // The center lies on the perpendicular bisector of p1 and p2, at sqrt(|r² − (d/2)²|) from
        // the midpoint along the unit normal. Example: p1 (0,0), p2 (4,0), r 0 gives d 4, midpoint
        // (2,0) and an offset of 2 along (0,1), so the center is (2,2).
        float x = cX + Mathf.Sqrt(Mathf.Abs(r_2 - Mathf.Pow(d / 2, 2))) * ((p1.y - p2.y) / d);
        float y = cY + Mathf.Sqrt(Mathf.Abs(r_2 - Mathf.Pow(d / 2, 2))) * ((p2.x - p1.x) / d);
        return new Vector2(x, y);
    }

    private IEnumerator _PathMove(List<Vector3> path) {
        int currentPoint = 0;
        float acceleration = .01f;
        while (currentPoint != path.Count) {
            transform.position = Vector3.MoveTowards(transform.position, path[currentPoint], _speed * Time.deltaTime);
            if (Vector3.Distance(path[currentPoint], transform.position) < .05f) {
                // Speed grows by 0.01 per reached point and stays raised in the field after the
                // coroutine ends.
                _speed += acceleration;
                currentPoint++;
            }
            yield return null;
        }
    }

    public void MoveTo(Vector3 target, TweenCallback OnEnd) {
        SwitchAnimation(BallState.Rotate);
        transform.DOMove(target, 3).OnComplete(OnEnd);
    }

    private void Fall() {
        SwitchAnimation(BallState.Rebound);
        // The ball lands 1 unit right of and 0.75 below the target, using an OutBounce ease, and
        // switches to Idle on arrival.
        transform.DOMove(_shootTarget.position + new Vector3(1, -.75f, 0), 1f)
            .OnComplete(() => SwitchAnimation(BallState.Idle)).SetEase(Ease.OutBounce);
    }

    private void OnDrawGizmos() {
        if (!debug) { return; }

        Vector3 pointStart = transform.position;
        // The gizmo preview uses a fixed offset of 3 units above the target rather than a shot
        // offset.
        Vector3 pointEnd = _shootTarget.position + new Vector3(0, 3, 0);
        Vector2 pointCenter = GetCenter(pointStart, pointEnd);

        Gizmos.DrawSphere(pointCenter, .3f);
        Gizmos.DrawSphere(pointStart, .3f);
        Gizmos.DrawSphere(pointEnd, .3f);
    }
}
