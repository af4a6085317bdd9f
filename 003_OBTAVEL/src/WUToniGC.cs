/*
 * Runs the wake-up scene for Toni. Reaching the tap count launches the paper plane and schedules
 * Toni's response. Toni's wake_up and get_up animations end by setting the plane's mission flag,
 * which later diverts the plane to its target. The plane's OnFlightEnd then starts ToniCatchPlane:
 * the held plane replaces the flying one, a joy_jump plays, and the final line leads to the next
 * scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;

public class WUToniGC : WakeUpGCBase
{
    #region Private Fields

    private List<PhraseSet> narator_first_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-22", .5f),
        new PhraseSet("hp-23", 0f)
    };
    private List<PhraseSet> narator_second_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-23", 0f)
    };
    private List<PhraseSet> narator_third_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-24", 0f)
    };

    /// <summary>
    /// Taken from the same GameObject in Awake. Its period end replays the hint line, and mouse
    /// presses in Update reset it.
    /// </summary>
    private PeriodController _periodController;

    #endregion

    #region Inspector Fields

    [SerializeField] private Transform _personBlanket;
    [SerializeField] private GameObject _toniPlane;
    [SerializeField] private PlaneController _plane;
    
    #endregion

    #region MonoBehaviour Callbacks

    protected override void Awake()
    {
        base.Awake();
        _periodController = GetComponent<PeriodController>();
        _periodController.OnPeriondEnd += delegate {
            _naratorTalker.TalkPhrases(new PhraseSetController(narator_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk));
        };
    }

    void Start()
    {
        _interactivePlace.OnTapsCountReached += DelayAction;
        _plane.OnFlightEnd += ToniCatchPlane;
        // Invoke calls StartSpeech by name after 2 seconds. nameof keeps that string tied to the
        // method.
        Invoke(nameof(StartSpeech), 2);
        // The sleep sound loops at full volume until ToniResponse stops it.
        AudioController.PlaySound("racoon_sleep", StreamGroup.FX, 1, true);
    }
    
    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonDown(0)) {
            _periodController.Reset();
        }
    }

    #endregion

    #region Private Functions

    private void StartSpeech()
    {
        _naratorTalker.TalkPhrases(new PhraseSetController(narator_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), delegate {
            // Interaction opens only after the intro narration. This is the first SwitchEnabled
            // call on the period controller; DelayAction makes the second.
            _periodController.SwitchEnabled();
            _interactivePlace.SetInteractible(true);
        });
    }

    private void FinalPhrases(List<PhraseSet> phrases, System.Action OnEnd)
    {
        _naratorTalker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk), OnEnd);
    }
    #endregion

    #region Delay

    private void DelayAction(float responseDelay)
    {
        _periodController.SwitchEnabled();
        // The plane starts looping its path now, before Toni reacts. It leaves the path only after
        // get_up sets isMissionComplete.
        _plane.Flight();
        _interactivePlace.SetInteractible(false);
        // The engine sound loops until ToniCatchPlane stops it.
        AudioController.PlaySound("plane_engine", StreamGroup.FX, 1, true);
        DOVirtual.DelayedCall(responseDelay, ToniResponse);
    }
    
    private void ToniResponse()
    {
        PersonSpineAnimator toni_animator = _person.GetPersonAnimator();
        float transition_blanket_duration = toni_animator.GetSpecificAnimationDuration(AnimatorState.wake_up);
        Sequence move_blanket = DOTween.Sequence();
        // Scale, position and a -52 degree Z rotation tween together over the wake_up animation's
        // length, with OutExpo set on the whole sequence.
        move_blanket.Append(_personBlanket.DOScale(new Vector3(-0.55f, 0.98f), transition_blanket_duration));
        move_blanket.Join(_personBlanket.DOLocalMove(new Vector3(-6.31f, 0.4f), transition_blanket_duration));
        move_blanket.Join(_personBlanket.DORotate(new Vector3(0, 0, -52f), transition_blanket_duration));
        move_blanket.SetEase(Ease.OutExpo);
        toni_animator.SwitchAnimation(AnimatorState.wake_up, false, delegate {
            // Sorting order -73 is set once wake_up finishes, before get_up plays.
            _person.GetComponent<MeshRenderer>().sortingOrder = -73;
            toni_animator.SwitchAnimation(AnimatorState.get_up, false, delegate {
                // Set after get_up finishes. The plane reads the flag at its next waypoint change
                // where the counter is 8, so the catch can wait for a later lap.
                _plane.isMissionComplete = true;
                toni_animator.SwitchAnimation(AnimatorState.Idle, true);
            });
            // Read after the switch to get_up, so the move to (-3, -4) takes 40% of get_up's
            // length.
            float move_duration = toni_animator.GetCurrentAnimationDuration();
            _person.transform.DOMove(new Vector3(-3f, -4f), move_duration * 0.4f).SetEase(Ease.OutBack);
        });
        AudioController.StopSound("racoon_sleep");
    }

    private void ToniCatchPlane()
    {
        PersonSpineAnimator toni_animator = _person.GetPersonAnimator();
        // A KeySimulator built with 0.5 and a callback that swaps the flying plane for the one
        // Toni holds.
        List<KeySimulator> plane_key = new List<KeySimulator> {
            new KeySimulator(.5f, delegate {
                _toniPlane.SetActive(true);
                _plane.gameObject.SetActive(false);
            })
        };
        toni_animator.SwitchAnimation(AnimatorState.joy_jump, false, delegate {
            toni_animator.SwitchAnimation(AnimatorState.Idle, true);
            // The final line plays only after joy_jump ends, and its completion moves on to the
            // next scene.
            FinalPhrases(narator_third_phrases_set, GoToNextScene);
        }, plane_key);
        AudioController.StopSound("plane_engine");
    }
    #endregion
}
