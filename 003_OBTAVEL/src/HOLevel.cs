/*
 * Runs one hidden-object round. Awake collects the spawn points and hides the level. InitLevel
 * then picks a random task, places that task's objects on free spawns and hooks their tap events.
 * Each tapped object is tweened into the bonfire. When the tween ends, the object is dropped from
 * _allExistingHO, the UI progress indicator is advanced, and the find is counted in _currentTask.
 * OnComplete fires once every type's count in _currentTask equals the count in _etalonTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class HOLevel : MonoBehaviour
{
    public event Action OnInit;
    public event Action OnItemFind;
    public event Action OnComplete;

    [SerializeField] Transform _spawnsContainer = null;
    [SerializeField] private Transform _bonfire = null;
    [SerializeField] private List<LevelTask> _levelTasks = null;

    /// <summary>
    /// _etalonTask holds the required counts, and _currentTask holds the counts found so far. They
    /// are matched by HOType.
    /// </summary>
    private LevelTask _etalonTask = null;
    private LevelTask _currentTask = null;

    /// <summary>
    /// A newer find kills the previous fly-to-bonfire tween with completion.
    /// </summary>
    private Sequence _tweenSequence = null;

    private List<HOSpawn> _levelSpawns = new List<HOSpawn>();
    private List<HiddenObject> _allExistingHO = new List<HiddenObject>();

    private void Awake()
    {
        FillSpawnList();
        Activate(false);
    }

    public void InitLevel(List<HiddenObject> HODatabase)
    {
        Activate(true);
        // Random.Range with int arguments excludes the maximum, so any index from 0 to Count-1 can
        // be chosen.
        _etalonTask = _levelTasks.ElementAt(UnityEngine.Random.Range(0, _levelTasks.Count()));
        _currentTask = new LevelTask(_etalonTask);

        // Only the task's first object type is spawned here. LINQ First throws if the task list is
        // empty or the database has no object of that type.
        HObjectTask ho_for_find = _etalonTask.objectTasks.First();
        HiddenObject neededHO = HODatabase.First(h => h.type == ho_for_find.type);

        CreateHO(neededHO, ho_for_find.count);

        if (OnInit != null) OnInit();
    }

    public void CreateHO(HiddenObject ho, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Only free spawns are eligible. Marking the chosen one busy keeps two objects from
            // sharing a spawn point.
            HOSpawn spawn = _levelSpawns.Where(sp => !sp.isBusy).ToList().GetRandomElement();
            GameObject newHO = Instantiate(ho.gameObject, spawn.transform);
            newHO.transform.localPosition = Vector3.zero;
            spawn.isBusy = true;
            HiddenObject hidden_object = newHO.GetComponent<HiddenObject>();
            // The spawn decides the object's sorting layer and order, so the same prefab draws in
            // front of or behind scenery depending on where it lands.
            spawn.SetLayer(hidden_object.GetSpriteRenderer());
            _allExistingHO.Add(hidden_object);
            SetHOEvents(hidden_object);
        }
    }

    private void SetHOEvents(HiddenObject ho)
    {
        ho.OnMouseBDown += OnHOMouseDown;
    }

    private void OnHOMouseDown(HiddenObject ho)
    {
        HOFindedLogic(ho);
        // This event fires on the tap itself, before the flight animation finishes.
        if (OnItemFind != null) OnItemFind();
    }

    private void HOFindedLogic(HiddenObject ho)
    {
        // A random offset of up to ±0.3 in x and ±0.1 in y keeps several found objects from
        // stacking on one exact point of the bonfire.
        Vector3 offset_to_look_on_ho = new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.1f, 0.1f));
        Vector3 ho_final_position = _bonfire.transform.position + offset_to_look_on_ho;
        
        // Kill(true) completes the old sequence at once, so its OnComplete bookkeeping still runs
        // for the previous object before the new one starts.
        if(_tweenSequence != null) _tweenSequence.Kill(true);        
        _tweenSequence = DOTween.Sequence();
        // The object first shrinks briefly (a punch of -0.2 per axis over 0.25 s), then moves and
        // straightens its rotation together over 0.5 s.
        _tweenSequence.Append(ho.transform.DOPunchScale(-Vector3.one / 5, 0.25f));
        _tweenSequence.Append(ho.transform.DOMove(ho_final_position, 0.5f));
        _tweenSequence.Join(ho.transform.DORotate(Vector3.zero, 0.5f));
        _tweenSequence.OnComplete(() => {
            // Removing the object here keeps later hints, disabling and collider toggles from
            // touching objects already in the bonfire.
            _allExistingHO.Remove(ho);
            ProgressIndicator indicator = UIHOManager.Instance.GetProgressIndicator();
            indicator.IncrementScore();   
            AddFindedObject(ho.type);
            if (IsLevelComplete()) if (OnComplete != null) OnComplete();
            SpriteRenderer spriteRenderer = ho.GetSpriteRenderer();
            // Layer ID 0 is Unity's Default layer, so the object leaves the spawn's custom layer
            // once it sits in the bonfire.
            spriteRenderer.sortingLayerID = 0;
            spriteRenderer.sortingOrder = 0;
        });
    }

    private Vector3 GetOnUITargetPosition(HiddenObject ho)
    {
        // Returns the indicator icon's world position shifted by the object's own offset.
        ProgressIndicator indicator = UIHOManager.Instance.GetProgressIndicator();
        Vector3 target_position = indicator.GetIconPosition();
        target_position += ho.GetOffset();
        return target_position;
    }

    private void FillSpawnList()
    {
        // Iterating a Transform visits its direct children only. Every child is expected to carry
        // an HOSpawn.
        foreach (Transform spawn in _spawnsContainer)
        {
            HOSpawn ho_spawn = spawn.GetComponent<HOSpawn>();
            _levelSpawns.Add(ho_spawn);
        }
    }

    private void AddFindedObject(HOType type)
    {
        HObjectTask neededTask = _currentTask.objectTasks.First(t => t.type == type);
        // First throws if _currentTask has no entry for this type.
        neededTask.count++;
    }

    public void RandomHint()
    {
        // Picks from the objects not yet found. Hint is the object's own reaction.
        _allExistingHO.GetRandomElement().Hint();
    }

    private bool IsLevelComplete()
    {
        int completed = 0;
        foreach (HObjectTask required_task in _etalonTask.objectTasks)
        {
            HObjectTask found_task = _currentTask.objectTasks.First(t => t.type == required_task.type);
            // A type only counts as done when its found count equals the required count exactly.
            if (found_task.count == required_task.count) completed++;
        }
        return completed == _etalonTask.objectTasks.Count;
    }

    public void DisableAllHO()
    {
        // Only objects still waiting to be found are hidden. Ones already flown to the bonfire
        // stay visible.
        foreach (HiddenObject ho in _allExistingHO)
        {
            ho.gameObject.SetActive(false);
        }
    }

    public void SetHOCollidersEnabled(bool active)
    {
        foreach (HiddenObject ho in _allExistingHO)
        {
            // Each object is assumed to have a BoxCollider2D. Toggling it turns tap detection off
            // or back on.
            ho.GetComponent<BoxCollider2D>().enabled = active;
        }
    }

    public void Activate(bool enabled)
    {
        gameObject.SetActive(enabled);
    }

    public LevelTask GetEtalonTask()
    {
        return _etalonTask;
    }
}
