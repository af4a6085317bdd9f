/*
 * Runs the mushroom jumping mini-game: an opening dialogue, George walking to his start and
 * jumping onto the first mushroom, a tap game that fills a progress bar, and a closing dialogue
 * before the next scene. InitEvents ties George's PersonMushrooms events to the period controller
 * and to this class. A tap starts the period, each period end takes a tap away, and reaching a
 * mushroom's jump limit calls SwitchEnabled and moves George's target to the next size.
 * OnFinalJump leads into GameFinal. ActivateGeorge and MiniGameActivate can end in either order,
 * and each sets George's interactivity from a sign that the other has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;
using UnityEngine;

using Spine.Unity;

using MyLibrary;
using OBTAVEL;

public class MushroomsGameController : GameControllerBase
{
    [SerializeField] private Transform _startGeorgePosition;
    [SerializeField] private UIDivisionProgressIndicator _progressIndicator;
    [SerializeField] private PeriodController _period;
    [SerializeField] private List<PersonBase> _persons;
    [SerializeField] private List<Mushroom> _mushrooms;

    private SpineSorter _sorter;

    private List<PhraseSet> papa_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("dh-16", 0.5f),
    };

    private List<PhraseSet> papa_second_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("dh-17", 0.5f),
    };

    private List<PhraseSet> george_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("ji-4", 0.5f),
    };

    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-60", 0.5f),
    };

    private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-61", 0.5f),
        new PhraseSet("hp-62", 0.5f),
        new PhraseSet("hp-63", 0.5f),
    };

    private List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-62", 0.5f),
    };

    private List<PhraseSet> hippo_fouth_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-64", 0.5f),
    };

    protected override void Awake()
    {
        base.Awake();
     
        _sorter = GetComponent<SpineSorter>();
    }

    void Start ()
    {
        InitEvents();

        PersonSpineAnimator hippo_animator = GetPerson(PersonType.Hippo).GetPersonAnimator();
        // FirstPart runs when the hippo's one-shot amazement ends, while the others start the same
        // animation, desynced, at once.
        hippo_animator.SwitchAnimation(AnimatorState.amazement, false, FirstPart);

        DesyncAnimations("amazement", false, new List<PersonType>() { PersonType.Hippo });
    }

    private void InitEvents()
    {
        PersonMushrooms george = (PersonMushrooms)GetPerson(PersonType.George);

        // Each period end lowers George's tap count, which lowers his bounce height.
        _period.OnPeriondEnd += george.DecrementTaps;

        george.OnMouseBDown +=  GeorgeTouch;
        george.OnJumpStop += _period.SwitchEnabled;
        george.OnReachedMaxTapValue += _period.SwitchEnabled;
        // PersonMushrooms raises this event before it calls JumpToNextMushroom, so the somersault
        // already targets the mushroom set by SetNextMushroom; SwitchEnabled, subscribed first,
        // runs before it.
        george.OnReachedMaxTapValue += SetNextMushroom;

        george.OnTapsCountChanged += OnGeorgeTapsCountChanged;
        george.OnFinalJump += GameFinal;
        // George stays untouchable until the intro and his first jump are done.
        george.SetInteractible(false);
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            // Persons whose talker fails Unity's object-to-bool test are skipped before isTalking
            // is read.
            IEnumerable<PersonBase> fPersons = _persons.Where(person => person.GetPersonTalker());
            IEnumerable<PersonSpineTalker> fPersonTalkers = fPersons.Select(person => person.GetPersonTalker());
            IEnumerable<PersonSpineTalker> fTalkingPersons = fPersonTalkers.Where(person => person.isTalking);

            foreach (PersonSpineTalker talker in fTalkingPersons)
            {
                talker.StopPhrases(true, AnimatorState.Idle);
            }
        }
    }

    private void GeorgeTouch(PersonBase person)
    {
        // SwitchEnabled is called only while the period is off, so a tap can start it but does not
        // stop it.
        if (!_period.IsEnabled())
        {
            _period.SwitchEnabled();
        }
    }

    private void OnGeorgeTapsCountChanged(int tapsCount)
    {
        PersonMushrooms george = (PersonMushrooms)GetPerson(PersonType.George);
        // Each mushroom is an equal share of the bar and each jump an equal slice of that share,
        // with the enum's int value used as the mushroom's index. With 5 mushrooms and a limit of
        // 4, index 2 and 3 taps give 2*0.2 + 3*0.05 = 0.55.
        float mushroomsFillAmount = (1.0f / _mushrooms.Count);
        int mushroomIndex = (int)george.GetCurrentMushroom().size;
        float mushroomJumpFill = mushroomsFillAmount / george.GetCurrentMushroom().GetMaxJumps();

        float fillAmount = (mushroomIndex * mushroomsFillAmount) + (tapsCount * mushroomJumpFill);
        _progressIndicator.SetFillAmount(fillAmount, SpeedMode.Slow);
    }

    private void SetNextMushroom()
    {
        PersonMushrooms george = (PersonMushrooms)GetPerson(PersonType.George);

        Mushroom current_mushroom = george.GetCurrentMushroom();
        // Picks the mushroom one size up; First throws if none exists, but PersonMushrooms raises
        // this event only when the size is not Fifth.
        Mushroom next_mushroom = _mushrooms.First(m => m.size == current_mushroom.size + 1);

        george.SetCurrentMushroom(next_mushroom);
    }

    private void DesyncAnimations(string animationName, bool loop, List<PersonType> exclusions)
    {
        // Persons whose type is in exclusions keep their current animation.
        List<SkeletonAnimation> animations =  _persons
            .Where(p => !exclusions.Contains(p.type) )
            .Select(p => p.GetPersonAnimator().GetSkeletonAnimation())
            .ToList();

        MyLibrary.Utils.AnimationSpineDesync(animations, animationName, loop);
    }

    private void FirstPart()
    {
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo ).GetPersonTalker();
        PersonSpineTalker papa_talker = GetPerson(PersonType.Leonard ).GetPersonTalker();
        PersonSpineTalker george_talker = GetPerson(PersonType.George ).GetPersonTalker();

        PersonSpineAnimator papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();
        PersonMovement george_movement = GetPerson(PersonType.George).GetPersonMovement();

        // The hippo is left out of the idle desync.
        DesyncAnimations("Idle", true, new List<PersonType>() { PersonType.Hippo });

        // Chain: the hippo's line, then the first mushroom and Leonard's touch, then Leonard's
        // line, then George's line and walk together. The hippo's second set ends in
        // MiniGameActivate.
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set), delegate()
        {
            Mushroom first_mushroom = _mushrooms.First(m => m.size == MushroomSize.First);
            first_mushroom.TouchAnimation();

            papa_animator.SwitchAnimation(AnimatorState.touch, false, delegate()
            {
                papa_animator.SwitchAnimation(AnimatorState.Idle, true);

                papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set),
                delegate()
                {
                    george_talker.TalkPhrases(new PhraseSetController(george_first_phrases_set),
                    delegate()
                    {
                        hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set), MiniGameActivate, true);
                    });

                    // Runs in parallel with George's line, so the walk and jump may end before or
                    // after the hippo's lines.
                    george_movement.MoveTo(_startGeorgePosition.position, ActivateGeorge, AnimatorState.walk, AnimatorState.Idle, _sorter.SortingObjects);
                },
                true);
            });
        }, true);
    }

    private void ActivateGeorge()
    {
        PersonMushrooms george = (PersonMushrooms)GetPerson(PersonType.George);
        PersonSpineAnimator george_animator = GetPerson(PersonType.George).GetPersonAnimator();

        Mushroom first_mushroom = _mushrooms.First(m => m.size == MushroomSize.First);
        Transform bindingPoint = first_mushroom.GetBindingPoint();

        george_animator.SwitchAnimation(AnimatorState.jump_up, false);
        // Read right after switching to jump_up, so the tween lasts as long as that animation.
        float dur = george_animator.GetCurrentAnimationDuration();
        // A single linear arc of height 1 lands George on the first mushroom's binding point.
        george_animator.transform.DOJump(bindingPoint.position, 1.0f, 1, dur).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            first_mushroom.TouchAnimation();
            george_animator.SwitchAnimation(AnimatorState.Idle, true);
            // MiniGameActivate checks this current mushroom to decide whether George can be
            // tapped.
            george.SetCurrentMushroom(first_mushroom);            
            // George is made tappable only if the indicator's object is already active, which
            // MiniGameActivate's Activate call precedes.
            george.SetInteractible(_progressIndicator.gameObject.activeSelf);
        });
    }

    private void MiniGameActivate()
    {
        PersonBase george = GetPerson(PersonType.George);
        george.SetInteractible(((PersonMushrooms)george).GetCurrentMushroom() != null);
        _progressIndicator.Activate(_mushrooms.Count - 1);
    }

    private void GameFinal()
    {
        // Everyone but the hippo and George applauds once while the hippo speaks.
        DesyncAnimations("Applause", false, new List<PersonType>() {PersonType.Hippo, PersonType.George});

        PersonBase george = GetPerson(PersonType.George);
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo ).GetPersonTalker();
        PersonSpineTalker papa_talker = GetPerson(PersonType.Leonard ).GetPersonTalker();
        PersonSpineAnimator george_animator = GetPerson(PersonType.George).GetPersonAnimator();

        // Blocks any more taps during the finale.
        george.SetInteractible(false);

        hippo_talker.TalkPhrases(new PhraseSetController(hippo_fouth_phrases_set), delegate()
        {
            DesyncAnimations("Idle", true, new List<PersonType>() { PersonType.George });
            george_animator.SwitchAnimation(AnimatorState.bow, false, delegate()
            {
                george_animator.SwitchAnimation(AnimatorState.Idle, true);
                papa_talker.TalkPhrases(new PhraseSetController(papa_second_phrases_set), GoToNextScene, true);
            });
        }, true);

        // Runs immediately, alongside the closing dialogue rather than after it.
        _period.SwitchEnabled();
        _progressIndicator.Deactivate();
    }

    private PersonBase GetPerson(PersonType type)
    {
        // First throws InvalidOperationException when no person of this type is in the list.
        return _persons.First(p => p.type == type);
    }
}
