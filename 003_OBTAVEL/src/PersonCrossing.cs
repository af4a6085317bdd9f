/*
 * Represents a person in the crossing scene: its crossing state, its stone index and whether it
 * started off-screen, plus its jumps, falls and final exit. Each jump chains the jump_up,
 * jump_down and Idle animations while a DOJump tween runs for the summed length of the two jump
 * animations. Timed KeySimulator actions fire at fractions of that duration. A fall sets
 * currentStone to -5 and hands over to SwimOnOtherSide.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using OBTAVEL;

public class PersonCrossing : PersonBase
{
    public CrossingState crossingState;
    public int currentStone;
    public bool behindScreen;

    protected override void Start()
    {
        base.Start();
        // Marks the person as hidden when it starts left of the screen's left edge.
        behindScreen = transform.position.x < GetScreen.left;
    }

    /// <summary>
    /// State and stone index change at the start of the jump, not on landing. OnComplete runs after
    /// jump_down ends, not when the tween ends.
    /// </summary>
    public void Jump(Transform stone, TweenCallback OnComplete = null, List<KeySimulator> jumpKeys = null)
    {
        PersonSpineAnimator animator = GetPersonAnimator();

        animator.SwitchAnimation(AnimatorState.jump_up, false, () =>
        {
            animator.SwitchAnimation(AnimatorState.jump_down, false, () =>
            {
                animator.SwitchAnimation(AnimatorState.Idle, true);
                if (OnComplete != null)
                {
                    OnComplete();
                }
            });
        });

        float jump_duration = 0;
        List<AnimatorState> jumpAnimations = new List<AnimatorState>() { AnimatorState.jump_up, AnimatorState.jump_down };
        jumpAnimations.ForEach(a =>
        {
            jump_duration += animator.GetSpecificAnimationDuration(a);
        });

        // Jump height 1, one hop, over the same duration as the two animations.
        transform.DOJump(stone.position, 1, 1, jump_duration).SetEase(Ease.OutSine);
        crossingState = CrossingState.OnStone;
        currentStone++;

        // Example: with a 1.2 s jump, a key at 0.4 fires at 0.48 s.
        if (jumpKeys != null)
        {
            StartActionsByKeys(jumpKeys, jump_duration);
        }
    }

    /// <summary>
    /// Hops 2 units right and 0.5 units up, waits 0.2 s, then walks 5 units right before OnComplete
    /// runs. The state is already OnOtherSide by then.
    /// </summary>
    public void JumpToOtherSide(TweenCallback OnComplete)
    {
        PersonSpineAnimator animator = GetPersonAnimator();
        PersonMovement movement = GetPersonMovement();

        animator.SwitchAnimation(AnimatorState.jump_up, false, () =>
        {
            animator.SwitchAnimation(AnimatorState.jump_down, false, () =>
            {
                animator.SwitchAnimation(AnimatorState.Idle, true);
            });
        });

        float jump_duration = 0;
        List<AnimatorState> jumpAnimations = new List<AnimatorState>() { AnimatorState.jump_up, AnimatorState.jump_down };
        jumpAnimations.ForEach(a =>
        {
            jump_duration += animator.GetSpecificAnimationDuration(a);
        });

        transform.DOJump(transform.position + new Vector3(2, 0.5f), 1, 1, jump_duration).SetEase(Ease.OutSine).
            OnComplete(() =>
            {
                DelayedCallHandler.DelayedCall(() =>
                {
                    Vector3 final_pos = transform.position + 5 * Vector3.right;
                    movement.MoveTo(final_pos, OnComplete);
                }, 0.2f);
            });
        crossingState = CrossingState.OnOtherSide;
        currentStone++;
    }

    public void FallFromTree()
    {
        crossingState = CrossingState.FallDown;
        PersonSpineAnimator animator = GetPersonAnimator();

        List<KeySimulator> actionOnTime = new List<KeySimulator>()
        {
            new KeySimulator(0.7f,()=>
            {
                // The drop is 2.25 units over one fifth of the current animation's duration.
                Vector3 plump_position = transform.position + new Vector3(0, -2.25f);
                float animationDuration = animator.GetCurrentAnimationDuration();
                transform.DOMove(plump_position, animationDuration * 0.2f);
            })
        };

        animator.SwitchAnimation(AnimatorState.lose_balance, false, SwimOnOtherSide, actionOnTime);
        // An index of -5 matches no stone, so the busy checks ignore this person from then on.
        currentStone = -5;
    }

    public void FallFromStone()
    {
        PersonSpineAnimator animator = GetPersonAnimator();

        List<KeySimulator> actionOnTime = new List<KeySimulator>()
        {
            new KeySimulator(0.2f,()=>
            {
                 Vector3 move_position = transform.position + new Vector3(0.75f, -1.75f);
                float animationDuration = animator.GetCurrentAnimationDuration();
                transform.DOMove(move_position, animationDuration * 0.2f);
            })
        };

        // Same pattern as the tree fall, with a drop of 0.75 units right and 1.75 units down, and
        // swimming starts once jump_fall ends.
        animator.SwitchAnimation(AnimatorState.jump_fall, false, SwimOnOtherSide, actionOnTime);
        crossingState = CrossingState.FallDown;
        currentStone = -5;
    }

    /// <summary>
    /// Swims level to 5 units past the screen's right edge without a completion callback, and the
    /// person counts as OnOtherSide immediately.
    /// </summary>
    public void SwimOnOtherSide()
    {
        PersonMovement movement = GetPersonMovement();
        Vector3 final_position = new Vector3(GetScreen.right + 5f, transform.position.y);
        movement.MoveTo(final_position, null, AnimatorState.swim);
        crossingState = CrossingState.OnOtherSide;
    }

    private void StartActionsByKeys(List<KeySimulator> animKeys,float duration)
    {
        animKeys.ForEach(key =>
        {
            // Each key's actionTime is a fraction of the jump duration.
            DelayedAction(duration * key.actionTime, key.OnTime);
        });
    }

    private void DelayedAction(float duration, System.Action callback)
    {
        DelayedCallHandler.DelayedCall(callback, duration);
    }

    public int GetNextStoneIndex()
    {
        return currentStone+1;
    }
}
