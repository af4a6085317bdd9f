/*
 * Runs a dressing scene. On start it staggers the idle animations, puts each clothing item in a
 * random free cupboard cell, and sets which persons each item can be dropped on. It then
 * subscribes to drops, to dressed events and to the hint timer. One second later the Hippo speaks
 * an intro, after which the items become touchable and the hint timer is switched. A drop that the
 * person accepts destroys the item. Once every person is dressed, the Hippo speaks closing phrases
 * and the scene then moves on.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using OBTAVEL;
using Spine.Unity;
using UnityEngine;

public class DressScoutController : GameControllerBase
{
    [SerializeField] private PeriodController _hintPeriod;
    [SerializeField] private List<SkeletonAnimation> _desyncAnimations;
    [SerializeField] private List<DressCupboard> _cupboards;
    [SerializeField] private List<DressItem> _dressItems;
    [SerializeField] private List<DressBase> _dressPersons;

    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-9", 0.5f),
        new PhraseSet("hp-10", 0.5f),
        new PhraseSet("hp-11", 0.5f),
    };

    private List<PhraseSet> hippo_easy_hint_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-13"),
    };

    private List<PhraseSet> hippo_hard_hint_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-12"),
    };

    private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-14", 0.5f),
        new PhraseSet("hp-15", 0.5f),
    };

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        MyLibrary.Utils.AnimationSpineDesync(_desyncAnimations, AnimatorState.Idle.ToString(), true);

        FillCupboards();
        SetTargetsForItems();
        InitEvents();

        // Invoke uses the method name, so this string must match PlayStartPhrases.
        Invoke("PlayStartPhrases", 1.0f);
    }

    private void InitEvents()
    {
        _hintPeriod.OnPeriondEnd += Hint;

        _dressItems.ForEach((item) =>
        {
            item.GetDragController().OnStayOnPlace += DressItem;
        });

        _dressPersons.ForEach((person) =>
        {
            person.OnDressed += CheckEndGame;
        });
    }

    protected override void Update()
    {
        base.Update();

        // A tap cuts short whatever the Hippo is currently saying, but only when skipping by tap
        // is allowed.
        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            var hippo = _dressPersons.First(person => person.type == PersonType.Hippo);
            var phraseTalker = hippo.GetPersonTalker();

            if (phraseTalker.isTalking)
            {
                phraseTalker.StopPhrases(true);
            }
        }
    }

    private void FillCupboards()
    {
        _dressItems.ForEach((item) =>
        {
            // The list is rebuilt for each item, so cupboards filled by earlier items drop out.
            // Every item takes a different cell, so there must be at least as many cells as items.
            var notFullCupboards = _cupboards.Where(cupboard => !cupboard.IsFull()).ToList();
            var randomCupboard = OBTAVEL.Utils.GetRandomElement(notFullCupboards);
            var freeCell = randomCupboard.GetFreeCell();

            // Passing false places the item at the cell's own position instead of keeping its old
            // world position.
            item.transform.SetParent(freeCell, false);
        });
    }

    private void SetTargetsForItems()
    {
        _dressItems.ForEach((item) =>
        {
            var item_drag = item.GetDragController();

            switch (item.appointment)
            {
                // ForAll items can be dropped on every person; the other cases target only the
                // matching person. An appointment value not listed here leaves the item with no
                // target.
                case DressItemAppointment.ForAll:
                    _dressPersons.ForEach((person) =>
                    {
                        item_drag.AddTarget(person.GetBindingPoint());
                    });
                    break;
                case DressItemAppointment.ForGeorge:
                    var george = _dressPersons.First(person => person.type == PersonType.George);
                    item_drag.AddTarget(george.GetBindingPoint());
                    break;
                case DressItemAppointment.ForHippo:
                    var hippo = _dressPersons.First(person => person.type == PersonType.Hippo);
                    item_drag.AddTarget(hippo.GetBindingPoint());
                    break;
            }
        });
    }

    private void CheckEndGame()
    {
        // Runs on every OnDressed event but goes on only when the last person reports Dressed.
        var allPersonsDressed = _dressPersons.All(person => person.state == DressPersonState.Dressed);
        if (!allPersonsDressed)
        {
            return;
        }

        var hippo = _dressPersons.First(person => person.type == PersonType.Hippo);
        var phraseTalker = hippo.GetPersonTalker();
        phraseTalker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), GoToNextScene);

        _dressItems.ForEach((item) =>
        {
            item.SetActive(false);
        });

        // This is the second SwitchEnabled call on the hint timer, after the one made when the
        // intro ends.
        _hintPeriod.SwitchEnabled();
    }

    private void DressItem(Transform elementOfClothing, Transform bindingPoint)
    {
        var item = elementOfClothing.GetComponent<DressItem>();
        // The binding point must sit directly under the object that carries DressBase.
        var person = bindingPoint.parent.GetComponent<DressBase>();

        var result = person.SetCostumeElement(item.type);
        // A rejected item stays where it is and stays in the list.
        if (!result)
        {
            return;
        }

        // Removing the item keeps the later enable and disable passes from touching a destroyed
        // object.
        _dressItems.Remove(item);
        Destroy(item.gameObject);
    }

    private void PlayStartPhrases()
    {
        var hippo = _dressPersons.First(person => person.type == PersonType.Hippo);
        var phraseTalker = hippo.GetPersonTalker();
        phraseTalker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () =>
        {
            // Items become touchable only after the intro ends, so they cannot be dragged during
            // it.
            _dressItems.ForEach((item) =>
            {
                item.SetActive(true);
            });

            _hintPeriod.SwitchEnabled();
        });
    }

    private void Hint()
    {
        var hippo = _dressPersons.First(person => person.type == PersonType.Hippo);
        var phraseTalker = hippo.GetPersonTalker();

        // Easy mode uses the easy hint set; every other mode uses the hard one.
        var phrases = (interactibleMode == InteractibleMode.Easy) ? hippo_easy_hint_phrases_set : hippo_hard_hint_phrases_set;
        var phraseSet = new PhraseSetController(phrases, AnimatorState.Idle, AnimatorState.idle_talk, true);

        phraseTalker.TalkPhrases(phraseSet, null);
    }
}
