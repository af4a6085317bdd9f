/*
 * Lets a person play a single work animation on request, with a busy flag, and exposes a target
 * position.
 */
using UnityEngine;

public class PersonTentAssembling : PersonBase
{
	[SerializeField]
	private Transform _targetPosition;

	public bool isWork;

	/// <summary>
	/// Returns true and does nothing while busy; otherwise starts the animation, sets the flag, and
	/// returns false.
	/// </summary>
	public bool Work(DG.Tweening.TweenCallback OnEnd)
	{
		if (isWork)
			return true;

		_personAnimator.SwitchAnimation(AnimatorState.work, false, () => 
		{
			_personAnimator.SwitchAnimation(AnimatorState.Idle);
			isWork = !isWork;
			if (OnEnd != null) OnEnd();
		});

		isWork = !isWork;
		return false;
	}

	public Vector3 GetTargetPosition()
	{
		return _targetPosition.position;
	}
}
