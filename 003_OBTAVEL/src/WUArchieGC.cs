/*
 * Runs a wake-up scene. After 2 s the narrator speaks; the tap place then becomes active and the
 * period controller is switched. Each click resets the period controller, and its end event
 * replays a prompt phrase. When enough taps are made, the curtains open, the light widens and the
 * dark fades. After the given delay, the character throws off the blanket, wakes and gets up, the
 * narrator speaks a final line and the next scene loads.
 */
using DG.Tweening;
using MyLibrary;
using OBTAVEL;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class WUArchieGC : WakeUpGCBase
{
    [SerializeField] private Transform _light;
    [SerializeField] private Transform _leftCurtain;
    [SerializeField] private Transform _rightCurtain;
    [SerializeField] private Transform _personBlanket;
    [SerializeField] private SpriteRenderer _dark;
    [SerializeField] private List<SkeletonAnimation> _desyncAnimations;

    private PeriodController _periodController;

    private List<PhraseSet> narator_first_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-19", 0.5f),
        new PhraseSet("hp-20", 0f)
    };
    private List<PhraseSet> narator_second_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-20", 0f)
    };
    private List<PhraseSet> narator_third_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-21", 0f)
    };

    protected override void Awake()
    {
        base.Awake();

        _periodController = GetComponent<PeriodController>();
        // The prompt plays with no callback, so it does not change the interaction state.
        _periodController.OnPeriondEnd += () =>
        {
            _naratorTalker.TalkPhrases(new PhraseSetController(narator_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), null, false);
        };
    }

    private void Start()
    {
        _interactivePlace.OnTapsCountReached += DelayAction;
        DOVirtual.DelayedCall(2f, () =>
        {
            StartPhrases(narator_first_phrases_set);
        }, false);

        // Starts the sleep animation out of step across the listed skeletons.
        MyLibrary.Utils.AnimationSpineDesync(_desyncAnimations, AnimatorState.sleep.ToString(), true);
        AudioController.PlaySound("racoon_sleep", StreamGroup.FX, loop: true);
    }

    protected override void Update()
    {
        base.Update();

        // Every click calls Reset, including clicks during phrases.
        if (Input.GetMouseButtonDown(0))
            _periodController.Reset();
    }

    private void StartPhrases(List<PhraseSet> phrases)
    {
        _naratorTalker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
        {
            _interactivePlace.SetInteractible(true);
            // SwitchEnabled is called here after the intro and again in DelayAction once the taps
            // are done.
            _periodController.SwitchEnabled();
        }, false);
    }

    private void FinalPhrases(List<PhraseSet> phrases, System.Action OnEnd)
    {
        _naratorTalker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk, true), OnEnd, false);
    }

    private void DelayAction(float responseDelay)
    {
        _periodController.SwitchEnabled();

        Sequence curtains_seq = DOTween.Sequence();
        // Both curtains slide to x ±2.7 over 1 s. Join makes the light and fade tweens run at the
        // same time.
        curtains_seq.Append(_leftCurtain.DOLocalMoveX(-2.7f, 1f, false));
        curtains_seq.Join(_rightCurtain.DOLocalMoveX(2.7f, 1f, false));
        curtains_seq.Join(_light.DOScaleX(1f, 1f));
        curtains_seq.Join(_dark.DOFade(0f, 1f));

        AudioController.PlaySound("open_curtains", StreamGroup.FX);
        _interactivePlace.SetInteractible(false);
        // The character reacts only after the delay passed in with the tap-count event.
        DOVirtual.DelayedCall(responseDelay, ArchieResponse, false);
    }

    private void ArchieResponse()
    {
        PersonSpineAnimator archie_animator = _person.GetPersonAnimator();
        // The blanket tween is timed to the wake_up animation, so both finish together.
        float duration = archie_animator.GetSpecificAnimationDuration(AnimatorState.wake_up);
        Sequence blanket_seq = DOTween.Sequence();
        blanket_seq.Append(_personBlanket.DOScale(new Vector3(-0.53f, 0.74f), duration));
        blanket_seq.Join(_personBlanket.DOLocalMove(new Vector3(1.2f, 1.07f), duration, false));
        blanket_seq.Join(_personBlanket.DORotate(new Vector3(0f, 0f, -27), duration));
        blanket_seq.SetEase(Ease.OutExpo);

        archie_animator.SwitchAnimation(AnimatorState.wake_up, false, () =>
        {
            // After waking, the character is drawn behind other sprites, with sorting order -69.
            _person.GetComponent<MeshRenderer>().sortingOrder = -69;
            archie_animator.SwitchAnimation(AnimatorState.get_up, false, () =>
            {
                archie_animator.SwitchAnimation(AnimatorState.Idle, true);
                FinalPhrases(narator_third_phrases_set, GoToNextScene);
            });

            // Read after switching to get_up, so this is get_up's length; the walk takes 40% of
            // it.
            float get_up_duration = archie_animator.GetCurrentAnimationDuration();
            _person.transform.DOMove(new Vector3(-0.6f, -4f), get_up_duration * 0.4f, false).SetEase(Ease.InExpo);
        });


        // The sleep sound is restarted at volume 0.3 instead of stopping altogether.
        OBTAVEL.Audio.AudioControllerBase.StopSound("racoon_sleep");
        AudioController.PlaySound("racoon_sleep", StreamGroup.FX, 0.3f, true);
    }
}
