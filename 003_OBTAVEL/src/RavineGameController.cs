/*
 * Runs a scripted scene where a group of characters gathers at a ravine, talks, and crosses a
 * bridge that appears after Leonard's work. Start snaps the camera left and walks everyone to
 * spots before the bridge, and the slowest walker's arrival starts a chain of spoken lines. Each
 * line begins in the previous line's completion callback. Leonard then walks a path and becomes
 * tappable, each tap calls MakeStep, and a hint timer replays a hippo line. Reaching the other
 * side leads to the work animation, the bridge appearing, the others crossing in staggered order,
 * and finally GoToNextScene.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using OBTAVEL;
using OBTAVEL.Audio;

public class RavineGameController : GameControllerBase
{
	[SerializeField] private GameObject _newBridge;
	[SerializeField] private SpriteRenderer _backgroundLeft;
	[SerializeField] private SpriteRenderer _backgroundRight;

	[SerializeField] private List<Transform> _pathPointsToStick;
	[SerializeField] private List<Transform> _pathByBridge;
	/// <summary>
	/// Index-aligned with _persons. PersonsFirstPart removes the slowest person's entry at runtime,
	/// so the list is one shorter afterwards.
	/// </summary>
	[SerializeField] private List<Transform> _targetsBeforeBridge;
	/// <summary>
	/// Targets are handed out in the order people finish the bridge path, so the list needs at
	/// least one entry per person other than Leonard.
	/// </summary>
	[SerializeField] private List<Transform> _targetsAfterBridge;
	[SerializeField] private List<ParticleSystem> _workParticles;
	[SerializeField] private List<PersonBase> _persons;

	private CameraController _cameraController;
	private PeriodController _hintPeriod;
	private SpineSorter _sorter;

	/// <summary>
	/// Each list holds a single line for one step of the dialogue. The ordinal in a field's name
	/// follows the order the hippo speaks it, and the hint set is used both by PersonsThirdPart and
	/// by Hint.
	/// </summary>
	private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-98", 0.25f ),
	};
	private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-99", 0.25f ),
	};
	private List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-100", 0.25f ),
	};
	private List<PhraseSet> hippo_fourth_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-101", 0.25f ),
	};
	private List<PhraseSet> hippo_fifth_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-102", 0.25f ),
	};
	private List<PhraseSet> hippo_sixth_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-103", 0.25f ),
	};
	private List<PhraseSet> hippo_seventh_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-105", 0.25f ),
	};
	private List<PhraseSet> hippo_eighth_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-106", 0.25f ),
	};
	private List<PhraseSet> hippo_first_hint_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "hp-104", 0.25f ),
	};

	private List<PhraseSet> papa_first_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "dh-21", 0.25f ),
	};
	private List<PhraseSet> papa_second_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "dh-22", 0.25f ),
	};

	private List<PhraseSet> mama_first_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "mh-12", 0.25f ),
	};

	private List<PhraseSet> george_first_phrases_set = new List<PhraseSet>()
	{
		new PhraseSet ( "ji-5", 0.25f ),
	};

	/// <summary>
	/// Serves both as the pool of random idle loops after arrival and as the test for whether a
	/// person is idle, which Hint and the final crossing check rely on.
	/// </summary>
	private List<AnimatorState> _idleStates = new List<AnimatorState>()
	{
		AnimatorState.Idle,
		AnimatorState.Idle3,
		AnimatorState.Idle4,
		AnimatorState.Idle5
	};

	protected override void Awake ()
	{
		base.Awake ();

		_cameraController = GetComponent<CameraController>();
		_hintPeriod = GetComponent<PeriodController>();
		_sorter = GetComponent<SpineSorter>();
	}

	/// <summary>
	/// Init runs first so papa's handlers and the left camera snap are in place before the camera
	/// pans to x = 1 and people start moving.
	/// </summary>
	private void Start()
	{
		Init();

		ChangeCameraFocus ( 1 * Vector3.right );

		PersonsFirstPart();
	}

	private void Init()
	{
		PersonRavine papa = GetPerson ( PersonType.Leonard ) as PersonRavine;
		papa.OnMouseBDown += OnPapaTap;
		papa.OnOtherSideReached += OnOtherSideReached;

		// The hint timer is switched here when papa starts falling, and also at the end of
		// PersonsThirdPart after the first hint line.
		papa.OnStartFallDown += _hintPeriod.SwitchEnabled;

		// Papa ignores taps until PersonsThirdPart finishes its hint line.
		papa.SetInteractible( false );

		_hintPeriod.OnPeriondEnd += Hint;

		_cameraController.SnapToSide( SnapSide.Left, _backgroundLeft );
	}

	protected override void Update ()
	{
		base.Update ();

		// A tap, when skipPhrasesByTap allows it, stops every person who has a talker and is
		// mid-phrase, cutting the audio and returning them to Idle.
		if ( Input.GetMouseButtonDown(0) && skipPhrasesByTap )
		{
			// The first query keeps only persons whose GetPersonTalker result converts to true as
			// a Unity object.
			IEnumerable<PersonBase> talkingpersons = from person in _persons where person.GetPersonTalker() select person;
			IEnumerable<PersonSpineTalker> talkers = from person in talkingpersons select person.GetPersonTalker();
			IEnumerable<PersonSpineTalker> speakingTalkers = from person in talkers where person.isTalking select person ;

			foreach ( PersonSpineTalker talkerInteractor in speakingTalkers ) talkerInteractor.StopPhrases( stopAudio: true, desiredAnim: AnimatorState.Idle );
		}
	}

	private void ChangeCameraFocus ( Vector3 cameraPosition )
	{
		// Only the position changes; the current orthographic size is passed back so the zoom
		// stays as it is.
		_cameraController.FocusOn ( cameraPosition, Camera.main.orthographicSize, null, FocusMode.Slow );
	}

	private void PersonsFirstPart()
	{
		// Speeds are sorted ascending, so First picks the lowest. On a tie the earlier person in
		// _persons wins, because OrderBy is stable.
		PersonBase slowest_person = _persons.OrderBy( person => person.GetPersonMovement().GetSpeed() ).First();

		PersonMovement slowest_person_movement = slowest_person.GetPersonMovement();

		Vector3 target_for_slowest_person = Vector3.zero;
		// With four persons and the slowest at index 1, that person takes target 1 and the list
		// becomes targets 0, 2, 3. The others, still in order at original indices 0, 2, 3, then
		// read these targets by their new index, so each keeps the target matching its original
		// position.
		for ( int i = 0; i < _persons.Count; i++ )
		{
			PersonBase person = _persons.ElementAt(i);
			if ( person == slowest_person )
			{
				target_for_slowest_person = _targetsBeforeBridge.ElementAt(i).position;
				_targetsBeforeBridge.RemoveAt( i );
			}

		}
	
		// Only this person's arrival moves the scene on to the dialogue, whenever the others
		// arrive.
		slowest_person_movement.MoveTo( target_for_slowest_person, 
										() => PersonsSecondPart(),
										AnimatorState.walk, 
										AnimatorState.Idle, 
										() => _sorter.SortingObjects() );

		List<PersonBase> others = _persons.Where( person => person != slowest_person ).ToList();
		for ( int i = 0; i < others.Count; i++ )
		{
			PersonBase person = others.ElementAt(i);

			PersonMovement person_movement = person.GetPersonMovement();
			PersonSpineAnimator person_animator = person.GetPersonAnimator();

			Vector3 target = _targetsBeforeBridge.ElementAt(i).position;

			// On arrival, each other person plays amazement once and then loops a random idle from
			// _idleStates at a random track time, so they don't animate in step.
			person_movement.MoveTo( target, 
									() => { person_animator.SwitchAnimation ( AnimatorState.amazement, false, () => 
									{
										AnimatorState next_idle_state = _idleStates.GetRandomElement ();
										person_animator.SwitchAnimation ( next_idle_state, true );
										person_animator.SetTrackRandomTime ();
									} );
									person_animator.SetTrackRandomTime();
									}, 
									AnimatorState.walk, 
									AnimatorState.Idle );

			// Randomises the track time for the walk as well, right after MoveTo begins.
			person_animator.SetTrackRandomTime();
		}
	}

	private void PersonsSecondPart()
	{
		PersonSpineTalker hippo_talker = GetPerson ( PersonType.Hippo ).GetPersonTalker();
		PersonSpineTalker papa_talker = GetPerson ( PersonType.Leonard ).GetPersonTalker();
		PersonSpineTalker george_talker = GetPerson ( PersonType.George ).GetPersonTalker();
		PersonSpineAnimator george_animator = GetPerson(PersonType.George).GetPersonAnimator();
		PersonSpineTalker mama_talker = GetPerson ( PersonType.Josie ).GetPersonTalker();

		// Order of the chain: hippo lines one to four, George's joy jump, George's line, his point
		// and then idle loop, hippo five, mama, papa two, hippo six, then PersonsThirdPart.
		hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_first_phrases_set ), 
				() => {
						hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_second_phrases_set ), 
								() => {
										papa_talker.TalkPhrases ( new PhraseSetController ( papa_first_phrases_set ), 
												() => {
														hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_third_phrases_set ), 
																() => {
																		hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_fourth_phrases_set ), 
																				() => {
																						george_animator.SwitchAnimation(AnimatorState.joy_jump, false, () => 
																						{
																							george_talker.TalkPhrases ( new PhraseSetController( george_first_phrases_set ), 
																								() => {
																										george_animator.SwitchAnimation(AnimatorState.point, false, () =>
																										{
																											george_animator.SwitchAnimation(AnimatorState.Idle, true);

																											hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_fifth_phrases_set ), 
																													() => {
																															mama_talker.TalkPhrases ( new PhraseSetController ( mama_first_phrases_set ), 
																																	() => {
																																			papa_talker.TalkPhrases ( new PhraseSetController ( papa_second_phrases_set ), 
																																					() => {
																																							hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_sixth_phrases_set ), 
																																										PersonsThirdPart,
																																										useAttentionAnimations: true );
																																					}, 
																																					useAttentionAnimations: true );
																																	}, 
																																	useAttentionAnimations: true );
																													}, 
																													useAttentionAnimations: true );
																										});
																										
																								}, useAttentionAnimations: true );
																						}, null);
																				}, useAttentionAnimations: true );
																}, useAttentionAnimations: true );
												}, 
												useAttentionAnimations: true );
								},
								useAttentionAnimations: true );
				},
				useAttentionAnimations: true );

	}

	private void PersonsThirdPart()
	{
		PersonBase papa = GetPerson ( PersonType.Leonard );
		PersonMovement papa_movement = papa.GetPersonMovement();
		PersonSpineTalker hippo_talker = GetPerson ( PersonType.Hippo ).GetPersonTalker();

		List<Vector3> path_points_positions = _pathPointsToStick.Select ( point => point.transform.position ).ToList ();

		// Scale per unit is set to 0.18 for this walk and lowered to 0.08 on arrival; the later
		// walk to the work spot uses 0.1.
		papa_movement.SetScalePerUnit( 0.18f );
		papa_movement.MovePath( path_points_positions, 
								() => {
									papa_movement.SetScalePerUnit( 0.08f );
									// Papa becomes tappable and the hint timer is switched only
									// after this line ends, while the sorting order below is set
									// at once, without waiting for the line.
									hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_first_hint_phrases_set ), 
											() => { 
													papa.SetInteractible ( true );
													_hintPeriod.SwitchEnabled();
											}, true );
									// Sorting order -30 draws papa's mesh behind renderers in its
									// layer with higher orders; OnOtherSideReached puts it back to
									// 0.
									papa.GetComponent<MeshRenderer>().sortingOrder = -30;
								},
								AnimatorState.walk, 
								AnimatorState.Idle,
								() => _sorter.SortingObjects() );

		
	}

	/// <summary>
	/// Each tap on papa advances him by one MakeStep call.
	/// </summary>
	private void OnPapaTap ( PersonBase papa )
	{
		(papa as PersonRavine).MakeStep();
	}

	private void OnOtherSideReached()
	{
		PersonBase papa = GetPerson( PersonType.Leonard );
		PersonMovement papa_movement = papa.GetPersonMovement();
		PersonSpineAnimator papa_animator = papa.GetPersonAnimator();
		PersonSpineTalker hippo_talker = GetPerson( PersonType.Hippo ).GetPersonTalker();

		// Papa's work spot is a fixed world point, not one of the serialized targets.
		Vector3 target_for_papa = new Vector3 ( 10.8f, -0.7f );

		hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_seventh_phrases_set ), 
				() => { 
						papa_movement.SetScalePerUnit( 0.1f );

						// The camera pan below starts together with this walk, not after it, and
						// moves over two seconds to x = 4.5.
						papa_movement.MoveTo ( target_for_papa, 
								()=>{ papa.SetLookAt( LookAt.Left );

									  papa.GetComponent<MeshRenderer>().sortingOrder = 0;

									  // Particles and the looping build sound start alongside the
									  // one-shot work animation. When it completes, papa idles,
									  // the particles stop, the bridge is shown, the crossing
									  // starts and the sound is stopped.
									  papa_animator.SwitchAnimation ( AnimatorState.work, false, () => { 
									  	papa_animator.SwitchAnimation ( AnimatorState.Idle, true ); 

									  	foreach ( ParticleSystem workParticle in _workParticles ) workParticle.Stop();

										  	_newBridge.SetActive ( true );

										  	PersonsFourthPart();
 
										  	AudioControllerBase.StopSound ( "tent_building" );
									  } ); 

									  foreach ( ParticleSystem workParticle in _workParticles ) workParticle.Play();

									  AudioController.PlaySound ( "tent_building", StreamGroup.FX, 1f, true );
									},
									AnimatorState.walk,
									AnimatorState.Idle);

						_cameraController.SetFocusDuration ( 2 );
						ChangeCameraFocus ( 4.5f * Vector3.right );
				},
				useAttentionAnimations: true );

		
	}

	private void PersonsFourthPart()
	{
		PersonBase papa = GetPerson ( PersonType.Leonard );
		PersonSpineTalker hippo_talker = GetPerson ( PersonType.Hippo ).GetPersonTalker();

		// Computed once, so every camera call in the loop targets the same right-side x.
		float camera_pos_x = _cameraController.GetPositionNearSide ( SnapSide.Right, _backgroundRight );

		IEnumerable<PersonBase> persons = from person in _persons where person.type != PersonType.Leonard select person;

		List<Vector3> path_points_positions = _pathByBridge.Select ( point => point.transform.position ).ToList ();

		int survivors_number = 0;

		float delay_duration = 0f;

		// The person closest to papa crosses first.
		persons = persons.OrderBy ( person => Vector3.Distance ( person.transform.position, papa.transform.position ) );

		foreach ( PersonBase person in persons )
		{
			PersonMovement movement = person.GetPersonMovement();

			movement.SetSpeed ( 4 );

			// Post-increment passes the current value, so the delays are 0, 1, 2 … seconds. The
			// trailing true makes each delay ignore time scale.
			DOVirtual.DelayedCall ( delay_duration++, () => {
												movement.MovePath( path_points_positions, 
																	() => {
																	  		// survivors_number is shared by all closures, so
																	  		// targets are assigned in the order people finish
																	  		// the bridge path, not the order they set off.
																	  		Vector3 target = _targetsAfterBridge.ElementAt( survivors_number++ ).position;

																	  		movement.MoveTo( target, 
																	  				()=>{ person.SetLookAt( LookAt.Left );

																							// Checked on every arrival across all of _persons,
																							// papa included. The final hippo line and
																							// GoToNextScene follow the first arrival at which
																							// everyone is in one of the idle states.
																							if ( _persons.All( p => _idleStates.Contains (p.GetPersonState()) ) )
																							{
																								papa.SetLookAt( LookAt.Right );

																								hippo_talker.TalkPhrases ( new PhraseSetController ( hippo_eighth_phrases_set ), 
																										GoToNextScene,
																										useAttentionAnimations: true );
																							}},
																	  				AnimatorState.walk, 
																	  				AnimatorState.Idle,
																	  				() => _sorter.SortingObjects());
																	},
																	AnimatorState.walk,
																	AnimatorState.Idle,
																	() => _sorter.SortingObjects() );
											}, true );

			// Repeated on each loop pass with the same target, so the camera starts heading right
			// as soon as the first person is scheduled.
			_cameraController.SetFocusDuration ( 1 );
			ChangeCameraFocus ( camera_pos_x * Vector3.right );
		}
	}

	private void Hint()
	{
		PersonBase hippo = GetPerson ( PersonType.Hippo );

		// Hint lines play only while the hippo is in one of the _idleStates.
		if ( _idleStates.Contains ( hippo.GetPersonState() ) )
		{
			PersonSpineTalker talker = hippo.GetPersonTalker();

			talker.TalkPhrases ( new PhraseSetController ( hippo_first_hint_phrases_set ), null, true );
		}
	}

	private PersonBase GetPerson ( PersonType type )
	{
		// Throws InvalidOperationException if no person of that type is in _persons; if several
		// match, the first one listed is returned.
		return _persons.First ( p => p.type == type );
	}
}
