/*
 * Shows a narrated transition: when the controller wakes, the narrator starts Hippo's two lines,
 * and at Start every person runs to the same target. The scene change follows the end of the
 * narration, not the runners' arrival.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL;
using System.Linq;

public class IntermediateController : GameControllerBase {

    [SerializeField]
    private Transform _target;
    [SerializeField]
    protected PersonSpineTalker _naratorTalker;

    [SerializeField]
    private List<PersonBase> _persons;

    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-28", 0.5f ),
        new PhraseSet("hp-29", 1f)};

    protected override void Awake()
    {
        base.Awake();
        _naratorTalker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, 
            AnimatorState.Idle, AnimatorState.idle_talk, true), GoToNextScene, false);
    }

    private void Start () {
        PersonsRun();
    }

    protected override void Update()
    {
        base.Update();
    }

    private void PersonsRun()
    {
        // Every person gets the same destination and no completion callback, running and then
        // idling.
        var persons_movement = _persons.Select(p => p.GetPersonMovement()).ToList();
        persons_movement.ForEach(movement => {
            movement.MoveTo(_target.position, null, AnimatorState.run, AnimatorState.Idle);
        });
    }

}
