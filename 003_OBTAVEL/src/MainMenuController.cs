/*
 * Plays the main menu ambience: random music and a looping wind sound. After _delayPhraseTime, and
 * then every _repeatPhraseTime seconds, the hippo speaks a phrase drawn by EliminateRandom from a
 * pool of three keys.
 */
using System.Collections.Generic;
using OBTAVEL;
using UnityEngine;

public class MainMenuController : MonoBehaviour {

    [SerializeField] PersonSpineTalker _hippoTalker;
    [SerializeField] float _delayPhraseTime;
    [SerializeField] float _repeatPhraseTime;

    MyLibrary.EliminateRandom<string> _phrasesElimRandom;

    #region Unity methods

    void Awake() {
        List<string> phrases = new List<string>() { "hp-1", "hp-2", "hp-3" };
        _phrasesElimRandom = new MyLibrary.EliminateRandom<string>(phrases);
    }

    void Start() {
        MyLibrary.Utils.PlayRandomMusic();
        AudioController.PlaySound("wind", StreamGroup.FX, 1, true);
        // InvokeRepeating finds StartPhrase by its name as a string, so renaming that method
        // silently stops the phrases.
        InvokeRepeating("StartPhrase", _delayPhraseTime, _repeatPhraseTime);
    }

    void StartPhrase() {
        string phrase = _phrasesElimRandom.GetRandomObject();
        List<PhraseSet> phrases_set = new List<PhraseSet>() {
            new PhraseSet(phrase, 0f)
        };
        // No callback is passed; each phrase is set off independently by the repeating timer.
        _hippoTalker.TalkPhrases(new PhraseSetController(phrases_set, AnimatorState.Idle4, AnimatorState.idle_talk, true), null, true);
    }

    void OnDisable() {
        AudioController.Release(StreamGroup.VOICE);
    }
    #endregion
}
