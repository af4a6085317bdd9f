/*
 * Flies this object with DOTween along a path made of the children of _pathParent, and loops the
 * path until isMissionComplete diverts it to a point above _target, where OnFlightEnd fires once.
 * Start must run before Flight because it fills the point list. On each waypoint change the
 * object's Y rotation flips to 0 or 180. WUToniGC sets the flag, and the change happens at a later
 * waypoint change where the counter is 8.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class PlaneController : MonoBehaviour
{
    #region Private Fields

    private List<Transform> _pathPoints = new List<Transform>();

    #endregion

    #region Inspector Fields

    [SerializeField] private float _speed;
    [SerializeField] private Transform _pathParent;
    [SerializeField] private Transform _target;

    public bool isMissionComplete;

    #endregion

    #region Callback/Events

    public event TweenCallback OnFlightEnd;
    #endregion

    #region MonoBehaviour Callbacks

    void Start()
    {
        // GetComponentsInChildren returns the parent's own Transform first, so RemoveAt(0) leaves
        // only the child points.
        _pathPoints = _pathParent.GetComponentsInChildren<Transform>().ToList();
        _pathPoints.RemoveAt(0);
    }

    #endregion

    #region Public Functions

    public void Flight()
    {
        int current_point = 0;
        Vector3[] path_positions = _pathPoints.Select(point => point.transform.position).ToArray();
        // Duration comes from the 2D distance of the first segment only, and it is used for the
        // whole path. Points 10 units apart at speed 5 give 2 seconds for every lap. At least two
        // points are required.
        float dist = Vector2.Distance(path_positions.ElementAt(0), path_positions.ElementAt(1));
        float duration = dist / _speed;

        // Declared before assignment so the waypoint callback can kill the tween that owns it.
        Tween path_tween = null;
        path_tween = transform.DOPath(path_positions, duration).SetEase(Ease.Linear)
            .OnWaypointChange(a => {
                // current_point counts callbacks, not the callback argument. If the indexed point
                // lies to the right of the plane, the angle is 0; otherwise it is 180.
                int angle = path_positions.ElementAt(current_point).x > transform.position.x ? 0 : 180;
                transform.DORotate(new Vector3(0,angle,0), 0.1f);
                
                // Only the ninth waypoint change of a lap can divert the flight, and only once the
                // mission flag is set.
                if (isMissionComplete && current_point == 8) 
                {
                    Vector3 target_pos = _target.position + Vector3.up * 3;
                    float old_dist = Vector2.Distance(transform.position, target_pos);
                    // The move takes a tenth of distance over speed. A 20-unit gap at speed 5
                    // gives 4 × 0.1 = 0.4 s.
                    float duration_2 = old_dist / _speed;
                    // Killing without completing skips OnComplete, so Flight does not restart the
                    // path.
                    path_tween.Kill(false);
                    transform.DOMove(target_pos, duration_2 * .1f).SetEase(Ease.Linear).OnUpdate(delegate {
                        float dist_2 = Vector2.Distance(target_pos, transform.position);
                        // Fires when the plane is within 2.5 units in 2D. _flightEnd keeps later
                        // updates from raising the event again.
                        if (dist_2 < 2.5f && !_flightEnd) {
                            _flightEnd = true;
                            OnFlightEnd.Invoke();
                        }
                    });
                }
                
                current_point++;
            })
            .OnComplete(Flight);
    }

    #endregion

    #region Private Variables

    /// <summary>
    /// Never reset, so OnFlightEnd is raised at most once for each component instance.
    /// </summary>
    private bool _flightEnd;

    #endregion
}
