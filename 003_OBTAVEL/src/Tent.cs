/*
 * Tracks tent building as a count of completed steps. ActivatePart shows that many tent piece
 * objects, and IsBuilded compares the count with the piece list. ShowNextFail plays a Spine
 * animation whose TentState number is one past the count and hides pieces built so far.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;

public class Tent : MonoBehaviour
{
	public TentState state;

	[SerializeField]
	private List<Transform> _tentPieces;

	private SkeletonAnimation _skeletonAnimation;
	private MeshRenderer _meshRenderer;

	private int _completedSteps;

	private void Awake()
	{
		_skeletonAnimation = GetComponent<SkeletonAnimation>();
		_meshRenderer = GetComponent<MeshRenderer>();
	}

	public void IncerementCompletedSteps()
	{
		_completedSteps++;
	}

	public void ShowNextFail()
	{
		// With 1 step done, this plays state 2. The Spine animation name is taken from the enum
		// member's name.
		var state = (TentState) (_completedSteps + 1);

		SwitchAnimationActive(true);
		SwitchAnimation(state);
		
		DOVirtual.DelayedCall(0.05f, () => 
		{
			// After 0.05 s, at steps 0 or 1 only the piece at that index is hidden. At 2 or 3,
			// pieces 1 through the step count are hidden; for example, 3 hides pieces 1, 2 and 3
			// and keeps piece 0. Other counts hide nothing.
			switch (_completedSteps)
			{
				case 0:
				case 1:
					_tentPieces[_completedSteps].gameObject.SetActive(false);
					break;
				case 2:
				case 3:
					for (var i = 1; i < _completedSteps + 1; i++)
					{
						_tentPieces[i].gameObject.SetActive(false);
					}
					break;
			}
		});

		OBTAVEL.AudioController.PlaySound("tent_crush");
	}

	public void SwitchAnimation(TentState animState)
	{
		state = animState;
		_skeletonAnimation.AnimationName = animState.ToString();
	}

	public void SwitchAnimationActive(bool active)
	{
		// Clears track 0 and resets to the setup pose so the next animation starts from a clean
		// skeleton.
		_skeletonAnimation.state.ClearTrack(0);
		_skeletonAnimation.skeleton.SetToSetupPose();
		_meshRenderer.enabled = active;
	}

	public void ActivatePart()
	{
		if (_completedSteps < _tentPieces.Count)
		{
			// Shows pieces 0 through the step count. Once the count reaches the list size, nothing
			// is shown.
			for (var i = 0; i < _completedSteps + 1; i++)
			{
				_tentPieces[i].gameObject.SetActive(true);
			}
		}
	}

	public bool IsBuilded()
	{
		return _completedSteps == _tentPieces.Count;
	}
}
