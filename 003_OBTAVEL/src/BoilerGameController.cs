/*
 * Runs a cauldron scene in which George pops up at a random spot and throws an object into the
 * pot. Josie reacts and the progress bar shifts, while four PeriodController timers drive George's
 * repeat throws, Josie's stirring, hippo hints and the steady filling of the bar. Start wires the
 * timers, then FirstPart plays an opening throw with extra hippo lines. After that, GeorgeAction
 * repeats the throw on each George period end. Each indicator period end adds _deltaPFilling, and
 * going past 0.99 calls GameEnd, which plays Josie's closing phrase and then goes to the next
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;
using UnityEngine.Profiling;

public class BoilerGameController : GameControllerBase
{
    /// <summary>
    /// _deltaPFilling is added to the bar on every indicator period end; _deltaMFilling is added
    /// each time a thrown object lands.
    /// </summary>
    [SerializeField] private float _deltaPFilling;
    [SerializeField] private float _deltaMFilling;
    
    [SerializeField] private UIDivisionProgressIndicator _progressIndicator;

    [SerializeField] private PeriodController _indicatorProgressPeriod;
    [SerializeField] private PeriodController _mamaPeriod;
    [SerializeField] private PeriodController _georgePeriod;
    [SerializeField] private PeriodController _hintPeriod;
    
    [SerializeField] private List<PersonBase> _persons;

    public ParticleSystem dropInColdron;
    
    /// <summary>
    /// hippo_first_phrases_set is spoken only after the opening throw; the hint set is spoken on
    /// every hint period end.
    /// </summary>
    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-77", 0.25f),
        new PhraseSet("hp-78", 0.5f),
        new PhraseSet("hp-79", 0.25f),
        new PhraseSet("hp-80", 0.5f)
    };
    
    private List<PhraseSet> hippo_first_hint_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("hp-80", 0.5f)
    };

    private List<PhraseSet> mama_first_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("mh-9", 0.25f)
    };
    
    private List<PhraseSet> mama_second_phrases_set = new List<PhraseSet>()
    {
        new PhraseSet("mh-10", 0.25f)
    };

    /// <summary>
    /// Handlers must be attached before FirstPart runs, since the opening sequence switches the
    /// periods whose ends they handle.
    /// </summary>
    private void Start()
    {
        InitCurrentLevelEvents();
        FirstPart();
        AudioController.PlaySound("fire", StreamGroup.FX, 0.75f, true);
    }

    private void InitCurrentLevelEvents()
    {
        // Start runs once, so each handler is attached once.
        _hintPeriod.OnPeriondEnd += Hint;
        _mamaPeriod.OnPeriondEnd += MamaAction;
        _georgePeriod.OnPeriondEnd += GeorgeAction;
        _indicatorProgressPeriod.OnPeriondEnd += () =>
        {
            // The game-end check uses the computed sum, not the value the slow animation reaches;
            // e.g. 0.9 plus a delta of 0.1 gives 1.0, which passes 0.99 and ends the game.
            var curFilling = _progressIndicator.GetFillingValue();
            var newFilling = curFilling + _deltaPFilling;
                _progressIndicator.SetFillAmount(newFilling, SpeedMode.Slow);
                if (newFilling > 0.99f)
                {
                    GameEnd();
                }
        };

        // _mamaPeriod is switched here, again when each thrown object lands, and once more after
        // Josie's splash_out.
        _mamaPeriod.SwitchEnabled();
        _progressIndicator.Activate(0);
        // The bar starts at the absolute value of _deltaMFilling; if that delta is negative, say
        // -0.1, it starts at 0.1 and the first landing brings it back to 0.
        _progressIndicator.SetFillAmount(Mathf.Abs(_deltaMFilling), SpeedMode.Fast);
    }

    private void FirstPart()
    {
        // The cast throws InvalidCastException if the George entry is some other PersonBase type.
        var george = (PersonBoiler)GetPerson(PersonType.George);
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        var mama_animator = GetPerson(PersonType.Josie).GetPersonAnimator();
        var mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();
        
        // Passes false for isInteractible, unlike the later throws in GeorgeAction, which use the
        // default true.
        george.ChangePosition(() =>
        {
            george.Throw(() =>
            {
                // The fill is read when the object lands, before _deltaMFilling is added below.
                var curFilling = _progressIndicator.GetFillingValue();
                
                dropInColdron.Play();
                mama_animator.SwitchAnimation(AnimatorState.fright, false, () =>
                {
                    // The hippo speaks only after Josie's fright and first phrase, and the George
                    // and hint periods are switched only when his lines end, so repeat throws and
                    // hints wait for the intro dialogue.
                    mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set), () =>
                    {
                        hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set), () =>
                        {
                            _georgePeriod.SwitchEnabled();
                            _hintPeriod.SwitchEnabled();
                        });
                        mama_animator.SwitchAnimation(AnimatorState.splash_out, false, () =>
                        {
                            mama_animator.SwitchAnimation(AnimatorState.Idle3, true);
                            _mamaPeriod.SwitchEnabled();
                        });
                        // Subscribed only here, so every later Hide of George switches the
                        // indicator period, whether it follows a throw or a click.
                        george.OnHide += _indicatorProgressPeriod.SwitchEnabled;
                        _indicatorProgressPeriod.SwitchEnabled();
                    });
                });
                // Runs at once on landing, alongside the fright and dialogue chain started above.
                _progressIndicator.SetFillAmount(curFilling + _deltaMFilling, SpeedMode.Slow);
                _mamaPeriod.SwitchEnabled();
            });
        }, false);
    }

    private void GeorgeAction()
    {
        var george = (PersonBoiler)GetPerson(PersonType.George);
        var mama_animator = GetPerson(PersonType.Josie).GetPersonAnimator();
        var mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();
        
        
        
        // With the default interactible flag, a click during look_out hides George and skips this
        // callback, so that round brings no landing, no splash and no _deltaMFilling change.
        george.ChangePosition(() =>
        {
            george.Throw(() =>
            {
                var curFilling = _progressIndicator.GetFillingValue();
                
                dropInColdron.Play();
                mama_animator.SwitchAnimation(AnimatorState.fright, false, () =>
                {
                    mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set), () =>
                    {
                        mama_animator.SwitchAnimation(AnimatorState.splash_out, false, () =>
                        {
                            mama_animator.SwitchAnimation(AnimatorState.Idle3, true);
                            _mamaPeriod.SwitchEnabled();
                        });
                    });
                });

                _progressIndicator.SetFillAmount(curFilling + _deltaMFilling, SpeedMode.Slow);
                _mamaPeriod.SwitchEnabled();
            });
        });

        // Runs at once, before George has appeared, unlike FirstPart where the switch follows the
        // dialogue.
        _indicatorProgressPeriod.SwitchEnabled();
    }

    private void MamaAction()
    {
        var mama = GetPerson(PersonType.Josie);
        // Stirring starts only from Idle3, so a period end during fright, speech or splash_out
        // does nothing.
        if (mama.GetPersonState() != AnimatorState.Idle3)
        {
            return;
        }
        var mama_animator = mama.GetPersonAnimator();

        mama_animator.SwitchAnimation(AnimatorState.stir, false, () =>
        {
            // Goes back to Idle3 only if nothing has replaced stir meanwhile, so a fright that
            // starts mid-stir is not cut short.
            if (mama.GetPersonState() == AnimatorState.stir)
            {
                mama_animator.SwitchAnimation(AnimatorState.Idle3, true);
            }
        });
    }

    private void GameEnd()
    {
        var mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();

        // GoToNextScene is passed as the completion callback, so the scene changes only after the
        // phrase ends.
        mama_talker.TalkPhrases(new PhraseSetController(mama_second_phrases_set), GoToNextScene);
		
        // All four periods are switched together as the game ends.
        _mamaPeriod.SwitchEnabled();
        _georgePeriod.SwitchEnabled();
        _hintPeriod.SwitchEnabled();
        _indicatorProgressPeriod.SwitchEnabled();
    }

    private void Hint()
    {
        var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
        
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_hint_phrases_set));
    }

    private PersonBase GetPerson(PersonType type)
    {
        // First throws InvalidOperationException when no entry has the type, so _persons must hold
        // George, Hippo and Josie.
        return _persons.First(p => p.type == type);
    }
}
