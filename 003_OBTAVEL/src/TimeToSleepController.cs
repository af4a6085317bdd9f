/*
 * Zone picks random points in a rectangle and keeps them at least 1.5 units from points already
 * held by other walkers. TimeToSleepController runs a level where characters wander in one zone
 * and the player drags them into a tent. InitLevel filters out the characters that cannot be
 * caught and wires their drag events. FirstPart starts the hippo's intro and the wandering.
 * Grabbing a character stops it, and dropping it elsewhere resumes wandering. Each character that
 * reaches the tent is counted and destroyed. When all are caught, the tent closes, particles play,
 * the hippo speaks and the next scene loads.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Zone
{
    public Vector3 center;
    public float xOffset, yOffset;

    /// <summary>
    /// Holds one current target per walker, so walkers do not aim at the same spot.
    /// </summary>
    private List<Vector3> _positions;

    public Zone(Vector3 center, float xOffset, float yOffset)
    {
        _positions = new List<Vector3>();

        this.center = center;
        this.xOffset = xOffset;
        this.yOffset = yOffset;
    }

    public Vector3 GetRandomPoint(Vector3 oldPoint)
    {
        float x = UnityEngine.Random.Range(center.x - xOffset, center.x + xOffset);
        float y = UnityEngine.Random.Range(center.y - yOffset, center.y + yOffset);
        Vector3 point = new Vector3(x, y);

        // Retries random points until none lies within 1.5 units of a held target.
        while (_positions.Any(pos => Vector3.Distance(pos, point) < 1.5f))
        {
            x = UnityEngine.Random.Range(center.x - xOffset, center.x + xOffset);
            y = UnityEngine.Random.Range(center.y - yOffset, center.y + yOffset);
            point = new Vector3(x, y);
        }

        // Frees the walker's previous target so it no longer blocks others.
        if (_positions.Contains(oldPoint))
            _positions.Remove(oldPoint);
        _positions.Add(point);

        return point;
    }
}

public class TimeToSleepController : GameControllerBase
{
    [SerializeField] private PersonSpineAnimator _tentAnimator;
    [SerializeField] private Transform _zoneCenter;
    [SerializeField] private Transform _tentTransform;
    [SerializeField] private ParticleSystem _zzzParticle;
    [SerializeField] private List<PersonBase> _persons;

    private Zone _moveZone;
    private SpineSorter _sorter;

    private List<PersonBase> _personsForCathing;
    private int _countPersonsCathed = 0;

    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-88", 0.25f),
        new PhraseSet("hp-89", 0.25f),
        new PhraseSet("hp-90", 0.25f)
    };
    private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-91", 1f)
    };

    private List<PersonType> _exclusion = new List<PersonType>
    {
        PersonType.Hippo,
        PersonType.Josie,
        PersonType.Leonard
    };

    protected override void Awake()
    {
        base.Awake();

        _sorter = GetComponent<SpineSorter>();
    }

    private void Start()
    {
        InitLevel();
        FirstPart();
    }

    private void InitLevel()
    {
        // The hippo and the two excluded characters are never catchable.
        _personsForCathing = _persons.Where(p => !_exclusion.Contains(p.type)).ToList();
        // The wander area spans x ±3 and y ±1.5 around the zone centre.
        _moveZone = new Zone(_zoneCenter.position, 3, 1.5f);

        IEnumerable<DraggableObject> draggableObjects = _personsForCathing.Select(person => person.GetComponent<DraggableObject>());
        foreach (DraggableObject draggableObject in draggableObjects)
        {
            draggableObject.OnMouseBDown += OnPersonMouseDown;
            draggableObject.OnMouseBUp += OnPersonMouseUp;
            draggableObject.OnStayOnPlace += OnPersonStayOnPlace;
            draggableObject.OnEndReturnToStart += OnPersonEndReturnToStart;
            // The tent is the drop target for every catchable character.
            draggableObject.AddTarget(_tentTransform);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Draw order is re-sorted only while some characters remain uncaught.
        if (_countPersonsCathed < _personsForCathing.Count)
            _sorter.SortingObjects();

        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
            if (hippo_talker.isTalking)
                hippo_talker.StopPhrases(true, AnimatorState.Idle);
        }
    }

    private void FirstPart()
    {
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {
            // Characters cannot be grabbed until the intro finishes, though they already wander.
            foreach (PersonBase person in _personsForCathing)
            {
                person.SetInteractible(true);
            }
        }, true);

        foreach (PersonBase person in _personsForCathing)
        {
            // The cast throws if a catchable entry is not a PersonTimeToSleep.
            PersonTimeToSleep person_ts = (PersonTimeToSleep)person;
            person_ts.LoopMoveInZone(_moveZone);
            // Рандомизация момента начала анимации
            person_ts.GetPersonAnimator().SetTrackRandomTime();
        }
    }

    private void OnPersonMouseDown(Transform person)
    {
        // The character leaves the sorter so its raised order of 100 is not overwritten while
        // dragged.
        _sorter.RemoveObject(person);

        PersonTimeToSleep person_ts = person.GetComponent<PersonTimeToSleep>();
        PersonMovement movement = person_ts.GetPersonMovement();
        PersonSpineAnimator animator = person_ts.GetPersonAnimator();

        movement.Stop();
        animator.SwitchAnimation(AnimatorState.resist, true);

        person_ts.SetLayerOrder(100);
        // The Drag state stops the character's action callback from restarting its wandering.
        person_ts.state = State.Drag;

        person_ts.Resent();
    }

    private void OnPersonMouseUp(Transform person)
    {
        PersonTimeToSleep person_ts = person.GetComponent<PersonTimeToSleep>();
        PersonSpineAnimator animator = person_ts.GetPersonAnimator();

        animator.SwitchAnimation(AnimatorState.Idle, true);

        person_ts.RetrieveLayer();
        person_ts.state = State.Other;

        // Back in the sorter, the character is ordered with the others again.
        _sorter.AddObject(person);
    }

    private void OnPersonEndReturnToStart(Transform person)
    {
        PersonTimeToSleep person_ts = person.GetComponent<PersonTimeToSleep>();
        // After a drop that misses the tent, wandering restarts once the character is back at its
        // start.
        person_ts.LoopMoveInZone(_moveZone);
    }

    private void OnPersonStayOnPlace(Transform person, Transform tent)
    {
        _countPersonsCathed++;
        _sorter.RemoveObject(person);

        // The last catch goes straight to the ending, with no rattle.
        if (_countPersonsCathed == _personsForCathing.Count())
        {
            GameEnd();
        }
        else
        {
            // The tent rattles once, then returns to its looping idle animation.
            _tentAnimator.SwitchAnimation(AnimatorState.rattles, false, () => {
                _tentAnimator.SwitchAnimation(AnimatorState.idel, true);
            });
        }

        // The caught character is destroyed after it has been counted and removed from the sorter.
        Destroy(person.gameObject);
    }

    private void GameEnd()
    {
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        _tentAnimator.SwitchAnimation(AnimatorState.close, false, () => {
            _tentAnimator.SwitchAnimation(AnimatorState.closed_idle, true);
            _zzzParticle.Play();
            hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), GoToNextScene, true);
        });
    }

    private PersonBase GetPerson(PersonType type)
    {
        // First throws if no person of that type is in _persons.
        return _persons.First(p => p.type == type);
    }
}
