/*
 * Runs a scripted forest scene as a chain of callbacks: every person walks a shared path to a spot
 * around a tower, two characters climb it while the group talks, a connection puzzle on a sliding
 * panel opens the next step, dragging a flag onto the tower starts a tie-giving round, and the
 * last dialogue leaves for the next scene. Each stage starts from the completion callback of the
 * one before, or from an event wired in Init, so Init must run before FirstPart. _hintStep is
 * shared state: the event handlers advance it, and the periodic Hint reads it to choose what Hippo
 * repeats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL;
using DG.Tweening;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// Members such as skipPhrasesByTap, interactibleMode and GoToNextScene come from
/// GameControllerBase, since they are not declared here.
/// </summary>
public class FlagInForestController : GameControllerBase {

    [SerializeField]
    private Transform _beforeClimbPoint;
    [SerializeField]
    private Transform _afterClimbPoint;
    [SerializeField]
    private Transform _georgeTowerPoint;
    [SerializeField]
    private Transform _hippoTowerPoint;
    [SerializeField]
    private Transform _flagOnTower;

    [SerializeField]
    private UIFader _fader;
    [SerializeField]
    private Panel _panel;

    [SerializeField]
    private ConnectionObject _connectionFlag;
    [SerializeField]
    private DraggableObject _flagDraggable;
    [SerializeField]
    private PeriodController _hintPeriod;

    /// <summary>
    /// Waypoints that every person walks in order before heading to its own spot near the tower.
    /// </summary>
    [SerializeField]
    private List<Transform> _firstPath;
    /// <summary>
    /// Indexed by each person's position in _persons, so it needs at least as many entries as
    /// _persons or ElementAt in FirstPart throws.
    /// </summary>
    [SerializeField]
    private List<Transform> _targetsAroundTower;

    /// <summary>
    /// GetPerson looks persons up here by PersonType, so the list needs one each of Hippo, Leonard,
    /// Josie and George.
    /// </summary>
    [SerializeField]
    private List<PersonBase> _persons;
    /// <summary>
    /// Pool of idle animations picked at random so characters do not all idle the same way; Hint
    /// also treats any of them as meaning Hippo is free to speak.
    /// </summary>
    private List<AnimatorState> _idleStates;
    /// <summary>
    /// Everyone whose type is outside _hippoFamily; these are the characters the player gives ties
    /// to.
    /// </summary>
    private List<PersonBase> _personsForTiesDistribution;

    private CameraController _cameraController;
    private SpineSorter _sorter;

    /// <summary>
    /// Number of persons given a tie so far; it is compared with the size of
    /// _personsForTiesDistribution to detect the end of the round.
    /// </summary>
    private int _countPersonsWithTie;
    /// <summary>
    /// Stays 0 until the puzzle is solved, becomes 1 after it and 2 after the flag is placed; Hint
    /// picks its phrase set from this value.
    /// </summary>
    private int _hintStep;

    /// <summary>
    /// Each list is one speaking turn handed to a PhraseSetController; papa_first_phrases_set holds
    /// two entries and every other set holds one.
    /// </summary>
    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-118", 0.5f ) };
    private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-119", 0.5f ) };
    private List<PhraseSet> hippo_first_hint_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-120", 0.5f ) };
    private List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-121", 0.5f ) };
    private List<PhraseSet> hippo_second_hint_hard_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-122", 0.5f ) };
    private List<PhraseSet> hippo_second_hint_easy_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-123", 0.5f ) };
    private List<PhraseSet> hippo_fourth_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-124", 0.5f ) };
    private List<PhraseSet> hippo_third_hint_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-125", 0.5f ) };
    private List<PhraseSet> hippo_fifh_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-126", 0.5f ) };
    private List<PhraseSet> hippo_sixth_phrases_set = new List<PhraseSet> {
        new PhraseSet("hp-127", 0.5f ) };

    private List<PhraseSet> papa_first_phrases_set = new List<PhraseSet> {
        new PhraseSet("dh-23", 0.5f ),
        new PhraseSet("dh-24", 0.5f ) };
    private List<PhraseSet> papa_second_phrases_set = new List<PhraseSet> {
        new PhraseSet("dh-25", 0.5f ) };
    private List<PhraseSet> papa_third_phrases_set = new List<PhraseSet> {
        new PhraseSet("dh-26", 0.5f ) };
    private List<PhraseSet> papa_fouth_phrases_set = new List<PhraseSet> {
        new PhraseSet("dh-27", 0.5f ) };
    private List<PhraseSet> papa_fifth_phrases_set = new List<PhraseSet> {
        new PhraseSet("dh-28", 0.5f ) };
    private List<PhraseSet> papa_sixth_phrases_set = new List<PhraseSet> {
        new PhraseSet("dh-29", 0.5f ) };

    private List<PhraseSet> mama_first_phrases_set = new List<PhraseSet> {
        new PhraseSet("mh-13", 0.5f ) };
    private List<PhraseSet> mama_second_phrases_set = new List<PhraseSet> {
        new PhraseSet("mh-14", 0.5f ) };

    /// <summary>
    /// Types left out of the tie round when Awake builds _personsForTiesDistribution.
    /// </summary>
    private List<PersonType> _hippoFamily = new List<PersonType> {
        PersonType.George,
        PersonType.Hippo,
        PersonType.Josie,
        PersonType.Leonard
    };

    protected override void Awake() {
        base.Awake();
        _cameraController = GetComponent<CameraController>();
        _sorter = GetComponent<SpineSorter>();

        // Built once from the inspector list before Start, so DistributionActivate and the end
        // check in PersonTapAction work on the same fixed set.
        _personsForTiesDistribution = _persons.Where(p => !_hippoFamily.Contains(p.type)).ToList();
    }

    private void Start()
    {
        // Init comes first because it subscribes the puzzle, flag and hint events that later
        // stages rely on, and it hides the panel before ThirdPart shows it.
        Init();
        FirstPart();
    }

    private void Init()
    {
        _idleStates = new List<AnimatorState> {
            AnimatorState.Idle,
            AnimatorState.Idle3,
            AnimatorState.Idle4,
            AnimatorState.Idle5
        };

        // Registers the tower flag as a drop target for the draggable flag; OnFlagStayOnPlace does
        // not check which target the flag landed on.
        _flagDraggable.AddTarget(_flagOnTower);

        _hintPeriod.OnPeriondEnd += Hint;
        _connectionFlag.OnAllConnected += OnConnectionEnded;
        _flagDraggable.OnStayOnPlace += OnFlagStayOnPlace;

        // The panel starts hidden to the right; ThirdPart slides it in and OnConnectionEnded hides
        // it to the left.
        _panel.Hide(Side.Right, speedMode: SpeedMode.Fast);
    }

    protected override void Update()
    {
        base.Update();
        // When tapping may skip speech, a click cuts off every person who is currently talking and
        // drops them to Idle.
        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap) {
            var talking_persons = _persons.Select(person => person.GetPersonTalker())
                .Where(person => person.isTalking);

            foreach (var person in talking_persons) {
                person.StopPhrases(true, AnimatorState.Idle);
            }
        }
    }
       
    private void FirstPart()
    {
        // Each person gets the shared waypoints plus its own target at the same index, so the
        // third person in _persons ends at the third entry of _targetsAroundTower.
        for (int i=0; i<_persons.Count; i++) {
            var person = _persons.ElementAt(i);
            var person_movement = person.GetPersonMovement();
            var person_animator = person.GetPersonAnimator();

            // A fresh list is built for each person, so adding one person's target does not change
            // anyone else's path.
            var points_with_target = _firstPath.Select(point => point.transform.position).ToList();

            var target = _targetsAroundTower.ElementAt(i).position;
            points_with_target.Add(target);

            // On arrival the person plays inspect once and then loops Idle.
            person_movement.MovePath(points_with_target, ()=>{
                person_animator.SwitchAnimation(AnimatorState.inspect, false, () => {
                    person_animator.SwitchAnimation(AnimatorState.Idle, true);
                });
                // The animation track time is randomised both at the start of the walk and on
                // arrival, so people who arrive together do not move in step.
                person_animator.SetTrackRandomTime();
                }, AnimatorState.walk, AnimatorState.Idle);

            person_animator.SetTrackRandomTime();
        }

        // Re-sorts the sprites every frame until all persons report Idle; anyone still playing
        // inspect holds back SecondPart.
        StartCoroutine(_WaiterCoroutine(AnimatorState.Idle, SecondPart, _sorter.SortingObjects));
    }

    private void SecondPart()
    {
        var papa = GetPerson(PersonType.Leonard);
        var hippo = GetPerson(PersonType.Hippo);
        var george   = GetPerson(PersonType.George);

        var papa_talker = papa.GetPersonTalker();
        var hippo_movement = hippo.GetPersonMovement();
        var hippo_animator = hippo.GetPersonAnimator();
        var george_movement = george.GetPersonMovement();
        var george_animator = george.GetPersonAnimator();

        var before_climb_position = _beforeClimbPoint.position;
        var after_climb_position = _afterClimbPoint.position;
        var george_tower_position = _georgeTowerPoint.position;
        var hippo_tower_position = _hippoTowerPoint.position;
        // After climbing, each climber steps with get_out to a point 0.1 right and 1 up from the
        // top of the stairs, then walks to its tower spot.
        var offset = new Vector3(0.1f, 1f);

        hippo_movement.SetScalePerUnit(0f);
        george_movement.SetScalePerUnit(0f);

        // Leonard speaks first; only when he finishes do all persons switch to random idles and
        // George sets off.
        papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set, AnimatorState.Idle, 
            AnimatorState.idle_talk, true), () => {

                foreach (var person in _persons) {
                    var animator = person.GetPersonAnimator();
                    animator.SwitchAnimation(_idleStates.GetRandomElement(), true);
                }

                george_movement.MoveTo(before_climb_position, () => {
                    george_movement.MoveTo(after_climb_position, () => {
                        george_movement.SetSpeed(1f);
                        george_movement.MoveTo(after_climb_position + offset, () => {
                            george_movement.SetSpeed(3f);
                            george_movement.MoveTo(george_tower_position, null, AnimatorState.walk, AnimatorState.Idle);
                        }, AnimatorState.get_out, AnimatorState.Idle);
                    }, AnimatorState.climb_stairs, AnimatorState.Idle);

                    // Hippo starts only once George reaches the foot of the stairs, so the two
                    // climb one after the other; Hippo climbs at speed 2, while George keeps his
                    // current speed.
                    hippo_movement.MoveTo(before_climb_position, () => {
                        hippo_movement.SetSpeed(2f);
                        hippo_movement.MoveTo(after_climb_position, () => {
                            hippo_movement.SetSpeed(1f);
                            hippo_movement.MoveTo(after_climb_position + offset, () => {
                                hippo_movement.SetSpeed(3f);
                                // ThirdPart is triggered by Hippo reaching his tower spot, not
                                // George; George's last move has no callback.
                                hippo_movement.MoveTo(hippo_tower_position, ThirdPart, AnimatorState.walk, AnimatorState.Idle);
                            }, AnimatorState.get_out, AnimatorState.Idle);
                        }, AnimatorState.climb_stairs, AnimatorState.Idle);
                    }, AnimatorState.walk, AnimatorState.Idle);
                }, AnimatorState.walk, AnimatorState.Idle);
            }, true);
    }

    private void ThirdPart()
    {
        var hippo = GetPerson(PersonType.Hippo);
        var papa = GetPerson(PersonType.Leonard); 
        var mama = GetPerson(PersonType.Josie);

        var hippo_talker = hippo.GetPersonTalker();
        var papa_talker = papa.GetPersonTalker();
        var mama_talker = mama.GetPersonTalker();

        // Turns Hippo to face left for the conversation.
        hippo.SetLookAt(LookAt.Left);

        // Five turns run strictly in order (Hippo, Leonard, Josie, Leonard, Hippo), each started
        // from the previous turn's completion callback.
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, 
            AnimatorState.idle_talk, true), () => {
                papa_talker.TalkPhrases(new PhraseSetController(papa_second_phrases_set, AnimatorState.Idle, 
                    AnimatorState.idle_talk, true), () => {
                        mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set, AnimatorState.Idle, 
                            AnimatorState.idle_talk, true), () => {
                                papa_talker.TalkPhrases(new PhraseSetController(papa_third_phrases_set, AnimatorState.Idle, 
                                    AnimatorState.idle_talk, true), () => {
                                        hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, 
                                            AnimatorState.idle_talk, true), () => {
                                                // Fades to 0.5, which OnConnectionEnded later
                                                // returns to 0.0, then slides the puzzle panel in
                                                // and has Hippo give the first hint with no
                                                // follow-up callback.
                                                _fader.SmoothFade(0.5f, 0.5f, ()=>{
                                                    _panel.Show(()=>{
                                                        hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_hint_phrases_set, AnimatorState.Idle, 
                                                            AnimatorState.idle_talk, true), null, speech_type: false);
                                                    }, SpeedMode.Slow);
                                                });
                                            }
                                       , true);
                                    }
                               , true);            
                          }
                     , true);
                }
            , true);
        }, true);
        
    }

    private void OnConnectionEnded()
    {
        var hippo = GetPerson(PersonType.Hippo);
        var hippo_talker = hippo.GetPersonTalker();

        _fader.SmoothFade(0.0f, 0.5f);
        // From here Hint repeats the second hint instead of the first.
        _hintStep = 1;

        _panel.Hide(Side.Left, () => {
            hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
                // Easy and hard modes get different instructions for the flag; case 1 in Hint
                // chooses the same way.
                List<PhraseSet> phrases = interactibleMode == InteractibleMode.Easy ? hippo_second_hint_easy_phrases_set : hippo_second_hint_hard_phrases_set;
                hippo_talker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
                    // The flag becomes draggable only after both of Hippo's lines, so it cannot be
                    // placed while he is still speaking.
                    _flagDraggable.SetInteractible(true);
                }, true);
            }, true);
        }, SpeedMode.Slow);

        // These two lines run immediately, before the panel finishes hiding: the flag appears but
        // stays locked until the speech callback above unlocks it.
        _flagDraggable.gameObject.SetActive(true);
        _flagDraggable.SetInteractible(false);
    }

    private void OnFlagStayOnPlace(Transform flag, Transform target)
    {
        var hippo = GetPerson(PersonType.Hippo);
        var papa = GetPerson(PersonType.Leonard);

        var hippo_talker = hippo.GetPersonTalker();
        var papa_talker = papa.GetPersonTalker();

        // The camera is sent to the world origin.
        var camera_focus = Vector3.zero;
        _hintStep = 2;

        hippo_talker.TalkPhrases(new PhraseSetController(hippo_fourth_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
            papa_talker.TalkPhrases(new PhraseSetController(papa_fouth_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {

                _cameraController.FocusOn(camera_focus, 5f, () => {
                    hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_hint_phrases_set, AnimatorState.Idle, 
                        AnimatorState.idle_talk, true), DistributionActivate, true);
                }, FocusMode.Slow);
            }, true);        
        }, true);

        // The dragged flag is swapped for the fixed one on the tower immediately, while the
        // dialogue above is still playing.
        _flagDraggable.gameObject.SetActive(false);
        _flagOnTower.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each tie recipient becomes tappable and sends its taps to PersonTapAction.
    /// </summary>
    private void DistributionActivate()
    {
        _personsForTiesDistribution.ForEach(p => {
            p.SetInteractible(true);
            p.OnMouseBDown += PersonTapAction;
        });
    }

    private void PersonTapAction(PersonBase person)
    {
        var person_animator = person.GetPersonAnimator();

        // A tapped person gets a yellow tie and a joy jump and is then locked against further
        // taps.
        person.SetTie(TieType.Yellow);
        person_animator.SwitchAnimation(AnimatorState.joy_jump, false, () => {
            person_animator.SwitchAnimation(_idleStates.GetRandomElement(), true);
            // This runs when the jump ends, after the increment below has already happened; with 5
            // recipients, the first jump to finish after the fifth tap sees 5 == 5 and calls
            // GameEnd.
            if (_countPersonsWithTie == _personsForTiesDistribution.Count) {
                GameEnd();
            }
        });
        person.SetInteractible(false);
        // The count goes up at tap time rather than at the end of the jump, so any jump that
        // finishes after the last tap can reach the total.
        _countPersonsWithTie++;
    }

    private void GameEnd()
    {
        var hippo = GetPerson(PersonType.Hippo);
        var papa = GetPerson(PersonType.Leonard);
        var mama = GetPerson(PersonType.Josie);
        var hippo_talker = hippo.GetPersonTalker();
        var papa_talker = papa.GetPersonTalker();
        var mama_talker = mama.GetPersonTalker();

        // Hippo and then Leonard speak in order; the last three turns start together in one
        // callback, and only Hippo's completion leads to GoToNextScene.
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_fifh_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
            papa_talker.TalkPhrases(new PhraseSetController(papa_fifth_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
                mama_talker.TalkPhrases(new PhraseSetController(mama_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), null, true);
                papa_talker.TalkPhrases(new PhraseSetController(papa_sixth_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), null, true);
                hippo_talker.TalkPhrases(new PhraseSetController(hippo_sixth_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), GoToNextScene, true);
            }, true);
        }, true);

        // Set to -1 so that jump callbacks still pending in PersonTapAction can no longer equal
        // the total and call GameEnd again.
        _countPersonsWithTie = -1;
    }

    private void Hint()
    {
        var hippo = GetPerson(PersonType.Hippo);
        // Hint speaks only while Hippo is in one of the idle states, so it does not fire while he
        // is in idle_talk or walking.
        if (_idleStates.Contains(hippo.GetPersonState()))
        {
            var talker = hippo.GetPersonTalker();
            var phrases = hippo_first_hint_phrases_set;
            System.Action action = null;
            // A _hintStep outside 0–2 falls back to the first hint set with a null callback.
            switch(_hintStep)
            {
                case 0:
                    phrases = hippo_first_hint_phrases_set;
                    action += () => { };
                    break;
                case 1:
                    phrases = interactibleMode == InteractibleMode.Easy ? hippo_second_hint_easy_phrases_set : hippo_second_hint_hard_phrases_set;
                    action += () => { };
                    break;
                case 2:
                    phrases = hippo_third_hint_phrases_set;
                    action += () => { };
                    break;
            }
            talker.TalkPhrases(new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk, true), action, true);
        }
    }

    /// <summary>
    /// Polls once per frame until every person's state equals target_state, running OnUpdate on
    /// each pass; if all persons already match, or _persons is empty, callback runs at once without
    /// waiting a frame.
    /// </summary>
    private IEnumerator _WaiterCoroutine(AnimatorState target_state, System.Action callback, System.Action OnUpdate = null)
    {
        while(!_persons.All(p => p.GetPersonState() == target_state)) {
            if (OnUpdate != null)
                OnUpdate();
            yield return null;
        }

        if (callback != null)
            callback();
    }

    private PersonBase GetPerson(PersonType type)
    {
        // First throws if _persons holds no person of that type.
        return _persons.First(p => p.type == type);
    }

}
