/*
 * Covers a second tie scene in two phases. In the first phase, each tap on papa whistles, colors a
 * random uncolored `FaceOnPanel` and sends that face's person jumping and running along its
 * child-transform path. Once every face is colored, a simulated transition seats everyone except
 * papa and mama, a short dialogue follows, and each non-family person tapped gets a blue tie. Papa
 * stays non-interactible from a tap until that person's run ends, so only one person runs at a
 * time. `_levelStep` is 0 in the first phase and 1 in the tie phase, and the hint handler uses it
 * to pick the phrase and posture.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using OBTAVEL;

/// <summary>
/// A panel face whose coloring overlay is the Image on its first child; `isColoring` mirrors the
/// overlay and is what the controller checks.
/// </summary>
public class FaceOnPanel : MonoBehaviour
{
    public PersonType person;
    private UnityEngine.UI.Image _coloringFace;

    public bool isColoring;

    void Awake()
    {
        // Needs a child at index 0 that carries a UI Image.
        _coloringFace = transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
    }

    public void ActiveFace(bool enabled)
    {
        gameObject.SetActive(enabled);  
    }

    /// <summary>
    /// The punch plays only when enabling with `punch` true; disabling never punches.
    /// </summary>
    public void ActiveColoringFace(bool enabled, bool punch = true)
    {
        _coloringFace.enabled = enabled;
        isColoring = enabled;

        if (enabled && punch)
        {
            PunchEffect();
        }
    }

    private void PunchEffect()
    {
        // `DOKill(true)` completes any running tween on this transform, so a repeated punch starts
        // from the resting scale.
        transform.DOKill(true);
        // Shrinks x and y by 0.2 as a punch over 0.5 s, with 10 vibrations and elasticity 1; z is
        // 0 from the Vector2 conversion.
        transform.DOPunchScale(-((Vector2.one) / 5), 0.5f, 10, 1);
    }
}

public class PersonTiesDistribution2 : PersonBase
{
    [SerializeField]
    Transform _pathParent = null;

    private List<Transform> _pathToTarget
            = new List<Transform>();

    private List<AnimatorState> _jumpStates
        = new List<AnimatorState>
        {
            AnimatorState.jump_up, AnimatorState.jump_down
        };

    protected override void Start()
    {
        base.Start();
        // Children are added in hierarchy order, so that order is the order of the run path.
        foreach (Transform point in _pathParent)
        {
            _pathToTarget.Add(point);
        }
    }

    public void Jump(TweenCallback OnComplete)
    {
        // The jump tween lasts as long as both clips together; for example, 0.4 s up plus 0.6 s
        // down gives a 1 s hop.
        var duration = _jumpStates.Sum(state => _personAnimator.GetSpecificAnimationDuration(state));

        _personAnimator.SwitchAnimation(_jumpStates[0], false, () =>
        {
            _personAnimator.SwitchAnimation(_jumpStates[1], false);
        });

        // Lands 2 world units in the facing direction.
        Vector3 target = transform.position + 2*(lookAt == LookAt.Right ? Vector3.right : Vector3.left);
        // One hop of height 0.5 with linear easing; OnComplete fires on landing.
        transform.DOJump(target, 0.5f, 1, duration).SetEase(Ease.Linear).OnComplete(OnComplete);
    }

    public void RunToPosition(TweenCallback OnComplete, TweenCallback OnMoveUpdate)
    {
        // Waypoints go in as world positions; the person runs, then idles, and OnMoveUpdate is
        // invoked while moving.
        _personMovement.MovePath(_pathToTarget.Select(point => point.position).ToList(), OnComplete, AnimatorState.run, AnimatorState.Idle, OnMoveUpdate);
    }
}

public class TiesDistribution2Controller : GameControllerBase
{
    [SerializeField]
    private PeriodController _hintPeriod;
    [SerializeField]
    private List<PersonBase> _persons;
    [SerializeField]
    private List<FaceOnPanel> _facesOnPanel;

    /// <summary>
    /// Taken from the same GameObject in Awake.
    /// </summary>
    private SpineSorter _sorter;

    private List<PersonBase> _personsForTiesDistribution;
    private int _countPersonsWithTie;
    /// <summary>
    /// 0 until DistributionActivate increments it; Hint switches on it.
    /// </summary>
    private int _levelStep;

    private List<PhraseSet> hippo_first_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("hp-82", 0.25f),
            new PhraseSet("hp-83", 0.25f)
        };
    private List<PhraseSet> hippo_first_hint_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("hp-84", 0.5f)
        };
    private List<PhraseSet> hippo_second_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("hp-85", 0.25f)
        };
    private List<PhraseSet> papa_first_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("dh-20", 0.25f)
        };
    private List<PhraseSet> mama_first_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("mh-11", 0.25f)
        };
    private List<PhraseSet> hippo_third_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("hp-86", 0.25f)
        };
    private List<PhraseSet> hippo_second_hint_phrases_set
        = new List<PhraseSet>
        {
            new PhraseSet("hp-87", 0.5f)
        };

    private List<PersonType> _hippoFamily   
                = new List<PersonType> { PersonType.George, PersonType.Hippo, PersonType.Josie, PersonType.Leonard};

    protected override void Awake()
    {
        base.Awake();
        _sorter = GetComponent<SpineSorter>();
        _personsForTiesDistribution = _persons.Where(p => !_hippoFamily.Contains(p.type)).ToList();
    }

    private void Start()
    {
        // InitEvents hides the faces and subscribes the tap handlers before FirstPart starts the
        // scene.
        InitEvents();
        FirstPart();
    }

    private void InitEvents()
    {
        _hintPeriod.OnPeriondEnd += Hint;

        var papa = GetPerson(PersonType.Leonard);
        // Subscribed now, but papa becomes interactible only after hippo's first phrases in
        // FirstPart.
        papa.OnMouseBDown += OnPapaTap;

        _facesOnPanel.ForEach(face => 
        {
            face.ActiveFace(false);
        });
    }

    protected override void Update()
    {
        base.Update();
        if(Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            var talkers = _persons.Where(person => person.GetPersonTalker())
                .Select(person => person.GetPersonTalker())
                .Where(talker => talker.isTalking);
            foreach (var talker in talkers)
            {
                talker.StopPhrases(true);
            }
        }
    }

    private void FirstPart()
    {
        var papa = GetPerson(PersonType.Leonard);
        var papa_movement = papa.GetPersonMovement();
        var papa_animator = papa.GetPersonAnimator();

        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();

        var target_pos = new Vector3(1.6f, -1.9f);
        // Papa walks to (1.6, -1.9), plays lick, loops Idle3, and then hippo's phrases open the
        // whistle phase.
        papa_movement.MoveTo(target_pos, () =>
        {
            papa_animator.SwitchAnimation(AnimatorState.lick, false, () =>
            {
                papa_animator.SwitchAnimation(AnimatorState.Idle3, true);
                hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
                {
                    papa.SetInteractible(true);

                    _hintPeriod.SwitchEnabled();

                    // The faces appear with the overlay off, so no punch plays.
                    _facesOnPanel.ForEach(face => 
                    {
                        face.ActiveFace(true);
                        face.ActiveColoringFace(false, true);
                    });
                }, true);
            });
        }, AnimatorState.walk, AnimatorState.Idle);
    }

    private void OnPapaTap(PersonBase papa)
    {
        var papa_animator = papa.GetPersonAnimator();
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();

        papa_animator.SwitchAnimation(AnimatorState.whistles, false, () =>
        {
            papa_animator.SwitchAnimation(AnimatorState.Idle3, true);

            // Only uncolored faces are candidates, so each face's person is sent once.
            var selected_face = _facesOnPanel.Where(face => !face.isColoring).ToList().GetRandomElement();

            // The person of the chosen face's type must be a `PersonTiesDistribution2`, or this
            // cast throws.
            PersonTiesDistribution2 person = (PersonTiesDistribution2) GetPerson(selected_face.person);
            selected_face.ActiveColoringFace(true, true);
            person.Jump(() =>
            {
                person.RunToPosition(() => 
                {
                    // Faces are colored at whistle end and runs never overlap, so this is true
                    // only at the end of the last person's run.
                    if(_facesOnPanel.All(face => face.isColoring))
                    {
                        // All faces are hidden before the transition.
                        _facesOnPanel.ForEach(c => c.ActiveFace(false));
                        SecondPart();
                    }
                    else
                    {
                        papa.SetInteractible(true);
                        _hintPeriod.SwitchEnabled();
                    }
                }, _sorter.SortingObjects);
               
            });
            
            // The person is registered with the sorter right after its jump starts.
            _sorter.AddObject(person.transform);
        });
       
        // Papa is disabled and the hint period switched at tap time; the else branch above undoes
        // both when the run ends.
        papa.SetInteractible(false);
        _hintPeriod.SwitchEnabled();

        AudioController.PlaySound("whistling", StreamGroup.FX);
    }

    private void SecondPart()
    {
        OBTAVEL.SceneManagement.SceneLoaderBase.SimulateTransition(() => 
        {
            // Everyone except Leonard and Josie loops `sit_idel`, and `SetTrackRandomTime` is
            // called on each.
            var exclusion = new List<PersonType> {PersonType.Leonard, PersonType.Josie};
            var randomizers = _persons.Where(p => !exclusion.Contains(p.type));
            foreach (var randomizer in randomizers)
            {
               var animator =  randomizer.GetPersonAnimator();
               animator.SwitchAnimation(AnimatorState.sit_idel, true);
               animator.SetTrackRandomTime();
            }
            ThirdPart();
        }, true, -1f);
    }

    private void ThirdPart()
    {       
        var papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();
        var mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();

        papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
        {
            mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
            {
                // Hippo is seated now, so its phrase uses the sit states before the tie phase
                // starts.
                hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set, AnimatorState.sit_idel, AnimatorState.sit_talk, true), DistributionActivate, true);
            }, true);
        }, true);
    }

    private void DistributionActivate()
    {
        // Moves `_levelStep` from 0 to 1, so Hint switches to the seated tie-phase phrase.
        _levelStep++;
        _hintPeriod.SwitchEnabled();
        _personsForTiesDistribution.ForEach(p =>
        {
            p.SetInteractible(true);
            p.OnMouseBDown += PersonTapAction;
        });
    }

    private void PersonTapAction(PersonBase person)
    {
        var person_animator = person.GetPersonAnimator();

        // Blue tie; the `sit_joy` clip is followed by looping `sit_idel`.
        person.SetTie(TieType.Blue);

        person_animator.SwitchAnimation(AnimatorState.sit_joy, false, () => 
        {
            person_animator.SwitchAnimation(AnimatorState.sit_idel, true);
            CheckEndTiesDistribution();
        });

        person.SetInteractible(false);
        // Same count-at-tap, check-at-animation-end rule as in the first tie scene.
        _countPersonsWithTie++;
    }

    private void CheckEndTiesDistribution()
    {
        if (_countPersonsWithTie == _personsForTiesDistribution.Count)
        {
            // -1 stops later completions from matching Count again, so GoToNextScene runs once.
            _countPersonsWithTie = -1;
            _hintPeriod.SwitchEnabled();
            GoToNextScene();
        }
    }

    private void Hint()
    {
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        PhraseSetController controller = new PhraseSetController();
        // Case 0 is the standing hint during the whistle phase and case 1 the seated hint during
        // the tie phase.
        switch (_levelStep)
        {
            case 0:
                controller = new PhraseSetController(hippo_first_hint_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true);
                break;
            case 1:
                controller = new PhraseSetController(hippo_second_hint_phrases_set, AnimatorState.sit_idel, AnimatorState.sit_talk, true);
                break;
        }
        hippo_talker.TalkPhrases(controller, null, true);
    }

    private PersonBase GetPerson(PersonType type)
    {
        // `First` throws InvalidOperationException if no person of that type is in `_persons`.
        return _persons.First(p => p.type == type);
    }
}
