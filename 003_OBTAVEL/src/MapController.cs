/*
 * Builds and refreshes the level map. Init pairs each map point with the way at the same child
 * index, locks every point and hides every way. Activate then reveals progress from the completion
 * flags stored in PlayerPrefs. SaveCurrentLevel marks the current scene as done and sets a static
 * flag, so the next Activate draws the newest way slowly before the next point becomes Current.
 * Once every point is completed, Hint is attached to the PeriodController's period end.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;

public class MapController : MonoBehaviour {

    [SerializeField] RectTransform _pointsContainer;
    [SerializeField] RectTransform _waysContainer;
    PeriodController _hintPeriod;

    List<MapPoint> _mapPoints;
    List<MapWay> _mapWays;

    /// <summary>
    /// Static, so the flag outlives the scene change between finishing a level and loading the map
    /// again; one slow build clears it.
    /// </summary>
    static bool _buildWay;

    #region Unity mettods

    void Start() {
        Init();
        Activate();
    }
    #endregion

    void Init() {
        _hintPeriod = GetComponent<PeriodController>();
        _mapPoints = _pointsContainer.GetComponentsInChildren<MapPoint>().ToList();
        _mapWays = _waysContainer.GetComponentsInChildren<MapWay>().ToList();
        // Pairing goes by order, so the last point gets no way: with 5 points and 4 ways, point i
        // takes way i for i from 0 to 3.
        for(int i=0; i<_mapPoints.Count-1; i++) {
            _mapPoints.ElementAt(i).SetMapWay(_mapWays.ElementAt(i));
        }
        foreach(MapPoint point in _mapPoints) {
            point.SetState(MapPointState.Inactive);
        }
        foreach(MapWay way in _mapWays) {
            way.Hide();
        }
    }

    void Activate() {
        // The query keeps the children's order and is evaluated again on each Count, Last or
        // Except call.
        IEnumerable<MapPoint> opened_mapPoints = _mapPoints.Where(point => point.IsCompleted());
        if(opened_mapPoints.Count() == 0) {
            MapPoint first_point = _mapPoints.First();
            first_point.SetState(MapPointState.Current);
        } else if(opened_mapPoints.Count() < _mapPoints.Count()) {
            // The next point is the first uncompleted point in order, even when later points are
            // completed.
            MapPoint next_point = _mapPoints.Except(opened_mapPoints).First();
            foreach(MapPoint point in opened_mapPoints) {
                point.SetState(MapPointState.Active);
            }
            // Example: points 0 and 1 are completed and the flag is set. Way 0 appears at once,
            // way 1 is drawn slowly, and point 2 becomes Current only when that build's callback
            // runs.
            if(_buildWay) {
                MapPoint last_opened_point = opened_mapPoints.Last();
                MapWay last_point_mapWay = last_opened_point.GetMapWay();
                IEnumerable<MapWay> opened_mapWays = opened_mapPoints.Where(p=>p != last_opened_point).Select(point => point.GetMapWay());
                foreach(MapWay mapWay in opened_mapWays) {
                    mapWay.Build(FastMode.Fast);
                }
                last_point_mapWay.Build(FastMode.Slow, () => {
                    next_point.SetState(MapPointState.Current);
                });
                _buildWay = false;
            } else {
                IEnumerable<MapWay> opened_mapWays = opened_mapPoints.Select(point => point.GetMapWay());
                foreach(MapWay mapWay in opened_mapWays) {
                    mapWay.Build(FastMode.Fast);
                }
                next_point.SetState(MapPointState.Current);
            }
        } else {
            // When every point is completed, GetRange drops the last entry because the last point
            // has no way: 5 points build ways 0 to 3.
            List<MapWay> opened_mapWays = opened_mapPoints.Select(point => point.GetMapWay()).ToList().GetRange(0,opened_mapPoints.Count()-1);
            foreach(MapWay mapWay in opened_mapWays) {
                mapWay.Build(FastMode.Fast);
            }
            foreach(MapPoint point in opened_mapPoints) {
                point.SetState(MapPointState.Active);
            }
            if(!_hintPeriod.IsEnabled()) {
                _hintPeriod.OnPeriondEnd += Hint;
                _hintPeriod.SwitchEnabled();
            }
        }
    }

    public static void SaveCurrentLevel() {
        string current_level_name = SceneLoaderBase.GetCurrentSceneName();
        // Only the first completion of a scene sets _buildWay, so replaying a finished level does
        // not animate the map again.
        if(PlayerPrefs.GetInt(current_level_name) != 1) {
            PlayerPrefs.SetInt(current_level_name, 1);
            _buildWay = true;
        }
    }

    public void OpenAll() {
        foreach(MapPoint point in _mapPoints) {
            point.SetCompleted();
        }
        Activate();
    }
    void Hint() {
        // Random.Range with int arguments excludes its upper bound, so the voice key is hp-128 or
        // hp-129.
        AudioController.PlayVoice(string.Concat("hp-12", Random.Range(8,10)), 1f, false);
    }
}
