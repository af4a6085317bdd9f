/*
 * Runs a scripted scene and then a tap mini-game in which every non-family person gets a red tie.
 * Start subscribes the period and ball handlers first, then places the ball and starts FirstPart.
 * Each story step starts only from the completion callback of the step before it, so timing
 * follows walk, animation and speech lengths. FirstPart ends by shooting the ball, SecondPart runs
 * from the ball's OnShoot event, and ThirdPart then opens the tap phase. The scene changes once
 * the counter of tied persons reaches the size of `_personsForMiniGame`.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using OBTAVEL;
using Spine.Unity;

public class TiesDistributionController : GameControllerBase
{
    [SerializeField]
    private BallController _ball;
    [SerializeField]
    private PeriodController _hintPeriod;
    [SerializeField]
    private PeriodController _randomPersonActionPeriod;
    [SerializeField]
    private List<PersonBase> _persons;

    /// <summary>
    /// Every entry of `_persons` whose type is not in `_hippoFamily`; only these react at random
    /// and only these can be tapped for a tie.
    /// </summary>
    private List<PersonBase> _personsForMiniGame;
    /// <summary>
    /// Incremented once per tapped person and set to -1 when the scene ends.
    /// </summary>
    private int _countPersonsWithTie;

    /// <summary>
    /// Each phrase list holds one phrase id; fields are named by speaker and by the order in which
    /// the story uses them.
    /// </summary>
    private List<PhraseSet> hippo_first_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("hp-30", 0.5f)
        };
    private List<PhraseSet> hippo_second_phrases_set
       = new List<PhraseSet>
       {
            new PhraseSet("hp-31", 0.5f)
       };
    private List<PhraseSet> hippo_third_phrases_set
        = new List<PhraseSet>
        {
          new PhraseSet("hp-32", 0.5f)
        };
    private List<PhraseSet> hippo_fourth_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("hp-33", 0.5f)
        };
    private List<PhraseSet> mama_first_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("mh-2", 0.5f)
        };
    private List<PhraseSet> mama_second_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("mh-3", 0.5f)
        };
    private List<PhraseSet> mama_third_phrases_set 
        = new List<PhraseSet>
        {
            new PhraseSet("mh-4", 0.5f)
        };
    private List<PhraseSet> papa_first_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("dh-5", 0.5f)
        };
    private List<PhraseSet> papa_second_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("dh-6", 0.5f)
        };    
    private List<PhraseSet> papa_third_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("dh-7", 0.5f)
        };
    private List<PhraseSet> papa_fourth_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("dh-8", 0.5f)
        };
    private List<PhraseSet> papa_fifth_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("dh-9", 0.5f)
        };

    /// <summary>
    /// Types excluded from the mini-game, and the ones `GetPerson` looks up for the story.
    /// </summary>
    private List<PersonType> _hippoFamily   
                = new List<PersonType> { PersonType.George, PersonType.Hippo, PersonType.Josie, PersonType.Leonard};

    protected override void Awake()
    {
        base.Awake();
        // Built in Awake, so the list exists before Start's InitEvents gives it to the random
        // picker.
        _personsForMiniGame = _persons.Where(p => !_hippoFamily.Contains(p.type)).ToList();
    }

    private void Start()
    {
        // InitEvents must run before FirstPart, because FirstPart's chain ends in `ShootToTarget`
        // and SecondPart has to be subscribed to `_ball.OnShoot` by then.
        InitEvents();
        SetStartConfigurations();
        FirstPart();
    }

    private void InitEvents()
    {
        // Hint handler: hippo repeats its fourth phrase with no continuation, so the mini-game
        // keeps waiting for taps.
        _hintPeriod.OnPeriondEnd += () =>
        {
            var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
            hippo_talker.TalkPhrases(new PhraseSetController(hippo_fourth_phrases_set, 
                AnimatorState.Idle, AnimatorState.idle_talk, true), null, true);
        };

        // The picker is created once and captured by the handler below, so its state carries over
        // between period ends instead of being rebuilt each time.
        MyLibrary.EliminateRandom<PersonBase> random  = new MyLibrary.EliminateRandom<PersonBase>(_personsForMiniGame);
        _randomPersonActionPeriod.OnPeriondEnd += () =>
        {
            var person = random.GetRandomObject();
            var person_animator = person.GetPersonAnimator();

            // The int overload `Random.Range(0, 2)` returns 0 or 1, so liss and smile are equally
            // likely; Idle loops again once the one-shot clip ends.
            person_animator.SwitchAnimation(Random.Range(0, 2) == 0 ? AnimatorState.liss : AnimatorState.smile, false, () =>
            {
                person_animator.SwitchAnimation(AnimatorState.Idle, true);
            });

            // The int max is exclusive, so this picks child_laugh1 to child_laugh4.
            AudioController.PlaySound("child_laugh" + Random.Range(1, 5), StreamGroup.FX);
        };

        _ball.OnShoot += SecondPart;

        // First of two `SwitchEnabled` calls on this period; the second is made in ThirdPart as
        // the tie dialogue begins.
        _randomPersonActionPeriod.SwitchEnabled();
    }

    protected override void Update()
    {
        base.Update();
        if(Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            // The first Where relies on the talker's bool conversion to drop persons with no
            // talker; then only talkers currently speaking are stopped.
            var talkers = _persons.Where(person => person.GetPersonTalker())
                .Select(person => person.GetPersonTalker())
                .Where(talker => talker.isTalking);
            foreach (var talker in talkers)
            {
                talker.StopPhrases(true);
            }
        }
    }

    private void SetStartConfigurations()
    {    
        var george_movement = GetPerson(PersonType.George).GetPersonMovement();
        // The ball starts 2 units past the right screen edge at y -2.5. George's target is read
        // inside the callback, so he walks to where the ball is after its move.
        var start_ball_pos = new Vector3(GetScreen.right + 2f, -2.5f, 0);

        _ball.MoveTo(start_ball_pos, () =>
        {
            george_movement.MoveTo(_ball.transform.position, null, AnimatorState.walk, AnimatorState.Idle, null);
        });
    }

    private void FirstPart()
    {
        var leanart_movement = GetPerson(PersonType.Leonard).GetPersonMovement();
        var mama_movement = GetPerson(PersonType.Josie).GetPersonMovement();
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        var mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();
        var papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();
        var papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();

        // Each target keeps the character's current local y and sets x from the left screen edge;
        // with `GetScreen.left` at -9, papa goes to x -6 and mama to x -4.2.
        var target_pos_papa = new Vector2(GetScreen.left + 3f, leanart_movement.transform.localPosition.y);
        var target_pos_mama = new Vector2(GetScreen.left + 4.8f, mama_movement.transform.localPosition.y);
        // Order: papa walks in, hippo talks, papa nods, mama walks in, mama talks, papa talks, and
        // then the ball is shot.
        leanart_movement.MoveTo(target_pos_papa, () =>
        {
            hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
            {
                papa_animator.SwitchAnimation(AnimatorState.nods, false, () =>
                {
                    papa_animator.SwitchAnimation(AnimatorState.Idle, true);
                    mama_movement.MoveTo(target_pos_mama, () =>
                    {
                        mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
                        {   
                            papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
                            {
                                // Last step of the first part; the story continues in SecondPart
                                // through `_ball.OnShoot`.
                                _ball.ShootToTarget(new Vector3(0, 3, 0));
                            }, true);
                        }, true);
                    }, AnimatorState.walk, AnimatorState.Idle);
                }, null);
            }, true);
        }, AnimatorState.walk, AnimatorState.Idle);
    }

    private void SecondPart()
    {
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        var papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();
        var papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();
        var mama_animator = GetPerson(PersonType.Josie).GetPersonAnimator();
        var george_movement = GetPerson(PersonType.George).GetPersonMovement();

        // George walks back to his start position at the same time as the reactions below, with no
        // callback.
        george_movement.MoveTo(george_movement.GetStartPosition(), null, AnimatorState.walk, AnimatorState.Idle, null);

        // `gets_hit` plays once; the `ball_hit` sound at the end of the method starts right away
        // instead of waiting for it.
        papa_animator.SwitchAnimation(AnimatorState.gets_hit, false, () => 
        {
            papa_talker.TalkPhrases(new PhraseSetController(papa_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
            {
                // Both laughs start together, papa's with 0.2f and mama's with 0f; only mama's
                // completion moves the story on.
                papa_animator.PlayAsyncAnimation(AnimatorState.laugh, 0.2f, false, null);
                mama_animator.PlayAsyncAnimation(AnimatorState.laugh, 0f, false, () =>
                {
                    hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), ThirdPart, true);
                    // Once hippo starts its second phrase, both parents' skeletons go to
                    // `AnimationSpineDesync` with the Idle state name, as ThirdPart does again
                    // later.
                    var skeletons = new List<SkeletonAnimation> { mama_animator.GetSkeletonAnimation(), papa_animator.GetSkeletonAnimation() };
                    MyLibrary.Utils.AnimationSpineDesync(skeletons, AnimatorState.Idle.ToString(), true);
                });
                AudioController.PlaySound("papa_laugh", StreamGroup.FX);
                AudioController.PlaySound("child_laugh" + Random.Range(1, 5), StreamGroup.FX);
            }, true);
        });

        AudioController.PlaySound("ball_hit", StreamGroup.FX);
    }

    private void ThirdPart()
    {
        var papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();
        var mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        var papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();
        var mama_animator = GetPerson(PersonType.Josie).GetPersonAnimator();

        // Second `SwitchEnabled` call on the random-reaction period, paired with the one in
        // InitEvents.
        _randomPersonActionPeriod.SwitchEnabled();

        // Every tie candidate is turned to face left.
        _personsForMiniGame.ForEach(p => 
        {
            p.SetLookAt(LookAt.Left);
        });

        // Papa and mama alternate two phrases each. Mama then plays listen and loops `listen_idel`
        // while papa whispers, and hippo's third phrase hands control to DistributionActivate.
        papa_talker.TalkPhrases(new PhraseSetController(papa_third_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
        {
           mama_talker.TalkPhrases(new PhraseSetController(mama_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
           {
               papa_talker.TalkPhrases(new PhraseSetController(papa_fourth_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
               {
                   mama_talker.TalkPhrases(new PhraseSetController(mama_third_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
                   {
                       mama_animator.SwitchAnimation(AnimatorState.listen, false, () =>
                       {
                           mama_animator.SwitchAnimation(AnimatorState.listen_idel, true);
                           papa_talker.TalkPhrases(new PhraseSetController(papa_fifth_phrases_set, AnimatorState.Idle, AnimatorState.whispers, true), () =>
                           {
                               var skeletons = new List<SkeletonAnimation> { mama_animator.GetSkeletonAnimation(), papa_animator.GetSkeletonAnimation() };
                               MyLibrary.Utils.AnimationSpineDesync(skeletons, AnimatorState.Idle.ToString(), true);
                               hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), DistributionActivate, true);
                           }, true);
                       }, null);
                   }, true);
               }, true);
           }, true);

        }, true);
    }

    private void DistributionActivate()
    {
        // The hint period is switched here when taps become possible and switched again in
        // CheckEndTiesDistribution.
        _hintPeriod.SwitchEnabled();
        _personsForMiniGame.ForEach(p =>
        {
            p.SetInteractible(true);
            // Each candidate is subscribed once; PersonTapAction disables the person right away,
            // so a second tap on them does nothing.
            p.OnMouseBDown += PersonTapAction;
        });
    }

    private void PersonTapAction(PersonBase person)
    {
        var person_animator = person.GetPersonAnimator();

        // The tie is set at tap time, but the end check runs only after `joy_jump` finishes.
        person.SetTie(TieType.Red);

        person_animator.SwitchAnimation(AnimatorState.joy_jump, false, () => 
        {
            person_animator.SwitchAnimation(AnimatorState.Idle, true);
            CheckEndTiesDistribution();
        });

        person.SetInteractible(false);
        // Counting happens at tap time and checking at animation end. With 5 candidates tapped
        // quickly, the fifth tap makes the count 5, and whichever `joy_jump` finishes next
        // triggers the end.
        _countPersonsWithTie++;

        AudioController.PlaySound("child_laugh" + Random.Range(1, 5), StreamGroup.FX);
    }

    private void CheckEndTiesDistribution()
    {
        if (_countPersonsWithTie == _personsForMiniGame.Count)
        {
            // -1 keeps later animation completions from matching Count again, so GoToNextScene
            // runs once.
            _countPersonsWithTie = -1;
            _hintPeriod.SwitchEnabled();
            GoToNextScene();
        }
    }

    private PersonBase GetPerson(PersonType type)
    {
        // `First` throws InvalidOperationException if no person of that type is in `_persons`.
        return _persons.First(p => p.type == type);
    }
}
