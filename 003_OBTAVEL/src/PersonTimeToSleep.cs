/*
 * A character that wanders inside a Zone. Each time it arrives it either plays a random action or
 * walks on, and this repeats until it is dragged. It also says a random phrase when grabbed, and
 * can raise its sorting order during a drag and restore it afterwards.
 */
using DG.Tweening;
using OBTAVEL;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PersonTimeToSleep : PersonBase
{
    public State state;
    public GameGender gender;

    private Zone _moveZone;
    private Vector3 _lastPosition;

    private MeshRenderer _renderer;
    private int _orderLayer;

    private List<AnimatorState> _statesForAction = new List<AnimatorState>
    {
        AnimatorState.Idle,
        AnimatorState.Idle3,
        AnimatorState.Idle4,
        AnimatorState.laugh,
        AnimatorState.gape,
        AnimatorState.waving,
        AnimatorState.bow
    };

    protected override void Start()
    {
        base.Start();

        _renderer = GetComponent<MeshRenderer>();
        // The starting order, kept so RetrieveLayer can restore it.
        _orderLayer = _renderer.sortingOrder;
    }

    public void LoopMoveInZone(Zone moveZone)
    {
        // Passing the previous target lets the zone release that point when it reserves the new
        // one.
        Vector3 point = moveZone.GetRandomPoint(_lastPosition);
        _personMovement.MoveTo(point, () => {
            // Even odds: the integer Range excludes 2, so this gives 0 or 1.
            if (Random.Range(0, 2) == 0)
                RandomAction();
            else
                LoopMoveInZone(moveZone);
        }, AnimatorState.walk, AnimatorState.Idle, null);

        _lastPosition = point;
        _moveZone = moveZone;
    }

    private void RandomAction()
    {
        AnimatorState randomState = Utils.GetRandomElement(_statesForAction);
        _personAnimator.SwitchAnimation(randomState, false, () => {
            // Stops the loop while the character is held; the controller restarts wandering later.
            if (state != State.Drag)
                LoopMoveInZone(_moveZone);
        });
    }

    public void Resent()
    {
        string sex = gender == GameGender.Boy ? "m" : "f";
        List<PhraseSet> phrases = new List<PhraseSet>
        {
             new PhraseSet("k" + sex + "-" + Random.Range(1, 5), 0f)
        };

        _personTalker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk, true), null, false);
    }

    public void SetLayerOrder(int order)
    {
        _renderer.sortingOrder = order;
    }

    public void RetrieveLayer()
    {
        _renderer.sortingOrder = _orderLayer;
    }
}
