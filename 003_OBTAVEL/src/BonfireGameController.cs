/*
 * Drives the bonfire scene as a chain of completion callbacks. Start wires the level, hint-timer
 * and _papa events, disables the item colliders and has Hippo speak; only after that are the UI,
 * the hint timer and the colliders enabled. When every item is found, the timer's handler moves
 * from FirstHint to SecondHint. Leonard then walks to the fire, draws a flint and speaks, and
 * _papa becomes interactive. A tap count or a swipe, chosen by interactibleMode, runs TouchPapa,
 * which strikes sparks and shows the fire. LevelFinal then has George and Hippo react, sends
 * Leonard off and has Josie set the cauldron before GoToNextScene.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;

public class BonfireGameController : GameControllerBase
{
    #region Variables
    /// <summary>
    /// Awake copies this into _currentLevel, and all later code goes through _currentLevel.
    /// </summary>
    [SerializeField] private HOLevel _level;
    [SerializeField] private InteractivePlace _papa;
    [SerializeField] private MeshRenderer _bonfireRenderer;
    [SerializeField] private ParticleSystem _flintsSpark;
    [SerializeField] private GameObject _leftHandPapaFlint;
    [SerializeField] private GameObject _rightHandPapaFlint;
    [SerializeField] private GameObject _mamaCauldron;
    [SerializeField] private GameObject _bonfireCauldron;
    /// <summary>
    /// InitLevel receives this list, and InitUI takes its icon from the first entry whose type
    /// matches the level's first object task; if no entry has that type, First throws.
    /// </summary>
    [SerializeField] private List<HiddenObject> _HODatabase;
    /// <summary>
    /// GetPerson uses First on this list, so Hippo, Leonard and Josie must each be present.
    /// LevelFinal filters George and Hippo out of it by type.
    /// </summary>
    [SerializeField] private List<PersonBase> _persons;
    /// <summary>
    /// Awake copies these world positions once, so moving the waypoints after Awake does not change
    /// the walks.
    /// </summary>
    [SerializeField] private List<Transform> _pathToBonfire;
    [SerializeField] private List<Transform> _pathFromBonfire;

    //срабатывает подсказка;
    private PeriodController _hintPeriod;
    private HOLevel _currentLevel;
    private List<Vector3> _toBonfirePath, _fromBonfirePath;

    /// <summary>
    /// Each entry pairs a clip key with 0.5f; hippo_hint_phrases_set reuses the last intro clip,
    /// hp-70.
    /// </summary>
    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-68", 0.5f),
        new PhraseSet("hp-69", 0.5f),
        new PhraseSet("hp-70", 0.5f)
    };
    private List<PhraseSet> hippo_hint_phrases_set = new List<PhraseSet> { new PhraseSet("hp-70", 0.5f) };
    private List<PhraseSet> hippo_fail_first_phrases_set = new List<PhraseSet> { new PhraseSet("hp-71", 0.5f) };
    private List<PhraseSet> hippo_fail_second_phrases_set = new List<PhraseSet> { new PhraseSet("hp-72", 0.5f) };
    private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet> { new PhraseSet("hp-73", 0.5f) };
    private List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet> { new PhraseSet("hp-74", 0.5f) };
    private List<PhraseSet> hippo_hard_hint_phrases_set = new List<PhraseSet> { new PhraseSet("hp-75", 0.5f) };
    private List<PhraseSet> hippo_easy_hint_phrases_set = new List<PhraseSet> { new PhraseSet("hp-76", 0.5f) };
    private List<PhraseSet> papa_first_phrases_set = new List<PhraseSet> { new PhraseSet("dh-19", 0.5f) };
    private List<PhraseSet> mama_first_phrases_set = new List<PhraseSet> { new PhraseSet("mh-8", 0.5f) };

    #endregion

    #region Methods

    #region UnityEngine

    /// <summary>
    /// The PeriodController must sit on this same GameObject, because Start subscribes to
    /// _hintPeriod straight away.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _hintPeriod = GetComponent<PeriodController>();

        _toBonfirePath = _pathToBonfire.Select(point => point.transform.position).ToList();
        _fromBonfirePath = _pathFromBonfire.Select(point => point.transform.position).ToList();

        _currentLevel = _level;
    }

    /// <summary>
    /// Colliders are disabled after InitLevel, so no item can be picked while Hippo's intro plays;
    /// FirstPart turns them back on.
    /// </summary>
    private void Start()
    {
        InitCurrentLevelEvents();
        _currentLevel.InitLevel(_HODatabase);
        _currentLevel.SetHOCollidersEnabled(false);
        FirstPart();
    }

    protected override void Update()
    {
        base.Update();

        // With skipPhrasesByTap set, a primary press cuts off every character currently talking
        // and returns them to Idle. The first Where drops persons whose GetPersonTalker is null.
        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            var talkers = _persons.Where(person => person.GetPersonTalker())
                .Select(person => person.GetPersonTalker())
                .Where(person => person.isTalking);
            foreach (var person in talkers)
                person.StopPhrases(true, AnimatorState.Idle);
        }
    }
    #endregion
    /// <summary>
    /// Every step that starts the search sits in the completion callback of Hippo's intro, so the
    /// search cannot begin mid-speech.
    /// </summary>
    private void FirstPart()
    {
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle,
        AnimatorState.idle_talk, true), () =>
       {
        InitUI();   
    _hintPeriod.SwitchEnabled();
    _currentLevel.SetHOCollidersEnabled(true);

       }, true);

    }

    /// <summary>
    /// During the search, each found item restarts the hint timer. On completion, SwitchEnabled
    /// runs before OnLevelComplete because of the order in which they are subscribed.
    /// </summary>
    private void InitCurrentLevelEvents()
    {
        _currentLevel.OnItemFind += _hintPeriod.Reset;
        _currentLevel.OnComplete += _hintPeriod.SwitchEnabled;
        _currentLevel.OnComplete += OnLevelComplete;

        _hintPeriod.OnPeriondEnd += FirstHint;

        // Tap mode listens for _papa's tap-count event and every other mode for its swipe event;
        // both lead to TouchPapa.
        if (interactibleMode == InteractibleMode.Easy)
            _papa.OnTapsCountReached += TouchPapa;
        else
            _papa.OnSwipeSuccess += TouchPapa;
    }

    /// <summary>
    /// Idle hint for the search phase; OnLevelComplete unhooks it.
    /// </summary>
    private void FirstHint()
    {
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_hint_phrases_set, AnimatorState.Idle,
                AnimatorState.idle_talk, true), null, true);
    }

    /// <summary>
    /// Hint for the flint step: tap mode gets the easy phrase and any other mode the hard one. It
    /// also runs once directly after Leonard's line, before the timer resumes.
    /// </summary>
    private void SecondHint()
    {
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        var phraseSetToUse = interactibleMode == InteractibleMode.Easy ?
            hippo_easy_hint_phrases_set : hippo_hard_hint_phrases_set;
        var phraseSetController = new PhraseSetController(phraseSetToUse, AnimatorState.Idle,
                AnimatorState.idle_talk, true);
        hippo_talker.TalkPhrases(phraseSetController, null, true);

    }

    /// <summary>
    /// The reload button asks the level for a random hint. The progress indicator is sized from the
    /// etalon task's first object task only; for example, a task with count 5 gives a 5-step
    /// indicator showing that item's sprite.
    /// </summary>
    private void InitUI()
    {
        var reloadButton = UIHOManager.Instance.GetReloadingButton();
        reloadButton.OnClick += _currentLevel.RandomHint;
        UIHOManager.Instance.ActivateUI(true);

        var etalon_task = _currentLevel.GetEtalonTask();
        var object_task = etalon_task.objectTasks.First();
        var ho = _HODatabase.First(h => h.type == object_task.type);
        var progress_indicator = UIHOManager.Instance.GetProgressIndicator();
        progress_indicator.Init(object_task.count, ho.GetSprite());
    }

    /// <summary>
    /// The handler swap comes first, so once the timer resumes after Leonard speaks, an idle period
    /// plays SecondHint and not FirstHint.
    /// </summary>
    private void OnLevelComplete()
    {
        _hintPeriod.OnPeriondEnd -= FirstHint;
        _hintPeriod.OnPeriondEnd += SecondHint;

        UIHOManager.Instance.ActivateUI(false);

        var papa = GetPerson(PersonType.Leonard);

        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        var papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();
        var papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();

        hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle,
        AnimatorState.idle_talk, true), () =>
       {
        var papa_movement = papa.GetPersonMovement();
        // After the walk, the nested callbacks run strictly one after another: flint drawn,
        // Hippo's line, Leonard's line, hint, and then interaction is turned on.
        papa_movement.MovePath(_toBonfirePath, () =>
        {
            // The left-hand flint appears at the 0.5f key of getout_bosom, during the drawing
            // motion.
            var animator_events = new List<KeySimulator>
            {
                new KeySimulator(0.5f, () =>
                {
                    _leftHandPapaFlint.SetActive(true);
                })
            };
            papa_animator.SwitchAnimation(
                AnimatorState.getout_bosom,
                false,
                () =>
                {
                    papa_animator.SwitchAnimation(AnimatorState.Idle, true);

                    hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set, AnimatorState.Idle,
                    AnimatorState.idle_talk, true), () =>
                   {
                    papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set, AnimatorState.Idle,
                    AnimatorState.idle_talk, true), () =>
                   {
                    SecondHint();
                    // _papa accepts taps or swipes only from here on, after all the dialogue has
                    // finished.
                    _papa.SetInteractible(true);
                    // The hint timer resumes only now, after SecondHint has already played once.
                    _hintPeriod.SwitchEnabled();
                   }, true);

                   }, true);
                },
                animator_events
            );
        }, AnimatorState.walk, AnimatorState.Idle);
       }, true);


    }
    /// <summary>
    /// Stops the hint timer, unhooks SecondHint and turns interaction off at once, so a second tap
    /// or swipe cannot restart the sequence.
    /// </summary>
    private void TouchPapa(float delay)
    {
        _hintPeriod.SwitchEnabled();
        _hintPeriod.OnPeriondEnd -= SecondHint;
        _papa.SetInteractible(false);

        var papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();
        // carve_fire keys: sparks and a flint sound at 0.3f and again at 0.6f. At 0.7f both flints
        // disappear, the fire mesh is shown and the fire sound starts.
        var animator_events = new List<KeySimulator>
        {
            new KeySimulator(0.3f, () =>
            {
                    _flintsSpark.Play();
                    AudioController.PlaySound("flint", StreamGroup.FX, 1f, false);
            }),
            new KeySimulator(0.6f, () =>
            {
                    _flintsSpark.Play();
                    AudioController.PlaySound("flint", StreamGroup.FX, 1f, false);
            }),
            new KeySimulator(0.7f, () =>
            {
                    _leftHandPapaFlint.SetActive(false);
                    _rightHandPapaFlint.SetActive(false);
                    _bonfireRenderer.enabled = true;
                    AudioController.PlaySound("fire", StreamGroup.FX, 0.75f, true);
            })
        };
        // The right-hand flint is shown before carve_fire starts; the left one has been visible
        // since getout_bosom.
        _rightHandPapaFlint.SetActive(true);
        papa_animator.SwitchAnimation(
            AnimatorState.carve_fire,
            false,
            () =>
                {
                    papa_animator.SwitchAnimation(AnimatorState.Idle, true);
                    // The ending begins only when carve_fire completes.
                    LevelFinal();
                },
            animator_events
        );

    }

    /// <summary>
    /// George and Hippo each play amazement after a 0.75f delay. Only the first callback to finish
    /// starts the exits; Leonard leaves while Josie walks to the fire in the bear state.
    /// </summary>
    private void LevelFinal()
    {
        List<PersonBase> characters = _persons.Where(p => new[] { PersonType.George, PersonType.Hippo }.Contains(p.type)).ToList();
        PersonMovement papa_movement = GetPerson(PersonType.Leonard).GetPersonMovement();
        PersonMovement mama_movement = GetPerson(PersonType.Josie).GetPersonMovement();
        PersonSpineAnimator mama_animator = GetPerson(PersonType.Josie).GetPersonAnimator();
       var mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();

        List<PersonSpineAnimator> animators = characters.Select(ch => ch.GetPersonAnimator()).ToList();
        // Set by the first amazement callback, so the later one only returns its character to
        // Idle.
        bool papa_go_out = false;
        animators.ForEach(animator =>
        {
            animator.PlayAnimationWithDelay(AnimatorState.amazement, 0.75f, () =>
            {
                animator.SwitchAnimation(AnimatorState.Idle, true);

                if (!papa_go_out)
                {
                    papa_go_out = true;
                    papa_movement.MovePath(_fromBonfirePath, null, AnimatorState.walk, AnimatorState.Idle);
                    mama_movement.MovePath(_toBonfirePath, () =>
                   {
                        // At the 0.6f key of puton_fire, the cauldron Josie is carrying is swapped
                        // for the one on the fire.
                        var animator_events = new List<KeySimulator>
                       {
                    new KeySimulator(0.6f, () =>
                    {
                        _mamaCauldron.SetActive(false);
                        _bonfireCauldron.SetActive (true);
                        
                       })
                   };
                    mama_animator.SwitchAnimation(
                        AnimatorState.puton_fire,
                        false,
                        () =>
                       {
                            // Josie's line ends the scene: its completion callback is
                            // GoToNextScene.
                            mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set, AnimatorState.Idle,
                            AnimatorState.idle_talk, true), GoToNextScene, true);
                       },
                        animator_events
                    );
                    }
                    , AnimatorState.bear, AnimatorState.Idle);
                }
            });
        });
    }



    #region Get

    public PeriodController GetHintPeriodController()
    {
        return _hintPeriod;
    }
    /// <summary>
    /// First throws InvalidOperationException when no person of that type is in _persons.
    /// </summary>
    private PersonBase GetPerson(PersonType type)
    {
        return _persons.First(p => p.type == type);
    }

    #endregion

    #endregion
}
