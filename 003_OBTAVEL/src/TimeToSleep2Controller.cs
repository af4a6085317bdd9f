/*
 * A level where the player silences crickets. The hippo speaks an intro; then the leaves become
 * tappable, and so do crickets that no leaf covers. Tapping a leaf turns it and only then enables
 * its cricket. Each cricket tap mutes it and lowers the looping chorus. Once all are muted, the
 * zzz particles play, the hippo speaks again and the next scene loads. Music is halved at the
 * start and restored at the end.
 */
using DG.Tweening;
using OBTAVEL;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Audio = OBTAVEL.Audio;
using Random = UnityEngine.Random;

public class Cricket : MonoBehaviour
{
    /// <summary>
    /// The empty delegate lets OnMouseDown raise the event without a null check.
    /// </summary>
    public event System.Action OnMouseBDown = delegate { };

    private PersonSpineAnimator _animator;
    private BoxCollider2D _boxCollider;

    private void Awake()
    {
        _animator = GetComponent<PersonSpineAnimator>();
        _boxCollider = GetComponent<BoxCollider2D>();
    }

    private void Start()
    {
        MakeSound();
    }

    private void OnMouseDown()
    {
        OnMouseBDown();
        // Disabling the collider lets each cricket report to the controller only once.
        SetInteractible(false);

        Mute();

        AudioController.PlaySound("choose", StreamGroup.FX);
    }

    private void MakeSound()
    {
        // The signal animation loops until the cricket is muted.
        _animator.SwitchAnimation(AnimatorState.signal, true);
    }

    private void Mute()
    {
        _animator.SwitchAnimation(AnimatorState.idel, true);
    }

    public void SetInteractible(bool enabled)
    {
        _boxCollider.enabled = enabled;
    }
}

public class Leaf : MonoBehaviour
{
    [SerializeField] private float _rotateAngle;
    [SerializeField] private Cricket _cricket;

    private BoxCollider2D _boxCollider;

    private void Awake()
    {
        _boxCollider = GetComponent<BoxCollider2D>();
    }

    private void OnMouseDown()
    {
        Rotate();
        SetInteractible(false);

        AudioController.PlaySound("choose", StreamGroup.FX);
    }

    private void Rotate()
    {
        // Turns the leaf to _rotateAngle degrees around z over 0.75 s. Its cricket can be tapped
        // only after the turn ends.
        transform.DORotate(_rotateAngle * Vector3.forward, 0.75f).OnComplete(() => 
        {
            _cricket.SetInteractible(true);
        });
    }

    public void SetInteractible(bool enabled)
    {
        _boxCollider.enabled = enabled;
    }

    public Cricket GetCricket()
    {
        return _cricket;
    }
}

public class TimeToSleep2Controller : GameControllerBase
{
    [SerializeField] private PersonBase _hippo;
    [SerializeField] private ParticleSystem _zzzParticle;
    [SerializeField] private List<Leaf> _leafs;
    [SerializeField] private List<Cricket> _crickets;

    private Audio.PlayingSound soundCrickets;

    private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-92", 0.25f),
        new PhraseSet("hp-93", 0.25f),
        new PhraseSet("hp-94", 0.25f)
    };
    private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>
    {
        new PhraseSet("hp-95", 0.25f),
        new PhraseSet("hp-96", 0.25f)
    };

    /// <summary>
    /// Counts muted crickets; reaching _crickets.Count ends the level.
    /// </summary>
    private int _countCrickersMuted = 0;

    private void Start()
    {
        InitLevel();
        FirstPart();
        AudioController.GetGroup(StreamGroup.MUSIC).SetVolume(0.5f, 1f, false);
        soundCrickets = Audio.AudioControllerBase.Play("cricket").Loop(true).Start();
    }

    private void InitLevel()
    {
        foreach (Cricket cricket in _crickets)
        {
            cricket.OnMouseBDown += OnCricketTap;
            // All crickets start untappable until the intro ends.
            cricket.SetInteractible(false);
        }
    }

    protected override void Update()
    {
        base.Update();

        // A tap cuts the hippo's current phrases short.
        if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
        {
            var hippoTalker = _hippo.GetPersonTalker();
            if (hippoTalker.isTalking)
                hippoTalker.StopPhrases(true, AnimatorState.Idle);
        }
    }

    private void FirstPart()
    {
        PersonSpineTalker hippo_talker = _hippo.GetPersonTalker();
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), () => {

            foreach (Leaf leaf in _leafs)
                leaf.SetInteractible(true);

            // Crickets hidden under leaves stay off here; their leaf enables them when it turns.
            List<Cricket> crickets_under_leaf = _leafs.Select(leaf => leaf.GetCricket()).ToList();
            IEnumerable<Cricket> _crickets_without_leaf = _crickets.Except(crickets_under_leaf);
            foreach (Cricket cricket in _crickets_without_leaf)
                cricket.SetInteractible(true);

        }, true);
    }

    private void OnCricketTap()
    {
        _countCrickersMuted++;

        // Depends on each cricket firing once, which its collider switch ensures.
        if (_countCrickersMuted == _crickets.Count)
        {
            _zzzParticle.Play();
            // Waits 0.5 s so the particles show before the outro.
            DelayedCallHandler.DelayedCall(GameEnd, 0.5f, true);
        }
        else
            SoundAccompanying();
    }

    private void SoundAccompanying()
    {
        // With 4 crickets the step is 0.25, so volume goes 1.05, 0.8, then 0.55 as crickets are
        // muted.
        float step = 1f / _crickets.Count;

        soundCrickets.Volume(1.3f - (step * _countCrickersMuted));
    }

    private void GameEnd()
    {
        // The chorus is stopped outright once the last cricket is muted.
        soundCrickets.Stop();

        PersonSpineTalker hippo_talker = _hippo.GetPersonTalker();
        hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, true), GoEnd, true);
    }

    private void GoEnd()
    {
        AudioController.GetGroup(StreamGroup.MUSIC).SetVolume(1f, 1f, false);
        GoToNextScene();
    }
}
