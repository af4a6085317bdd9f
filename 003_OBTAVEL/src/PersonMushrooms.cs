/*
 * Drives George's tap-to-bounce game on a stack of mushrooms. Each tap raises a tap count and sets
 * the Jump state. Update then moves him every frame between the current mushroom's binding point
 * and a height that grows with the count, flipping direction at each arrival. At the top, with the
 * count at the mushroom's limit, he raises OnReachedMaxTapValue and somersaults onward, or, on the
 * Fifth size, flies to the landing spot and raises OnFinalJump. A controller sets the current
 * mushroom before any tap and lowers the count through DecrementTaps.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;

public class PersonMushrooms : PersonBase
{
    public PersonState state;
    public FlyingDirection direction;
    
    [SerializeField] private float _simpleJumpHeight;
    [SerializeField] private float _jumpAccelaration;
    [SerializeField] private float _flyingSpeed;
    [SerializeField] private Transform _landingPosition;

    /// <summary>
    /// Taps counted toward the current mushroom; AddTaps caps it at the mushroom's max jumps and
    /// JumpToNextMushroom resets it to 0.
    /// </summary>
    private int _tapsCount;
    private Mushroom _currentMushroom;

    public event Action OnJumpStop;
    public event Action<int> OnTapsCountChanged;
    public event Action OnReachedMaxTapValue;
    public event TweenCallback OnFinalJump;

    private List<AnimatorState> _somersaultAnimations = new List<AnimatorState>()
    {
        AnimatorState.somersault1,
        AnimatorState.somersault2,
        AnimatorState.somersault3,
    };

    protected override void Start()
    {
        base.Start();
        OnMouseBDown += OnMouseButtonDown;
    }

    private void Update()
    {
        if (state == PersonState.Jump)
        {
            Transform bindingPoint = _currentMushroom.GetBindingPoint();

            // Top of the bounce; height 1, acceleration 0.5 and 3 taps put it 2.5 units above the
            // binding point.
            Vector3 jumpPosition = bindingPoint.position + GetNextJumpHeight() * Vector3.up;
            Vector3 targetPosition = direction == FlyingDirection.Down ? bindingPoint.position : jumpPosition;
            // Vector2.Distance ignores z, so arrival within 0.05 depends on x and y only.
            float distance = Vector2.Distance(transform.position, targetPosition);

            if (distance > 0.05f)
            {
                // Going down, speed rises as the mushroom nears (distance 2 gives 1.25, distance
                // 0.5 gives 2.75); going up, it scales with the remaining distance, so the climb
                // slows near the top.
                float speedMod = direction == FlyingDirection.Down ? (1.0f / distance) + 0.75f : distance;
                transform.position = Vector3.MoveTowards(transform.position, targetPosition, _flyingSpeed * speedMod * Time.deltaTime);

                if (_personAnimator.animatorState != AnimatorState.jump_idle)
                {
                    _personAnimator.SwitchAnimation(AnimatorState.jump_idle, true);
                }
            }
            else
            {
                if (direction == FlyingDirection.Down)
                {
                    _currentMushroom.TouchAnimation();

                    // Only a count of 0 ends the bounce here; with any other count, the Jump state
                    // stays and the next frame heads up again.
                    if (_tapsCount == 0)
                    {
                        state = PersonState.Idle;
                        _personAnimator.SwitchAnimation(AnimatorState.Idle, true);

                        if (OnJumpStop != null)
                        {
                            OnJumpStop();
                        }
                    }
                }
                else
                {
                    // Only a count exactly equal to the limit triggers a somersault; otherwise
                    // only the direction flips.
                    if (_tapsCount == _currentMushroom.GetMaxJumps())
                    {
                        if (_currentMushroom.size != MushroomSize.Fifth)
                        {
                            if (OnReachedMaxTapValue != null)
                            {
                                // Raised first so a listener can swap _currentMushroom before
                                // JumpToNextMushroom reads its binding point.
                                OnReachedMaxTapValue();
                            }

                            // A random somersault plays once, with OnMouseDown passed as its
                            // completion callback.
                            _personAnimator.SwitchAnimation(OBTAVEL.Utils.GetRandomElement(_somersaultAnimations), false, OnMouseDown);
                            JumpToNextMushroom();
                        }
                        else
                        {
                            _personAnimator.SwitchAnimation(AnimatorState.final_somersault, false);
                            JumpToGround();
                        }
                    }
                }

                // Direction flips on every arrival, including right after a somersault starts.
                direction = direction == FlyingDirection.Down ? FlyingDirection.Up : FlyingDirection.Down;
            }
        }
    }

    private void JumpToNextMushroom()
    {
        _tapsCount = 0;
        // Update moves George only in Jump, so Salto leaves the position to the tween.
        state = PersonState.Salto;

        float dur = GetPersonAnimator().GetCurrentAnimationDuration();
        // The target is one unit above the new binding point, and the tween lasts as long as the
        // somersault now playing.
        Vector3 destination = _currentMushroom.GetBindingPoint().position + Vector3.up;

        transform.DOJump(destination, 1.0f, 1, dur).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            _personAnimator.SwitchAnimation(AnimatorState.jump_idle, true);
            // On the last mushroom George turns to face left.
            if (_currentMushroom.size == MushroomSize.Fifth)
            {
                SetLookAt(LookAt.Left);
            }
        });
    }

    private void JumpToGround()
    {
        state = PersonState.FinalSalto;

        // The final flight takes 65% of final_somersault's length (2 s gives 1.3 s) on an arc 5
        // units high.
        float dur = GetPersonAnimator().GetCurrentAnimationDuration() * 0.65f;

        transform.DOJump(_landingPosition.position, 5.0f, 1, dur).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            _personAnimator.SwitchAnimation(AnimatorState.Idle, true);

            if (OnFinalJump != null)
            {
                OnFinalJump();
            }
        });
    }

    public Mushroom GetCurrentMushroom()
    {
        return _currentMushroom;
    }

    public void SetCurrentMushroom(Mushroom mushroom)
    {
        _currentMushroom = mushroom;
    }

    public void DecrementTaps()
    {
        // Decrements stop at 1, and the event fires only when the count actually changes.
        if (_tapsCount == 1)
        {
            return;
        }

        _tapsCount--;

        if (OnTapsCountChanged != null)
        {
            OnTapsCountChanged(_tapsCount);
        }
    }

    public int GetTapsCount()
    {
        return _tapsCount;
    }

    private void OnMouseButtonDown(PersonBase person)
    {
        // Taps are ignored once the final flight has begun.
        if (state == PersonState.FinalSalto)
        {
            return;
        }
        
        AddTaps(1);
        state = PersonState.Jump;

        if (OnTapsCountChanged != null)
        {
            // Fires even when AddTaps left the count unchanged at its cap.
            OnTapsCountChanged(_tapsCount);
        }
    }

    private void AddTaps(int count)
    {
        // At the cap a tap adds nothing; the only caller passes 1, so the count lands exactly on
        // the limit.
        if (_tapsCount == _currentMushroom.GetMaxJumps())
        {
            return;
        }

        state = PersonState.Jump;
        _tapsCount += count;
    }

    private float GetNextJumpHeight()
    {
        return _simpleJumpHeight + (_tapsCount * _jumpAccelaration);
    }
}
