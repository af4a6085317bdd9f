/*
 * Runs a scripted scene as a chain of steps, each started by the previous step's callback or by a
 * coroutine that polls the non-Louie persons until their animator states read as idle. The group
 * walks in, is startled, runs to the pit, and the hippo talks. Tapping the backpack opens the
 * inventory, and picking the right item lines the group up on a rope with Louie attached to its
 * first node. Taps remove rope nodes while a lose-progress period adds them back. Removing the
 * last node lowers Louie, plays a joy jump and loads the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using OBTAVEL;

public class SaveLouieController : GameControllerBase
{
	[SerializeField]
	private GameObject _papaRope;

	[SerializeField]
	private Transform _getDownPoint;

	[SerializeField]
	private SpriteRenderer _background;

	[SerializeField]
	private SpriteRenderer _stone;

	[SerializeField]
	private InteractivePlace _backpack;

	[SerializeField]
	private InteractivePlace _personsPlace;

	[SerializeField]
	private InventoryPanel _inventory;

	[SerializeField]
	private RopeController _rope;

	[SerializeField]
	private UIFader _fader;

	[SerializeField]
	private UITapProgressBar _tapProgressBar;

	[SerializeField]
	private PeriodController _hintPeriod;

    [SerializeField]
    private PeriodController _loseProgress;

    [SerializeField]
	private List<Transform> _firstPath;

	[SerializeField]
	private List<Transform> _targetsAbovePit;

	[SerializeField]
	private List<Transform> _targetsForRank;

	[SerializeField]
	private List<PersonBase> _persons;

	/// <summary>
	/// Holds _persons without Louie, kept in _persons order. Index i here is paired with index i of
	/// _targetsAbovePit and _targetsForRank, so both lists need at least this many entries.
	/// </summary>
	private List<PersonBase> _personsExceptLouie;
	/// <summary>
	/// States that count as settled. The waiting coroutines and Hint test against this list, and
	/// random picks from it vary the idles.
	/// </summary>
	private List<AnimatorState> _idleStates;

	private PersonBase _louie;
    private CameraController _cameraController;
    private SpineSorter _sorter;
    
    /// <summary>
    /// Stays 0 until the right inventory item's effect completes, then becomes 1. Hint uses it to
    /// choose its phrase set.
    /// </summary>
    private int _hintStep;

	#region Phrases
	/// <summary>
	/// Phrase keys passed to the hippo's talker through PhraseSetController. The fifth set has two
	/// entries; the others have one each.
	/// </summary>
	private List<PhraseSet> hippo_first_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-107", 0.25f)
	};

	private List<PhraseSet> hippo_second_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-108", 0.25f)
	};

	private List<PhraseSet> hippo_third_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-109", 0.25f)
	};

	private List<PhraseSet> hippo_first_hint_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-110", 0.25f)
	};

	private List<PhraseSet> hippo_fourth_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-111", 0.25f)
	};

	private List<PhraseSet> hippo_fifth_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-113", 0.25f),  new PhraseSet("hp-114", 0.25f)
	};

	private List<PhraseSet> hippo_sixth_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-115", 0.25f)
	};

	private List<PhraseSet> hippo_second_hint_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-116", 0.25f)
	};

	private List<PhraseSet> hippo_seventh_phrases_set = new List<PhraseSet>
	{
		new PhraseSet("hp-117", 0.25f)
	};
	#endregion

	protected override void Awake()
	{
		base.Awake();

        _cameraController = GetComponent<CameraController>();
        _sorter = GetComponent<SpineSorter>();
    }

	private void Start()
	{
		// Init must come first, because FirstPart reads _personsExceptLouie and _idleStates.
		Init();
		FirstPart();
	}

	private void Init()
	{
		_idleStates = new List<AnimatorState> { AnimatorState.Idle, AnimatorState.Idle3, AnimatorState.Idle4, AnimatorState.Idle5 };

		_louie = GetPerson(PersonType.Louie);
		// Louie is excluded by reference, so he stays behind during every group move and pose
		// change.
		_personsExceptLouie = _persons.Where(person => person != _louie).ToList();

		// The backpack reports only after its tap count is reached. The persons' place is set
		// non-interactive until Louie hangs on the rope in OnRankMade.
		_backpack.OnTapsCountReached += OnBackpackTap;
		_personsPlace.OnMouseBDown += OnPersonsPlaceTap;

		_personsPlace.SetInteractible(false);
		_hintPeriod.OnPeriondEnd += Hint;

        // Each end of this period undoes one step of rope progress (see LoseProgress).
        _loseProgress.OnPeriondEnd += LoseProgress;
        
        var things = _inventory.GetThingsList();
		foreach (var thing in things)
		{
			// Every inventory item gets the same three handlers, so the controller reacts to
			// whichever item is picked.
			thing.OnRight += OnRopeFoundBeforeEffect;
			thing.OnEffectCompleted += OnRopeFoundEffectCompleted;
			thing.OnWrong += WrongPhrase;
		}

		_inventory.Hide(Side.Right);
	}

	protected override void Update()
	{
		base.Update();

		// A tap while skipping is allowed cuts off the hippo's current phrase and returns it to
		// Idle.
		if (Input.GetMouseButtonDown(0) && skipPhrasesByTap)
		{
			var hippo = GetPerson(PersonType.Hippo);
			var hippoTakler = hippo.GetPersonTalker();

			if (hippoTakler.isTalking)
			{
				hippoTakler.StopPhrases(true, AnimatorState.Idle);
			}
		}
	}

	private void FirstPart()
	{
		var cameraFocus = new Vector3(13.5f,3);

		foreach (var person in _personsExceptLouie)
		{
			var personMovement = person.GetPersonMovement();
			var personAnimator = person.GetPersonAnimator();
            var pathPositionsList = _firstPath.Select(point => point.transform.position).ToList();

            personMovement.MovePath(pathPositionsList, () =>
            {
                var randomIdle = _idleStates.GetRandomElement();
                personAnimator.SwitchAnimation(randomIdle);
            }, AnimatorState.walk, AnimatorState.Idle);

            personAnimator.SetTrackRandomTime();
        }

        _cameraController.SnapToSide(SnapSide.Left, _background);
        _cameraController.FocusOn(cameraFocus, 2.75f);

		// _ScreamWaiter fires as soon as any one walker reaches an idle state, so the scream comes
		// at the first arrival while the others may still be walking. The sorter runs every frame
		// until then.
		StartCoroutine(_ScreamWaiter(() =>
		{
			AudioController.PlaySound("racoon_cry");
            foreach (var person in _personsExceptLouie)
			{
				var personAnimator = person.GetPersonAnimator();
				var personMovement = person.GetPersonMovement();
				var randomIdle = _idleStates.GetRandomElement();

				// Stop halts anyone still on the path before the fright animation plays.
				personMovement.Stop();
				person.SetLookAt(LookAt.Left);
                personAnimator.SwitchAnimation(AnimatorState.fright, false, () => personAnimator.SwitchAnimation(randomIdle));
            }

            // This wait runs no sorter and continues only once every person is back in an idle
            // after the fright.
            StartCoroutine(_WaiterCoroutine(SecondPart));
		}, _sorter.SortingObjects));
	}

	private void SecondPart()
	{
		var cameraFocus = new Vector3(2f, -0.2f);

		// Each person runs to the pit point with the same index.
		for (var i = 0; i < _personsExceptLouie.Count; i++)
		{
			var person = _personsExceptLouie.ElementAt(i);
			var personMovement = person.GetPersonMovement();
			var personAnimator = person.GetPersonAnimator();
			var target = _targetsAbovePit.ElementAt(i).position;

			personMovement.SetSpeed(3);
			personMovement.MoveTo(target, () =>
			{
				var randomIdle = _idleStates.GetRandomElement();
				personAnimator.SwitchAnimation(randomIdle);
			}, AnimatorState.run, AnimatorState.Idle);
			personAnimator.SetTrackRandomTime();
		}

		_cameraController.SetFocusDuration(3);
		_cameraController.FocusOn(cameraFocus, 4.5f);

		_stone.sortingLayerName = "Default";

		StartCoroutine(_WaiterCoroutine(ThirdPart, _sorter.SortingObjects));
	}

	private void ThirdPart()
	{
		var hippo = GetPerson(PersonType.Hippo);
		var hippoTalker = hippo.GetPersonTalker();
		var leonardAnimator = GetPerson(PersonType.Leonard).GetPersonAnimator();
		var louieAnimator = _louie.GetPersonAnimator();
		
		var cameraFocus = new Vector3(4.9f, 1.7f);

		// This key fires 0.5 into Leonard's takeoff animation. It shows the backpack but keeps it
		// untappable until the hippo's third phrase has ended.
		var takeoffBackpackKeys = new List<KeySimulator>
		{
			new KeySimulator(0.5f, () => { _backpack.gameObject.SetActive(true); _backpack.SetInteractible(false); })
		};

		// Nested callbacks enforce the order: first phrase, second phrase, camera move, backpack
		// takeoff, third phrase, and then the backpack becomes tappable.
		hippoTalker.TalkPhrases(new PhraseSetController(hippo_first_phrases_set), () =>
		{
			hippoTalker.TalkPhrases(new PhraseSetController(hippo_second_phrases_set), () =>
			{
				_cameraController.SetFocusDuration(1.5f);
				_cameraController.FocusOn(cameraFocus, 2.5f, () =>
				{
					leonardAnimator.SwitchAnimation(AnimatorState.takeoff_backpack, false, () =>
					{
						leonardAnimator.SwitchAnimation(_idleStates.GetRandomElement());

						hippoTalker.TalkPhrases(new PhraseSetController(hippo_third_phrases_set), () =>
						{
							_backpack.SetInteractible(true);
						}, true);
					}, takeoffBackpackKeys);
				});
			}, true);
		}, true);

		// This runs at once, so Louie nods while the hippo's first phrase plays.
		louieAnimator.SwitchAnimation(AnimatorState.nods);
	}

	private void OnBackpackTap(float responseDelay)
	{
		// The screen dims halfway before the inventory slides in. The backpack is hidden and the
		// items placed only after the show finishes.
		_fader.SmoothFade(0.5f, 0.5f, () =>
		{
			_inventory.Show(() => { _backpack.gameObject.SetActive(false); _inventory.PutThings(); });
		});

		// The backpack is switched off at once, before the fade completes.
		_backpack.SetInteractible(false);
	}

    private void WrongPhrase()
    {
        var hippo = GetPerson(PersonType.Hippo);
        var hippoTakler = hippo.GetPersonTalker();

        // Returns while the hippo is talking, so repeated wrong picks do not stack phrases.
        if (hippoTakler.isTalking)
			return;

		hippoTakler.TalkPhrases(new PhraseSetController(hippo_fourth_phrases_set, AnimatorState.Idle, AnimatorState.idle_talk, false), null, false);
	}

	private void OnRopeFoundBeforeEffect()
	{
		// When the right item is chosen, every other item that is not a target and is still
		// clickable is marked wrong.
		var otherItems = _inventory.GetThingsList().Where(item => !item.isTarget && item.isClickable);
		foreach (var item in otherItems)
			item.WrongThing();
	}

	private void OnRopeFoundEffectCompleted()
	{
		var hippo = GetPerson(PersonType.Hippo);
		var hippoTalker = hippo.GetPersonTalker();

		// The fifth phrases start only after the slow hide finishes, and FallIntoRank follows
		// them. The fade-out and the rope change happen immediately.
		_inventory.Hide(Side.Left, () =>
		{
			hippoTalker.TalkPhrases(new PhraseSetController(hippo_fifth_phrases_set), FallIntoRank, true);
		}, SpeedMode.Slow);

		_fader.SmoothFade(0, 0.5f);

		_papaRope.SetActive(true);

		_hintStep++;
	}

	/// <summary>
	/// Each person walks to the rank point with the same index and turns left on arrival. The
	/// following step waits until all of them are idle.
	/// </summary>
	private void FallIntoRank()
	{
		for (var i = 0; i < _personsExceptLouie.Count; i++)
		{
			var person = _personsExceptLouie.ElementAt(i);
			var personMovement = person.GetPersonMovement();
			var personAnimator = person.GetPersonAnimator();
			var target = _targetsForRank.ElementAt(i);

			personMovement.MoveTo(target.position, () =>
			{
				var randomIdle = _idleStates.GetRandomElement();
				personAnimator.SwitchAnimation(randomIdle);
				person.SetLookAt(LookAt.Left);
			}, AnimatorState.walk, AnimatorState.Idle);
		}

		StartCoroutine(_WaiterCoroutine(OnRankMade, _sorter.SortingObjects));
	}

	private void OnRankMade()
	{
		var cameraFocus = new Vector3(3.7f, .5f);
		var hippo = GetPerson(PersonType.Hippo);
		var hippoTalker = hippo.GetPersonTalker();

		// The rope swap and the holding poses happen under full black, and the fade back reveals
		// them.
		_fader.SmoothFade(1, 0.5f, () =>
		{
			hippoTalker.TalkPhrases(new PhraseSetController(hippo_sixth_phrases_set));

            _papaRope.SetActive(false);
            _rope.isActive = true;
            _rope.SetLayer("Middle", 0);

            foreach (var person in _personsExceptLouie)
            {
                var personAnimator = person.GetPersonAnimator();

                personAnimator.SwitchAnimation(AnimatorState.draw_out_idel);
            }

            _fader.SmoothFade(0, 0.5f, () =>
			{
				_cameraController.FocusOn(cameraFocus, 4.8f);

				var louieTarget = new Vector3(1f, -3.9f);
				var louieTransform = _louie.transform;
				var louieMovement = _louie.GetPersonMovement();
				var louieAnimator = _louie.GetPersonAnimator();
				var takeNode = _rope.GetFirstNode();

				// When Louie arrives he is parented to the rope's first node, so his transform
				// follows that node until OnPersonsPlaceTap clears the parent.
				louieMovement.MoveTo(louieTarget, () =>
				{
					// Once the get-out animation ends, the tapping phase opens: the rope is
					// active, _loseProgress is toggled, the place accepts taps and the bar is
					// shown.
					louieAnimator.SwitchAnimation(AnimatorState.get_out_idel, true, () =>
					{
						_rope.isActive = true;
						_loseProgress.SwitchEnabled();
						_personsPlace.SetInteractible(true);
						_tapProgressBar.SetActive(true);
					});

					louieTransform.parent = takeNode;
				}, AnimatorState.walk, AnimatorState.Idle);
			});
		});
	}

    private void OnPersonsPlaceTap(Transform place)
    {
        // After the end state is set, further taps are ignored.
        if (gameState == GameState.Ended) return;

        // On the last node the game ends. The state flag is set before the fade, so taps during
        // the fade are rejected.
        if (_rope.IsOneLast())
        {
            gameState = GameState.Ended;

			_fader.SmoothFade(1, 0.5f, () =>
			{
				// Inside the fade callback, the last node, the bar and tapping are cleared at
				// once. 0.5 s later the group idles, Louie walks to _getDownPoint, leaves the
				// rope, and the fade back leads into GameFinal.
				DelayedCallHandler.DelayedCall(() =>
				{
					var personAnimators = _personsExceptLouie.Select(person => person.GetPersonAnimator());
					var louieMovement = _louie.GetPersonMovement();

					foreach (var animator in personAnimators)
					{
						animator.SwitchAnimation(_idleStates.GetRandomElement());
					}

					louieMovement.MoveTo(_getDownPoint.position, null, AnimatorState.get_out);

					_rope.isActive = false;
					_louie.transform.parent = null;

	                _fader.SmoothFade(0, 1, GameFinal);
	            }, 0.5f, false);
	            
				_rope.RemoveNode();
				_tapProgressBar.SetActive(false);
	            _personsPlace.SetInteractible(false);
	            // This second SwitchEnabled pairs with the one in OnRankMade.
	            _loseProgress.SwitchEnabled();
			});
        }
        else
        {
            _rope.RemoveNode();
        }

        // Every accepted tap restarts the lose-progress period.
        _loseProgress.Reset();
        UIBarLogic(true);
    }

	/// <summary>
	/// A fill of 0, or any call from LoseProgress (up false), puts everyone back in the holding
	/// pose. A fill strictly between 0 and 1 plays one pull and locks the place until it ends. A
	/// fill of 1 or more changes no animation. For example, a tap that leaves the fill at 0.4 plays
	/// draw_out_moov.
	/// </summary>
	private void UIBarLogic(bool up)
	{
        var personAnimators = _personsExceptLouie.Select(person => person.GetPersonAnimator());
        var barFill = _personsPlace.GetFillForBar();

        if (barFill == 0 || !up)
		{
            foreach (var animator in personAnimators)
            {
                animator.SwitchAnimation(AnimatorState.draw_out_idel);
            }
		}
        else if (barFill > 0 && barFill < 1)
        {
            foreach (var personAnimator in personAnimators)
            {
                personAnimator.SwitchAnimation(AnimatorState.draw_out_moov, false, () => {
                    personAnimator.SwitchAnimation(AnimatorState.draw_out_idel);
                    // This callback is attached once per person, so the place reopens when the
                    // first pull finishes.
                    _personsPlace.SetInteractible(true);
                });
            }
            AudioController.PlaySound("pull_rope");
            _personsPlace.SetInteractible(false);
		}

        _tapProgressBar.SetFillAmount(barFill);
        // The period is reset here too, so after a loss the next loss comes a full period later.
        _loseProgress.Reset();
    }

	private void LoseProgress()
	{
		// Each period end adds a node back, lowers the tap count by one and redraws the bar.
		_rope.AddNode();
		_personsPlace.AddTap(-1);
		UIBarLogic(false);
	}

	private void GameFinal()
	{
		var hippo = GetPerson(PersonType.Hippo);
		var hippoTalker = hippo.GetPersonTalker();

        hippoTalker.TalkPhrases(new PhraseSetController(hippo_seventh_phrases_set), () =>
        {
            // Unlike the group steps, this includes Louie.
            _persons.ForEach(person =>
            {
                var jumpAnimator = person.GetPersonAnimator();

                jumpAnimator.SwitchAnimation(AnimatorState.joy_jump, false);
            });

            // The wait uses the hippo's joy_jump length for everyone before the scene change.
            float jumpAnimationDuration = GetPerson(PersonType.Hippo).GetPersonAnimator().GetSpecificAnimationDuration(AnimatorState.joy_jump);

            DelayedCallHandler.DelayedCall(() =>
            {
                GoToNextScene();
            }, jumpAnimationDuration, false);
        }, true);
	}

	private void Hint()
	{
		var hippo = GetPerson(PersonType.Hippo);

        // A hint plays only while the hippo is in one of the idle states, so it never interrupts
        // speech or movement.
        if (_idleStates.Contains(hippo.GetPersonState()))
        {
            var hippoTalker = hippo.GetPersonTalker();
            var hippoPhraseSet = hippo_first_hint_phrases_set;
            Action callback = null;

            // A _hintStep other than 0 or 1 keeps the first hint set.
            switch (_hintStep)
            {
                case 0:
                    hippoPhraseSet = hippo_first_hint_phrases_set;
                    callback += () => {};
                    break;

                case 1:
                    hippoPhraseSet = hippo_second_hint_phrases_set;
                    callback += () => {};
                    break;
            }

            hippoTalker.TalkPhrases(new PhraseSetController(hippoPhraseSet), callback, true);
        }
	}

	private IEnumerator _ScreamWaiter(Action callback, Action OnUpdate = null)
	{
		// Continues when any person is idle, unlike _WaiterCoroutine, which needs all of them.
		while (!_personsExceptLouie.Any(person => _idleStates.Contains(person.GetPersonState())))
		{
			if (OnUpdate != null) OnUpdate();

			yield return null;
		}

		if (callback != null) callback();
	}

	private IEnumerator _WaiterCoroutine(Action callback, Action OnUpdate = null)
	{
		// Runs OnUpdate every frame until every non-Louie person is in an idle state, then calls
		// the callback once.
		while (!_personsExceptLouie.All(p => _idleStates.Contains(p.GetPersonState())))
		{
			if (OnUpdate != null) OnUpdate();
			
			yield return null;
		}

		if (callback != null) callback();
	}

	private PersonBase GetPerson(PersonType type)
	{
		// First throws if no person of that type is in _persons.
		return _persons.First(p => p.type == type);
	}
}
