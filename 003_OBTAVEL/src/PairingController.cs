/*
 * Runs a scene in which the player taps characters to send each one walking to its own target
 * point. Start wires two period timers and then calls FirstPart, which chains Leonard's phrases
 * into Hippo's; when Hippo finishes, DistributionActivate makes the mini-game characters tappable.
 * Each tap moves one character, and each arrival increments a shared counter checked by
 * CheckEndPairing. When every character has arrived, a closing exchange plays and PersonsEndMove
 * walks everyone to a final point before the next scene loads. Meanwhile the random-action timer
 * makes unplaced characters dance.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine;
using System.Linq;
using OBTAVEL;
using System;

public class PairingController : GameControllerBase
{
#pragma warning disable
    [SerializeField] private Transform _targetInEnd;
    [SerializeField] private PeriodController _hintPeriod;
    [SerializeField] private PeriodController _randomPersonActionPeriod;
    [SerializeField] List<PersonBase> _persons;
#pragma warning restore

    List<PhraseSet> papa_first_phrases_set = new List<PhraseSet>() { new PhraseSet("dh-10") };
    List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-34"), new PhraseSet("hp-35") };

    List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-35") };
    List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-1") };

    List<PersonPairing> _personsForMiniGame;
    List<PersonType> _hippoParent = new List<PersonType>() { PersonType.Josie, PersonType.Leonard };

    SpineSorter _sorter;
    int _countPersonsInPosition;

    protected override void Awake()
    {
        base.Awake();
        // Josie and Leonard are left out, and every remaining person is cast to PersonPairing;
        // Cast throws InvalidCastException if any of them is another PersonBase type.
        _personsForMiniGame = _persons.Where(p => !_hippoParent.Contains(p.type)).Cast<PersonPairing>().ToList();
        _sorter = GetComponent<SpineSorter>();
    }

    void Start()
    {
        InitEvents();
        FirstPart();
    }

    void InitEvents()
    {
        // When the hint period ends, Hippo repeats a phrase, but only while idle, so an animation
        // already in progress is not cut off.
        _hintPeriod.OnPeriondEnd += () =>
        {
            PersonBase hippo = GetPerson(PersonType.Hippo);

            PersonSpineTalker hippo_talker = hippo.GetPersonTalker();
            PersonSpineAnimator hippo_animator = hippo.GetPersonAnimator();

            if (hippo_animator.animatorState != AnimatorState.Idle)
                return;

            hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk));
        };

        _randomPersonActionPeriod.OnPeriondEnd += () =>
        {
            // Only characters that have not yet been tapped are picked, because inPosition is set
            // at tap time.
            List<PersonPairing> inactivePersons = _personsForMiniGame.Where(p => !p.inPosition).ToList();

            if (!inactivePersons.Any())
                return;

            PersonPairing randomPerson = inactivePersons.GetRandomElement();
            PersonSpineAnimator person_animator = randomPerson.GetPersonAnimator();

            if (person_animator.animatorState != AnimatorState.Idle)
                return;

            AnimatorState animation = UnityEngine.Random.Range(0, 2) == 0 ? AnimatorState.dance1 : AnimatorState.dance2;

            // A tap can arrive mid-dance and start the walk animation; the check below keeps the
            // dance's completion from overwriting that walk with Idle.
            person_animator.SwitchAnimation(animation, false, () => 
            {
                if (person_animator.animatorState == AnimatorState.walk)
                    return;

                person_animator.SwitchAnimation(AnimatorState.Idle, true);
            });

            // Range with int arguments excludes the upper bound, so the suffix is 1 to 4.
            AudioController.PlaySound("child_laugh" + UnityEngine.Random.Range(1, 5), StreamGroup.FX);
        };
        _randomPersonActionPeriod.SwitchEnabled();
    }


    protected override void Update()
    {
        base.Update();

        // When skipPhrasesByTap is set, any click stops the speech of every character that is
        // currently talking.
        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            // The talker is used as a bool here, which keeps only persons that have a talker
            // component.
            var persons = _persons.Where(person => person.GetPersonTalker());
            var talkers = persons.Select(person => person.GetPersonTalker());
            var onlyTalking = talkers.Where(person => person.isTalking);

            foreach (PersonSpineTalker person in onlyTalking)
                person.StopPhrases(true, AnimatorState.Idle);
        }
    }

    void FirstPart()
    {
        PersonSpineTalker papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();

        // Hippo's phrases start only from Leonard's completion callback, and tapping is enabled
        // only after Hippo finishes.
        papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), () =>
        {
            hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), DistributionActivate);
        });
    }

    void DistributionActivate()
    {
        gameState = GameState.InProcess;

        _personsForMiniGame.ForEach(p =>
        {
            p.SetInteractible(true);
            p.OnMouseBDown += PersonTapAction;
        });

        _hintPeriod.SwitchEnabled();
    }

    void PersonTapAction(PersonBase person)
    {
        PersonPairing pairing_person = (PersonPairing)person;
        PersonMovement person_movement = person.GetPersonMovement();

        // This is set before the walk starts, so the random dance timer stops choosing this
        // character while it is moving.
        pairing_person.inPosition = true;

        person_movement.MoveTo(pairing_person.GetTargetPoint().position, () =>
        {
            // The counter grows only on arrival, not on tap. With 4 mini-game characters, the
            // fourth arrival makes it 4.
            _countPersonsInPosition++;
            person.SetLookAt(LookAt.Right);

            CheckEndPairing();
        },
        AnimatorState.walk,
        AnimatorState.Idle, _sorter.SortingObjects);

        // Turning off interaction right after the tap stops the same character from being sent
        // twice.
        person.SetInteractible(false);
    }

    void CheckEndPairing()
    {
        // This is an exact equality check against the number of mini-game characters, so it passes
        // once, on the last arrival.
        if (_countPersonsInPosition == _personsForMiniGame.Count)
        {
            PersonSpineAnimator papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();
            PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();

            papa_animator.SwitchAnimation(AnimatorState.whistles, false, () =>
            {
                papa_animator.SwitchAnimation(AnimatorState.Idle, true);
                hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), PersonsEndMove);
            });

            // Both timers are switched again here so that no hints or dances start during the
            // closing sequence.
            _randomPersonActionPeriod.SwitchEnabled();
            _hintPeriod.SwitchEnabled();

            AudioController.PlaySound("whistling", StreamGroup.FX);
        }
    }

    void PersonsEndMove()
    {
        // This includes every person, Josie and Leonard as well, and all of them walk to the same
        // end point with no completion callback.
        List<PersonMovement> movements = _persons.Select(p => p.GetPersonMovement()).ToList();

        movements.ForEach(movement => movement.MoveTo(_targetInEnd.position, null, AnimatorState.walk, AnimatorState.Idle));

        foreach (PersonBase person in _persons)
            person.GetPersonAnimator().SetTrackRandomTime();

        // The next scene loads one second later, whether or not the walks have finished.
        DOVirtual.DelayedCall(1f, GoToNextScene);
    }

    PersonBase GetPerson(PersonType type)
    {
        // First throws InvalidOperationException if no person has the given type.
        return _persons.First(p => p.type == type);
    }
}
