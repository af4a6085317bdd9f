/*
 * Runs a tent-building scene. Persons walk to their spots; once every animator reports Idle, the
 * idle animations are desynced and papa, mama and the hippo speak in a chained intro. Tapping
 * persons is then enabled. Each accepted tap raises a counter and the progress bar. Every fifth
 * tap freezes input, shows a tent part, then plays a failure and rebuild sequence that adds
 * another part. Input is reopened until the tent reports it is built, after which the hippo
 * speaks, everyone jumps for joy and the next scene loads. _Wait gates each stage on all animators
 * being Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using OBTAVEL;

public class TentAssemblingController : GameControllerBase {

    #region PhraseSets
    List<PhraseSet> papa_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("dh-18", .5f),
    };

    List<PhraseSet> mama_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("mh-7", .5f),
    };

    List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-65", .5f),
        new PhraseSet("hp-66", .5f),
    };

    List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-66", .5f),
    };

    List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-67", .5f),
    };

    #endregion

    [SerializeField] private PeriodController _hintPeriod;
    [SerializeField] private UIDivisionProgressIndicator _progressIndicator;
    [SerializeField] private Tent _tent;
    [SerializeField] private ParticleSystem _smoke;
    /// <summary>
    /// Taps needed for a full progress bar; only the bar's fill uses it, while the every-fifth-tap
    /// rule below drives the tent.
    /// </summary>
    [SerializeField] private int _tapCountForComplete;
    [SerializeField] private List<PersonTentAssembling> _persons;
    /// <summary>
    /// This counter is never reset, so the fifth, tenth, fifteenth and later taps each start a
    /// rebuild.
    /// </summary>
    private int _currentTapCount;
    private SpineSorter _sorter;

    protected override void Awake() {
        base.Awake();
        _sorter = GetComponent<SpineSorter>();
    }

    private void Start() {
        InitEvents();
        PersonsMove();
    }

    private void InitEvents() {
        _hintPeriod.OnPeriondEnd += Hint;
    }

    protected override void Update() {
        base.Update();
        // The first Where keeps persons whose talker reference tests true; talkers still talking
        // then have their phrases stopped, returning them to Idle.
        if(Input.GetMouseButtonDown(0) && skipPhrasesByTap) {
            var acitve_person_talker = _persons.Where(person => person.GetPersonTalker())
                                               .Select(person => person.GetPersonTalker())
                                               .Where(person => person.isTalking);
            foreach(var person in acitve_person_talker) {
                person.StopPhrases(true, AnimatorState.Idle);
            }
        }
    }

    private void Hint() {
        PersonBase hippo = GetPerson(PersonType.Hippo);
        // Hints are skipped while the hippo is in any non-Idle state, such as talking or working.
        if(hippo.GetPersonState() != AnimatorState.Idle) { return; }
        PersonSpineTalker talker = hippo.GetPersonTalker();
        talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), null, true);
    }

    private void PersonsMove() {
        var movements = _persons.Select(p => p.GetPersonMovement()).ToList();
        movements.ForEach(movement => {
            PersonTentAssembling person = movement.GetComponent<PersonTentAssembling>();
            Vector3 target_position = person.GetTargetPosition();
            movement.MoveTo(target_position, () => {
                // Persons whose walk ends right of x = 0 turn to face left, presumably toward the
                // middle.
                if(movement.transform.position.x > 0) {
                    person.SetLookAt(LookAt.Left);
                }
            }, AnimatorState.walk, AnimatorState.Idle, null);
        });

        var animators = _persons.Select(p => p.GetPersonAnimator()).ToList();
        animators.ForEach(animator => {
            animator.SetTrackRandomTime();
        });
        // With zero delay, this re-sorts the sprites every frame while anyone is still walking.
        // Once all animators are Idle it desyncs the idles and starts the intro.
        StartCoroutine(_Wait(0f, () => _sorter.SortingObjects(), () => {
            DesyncAnimations();
            FirstPart();
        }));
    }

    private void FirstPart() {
        var papa = GetPerson(PersonType.Leonard);
        var papa_talker = papa.GetPersonTalker();

        var josie = GetPerson(PersonType.Josie);
        var mama_talker = josie.GetPersonTalker();

        var hippo = GetPerson(PersonType.Hippo);
        var hippo_talker = hippo.GetPersonTalker();

        // Each talker's completion callback starts the next speaker, so papa, mama and the hippo
        // speak strictly in turn. Tap handling is attached only after the hippo finishes.
        papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
            mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
                hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
                    _progressIndicator.Activate(3);
                    // SwitchEnabled toggles the hint timer, so this call and the two in
                    // SwitchInteractive must stay paired to leave it running while input is open.
                    _hintPeriod.SwitchEnabled();
                    _persons.ForEach(p => {
                        p.SetInteractible(true);
                        p.OnMouseBDown += TouchPerson;
                    });
                }, true);
            }, true);
        }, true);
    }

    private void TouchPerson(PersonBase person) {
        PersonTentAssembling person_tent_assembling = (PersonTentAssembling)person;
        bool person_is_work = person_tent_assembling.Work(() => {
            // This is the per-person work-end callback: smoke and the looping sound stop only once
            // no person is still working.
            if(_persons.All(p => !p.isWork)) {
                _smoke.Stop();
                AudioController.StopSound("tent_building");
            }
        });
        // Work returning true means the tap was not counted; only false taps advance progress and
        // start smoke and sound if they are not already running.
        if(person_is_work) { return; }
        CheckEndTentAssembling();

        if(!_smoke.isPlaying) {
            _smoke.Play();
            AudioController.PlaySound("tent_building", StreamGroup.FX, 1f, true);
        }
    }

    private void CheckEndTentAssembling() {
        _currentTapCount++;
        // The float cast avoids integer division. Example: with 15 taps needed, the fifth tap
        // fills 5/15 ≈ 0.33.
        _progressIndicator.SetFillAmount(_currentTapCount / (float)_tapCountForComplete, SpeedMode.Slow);
        if(_currentTapCount % 5 == 0) {
            // Toggling turns input and the hint timer off here. Rebuild toggles them back on
            // unless the tent is finished.
            SwitchInteractive();
            _tent.ActivatePart();
            // The failure waits until every animator is Idle, then two more seconds.
            StartCoroutine(_Wait(2.0f, null, () => {
                _tent.ShowNextFail();
                Rebuild();
            }));
        }
    }

    private void Rebuild() {
        var persons_animations = _persons.Select(p => p.GetPersonAnimator()).ToList();
        // This flag is shared by every closure below. The first person reached in the murmur
        // callback starts smoke, sound and the tent reset; Leonard's work-end callback then
        // finishes the step and clears it.
        bool tent_reset = false;
        var papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();
        persons_animations.ForEach(p => {
            p.PlayAnimationWithDelay(AnimatorState.fright, .5f, null);
        });

        DOVirtual.DelayedCall(.5f, () => {
            // Random.value > 0.5 picks one of two voice lines with roughly equal chance.
            if(UnityEngine.Random.value > .5f) {
                AudioController.PlaySound("uv-dh-27", StreamGroup.VOICE, 1f, false);
            } else {
                AudioController.PlaySound("uv-dh-28", StreamGroup.VOICE, 1f, false);
            }

            papa_animator.SwitchAnimation(AnimatorState.murmur, false, () => {
                persons_animations.ForEach(p => {
                    if(!tent_reset) {
                        _smoke.Play();
                        _tent.SwitchAnimationActive(false);
                        tent_reset = !tent_reset;
                        AudioController.PlaySound("tent_building", StreamGroup.FX, 1f, true);
                    }

                    p.SwitchAnimation(AnimatorState.work, false, () => {
                        p.SwitchAnimation(AnimatorState.Idle, true, null, null);

                        // Only Leonard's work-end completes the step, so the tent part, step count
                        // and built check happen once per rebuild whichever person finishes first.
                        if(tent_reset && p.GetComponent<PersonTentAssembling>().type == PersonType.Leonard) {
                            _smoke.Stop();

                            _tent.ActivatePart();
                            _tent.IncerementCompletedSteps();
                            AudioController.StopSound("tent_building");
                            if(_tent.IsBuilded()) {
                                var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
                                hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
                                    _persons.ForEach(person => {
                                        var person_animator = person.GetPersonAnimator();
                                        // Slowing time scale to 0.75 and giving each jump a random
                                        // 0–0.2 s start offset keeps the celebration out of step.
                                        person_animator.GetSkeletonAnimation().timeScale = .75f;
                                        person_animator.PlayAsyncAnimation(AnimatorState.joy_jump, UnityEngine.Random.Range(0f, .2f), false, null);
                                    });
                                    var hippo_animator = GetPerson(PersonType.Hippo).GetPersonAnimator();
                                    float hippo_anim_duration = hippo_animator.GetSpecificAnimationDuration(AnimatorState.joy_jump);
                                    // The scene changes 1.5 s after the hippo's jump length; the
                                    // false argument lets Time.timeScale affect the delay.
                                    DOVirtual.DelayedCall(hippo_anim_duration + 1.5f, GoToNextScene, false);
                                }, true);
                            } else {
                                SwitchInteractive();
                            }
                            tent_reset = !tent_reset;
                        }
                    }, null);
                });
            }, null);
        });
    }

    private void SwitchInteractive() {
        // Each person's interactibility is inverted, not set, so a call flips the current state of
        // every person.
        _persons.ForEach(p => p.SetInteractible(!p.IsInteractiblePerson()));
        _hintPeriod.SwitchEnabled();
    }

    private void DesyncAnimations() {
        var anims = _persons.Select(p => p.GetPersonAnimator().GetSkeletonAnimation()).ToList();
        MyLibrary.Utils.AnimationSpineDesync(anims, "Idle", true);
    }

    private IEnumerator _Wait(float delayBeforeEnd, Action OnUpdate, Action OnEnd) {
        var persons_animators = _persons.Select(p => p.GetPersonAnimator()).ToList();
        // This polls once per frame. If every animator is already Idle, OnUpdate never runs and
        // only the delay precedes OnEnd.
        while(persons_animators.Any(p => p.animatorState != AnimatorState.Idle)) {
            OnUpdate?.Invoke();
            yield return null;
        }
        yield return new WaitForSeconds(delayBeforeEnd);
        OnEnd?.Invoke();
    }

    private PersonBase GetPerson(PersonType type) {
        // First throws if no person of that type is in the list.
        return _persons.First(p => p.type == type);
    }
}
