/*
 * Plays a scripted cutscene in which all persons walk in, a short dialogue runs around a berry and
 * a cane, the children jump for joy and the game moves to the next scene. Start moves everyone by
 * _moveOffset, and _WaitEndMove polls until every animator is Idle. George then walks up beside
 * Hippo, and FirstPart and SecondPart chain animations and phrases purely through completion
 * callbacks, so each step begins only when the previous one reports it has finished. Update lets a
 * tap cut short any phrase currently being spoken.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using OBTAVEL;
using Spine.Unity;
using UnityEngine;

public class BerriesEntryController : GameControllerBase
{
	/// <summary>
	/// GetPerson looks up cast members by type in this list, so each type used in the cutscene must
	/// appear here.
	/// </summary>
	[SerializeField] private List<PersonBase> _persons = null;

	[SerializeField] private GameObject _papaBerry = null;
	[SerializeField] private GameObject _papaСane = null;

	[SerializeField] private float _moveOffset = 0f;

	private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet("hp-48", 0.5f), 
	};
	private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet("hp-49", 0.5f), 
	};
	private List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet("hp-50", 0.5f), 
	};
	private List<PhraseSet> hippo_fourth_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet("hp-51", 0.5f), 
	};

	private List<PhraseSet> mama_first_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet("mh-6", 0.5f), 
	};

	private List<PhraseSet> papa_first_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet("dh-12", 0.5f), 
	};
	private List<PhraseSet> papa_second_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet("dh-13", 0.5f), 
	};

	/// <summary>
	/// The parents are left out of the look-left turn and the final joy jump.
	/// </summary>
	private List<PersonType> _parents = new List<PersonType>()
	{
		PersonType.Josie, PersonType.Leonard
	};

	private void Start()
	{
		PersonsMove();
	}

	protected override void Update()
	{
		base.Update();

		if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
		{
			// This keeps only persons whose talker is present and currently talking, and stops
			// each one into Idle.
			var persons_with_talker = _persons
				.Where(person => person.GetPersonTalker())
				.Select(person => person.GetPersonTalker())
				.Where(person => person.isTalking);
			foreach (var person in persons_with_talker)
			{
				person.StopPhrases(true, AnimatorState.Idle);
			}
		}
	}

	private void PersonsMove()
	{
		var all_movement = _persons.Select(p => p.GetPersonMovement()).ToList();
		
		all_movement.ForEach(
			movement =>
			{
				// The movement completes at the start position plus _moveOffset on x; with an
				// offset of 3, a person at x = -8 stops at x = -5.
				movement.MoveTo(movement.transform.position
					+ new Vector3(_moveOffset, 0, 0)
					, DesyncAnimations, AnimatorState.walk, AnimatorState.Idle);
			}
		);
		
		var all_animator = _persons.Select(p => p.GetPersonAnimator()).ToList();
		all_animator.ForEach(
			animator =>
			{
				// Random track times stop the walk cycles from playing in lockstep.
				animator.SetTrackRandomTime();
			}
		);
		
		StartCoroutine(_WaitEndMove());
	}

	private void FirstPart()
	{
		var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
		var mama_talker = GetPerson(PersonType.Josie).GetPersonTalker();
		var papa_animator = GetPerson(PersonType.Leonard).GetPersonAnimator();
		
		// The same key list is passed to both the collect and throw_mouth animations, so the berry
		// toggle at 0.6 can fire in each of them, and the berry is forced off after throw_mouth.
		List<KeySimulator> keys = new List<KeySimulator>()
		{
			new KeySimulator(0.6f, () =>
			{
				_papaBerry.SetActive(!_papaBerry.activeSelf);
			}), 
		};
		
		hippo_talker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), () =>
		{
			papa_animator.SwitchAnimation(AnimatorState.collect, false, () =>
			{
				papa_animator.SwitchAnimation(AnimatorState.throw_mouth, false, () =>
				{
					_papaBerry.gameObject.SetActive(false);
					papa_animator.SwitchAnimation(AnimatorState.spit, false, () =>
					{
						mama_talker.TalkPhrases(new PhraseSetController(mama_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), () =>
						{
							var hippo_animator = GetPerson(PersonType.Hippo).GetPersonAnimator().GetSkeletonAnimation();
							
							hippo_talker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set, AnimatorState.Idle, AnimatorState.sad_talk), () =>
							{
								hippo_animator.timeScale = 1f;
								SecondPart();
							});

							// This runs right after the sad phrase starts, so Hippo animates at
							// 75% speed while speaking it and is reset to 1 before SecondPart.
							hippo_animator.timeScale = 0.75f;
						});
					});
				}, keys);
			}, keys);
		});
	}
	
	private void SecondPart()
	{
		var papa_movevent = GetPerson(PersonType.Leonard).GetPersonMovement();
		var papa_talker = GetPerson(PersonType.Leonard).GetPersonTalker();
		var hippo_talker = GetPerson(PersonType.Hippo).GetPersonTalker();
		
		// The current position is captured before Leonard walks away, so he returns to the same
		// spot afterwards.
		var end_position = papa_movevent.transform.position;
		papa_movevent.SetSpeed(4);
		papa_movevent.MoveTo(papa_movevent.GetStartPosition(), () =>
		{
			_papaСane.SetActive(!_papaBerry.activeSelf);
			papa_movevent.MoveTo(end_position, () =>
			{
				// Unparenting lets the 0.2 s tween drop the cane 1.25 units without it following
				// Leonard.
				_papaСane.transform.parent = null;
				_papaСane.transform.DOMoveY(_papaСane.transform.position.y - 1.25f, 0.2f).SetEase(Ease.Linear);
				
				papa_talker.TalkPhrases(new PhraseSetController(papa_first_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), () =>
				{
					hippo_talker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), () =>
					{
						papa_talker.TalkPhrases(new PhraseSetController(papa_second_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), () =>
						{
							hippo_talker.TalkPhrases(new PhraseSetController(hippo_fourth_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk), () =>
							{
								_persons.Where(p => !_parents.Contains(p.type))
									.ToList()
									.ForEach(p =>
									{
										var animator = p.GetPersonAnimator();
										animator.GetSkeletonAnimation().timeScale = 0.75f;
										animator.PlayAsyncAnimation(AnimatorState.joy_jump,
											Random.Range(0, 0.2f));
									});

								var jump_animation_duration = GetPerson(PersonType.Hippo).GetPersonAnimator().GetSpecificAnimationDuration(AnimatorState.joy_jump);
								// The scene changes after one joy_jump length of Hippo's
								// animation, while the other jumps start up to 0.2 s later.
								DOVirtual.DelayedCall(jump_animation_duration, GoToNextScene);
							});
						});
					});
				});
				// This plays as the cane lands, at the same moment the dialogue chain begins, not
				// after it.
				AudioController.PlaySound("throw_grass");
			}, AnimatorState.bear, AnimatorState.Idle);
		}, AnimatorState.walk, AnimatorState.Idle);
	}

	private void SpecialGeorge()
	{
		var george_movement = GetPerson(PersonType.George).GetPersonMovement();
		
		// George stops 2.5 units to the right of Hippo before the others turn left and FirstPart
		// begins.
		george_movement.MoveTo(GetPerson(PersonType.Hippo).transform.position + Vector3.right * 2.5f, () =>
		{
			_persons.Where(p => !_parents.Contains(p.type))
				.ToList()
				.ForEach(p =>
				{
					p.SetLookAt(LookAt.Left);
				});
			
			FirstPart();
		}, AnimatorState.walk, AnimatorState.Idle);
	}

	private void DesyncAnimations()
	{
		var all_animations = _persons.Select(p => p.GetPersonAnimator().GetSkeletonAnimation()).ToList();
		MyLibrary.Utils.AnimationSpineDesync(all_animations, AnimatorState.Idle.ToString(), true);
	}
	
	private IEnumerator _WaitEndMove()
	{
		// Every animator is checked once per frame, and the cutscene stays here until all of them
		// report Idle.
		while (_persons.Any(p => p.GetPersonAnimator().animatorState != AnimatorState.Idle))
		{
			yield return null;
		}
		
		DesyncAnimations();

		SpecialGeorge();
	}

	private PersonBase GetPerson(PersonType type)
	{
		// First throws InvalidOperationException when no person of that type is in _persons.
		return _persons.First(p => p.type == type);
	}
}
