/*
 * Runs the wake-up scene for Mark using a laugh bar. Each press on the interactive place refreshes
 * the bar, Mark's animation, rotation and sounds from the fill, and resets the bar period. Each
 * bar period end removes one tap, so the bar falls back when tapping stops. A full bar stops both
 * periods and hides the bar. When the tap count is reached, the blanket animates off and Mark goes
 * through the wake_up, get_up and Idle animations before the final line leads to the next scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

public class WUMarkGC : WakeUpGCBase
{
    #region Private Fields
    
    private List<PhraseSet> narator_first_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-25", .5f),
        new PhraseSet("hp-26", .5f)
    };
    private List<PhraseSet> narator_second_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-26", .5f)
    };
    private List<PhraseSet> narator_third_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-27", .5f)
    };

    /// <summary>
    /// Looping laugh sound, swapped with the sleep sound as the fill moves between 0 and partial.
    /// </summary>
    private string _laughSound = "child_laugh3";
    #endregion

    #region Inspector Fields

    [SerializeField] private Transform _personBlanket;
    [SerializeField] private UITapProgressBar _personLaughBar;
    /// <summary>
    /// Period whose end replays the hint line. Update resets it on each mouse press.
    /// </summary>
    [SerializeField] private PeriodController _periodSoundHint;
    /// <summary>
    /// Period whose end removes a tap. BarLogic resets it on each press.
    /// </summary>
    [SerializeField] private PeriodController _periodBar;

    #endregion

    #region MonoBehaviour Callbacks

    protected override void Awake()
    {
        base.Awake();
        // All four subscriptions are made in Awake, before Start schedules the intro narration.
        _interactivePlace.OnTapsCountReached += DelayAction;
        _interactivePlace.OnMouseBDown += BarLogic;
        _periodBar.OnPeriondEnd += BarDowngrade;
        
        _periodSoundHint.OnPeriondEnd += delegate {
            _naratorTalker.TalkPhrases(new PhraseSetController(narator_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk));
        };
    }

    void Start()
    {
        DOVirtual.DelayedCall(2, delegate { StartPhrases(narator_first_phrases_set); });
        AudioController.PlaySound("racoon_sleep", StreamGroup.FX, .5f, true);
    }
    
    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonDown(0))
        {
            _periodSoundHint.Reset();
        }
    }

    #endregion

    #region Private Functions

    private void StartPhrases(List<PhraseSet> phrases)
    {
        _naratorTalker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk), delegate {
            // Interaction opens only after the intro narration ends. Both periods get their first
            // SwitchEnabled call here; BarLogic makes the second when the bar is full.
            _interactivePlace.SetInteractible(true);
            _periodBar.SwitchEnabled();
            _periodSoundHint.SwitchEnabled();
        });
    }

    private void FinalPhrases(List<PhraseSet> phrases, System.Action OnEnd)
    {
        _naratorTalker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk), OnEnd);
    }

    /// <summary>
    /// Only a fill of exactly 0 or one strictly between 0 and 1 changes the animation and sounds.
    /// At 1 nothing changes here, and the rotation follows whatever state the animator already
    /// holds.
    /// </summary>
    private void FillAmountMarkLogic(float barPercent)
    {
        PersonSpineAnimator animator = _person.GetPersonAnimator();
        // At 0 the laugh sound stops, the sleep sound loops again if it is not already playing,
        // and Mark goes back to sleep. The IsSoundPlaying checks stop the same sound from being
        // started twice.
        if (barPercent == 0) {
            if (AudioController.IsSoundPlaying(_laughSound)) {
                AudioController.StopSound(_laughSound);
            }
            if (!AudioController.IsSoundPlaying("racoon_sleep")) {
                AudioController.PlaySound("racoon_sleep", StreamGroup.FX, .5f, true);
            }
            animator.SwitchAnimation(AnimatorState.sleep);
        } else if(barPercent > 0 && barPercent < 1) {
            animator.SwitchAnimation(AnimatorState.laugh);
            if (AudioController.IsSoundPlaying("racoon_sleep")) {
                AudioController.StopSound("racoon_sleep");
            }
            if (!AudioController.IsSoundPlaying(_laughSound)) {
                AudioController.PlaySound(_laughSound, StreamGroup.FX, .5f, true);
            }
        }
        SetRotate(animator.animatorState);
    }

    /// <summary>
    /// The Transform argument is not read. The fill always comes from the interactive place.
    /// BarDowngrade passes the bar's own transform.
    /// </summary>
    private void BarLogic(Transform bar)
    {
        float percent = _interactivePlace.GetFillForBar();
        FillAmountMarkLogic(percent);
        _personLaughBar.SetFillAmount(percent);
        // Each press restarts the bar period, so a tap is removed only after a full period with no
        // presses.
        _periodBar.Reset();
        // Any fill other than exactly 1f keeps both periods running.
        if (percent != 1f) 
        {
            return;
        }
        // At full fill, both periods get their second SwitchEnabled call and the bar hides right
        // away, even while its fill tween is still running.
        _periodBar.SwitchEnabled();
        _periodSoundHint.SwitchEnabled();
        _personLaughBar.SetActive(false);
    }

    /// <summary>
    /// Each bar period end takes one tap back and reruns BarLogic. That lowers the fill, updates
    /// Mark and resets the period.
    /// </summary>
    private void BarDowngrade()
    {
        _interactivePlace.AddTap(-1);
        BarLogic(_personLaughBar.transform);
    }
    #endregion

    #region Delay

    /// <summary>
    /// Only shuts off interaction and schedules the response. The periods and bar are handled in
    /// BarLogic.
    /// </summary>
    private void DelayAction(float responseDelay)
    {
        _interactivePlace.SetInteractible(false); 
        DOVirtual.DelayedCall(responseDelay, MarkResponse);
    }
    
    private void MarkResponse()
    {
        PersonSpineAnimator animator = _person.GetPersonAnimator();
        float transition_blanket_duration = animator.GetSpecificAnimationDuration(AnimatorState.wake_up);
        Sequence move_blanket = DOTween.Sequence();
        // Scale and position tween together over the wake_up animation's length, with OutExpo set
        // on the whole sequence.
        move_blanket.Append(_personBlanket.DOScale(new Vector3(.67f, .88f), transition_blanket_duration));
        move_blanket.Join(_personBlanket.DOLocalMove(new Vector3(.67f, -2f), transition_blanket_duration));
        move_blanket.SetEase(Ease.OutExpo);
        // Tilts Mark back to 0 degrees over 0.5 s as the wake-up starts.
        SetRotate(AnimatorState.wake_up);
        PersonSpineAnimator mark_animator = _person.GetPersonAnimator();
        mark_animator.SwitchAnimation(AnimatorState.wake_up, false, delegate {
            mark_animator.SwitchAnimation(AnimatorState.get_up, false, delegate {
                mark_animator.SwitchAnimation(AnimatorState.Idle, true);
                FinalPhrases(narator_third_phrases_set, GoToNextScene);
            });
            // Read after the switch to get_up, so this is 40% of get_up's length. For a 2 s
            // animation that is 0.8 s.
            float move_duration = mark_animator.GetCurrentAnimationDuration();
            _person.transform.DOMove(new Vector3(-1.5f, -3f), move_duration * 0.4f).SetEase(Ease.OutBack);
        });
        if (AudioController.IsSoundPlaying(_laughSound)) {
            AudioController.StopSound(_laughSound);
        }
    }

    /// <summary>
    /// Rotates around Z over 0.5 s. laugh gives 45, sleep gives 96, and wake_up and every other
    /// state give 0.
    /// </summary>
    private void SetRotate(AnimatorState state)
    {
        float angle = 0;
        switch (state) {
            case AnimatorState.laugh:
                angle = 45f;
                break;
            case AnimatorState.sleep:
                angle = 96f;
                break;
            case AnimatorState.wake_up:
                angle = 0;
                break;
        }

        _person.transform.DORotate(Vector3.forward * angle, .5f);
    }

    #endregion
}
