/*
 * Plays the scripted entry scene as a chain of completion callbacks. Start hooks the bush's tap
 * event and runs FirstPart, whose bush punch leads to the hippo's line, then SecondPart's shot,
 * fall and walk, then ThirdPart, which finally makes the bush usable. When the bush's tap goal is
 * reached, TouchBush walks every person past it and leaves the scene four seconds later. Each step
 * starts only from the end of the one before, so the order is fixed. While skipPhrasesByTap is
 * set, Update lets a click cut short anyone who is talking.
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

public class MushroomsEntryController : GameControllerBase
{
    private SpineSorter _sorter;

    [SerializeField] private List<PersonBase> _persons;
    [SerializeField] private InteractivePlace _bush;

    [SerializeField] private Transform _georgeBerry;

    [SerializeField] private float _moveOffset;

    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-58", 0.5f),
    };

    private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-59", 0.5f),
    };

    private List<PhraseSet> papa_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("dh-14", 0.5f),
    };

    private List<PhraseSet> papa_second_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("dh-15", 0.5f),
    };

    protected override void Awake()
    {
        base.Awake();

        _sorter = GetComponent<SpineSorter>();
    }

    private void Start()
    {
        InitEvents();
        FirstPart();
    }

    private void InitEvents()
    {
        _bush.OnTapsCountReached += TouchBush;
        // Kept off through the whole dialogue chain; ThirdPart turns it on once the hippo's last
        // line ends.
        _bush.SetInteractible(false);
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            // The Where uses Unity's object-to-bool test, so persons with a missing or destroyed
            // talker are dropped before isTalking is read.
            IEnumerable<PersonBase> fPersons = _persons.Where(person => person.GetPersonTalker());
            IEnumerable<PersonSpineTalker> fPersonTalkers = fPersons.Select(person => person.GetPersonTalker());
            IEnumerable<PersonSpineTalker> fTalkingPersons = fPersonTalkers.Where(person => person.isTalking);

            foreach (PersonSpineTalker talker in fTalkingPersons)
            {
                talker.StopPhrases(true, AnimatorState.Idle);
            }
        }
    }

    private void DesyncAnimations(string animationName, bool loop)
    {
        // Leonard is excluded here and in FirstPart's fright pass, so only SecondPart drives his
        // animations.
        List<SkeletonAnimation> animations =  _persons
            .Where(p => p.type != PersonType.Leonard)
            .Select(p => p.GetPersonAnimator().GetSkeletonAnimation())
            .ToList();

        MyLibrary.Utils.AnimationSpineDesync(animations, animationName, loop);
    }

    private void FirstPart()
    {
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo ).GetPersonTalker();

        // Everyone but Leonard plays fright once; the looping Idle is applied only after the bush
        // punch ends.
        _persons
            .Where(p => p.type != PersonType.Leonard)
            .ToList()
            .ForEach(p => p.GetPersonAnimator().SwitchAnimation(AnimatorState.fright, false));

        // A negative punch briefly shrinks the bush by 0.1 per axis over one second with 10
        // vibrations, and its completion starts the hippo's line.
        _bush.transform.DOPunchScale(-Vector3.one * 0.1f, 1.0f, 10, 1.0f).OnComplete(() =>
        {
            DesyncAnimations("Idle", true);
            hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set), SecondPart, true);
        });
    }

    private void SecondPart()
    {
        PersonSpineAnimator george_animator = GetPerson(PersonType.George).GetPersonAnimator();
        PersonSpineAnimator papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();

        PersonMovement papa_movement = GetPerson(PersonType.Leonard).GetPersonMovement();
        PersonSpineTalker papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();

        // Callbacks keyed to George's shoot animation: the berry is launched first, then the hit
        // sound plays.
        List<KeySimulator> keys = new List<KeySimulator>()
        {
            new KeySimulator(0.3f, GeorgeShoot),
            new KeySimulator(0.7f, delegate() { AudioController.PlaySound("berry_hit"); }),
        };


        george_animator.SwitchAnimation(AnimatorState.shoot, false, delegate ()
        {
            george_animator.SwitchAnimation(AnimatorState.Idle, true);

            // Started without a callback, so this line runs alongside the fall_out animation.
            papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set));
            papa_animator.SwitchAnimation(AnimatorState.fall_out, false, delegate ()
            {
                // The target is 4 units left of where Leonard stands, with y and z kept; for
                // example, x 2.5 becomes -1.5.
                Vector3 destination = papa_movement.transform.position;
                destination.x =  papa_movement.transform.position.x - 4.0f;

                papa_movement.MoveTo(destination, delegate()
                {
                    papa_animator.SwitchAnimation(AnimatorState.rub_talk, false, delegate()
                    {
                        // ThirdPart starts only after this second line, spoken with the
                        // rub_talk_idel state.
                        papa_talker.TalkPhrases(new PhraseSetController(papa_second_phrases_set, AnimatorState.Idle, AnimatorState.rub_talk_idel, true), ThirdPart, true);
                    });
                },
                AnimatorState.walk,
                AnimatorState.Idle);
            });
        },
        keys);
    }

    private void GeorgeShoot()
    {
        // The berry is shown, tweened from its current position to the bush in half a second, and
        // hidden on arrival.
        _georgeBerry.gameObject.SetActive(true);
        _georgeBerry.DOMove(_bush.transform.position, 0.5f).OnComplete(() => { _georgeBerry.gameObject.SetActive(false); });
    }

    private void ThirdPart()
    {
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo ).GetPersonTalker();
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set), delegate() { _bush.SetInteractible(true);}, true);
    }

    private void TouchBush(float delay)
    {
        // Turned off at once so that further taps on the bush are not taken during the exit.
        _bush.SetInteractible(false);

        List<PersonMovement> movements = _persons.Select(p => p.GetPersonMovement()).ToList();
        Vector3 first_position = _bush.transform.position;

        // Gathering point 6 units left of the bush, and each person gets a random y below it. A
        // bush at (3, 1) gives x -3 and y between -0.5 and 0.25.
        first_position.x -= 6.0f;

        movements.ForEach(delegate(PersonMovement movement)
        {
            Vector3 target =first_position + Vector3.up * UnityEngine.Random.Range(-1.5f, -0.75f);
            
            // Only this first move gets the sorter's objects; on arrival each person wades
            // _moveOffset along x from wherever it stopped.
            movement.MoveTo(target, delegate()
            {
                movement.MoveTo(movement.transform.position + new Vector3(_moveOffset, 0.0f, 0.0f), null, AnimatorState.wade, AnimatorState.Idle);
            }, AnimatorState.walk, AnimatorState.Idle, _sorter.SortingObjects);
        });

        // The scene change is on a fixed 4-second timer and does not wait for the moves to finish.
        DelayedCallHandler.DelayedCall(() => { GoToNextScene(); }, 4.0f, false);
      
    }

    private PersonBase GetPerson(PersonType type)
    {
        // First throws InvalidOperationException if no person of this type is in _persons, so
        // every type asked for must be in the list.
        return _persons.First(p => p.type == type);
    }
}
