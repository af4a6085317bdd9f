/*
 * Drives a character's Spine skeleton on track 0, with clips named after their AnimatorState.
 * _entry marks the clip SwitchAnimation set last, so complete handlers and key coroutines of a
 * replaced clip do nothing. Delayed plays, random starts and duration queries all use the same
 * skeleton, found once among the children.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class PersonSpineAnimator : MonoBehaviour
{
    /// <summary>
    /// The last state passed to SwitchAnimation, which the talker reads to tell what plays.
    /// </summary>
    public AnimatorState animatorState;

    private SkeletonAnimation _skeletonAnimation;
    private Spine.TrackEntry _entry;

    public SkeletonAnimation GetSkeletonAnimation()
    {
        if (_skeletonAnimation == null)
            _skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
        return _skeletonAnimation;
    }

    // onComplete runs once, when the clip ends (a looped clip: its first loop); a newer clip drops it and the keys.
    public void SwitchAnimation(AnimatorState state, bool loop = true, TweenCallback onComplete = null, List<KeySimulator> keys = null)
    {
        animatorState = state;
        _entry = null;
        var entry = GetSkeletonAnimation().state.SetAnimation(0, state.ToString(), loop);
        _entry = entry;
        if (onComplete != null)
        {
            Spine.AnimationState.TrackEntryDelegate handler = null;
            handler = e =>
            {
                // The handler unhooks itself on the first Complete, so a looped clip calls
                // onComplete once.
                entry.Complete -= handler;
                if (_entry == entry)
                    onComplete();
            };
            entry.Complete += handler;
        }
        if (keys != null)
            keys.ForEach(key => StartCoroutine(_Key(entry, key)));
    }

    private IEnumerator _Key(Spine.TrackEntry entry, KeySimulator key)
    {
        // Waits until track time reaches the key's fraction of the clip: actionTime 0.5 on a 2 s
        // clip fires at 1 s; a replaced clip stops waiting without firing.
        while (_entry == entry && entry.TrackTime < key.actionTime * entry.Animation.Duration)
            yield return null;
        if (_entry == entry)
            key.OnTime();
    }

    public void PlayAnimationWithDelay(AnimatorState state, float delay, TweenCallback onComplete = null)
    {
        PlayAsyncAnimation(state, delay, false, onComplete);
    }

    public void PlayAsyncAnimation(AnimatorState state, float delay, bool loop = false, TweenCallback onComplete = null)
    {
        DOVirtual.DelayedCall(delay, () =>
        {
            // The delayed call can outlive the component; this check skips it once the object is
            // destroyed.
            if (this != null)
                SwitchAnimation(state, loop, onComplete);
        });
    }

    public void SetTrackRandomTime()
    {
        var entry = GetSkeletonAnimation().state.GetCurrent(0);
        // A random point within the current clip's length; nothing when the track is empty.
        if (entry != null)
            entry.TrackTime = Random.Range(0f, entry.Animation.Duration);
    }

    public float GetCurrentAnimationDuration()
    {
        var entry = GetSkeletonAnimation().state.GetCurrent(0);
        // 0 when track 0 plays nothing.
        return entry == null ? 0f : entry.Animation.Duration;
    }

    public float GetSpecificAnimationDuration(AnimatorState state)
    {
        var animation = GetSkeletonAnimation().skeleton.Data.FindAnimation(state.ToString());
        // 0 when the skeleton has no clip of that name.
        return animation == null ? 0f : animation.Duration;
    }

    public void SetAttachment(string slot, string attachment)
    {
        GetSkeletonAnimation().skeleton.SetAttachment(slot, attachment);
    }
}
