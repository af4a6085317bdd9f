/*
 * Plays a short bridging scene: everyone idles out of step, Hippo says one line, then Leonard
 * whistles, and the scene moves on when the whistle animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL;
using System.Linq;
using Spine.Unity;

public class Intermediate2Controller : GameControllerBase {

    [SerializeField]
    private List<PersonBase> _persons;

    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-97", 0.25f )};

    private void Start()
    {
        StartDesync();
        FirstPart();
    }

    private void StartDesync()
    {
        // Every person loops Idle3 from a random track time, so the group does not animate in
        // unison.
        var animators = _persons.Select(person => person.GetPersonAnimator());
        foreach (var animation_manager in animators) {
            animation_manager.SwitchAnimation(AnimatorState.Idle3, true);
            animation_manager.SetTrackRandomTime();
        }
    }

    private void FirstPart()
    {
        var huppo = GetPerson(PersonType.Hippo);
        var huppo_talker = huppo.GetPersonTalker();

        var papa = GetPerson(PersonType.Leonard);
        var papa_animator = papa.GetPersonAnimator();

        huppo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle,
            AnimatorState.idle_talk, true), () => {
                // The whistle sound below starts as soon as the animation is switched;
                // GoToNextScene waits for the animation to finish.
                papa_animator.SwitchAnimation(AnimatorState.whistles, false, () => {
                    papa_animator.SwitchAnimation(AnimatorState.Idle, true);
                    GoToNextScene();
                 });

                AudioController.PlaySound("whistling", StreamGroup.FX);
            }, true);
    }

    private PersonBase GetPerson(PersonType type)
    {
        // First throws if _persons holds no person of that type.
        return _persons.First(p => p.type == type);
    }

}
