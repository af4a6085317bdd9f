/*
 * Drives the intro cutscene as a chain of seven steps, FirstPart through SeventhPart. Each step
 * starts only from a callback that the step before it hands to TalkPhrases, SwitchAnimation or
 * MoveTo, so the steps run strictly in order and never overlap. The characters and props are wired
 * in the inspector, and every step fetches a character's talker, animator or movement component at
 * the moment it needs it. The phrase lists at the bottom are built when the component is
 * constructed, and each one feeds exactly one TalkPhrases call. The last callback in the chain is
 * GoToNextScene.
 */
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

public class IntroController : GameControllerBase {

    [SerializeField] PersonBase _hippo;
    [SerializeField] PersonBase _george;
    [SerializeField] PersonBase _papa;
    [SerializeField] PersonBase _mama;
    /// <summary>
    /// Switched off in SecondPart at the moment papa is detached and starts to move.
    /// </summary>
    [SerializeField] Animator _chairAnimator;
    /// <summary>
    /// Shrunk and moved by a jump in FirstPart, then hidden in ThirdPart.
    /// </summary>
    [SerializeField] GameObject _map;

    void Start() {
        FirstPart();
        // Runs on papa's animator right after the first step is set going; papa takes no part
        // until SecondPart.
        PersonSpineAnimator animator = _papa.GetPersonAnimator();
        animator.SetTrackRandomTime();
    }

    void FirstPart() {
        PersonSpineTalker talker = _hippo.GetPersonTalker();
        PersonSpineAnimator george_animator = _george.GetPersonAnimator();
        // Everything in the lambda waits until TalkPhrases invokes it; the hippo stays in its
        // sitting states while it talks.
        talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.sit_idel, AnimatorState.sit_talk, true), () => {
            Sequence map_sequence = DOTween.Sequence();
            // Join starts the jump at the same moment as the scale, so both tweens run together
            // for 0.5 s. The map ends at x and y scale 0.2 and lands at (-0.19, -0.2) after one
            // jump of height 1.
            map_sequence.Append(_map.transform.DOScale(new Vector3(0.2f, 0.2f), 0.5f));
            map_sequence.Join(_map.transform.DOJump(new Vector3(-0.19f, -0.2f), 1f, 1, 0.5f));
            AudioController.PlaySound("appearance", StreamGroup.FX, 1, false);
            george_animator.SwitchAnimation(AnimatorState.sit_idel, true);
            // Called straight away rather than when the tween completes, so the map animation
            // overlaps the next dialog.
            SecondPart();
        });
    }

    void SecondPart() {
        PersonSpineAnimator papa_animator = _papa.GetPersonAnimator();
        PersonMovement papa_movement = _papa.GetPersonMovement();
        PersonSpineTalker talker = _hippo.GetPersonTalker();
        talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.sit_idel, AnimatorState.sit_talk, true), () => {
            // Detaching papa means his former parent no longer moves him, and the DOMove below
            // then works in world space.
            _papa.transform.parent = null;
            _chairAnimator.enabled = false;
            // The slide lasts exactly as long as the break_away clip, so the movement and the
            // animation end together.
            float time = papa_animator.GetSpecificAnimationDuration(AnimatorState.break_away);
            Vector3 relative_position = new Vector3(-1.5f, -1f);
            Sequence sequence = DOTween.Sequence();
            // A Y rotation of 180 turns papa to face the other way before he slides.
            papa_movement.transform.eulerAngles = 180 * Vector3.up;
            // SetRelative turns the target into an offset: papa starting at (1, 0) ends at (-0.5,
            // -1).
            sequence.Append(papa_movement.transform.DOMove(relative_position, time).SetRelative().SetEase(Ease.OutSine)); 
            // The walk to (2.23, -2.32) begins only from break_away's callback, and ThirdPart is
            // passed on as MoveTo's callback.
            papa_animator.SwitchAnimation(AnimatorState.break_away,false,()=> {
                papa_movement.MoveTo(new Vector3(2.23f, -2.32f), ThirdPart, AnimatorState.walk, AnimatorState.Idle);
            });
        });
    }

    void ThirdPart() {
        PersonSpineTalker talker = _papa.GetPersonTalker();
        PersonSpineAnimator papa_animator = _papa.GetPersonAnimator();
        talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
            // This key, built with 0.22, is handed to SwitchAnimation together with the
            // contemplate clip. Its action plays the take_map sound and hides the map, and
            // FourthPart runs from the same call's callback.
            List<KeySimulator> keys = new List<KeySimulator>() {new KeySimulator(0.22f, () => {
                AudioController.PlaySound("take_map", StreamGroup.FX, 1, false);
                _map.SetActive(false);
            })};  
            papa_animator.SwitchAnimation(AnimatorState.contemplate, false, FourthPart, keys);
        });
    }

    void FourthPart() {
        PersonSpineTalker papa_talker = _papa.GetPersonTalker();
        PersonSpineAnimator george_animator = _george.GetPersonAnimator();
        PersonSpineAnimator hippo_animator = _hippo.GetPersonAnimator();
        // From here on papa uses the Idle_map and map_talk states.
        papa_talker.TalkPhrases(new PhraseSetController(papa_second_phrases_set, AnimatorState.Idle_map, AnimatorState.map_talk, true), () => {
            // George's amazement-then-idle chain runs on its own. Only the hippo's amazement
            // callback moves on to FifthPart, so the next step's timing depends on the hippo's
            // clip.
            george_animator.SwitchAnimation(AnimatorState.sit_amazement,false,()=> {
                george_animator.SwitchAnimation(AnimatorState.sit_idel, true);
            });
            hippo_animator.SwitchAnimation(AnimatorState.sit_amazement,false,FifthPart);
        });
    }

    void FifthPart() {
        PersonSpineTalker papa_talker = _papa.GetPersonTalker();
        PersonMovement mama_movement = _mama.GetPersonMovement();
        PersonSpineTalker talker = _hippo.GetPersonTalker();
        // Three actions nest here: the hippo speaks, then papa, then mama walks to (-5.5, -3.5),
        // and SixthPart is MoveTo's callback.
        talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set, AnimatorState.sit_idel, AnimatorState.sit_talk, true), () => {
            papa_talker.TalkPhrases(new PhraseSetController(papa_third_phrases_set, AnimatorState.Idle_map, AnimatorState.map_talk, true), () => {
                mama_movement.MoveTo(new Vector3(-5.5f,-3.5f), SixthPart, AnimatorState.walk, AnimatorState.Idle);
            });
        });
    }

    void SixthPart() {
        PersonSpineTalker talker = _mama.GetPersonTalker();
        // SeventhPart is passed directly as the callback.
        talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), SeventhPart);
    }

    void SeventhPart() {
        PersonSpineTalker george_talker = _george.GetPersonTalker();
        PersonSpineTalker hippo_talker = _hippo.GetPersonTalker();
        PersonSpineTalker papa_talker = _papa.GetPersonTalker();
        PersonSpineAnimator george_animator = _george.GetPersonAnimator();
        PersonSpineAnimator hippo_animator = _hippo.GetPersonAnimator();
        // George switches to sit_joy before he speaks. Unlike every other set, his
        // PhraseSetController gets false as its last argument, and both of the nested TalkPhrases
        // calls pass an extra false.
        george_animator.SwitchAnimation(AnimatorState.sit_joy, true);

        george_talker.TalkPhrases(new PhraseSetController(george_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, false), () => {
            george_animator.SwitchAnimation(AnimatorState.sit_idel, true);
            // The hippo's joy reaction gets no callback; its talk follows straight away, and
            // sit_idel is restored only when that talk ends.
            hippo_animator.SwitchAnimation(AnimatorState.sit_joy, false);
            hippo_talker.TalkPhrases(new PhraseSetController(hippo_fourth_phrases_set, AnimatorState.sit_idel, AnimatorState.sit_talk, true), () => {
                hippo_animator.SwitchAnimation(AnimatorState.sit_idel, true);
                papa_talker.TalkPhrases(new PhraseSetController(papa_fourth_phrases_set, AnimatorState.Idle_map, AnimatorState.map_talk, true), GoToNextScene);
            }, false);
        }, false);
    }

    #region Replics
    /// <summary>
    /// Phrase keys paired with the number PhraseSet takes. Only this list and George's hold two
    /// entries; every other list holds one.
    /// </summary>
    List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>() {
        new PhraseSet("hp-4", 0.5f), new PhraseSet("hp-5", 0.5f)
    };

    List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>() {
        new PhraseSet("hp-6", 0f)
    };

    List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet>() {
        new PhraseSet("hp-7", 0f)
    };

    List<PhraseSet> hippo_fourth_phrases_set = new List<PhraseSet>() {
        new PhraseSet("hp-8", 0f)
    };

    List<PhraseSet> papa_first_phrases_set = new List<PhraseSet>() {
        new PhraseSet("dh-1", 0f)
    };

    List<PhraseSet> papa_second_phrases_set = new List<PhraseSet>() {
        new PhraseSet("dh-2", 0f)
    };

    List<PhraseSet> papa_third_phrases_set = new List<PhraseSet>() {
        new PhraseSet("dh-3", 0f)
    };

    List<PhraseSet> papa_fourth_phrases_set = new List<PhraseSet>() {
        new PhraseSet("dh-4", 1f)
    };

    List<PhraseSet> mama_first_phrases_set = new List<PhraseSet>() {
        new PhraseSet("mh-1", 0f)
    };

    List<PhraseSet> george_first_phrases_set = new List<PhraseSet>() {
        new PhraseSet("ji-1", 0f), new PhraseSet("ji-2", 0f)
    };

    #endregion
}
