/*
 * Runs a crossing scene: a chain of character lines opens it, then the player fells a tree, by
 * taps in Easy mode and by swipe otherwise, and taps characters to send them over the tree and
 * along the stones. Start wires the events, offsets the idle animations and starts the dialogue,
 * where each line's completion callback starts the next step. After the tree falls and the hippo
 * speaks, every person becomes tappable and TouchPerson routes each tap by that person's
 * crossingState. A person landing on an occupied spot knocks the occupant off, and the scene
 * advances once every person reports OnOtherSide.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OBTAVEL;
using Spine.Unity;
using DG.Tweening;
using MyLibrary;

public class CrossingController : GameControllerBase
{
    /// <summary>
    /// Its OnPeriondEnd event plays the hint, and SwitchEnabled is called when the tree becomes
    /// interactive and again when the tree is touched.
    /// </summary>
    [SerializeField] private PeriodController _hintPeriod;
    [SerializeField] private InteractivePlace _tree;
    [SerializeField] private Transform _preCrossingPoint;
    /// <summary>
    /// Ordered stones: a person's currentStone indexes this list, and landing on the last index
    /// starts the jump to the other side.
    /// </summary>
    [SerializeField] private List<Transform> _stones;    
    [SerializeField] private List<PersonCrossing> _persons;
    /// <summary>
    /// Waypoints walked in order from the pre-crossing point over the fallen tree.
    /// </summary>
    [SerializeField] private List<Transform> _treePath;

    private int _countPersonsInOtherSide = 0;
    private SpineSorter _sorter;

    /// <summary>
    /// Phrase sets used by FirstPart, FirstHint, TouchTree and ThirdPart; a set with two entries is
    /// spoken through one controller in a single TalkPhrases call.
    /// </summary>
    private List<PhraseSet> papa_first_phrases_set = new List<PhraseSet>() { new PhraseSet("dh-11", 0.5f) };
    private List<PhraseSet> mama_first_phrases_set = new List<PhraseSet>() { new PhraseSet("mh-5", 0.5f) };
    private List<PhraseSet> george_first_phrases_set = new List<PhraseSet>() { new PhraseSet("ji-3", 0.5f) };
    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-36", 0.5f) };
    private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-37", 0.5f), new PhraseSet("hp-38", 0.5f) };
    private List<PhraseSet> hippo_easy_hint_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-39", 0.5f) };
    private List<PhraseSet> hippo_hard_hint_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-40", 0.5f) };
    private List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-41", 0.5f), new PhraseSet("hp-42", 0.5f) };
    private List<PhraseSet> hippo_fourth_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-43", 0.5f) };
    private List<PhraseSet> hippo_second_hint_phrases_set = new List<PhraseSet>() { new PhraseSet("hp-44", 0.5f) };

    protected override void Awake()
    {
        base.Awake();

        // The SpineSorter must sit on this same GameObject, because its SortingObjects is passed
        // to every MoveTo and MovePath call below.
        _sorter = GetComponent<SpineSorter>();
    }

    void Start()
    {
        // Events are wired before the dialogue starts, so the hint handler is already registered
        // when SecondPart enables the hint period.
        InitEvents();
        DesyncAnimations();
        FirstPart();
    }

    private void DesyncAnimations()
    {
        List<SkeletonAnimation> animations = _persons.Select((p) => p.GetPersonAnimator().GetSkeletonAnimation()).ToList();
        // Passes every person's skeleton to the library desync helper with the looping Idle
        // animation.
        MyLibrary.Utils.AnimationSpineDesync(animations, "Idle", true);
    }

    private void InitEvents()
    {
        _hintPeriod.OnPeriondEnd += FirstHint;
        // Both events call the same handler, so the rest of the scene does not depend on the
        // difficulty mode.
        if (interactibleMode == InteractibleMode.Easy) _tree.OnTapsCountReached += TouchTree;
        else _tree.OnSwipeSuccess += TouchTree;
        // The tree stays inert until the opening dialogue reaches SecondPart.
        _tree.SetInteractible(false);
    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            // Where relies on the talker's implicit bool conversion, which drops persons whose
            // GetPersonTalker returns nothing.
            var personsWithTalker = _persons.Where((person) => person.GetPersonTalker())
                                                    .Select((person) => person.GetPersonTalker());

            var personsIsTalking = personsWithTalker.Where((person) => person.isTalking);
            foreach (var person in personsIsTalking)
            {
                // Any mouse press stops every talker that is speaking at that moment, but only
                // while skipPhrasesByTap is set.
                person.StopPhrases();
            }
        }
    }

    private void FirstHint()
    {
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        // The hint set depends on the same mode that chose the tree gesture.
        PhraseSetController controller = new PhraseSetController(interactibleMode == InteractibleMode.Easy ? hippo_easy_hint_phrases_set : hippo_hard_hint_phrases_set);

        hippo_talker.TalkPhrases(controller);
    }

    /// <summary>
    /// Nested callbacks enforce the order Leonard, George, Hippo, Josie's point gesture, Josie,
    /// Hippo. Each line starts only when the previous one has finished, and the last line hands
    /// control to SecondPart.
    /// </summary>
    private void FirstPart()
    {
        PersonSpineTalker papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        PersonSpineTalker george_talker = GetPerson(PersonType.George).GetPersonTalker();
        PersonSpineTalker mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();

        PersonSpineAnimator george_animator = GetPerson(PersonType.George).GetPersonAnimator();
        PersonSpineAnimator mama_animator = GetPerson(PersonType.Josie).GetPersonAnimator();

        papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set), () =>
        {
            // George plays joy_jump at three quarters speed while he talks, and the speed goes
            // back to 1 when his line ends.
            george_animator.GetSkeletonAnimation().timeScale = 0.75f;
            george_animator.SwitchAnimation(AnimatorState.joy_jump, true);
            // Only George's line is played with circleSubtitles turned off.
            george_talker.TalkPhrases(new PhraseSetController(george_first_phrases_set), () =>
            {
                george_animator.SwitchAnimation(AnimatorState.Idle, true);
                george_animator.GetSkeletonAnimation().timeScale = 1f;
                hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set), () =>
                {
                    // Josie speaks only after her non-looping point animation completes.
                    mama_animator.SwitchAnimation(AnimatorState.point,false,()=> {
                        mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set), () =>
                        {
                            hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set), SecondPart);
                        });
                    });
                   
                });
            }, circleSubtitles:false);
        });
    }

    private void SecondPart()
    {
        _hintPeriod.SwitchEnabled();
        _tree.SetInteractible(true);
    }

    /// <summary>
    /// The delay argument is not used. The tree is disabled first, so a second tap or swipe cannot
    /// restart the fall.
    /// </summary>
    private void TouchTree(float delay)
    {
        _tree.SetInteractible(false);
        // Rotates the tree's Rigidbody2D to -90 degrees over 0.75 s with a bouncing ease, and the
        // hippo's lines start only after the rotation ends.
        _tree.GetComponent<Rigidbody2D>().DORotate(-90f, 0.75f).SetEase(Ease.OutBounce)
            .OnComplete(() =>
        {
            PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
            hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set),ThirdPart);
        });

        // These two calls run at once, without waiting for the fall tween.
        _hintPeriod.SwitchEnabled();
        AudioController.PlaySound("tree_fall", StreamGroup.FX);
    }

    /// <summary>
    /// Persons subscribe to OnMouseBDown only here, once, after the hippo's fourth line.
    /// </summary>
    private void ThirdPart()
    {
        PersonSpineTalker hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_fourth_phrases_set), () =>
        {
            _persons.ForEach(p => {
                p.SetInteractible(true);
                p.OnMouseBDown += TouchPerson;
            });
        });
    }

    /// <summary>
    /// Taps on persons in PreCrossing, FallDown or OnOtherSide fall through the switch and are
    /// ignored.
    /// </summary>
    private void TouchPerson(PersonBase person)
    {
        PersonCrossing personCrossing = (PersonCrossing)person;
        switch (personCrossing.crossingState)
        {
            case CrossingState.Empthy:
                // Only one person may walk to the crossing point at a time.
                if (_persons.Any((p)=>p.crossingState == CrossingState.PreCrossing))
                return;
                // If someone still waits off-screen and the tapped person was visible, one hidden
                // person is called to the tapped person's spot. The position is read before the
                // tapped person starts moving.
                if (_persons.Any((p) => p.behindScreen) && !personCrossing.behindScreen) MovePersonCloser3x4(person.transform.position);
                MovePersonToPrePosition(personCrossing);
                break;
            case CrossingState.OnTree:
            case CrossingState.OnStone:
                PersonJump(personCrossing);               
                break;
        }
    }

    private void MovePersonToPrePosition(PersonCrossing person)
    {
        person.behindScreen = false;
        // PreCrossing is set before the walk begins, so other Empthy taps are rejected until
        // MoveByTree's callback sets OnTree.
        person.crossingState = CrossingState.PreCrossing;
        PersonMovement movement = person.GetPersonMovement();
        movement.MoveTo(_preCrossingPoint.position,() => MoveByTree(person),AnimatorState.walk,AnimatorState.Idle,_sorter.SortingObjects);
        person.SetInteractible(false);
    }

    private void MovePersonCloser3x4(Vector3 position)
    {
        // behindScreen is cleared as soon as a person is chosen, so the same person cannot be
        // called twice.
        List<PersonCrossing> persons = _persons.Where(p => p.behindScreen).ToList();

        if (persons.Count > 0)
        {
            // Picks a random person among those still off-screen.
            PersonCrossing person = persons.GetRandomElement();
            PersonMovement movement = person.GetPersonMovement();
            movement.MoveTo(position, () =>
            {
                person.SetInteractible(true);
            }, AnimatorState.walk, AnimatorState.Idle, _sorter.SortingObjects);
            person.SetInteractible(false);
            person.behindScreen = false;
        }
    }

    private void MoveByTree(PersonCrossing person)
    {
        PersonMovement movement = person.GetPersonMovement();
        List<Vector3> path = _treePath.Select(p => p.transform.position).ToList();
        SkeletonAnimation personSkeleton = person.GetPersonAnimator().GetSkeletonAnimation();
        Rigidbody2D tree_body = _tree.GetComponent<Rigidbody2D>();
        float tree_rotation = tree_body.rotation;
        // While the person walks, the tree rocks back and forth toward -89.5 degrees on an endless
        // yoyo loop. On arrival the loop is killed and the saved rotation is restored.
        Tweener tween = tree_body.DORotate(-89.5f, 0.1f).SetLoops(-1, LoopType.Yoyo);

        movement.MovePath(path, () =>
        {
            tween.Kill();
            tree_body.rotation = tree_rotation;
            person.SetInteractible(true);
            person.crossingState = CrossingState.OnTree;
        }, AnimatorState.walk, AnimatorState.Idle, _sorter.SortingObjects);

        // The walker stays PreCrossing until its path callback runs, so a person found OnTree here
        // is an earlier one, and FallFromTree knocks that person off.
        if (IsTreeBusy())
        {
            PersonCrossing fallen_person = _persons.First(p => p.crossingState == CrossingState.OnTree);
            fallen_person.FallFromTree();
        }
    }

    private void PersonJump(PersonCrossing person)
    {
        // Jump raises currentStone at once, so the busy check below has to skip the jumper by
        // comparing types. For example, a jumper on stone 1 targets index 2, and at 40 % of the
        // jump any other person on stone 2 falls.
        int next_stone_index = person.GetNextStoneIndex();
        Transform next_stone = GetNextStone(next_stone_index);

        List<KeySimulator> keys = new List<KeySimulator>()
        {
            new KeySimulator(0.4f,()=>
            {
                if (IsNextStoneBusy(next_stone_index, person))
                {
                    PersonCrossing busy_person = _persons.First(p => p.type != person.type && p.currentStone == next_stone_index);
                    busy_person.FallFromStone();
                }
            })
         };

        person.Jump(next_stone, () =>
        {
            // With three stones the last index is 2, so landing there sends the person straight on
            // to the other side, and any other landing makes the person tappable again.
            if (person.currentStone == _stones.Count - 1)
            {
                person.JumpToOtherSide(CheckEndCrossing);
            }
            else
            {
                person.SetInteractible(true);
            }
        }, keys);

        // Interaction is turned off during the jump and comes back only through the landing
        // callback.
        person.SetInteractible(false);
    }

    private void CheckEndCrossing()
    {
        // This runs only after a jump to the other side finishes, because swimmers reach
        // OnOtherSide without a callback.
        if (_persons.All(p=> p.crossingState == CrossingState.OnOtherSide))
        {
            GoToNextScene();
        }
    }

    private Transform GetNextStone(int index)
    {
        // ElementAt throws if the index is outside the stone list.
        return _stones.ElementAt(index);
    }

    private bool IsTreeBusy()
    {
        return _persons.Any(p => p.crossingState == CrossingState.OnTree);
    }

    private bool IsNextStoneBusy(int index, PersonCrossing exclusion)
    {
        // Persons are told apart by type, so two persons with the same type would count as one.
        return _persons.Any(p => p.type != exclusion.type && p.currentStone == index);
    }


    private PersonBase GetPerson(PersonType type)
    {
        // First throws if no person has the requested type.
        return _persons.First(p => p.type == type);
    }
}
