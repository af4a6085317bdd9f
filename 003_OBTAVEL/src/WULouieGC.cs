/*
 * Runs the raccoon-wake-up scene for Louie. After a 2 s delay the narrator speaks, and then the
 * period controller and taps are enabled. A period end replays the hint line. When the tap count
 * is reached, the bell alarm stops, the blanket animates off, Louie goes through the wake_up,
 * get_up and Idle animations, and the last line leads to the next scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

public class WULouieGC : WakeUpGCBase
{
    #region Private Fields

    private List<PhraseSet> narator_first_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-16", .5f),
        new PhraseSet("hp-17", .5f)
    };
    private List<PhraseSet> narator_second_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-17", .5f)
    };
    private List<PhraseSet> narator_third_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-18", .5f)
    };

    /// <summary>
    /// Taken from the same GameObject in Awake, so a PeriodController must be attached next to this
    /// component.
    /// </summary>
    private PeriodController _periodController;

    #endregion

    #region Inspector Fields

    [SerializeField] private Transform _personBlanket;
    [SerializeField]  private BellController _bell;
    
    #endregion

    #region MonoBehaviour Callbacks

    protected override void Awake()
    {
        base.Awake();
        _periodController = GetComponent<PeriodController>();
        // Each period end replays the hint phrase set, with no completion callback.
        _periodController.OnPeriondEnd += delegate {
            _naratorTalker.TalkPhrases(new PhraseSetController(narator_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk));
        };
    }

    void Start()
    {
        // Starts the bell with the two time strings as given.
        _bell.StartBell("05:40", "06:00");
        // Subscribed in Start, so taps can only reach DelayAction after this scene has started.
        _interactivePlace.OnTapsCountReached += DelayAction;
        DOVirtual.DelayedCall(2, delegate { StartPhrases(narator_first_phrases_set); });
        // Loops the sleep sound at half volume until LouieResponse stops it.
        AudioController.PlaySound("racoon_sleep", StreamGroup.FX, .5f, true);
    }

    protected override void Update()
    {
        base.Update();
        // Every mouse press calls Reset on the controller whose period end plays the hint.
        if (Input.GetMouseButtonDown(0)) {
            _periodController.Reset();
        }
    }

    #endregion

    #region Private Functions

    private void StartPhrases(List<PhraseSet> phrases)
    {
        _naratorTalker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk), delegate {
            // Interaction opens only after the intro narration ends. This is the first
            // SwitchEnabled call on the period controller; DelayAction makes the second.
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

    /// <summary>
    /// responseDelay comes from the interactive place's tap event. Interaction is shut off at once,
    /// so no further taps arrive while the response is pending.
    /// </summary>
    private void DelayAction(float responseDelay)
    {
        _periodController.SwitchEnabled();
        _bell.Alarm(false);
        _interactivePlace.SetInteractible(false);
        DOVirtual.DelayedCall(responseDelay, LouieResponse);
    }

    private void LouieResponse()
    {
        PersonSpineAnimator louie_animator = _person.GetPersonAnimator();
        float transition_blanket_duration = louie_animator.GetSpecificAnimationDuration(AnimatorState.wake_up);
        Sequence move_blanket = DOTween.Sequence();
        // The blanket's scale and position tween together over the wake_up animation's length.
        // OutExpo is set on the whole sequence, and the negative X scale mirrors the blanket.
        move_blanket.Append(_personBlanket.DOScale(new Vector3(-0.56f, 0.72f), transition_blanket_duration));
        move_blanket.Join(_personBlanket.DOLocalMove(new Vector3(-3.31f, -1.24f), transition_blanket_duration));
        move_blanket.SetEase(Ease.OutExpo);
        louie_animator.SwitchAnimation(AnimatorState.wake_up, false, delegate {
            // Sorting order 10 is set once wake_up finishes, before get_up plays.
            _person.GetComponent<MeshRenderer>().sortingOrder = 10;
            louie_animator.SwitchAnimation(AnimatorState.get_up, false, delegate {
                louie_animator.SwitchAnimation(AnimatorState.Idle, true);
                FinalPhrases(narator_third_phrases_set, GoToNextScene);
            });
            // Read after the switch to get_up, so this is get_up's length. The move takes 40% of
            // it, so a 2 s animation gives a 0.8 s move.
            float move_duration = louie_animator.GetCurrentAnimationDuration();
            _person.transform.DOMove(new Vector3(-.6f, -4f), move_duration * 0.4f).SetEase(Ease.OutBack);
        });
        // Stopped as soon as the response begins, not when the animations end.
        AudioController.StopSound("racoon_sleep");
    }
    #endregion
}
