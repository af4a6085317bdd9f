using System;
using System.Collections;
using OBTAVEL;
using UnityEngine;

public class PersonSpineTalker : MonoBehaviour
{
    public bool isTalking;

    private PhraseSetController _set;
    private Action _onEnd;
    private string _phrase;
    private int _talkId;

    // The scenes name the third flag three ways (subtitles, attention poses); there is nothing here for them to change.
    public void TalkPhrases(PhraseSetController set, Action onEnd = null, bool circleSubtitles = true,
        bool useAttentionAnimations = false, bool speech_type = true)
    {
        StopPhrases();
        _set = set;
        _onEnd = onEnd;
        isTalking = true;
        StartCoroutine(_Talk(++_talkId));
    }

    public void StopPhrases(bool stopAudio = true, AnimatorState desiredAnim = AnimatorState.None)
    {
        if (!isTalking)
            return;
        _talkId++;
        if (stopAudio && _phrase != null)
            AudioController.StopSound(_phrase);
        Finish(desiredAnim == AnimatorState.None ? _set.idleState : desiredAnim, true);
    }

    private IEnumerator _Talk(int id)
    {
        foreach (var phrase in _set.phrases)
        {
            _phrase = phrase.phraseName;
            Animate(_set.talkState);
            AudioController.PlayVoice(_phrase, 1f, false);
            do
                yield return null;
            while (id == _talkId && AudioController.IsSoundPlaying(phrase.phraseName));
            if (id != _talkId)
                yield break;
            _phrase = null;
            Animate(_set.idleState);
            yield return new WaitForSeconds(phrase.delayAfterPhrase);
            if (id != _talkId)
                yield break;
        }
        Finish(_set.idleState, false);
    }

    // A stopped set still ends: its onEnd runs on the next frame, so one tap skips one set.
    private void Finish(AnimatorState state, bool nextFrame)
    {
        Animate(state);
        isTalking = false;
        _phrase = null;
        var onEnd = _onEnd;
        _onEnd = null;
        if (onEnd == null)
            return;
        if (nextFrame)
            StartCoroutine(_Call(onEnd));
        else
            onEnd();
    }

    private IEnumerator _Call(Action action)
    {
        yield return null;
        action();
    }

    // Back from talking only out of the talk pose: a clip the scene set meanwhile plays on to its own end.
    private void Animate(AnimatorState state)
    {
        var animator = GetComponent<PersonSpineAnimator>();
        if (_set.animate && animator != null && animator.animatorState != state
            && (state == _set.talkState || animator.animatorState == _set.talkState))
            animator.SwitchAnimation(state, true);
    }
}
