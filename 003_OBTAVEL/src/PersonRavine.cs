/*
 * Moves a character across a series of step points, one tap per step, alternating right and left
 * step animations. After the last step, it sways, falls, crawls along a path and stands up, then
 * raises OnOtherSideReached. Interaction is turned off during each step and turned back on only
 * while steps remain.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using OBTAVEL;
using System;


public class PersonRavine : PersonBase
{
#pragma warning disable

    [SerializeField] List<Transform> _stepsPoints;
    [SerializeField] List<Transform> _crawlPathPoints;

#pragma warning restore

    AnimatorState _nextStep = AnimatorState.right_step;

    int _currentStep;

    public event Action OnStartFallDown;
    public event Action OnOtherSideReached;

    public void MakeStep()
    {
        // The right_step duration is used as the tween length for both feet.
        float step_duration = _personAnimator.GetSpecificAnimationDuration(AnimatorState.right_step);
        Vector3 stepPosition = _stepsPoints.ElementAt(_currentStep).position;
                                                      //  Right              or               Left
        _personAnimator.SwitchAnimation(_nextStep, false, () =>
        {
            _currentStep++;
            _personAnimator.SwitchAnimation(AnimatorState.balance, true);
        
            // The next step alternates, so calls run right, left, right, and so on.
            _nextStep = _nextStep == AnimatorState.right_step ? AnimatorState.left_step : AnimatorState.right_step;

            // With 3 step points, the third completed step makes _currentStep 3, which starts the
            // fall sequence and leaves interaction off.
            if (_currentStep == _stepsPoints.Count)
            {
                   // Movement speed is lowered to 1 for the crawl and set to 3.7 after getting up.
                   _personMovement.SetSpeed(1f);

                    _personAnimator.SwitchAnimation(AnimatorState.sway, false, () =>
                    {
                        _personAnimator.SwitchAnimation(AnimatorState.fall_belly, false, () =>
                        {
                            List<Vector3> positions = _crawlPathPoints.Select(point => point.position).ToList();

                            _personMovement.MovePath(positions, () =>
                            {
                                _personAnimator.SwitchAnimation(AnimatorState.getup, false, () =>
                                {
                                    _personAnimator.SwitchAnimation(AnimatorState.Idle, true);
                                    _personMovement.SetSpeed(3.7f);
                                    SetLookAt(LookAt.Left);
                                    OnOtherSideReached?.Invoke();
                                });
                            }, AnimatorState.crawl, AnimatorState.Idle);

                            AudioController.PlaySound("papa_crawl", StreamGroup.FX);
                        });
                    });

                    AudioController.PlaySound("papa_scared", StreamGroup.FX);
                    // This fires as the sway begins, well before the crawl ends.
                    OnStartFallDown?.Invoke();
            }
            else
                SetInteractible(true);
        });

        // This runs before the step animation's callback, so taps are ignored until the step
        // completes.
        SetInteractible(false);
        transform.DOMove(stepPosition, step_duration).SetEase(Ease.Linear);
        AudioController.PlaySound("step_short", StreamGroup.FX);
    }
}
