// Scenes of the mushrooms, tent, bonfire and boiler mini-games.
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class Games3Ext
	{
		/// <summary>
		/// Chainable field setter: Bind passes the field name and value to SceneBuilders.Set and
		/// returns the same target. Because T is the caller's static type, a chain such as
		/// AddComponent&lt;Mushroom&gt;().Bind(...) still gives a Mushroom whose own members can be
		/// set afterwards.
		/// </summary>
		public static T Bind<T>(this T target, string field, object value) { SceneBuilders.Set(target, field, value); return target; }
	}

	public static partial class SceneBuilders
	{
		// Sets the lengths of a skeleton's clips, adding the clips it lacks (raw Spine names).
		static void Clips(Component c, params (string name, float length)[] clips)
		{
			// The object must have a SkeletonAnimation; without one GetComponent returns null and
			// the next access throws. Names and durations are copied into two parallel lists that
			// must stay the same length, so a new clip is appended to both at once.
			var data = c.GetComponent<SkeletonAnimation>().skeletonDataAsset;
			var names = data.animationNames.ToList();
			var lengths = data.animationDurations.ToList();
			foreach (var (name, length) in clips) {
				// A missing clip is added with a zero length, which the assignment below
				// overwrites. Example: names [idle] and lengths [2], given ("Applause", 1.5),
				// become [idle, Applause] and [2, 1.5]. If the same name appears twice in clips,
				// the last length wins.
				if (!names.Contains(name)) {
					names.Add(name);
					lengths.Add(0f);
				}
				lengths[names.IndexOf(name)] = length;
			}
			// The asset is unchanged until both arrays are written back here.
			data.animationNames = names.ToArray();
			data.animationDurations = lengths.ToArray();
		}

		// The division bar at the top of the screen, hidden until the game shows it.
		static UIDivisionProgressIndicator ProgressBar()
		{
			// Each call builds a new 400 by 30 bar 300 units above the canvas centre, so every
			// scene that calls it gets its own.
			var bar = UI("Progress", SceneCanvas(), 0, 300, 400, 30, typeof(UIDivisionProgressIndicator));
			// The fill Image covers the whole bar and is bound before the bar is deactivated.
			var indicator = bar.GetComponent<UIDivisionProgressIndicator>().Bind("_fillingField", UI("Fill", bar.transform, 0, 0, 400, 30, typeof(Image)).GetComponent<Image>());
			bar.SetActive(false);
			return indicator;
		}

		static Transform Point(string name, float x, float y)
		{
			// A bare marker transform at the scene root with z 0, used for places the controllers
			// move people to or spawn things at.
			var point = new GameObject(name).transform;
			point.position = new Vector3(x, y);
			return point;
		}


		[Scene("MushroomsEntry")]
		static void MushroomsEntry()
		{
			Camera2D();
			var controller = Controller<MushroomsEntryController>(Scenes.MushroomsEntry);
			// Hippo at -5 and George at -3 stand on one side, Leonard at 2, and the bush is placed
			// at x 5.
			var persons = Family<PersonBase>((PersonType.Hippo, -5f), (PersonType.George, -3f), (PersonType.Leonard, 2f));
			Sorter(controller, persons);
			// The "Bush" tag must be defined among the project's tags for this assignment to work.
			var bush = new GameObject("Bush") { tag = "Bush" };
			bush.transform.position = new Vector3(5f, -1f);
			var place = bush.AddComponent<InteractivePlace>().Bind("_countTapsForComplete", 3);
			place.interactiblePlace = InteractiblePlace.Bush;
			// No BoxCollider2D is added here, so this line depends on one being present once
			// InteractivePlace is added. The 3 by 3 box is the area for the three taps set above.
			bush.GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
			// The berry marker sits at x -3, the value George is given above, and starts inactive.
			var berry = Point("Berry", -3f, -1f);
			berry.gameObject.SetActive(false);
			controller.Bind("_persons", persons).Bind("_bush", place).Bind("_georgeBerry", berry).Bind("_moveOffset", 8f);
		}

		[Scene("MushroomsGame")]
		static void MushroomsGame()
		{
			Camera2D();
			var controller = Controller<MushroomsGameController>(Scenes.MushroomsGame);
			var persons = Family<PersonBase>((PersonType.Hippo, -7f), (PersonType.Leonard, -5.5f));
			// George is built separately as a PersonMushrooms, not through Family, so his jump and
			// flight fields can be bound. He joins the list afterwards.
			var george = Person<PersonMushrooms>("George", new Vector3(-4f, -2f), PersonType.George);
			george.Bind("_simpleJumpHeight", 0.5f).Bind("_jumpAccelaration", 0.4f).Bind("_flyingSpeed", 3f)
				.Bind("_landingPosition", Point("Landing", 6f, -3f));
			persons.Add(george);
			// Gives all three persons an "Applause" clip of 1.5 seconds, adding it to any skeleton
			// that lacks it.
			persons.ForEach(p => Clips(p, ("Applause", 1.5f)));
			Sorter(controller, persons);
			// Five mushrooms 1.5 apart, from x -1.5 to 4.5 on y -4, each with a 0.5 second
			// "animation" clip.
			var mushrooms = Enumerable.Range(0, 5).Select(i => {
				var go = Skeleton("Mushroom" + (i + 1), new Vector3(-1.5f + i * 1.5f, -4f));
				Clips(go.transform, ("animation", 0.5f));
				var top = Child("Top", go.transform);
				// The top point rises with the index: local y 1.5 for the first mushroom and 1.5 +
				// 4 × 0.8 = 4.7 for the fifth.
				top.transform.localPosition = new Vector3(0f, 1.5f + i * 0.8f);
				var mushroom = go.AddComponent<Mushroom>().Bind("_bindingPoint", top.transform).Bind("_maxJumps", 3);
				// The index is cast directly to MushroomSize, so mushroom i gets the enum value
				// numbered i, from 0 to 4.
				mushroom.size = (MushroomSize)i;
				return mushroom;
			}).ToList();
			controller.Bind("_startGeorgePosition", Point("GeorgeStart", -3f, -3f)).Bind("_progressIndicator", ProgressBar()).Bind("_period", Period("Period", 2f))
				.Bind("_persons", persons).Bind("_mushrooms", mushrooms);
		}

		[Scene("TentAssembling")]
		static void TentAssembling()
		{
			Camera2D();
			var controller = Controller<TentAssemblingController>(Scenes.TentAssembling);
			// Hippo and Leonard start far to the left and Josie far to the right.
			var persons = Family<PersonTentAssembling>((PersonType.Hippo, -9f), (PersonType.Leonard, -8f), (PersonType.Josie, 9f));
			// One target x per person; the array needs at least persons.Count entries, three here.
			var targets = new[] { -5f, -2f, 3f };
			// Targets step down by 0.5 per person, giving y -2, -2.5 and -3. Each is named after
			// its person, for example "HippoPlace".
			for (int i = 0; i < persons.Count; i++)
				persons[i].Bind("_targetPosition", Point(persons[i].name + "Place", targets[i], -2f - i * 0.5f));
			Sorter(controller, persons);
			var tent = Skeleton("Tent", new Vector3(0f, 0f));
			// Four clips of 1.5 seconds are set or added on the tent skeleton.
			Clips(tent.transform, ("collapses", 1.5f), ("twists", 1.5f), ("blows_down", 1.5f), ("fall", 1.5f));
			// The tent's mesh starts hidden, and the four pieces below start inactive.
			tent.GetComponent<MeshRenderer>().enabled = false;
			var pieces = Enumerable.Range(1, 4).Select(i => Child("Piece" + i, tent.transform).transform).ToList();
			pieces.ForEach(p => p.gameObject.SetActive(false));
			controller.Bind("_hintPeriod", Period("HintPeriod", 8f)).Bind("_progressIndicator", ProgressBar())
				.Bind("_tent", tent.AddComponent<Tent>().Bind("_tentPieces", pieces)).Bind("_smoke", Particles("Smoke", null))
				.Bind("_tapCountForComplete", 20).Bind("_persons", persons);
		}

		[Prefab("Games3/Brushwood")]
		static GameObject BrushwoodPrefab()
		{
			var go = new GameObject("Brushwood", typeof(SpriteRenderer), typeof(BoxCollider2D));
			Child("Shadow", go.transform, typeof(SpriteRenderer));
			var light = go.AddComponent<BrushwoodLight>();
			light.renderer = Child("Light", go.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			// This HiddenObject is what BonfireGame loads from the same "Games3/Brushwood" path
			// into its database.
			light.hiddenObject = go.AddComponent<HiddenObject>();
			light.hiddenObject.type = HOType.Brushwood;
			light.hiddenObject.rotate = 30f;
			return go;
		}

		[Scene("BonfireGame")]
		static void BonfireGame()
		{
			Camera2D();
			// The controller's object is activated only at the end of this method, after every
			// field is bound.
			var controller = AsleepController<BonfireGameController>(Scenes.BonfireGame, typeof(PeriodController));
			controller.GetComponent<PeriodController>().Bind("_period", 8f);
			var persons = Family<PersonBase>((PersonType.Hippo, -7f), (PersonType.George, -5.5f), (PersonType.Leonard, -4f), (PersonType.Josie, 6f));
			// persons[2] is taken as papa; Leonard is third in the list passed to Family. He gets
			// the "Papa" tag and a place that completes after three taps.
			var papa = persons[2];
			papa.tag = "Papa";
			var place = papa.gameObject.AddComponent<InteractivePlace>().Bind("_countTapsForComplete", 3);
			place.interactiblePlace = InteractiblePlace.Papa;
			GameObject Hidden(string name, Transform parent)
			{
				var go = Child(name, parent);
				go.SetActive(false);
				return go;
			}
			var bonfire = Point("Bonfire", 1f, -2.5f);
			// The level root starts inactive, so HOLevel is added and bound before the root is
			// switched on below.
			var level = Hidden("Level", null);
			var spawns = Child("Spawns", level.transform).transform;
			// Six spawn points. Each name is built from the child count so far, giving Spawn1 to
			// Spawn6.
			foreach (var (x, y) in new[] { (-6f, 1.5f), (-3f, 3f), (0f, 1.5f), (3f, 3f), (5.5f, 1.5f), (-1.5f, 3.5f) })
				Child("Spawn" + (spawns.childCount + 1), spawns, typeof(HOSpawn)).transform.position = new Vector3(x, y);
			// GetUninitializedObject creates a LevelTask without running any constructor or field
			// initializer. Every field therefore keeps its default, except objectTasks, which is
			// set next to five brushwood pieces.
			var task = (LevelTask)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(LevelTask));
			task.objectTasks = new List<HObjectTask> { new HObjectTask(HOType.Brushwood, 5) };
			level.AddComponent<HOLevel>().Bind("_spawnsContainer", spawns).Bind("_bonfire", bonfire).Bind("_levelTasks", new List<LevelTask> { task });
			level.SetActive(true);
			var ui = Child("HOUI", SceneCanvas(), typeof(RectTransform), typeof(UIHOManager));
			var hint = UI("Hint", ui.transform, -560, 280, 100, 100, typeof(Image), typeof(Button));
			UI("Back", hint.transform, 0, 0, 100, 100, typeof(Image));
			// The question mark ignores raycasts, so taps on it reach the hint's Image and Button.
			UI("Question", hint.transform, 0, 0, 60, 60, typeof(Image)).GetComponent<Image>().raycastTarget = false;
			hint.AddComponent<ReloadingButton>()._reloadTime = 5f;
			var counter = UI("Counter", ui.transform, 0, 300, 300, 60, typeof(ProgressIndicator));
			counter.GetComponent<ProgressIndicator>().Bind("_image", UI("Icon", counter.transform, -100, 0, 50, 50, typeof(Image)).GetComponent<Image>())
				.Bind("_text", Label("Text", counter.transform, 50, 0, "")).Bind("_slider", UI("Slider", counter.transform, 0, -30, 300, 20, typeof(Slider)).GetComponent<Slider>());
			ui.GetComponent<UIHOManager>().Bind("_reloadingButton", hint.GetComponent<ReloadingButton>()).Bind("_progressIndicator", counter.GetComponent<ProgressIndicator>());
			// The hint and the counter are deactivated only after their components are bound.
			hint.SetActive(false);
			counter.SetActive(false);
			var fire = Child("Fire", bonfire, typeof(MeshRenderer));
			// The fire's mesh starts switched off.
			fire.GetComponent<MeshRenderer>().enabled = false;
			// Both flints hang hidden in Leonard's hands. Josie (persons[3]) holds a visible
			// cauldron while a hidden one waits at the bonfire. Two points lead to the fire and
			// one leads away from it.
			controller.Bind("_level", level.GetComponent<HOLevel>()).Bind("_papa", place).Bind("_bonfireRenderer", fire.GetComponent<MeshRenderer>())
				.Bind("_flintsSpark", Particles("Sparks", bonfire))
				.Bind("_leftHandPapaFlint", Hidden("LeftFlint", papa.transform)).Bind("_rightHandPapaFlint", Hidden("RightFlint", papa.transform))
				.Bind("_mamaCauldron", Child("Cauldron", persons[3].transform)).Bind("_bonfireCauldron", Hidden("Cauldron", bonfire))
				.Bind("_HODatabase", new List<HiddenObject> { Resources.Load<HiddenObject>("Games3/Brushwood") }).Bind("_persons", persons)
				.Bind("_pathToBonfire", new List<Transform> { Point("ToFire1", -1f, -3f), Point("ToFire2", 0f, -2.5f) })
				.Bind("_pathFromBonfire", new List<Transform> { Point("FromFire", -3f, -3.5f) });
			controller.gameObject.SetActive(true);
		}

		[Prefab("Games3/Berry")]
		static GameObject BerryPrefab() => new GameObject("Berry", typeof(SpriteRenderer));

		[Scene("BoilerGame")]
		static void BoilerGame()
		{
			Camera2D();
			var controller = Controller<BoilerGameController>(Scenes.BoilerGame);
			var persons = Family<PersonBase>((PersonType.Hippo, -7f), (PersonType.Josie, 1.5f));
			// George, a PersonBoiler, starts at x -12, well to the left of the others.
			var george = Person<PersonBoiler>("George", new Vector3(-12f, 0f), PersonType.George);
			persons.Add(george);
			var hand = Child("Hand", george.transform, typeof(MeshRenderer)).transform;
			// A single list of three sorting settings is shared by every throw point. The right
			// hand and the thrown object use the front layer (orders 5 and 6), and the rest of the
			// body uses the middle layer at 4.
			var parts = new List<PersonPartProp> {
				new PersonPartProp { part = PersonSortingPart.RightHand, sortingLayer = SortingLayer.Front, sortingOrder = 5 },
				new PersonPartProp { part = PersonSortingPart.OtherBody, sortingLayer = SortingLayer.Middle, sortingOrder = 4 },
				new PersonPartProp { part = PersonSortingPart.ThrowingObject, sortingLayer = SortingLayer.Front, sortingOrder = 6 } };
			// Three throw points, each with a ThrowPoint bound to that same shared list.
			var points = new[] { (-4f, -1.5f), (4.5f, -1.5f), (5.5f, 1.5f) }
				.Select(p => Point("ThrowPoint", p.Item1, p.Item2).gameObject.AddComponent<ThrowPoint>().Bind("_personPartsProperty", parts)).ToList();
			// The throw target is a point named "Cauldron" at (0, -2). Thrown objects spawn at the
			// hand, and the only throwable is the Berry prefab.
			george.Bind("_targetThrowing", Point("Cauldron", 0f, -2f)).Bind("_objectSpawnPoint", hand).Bind("_throwPoints", points)
				.Bind("_throwingObjects", new List<GameObject> { Resources.Load<GameObject>("Games3/Berry") })
				.Bind("_bodyParts", new List<BodyPart> { new BodyPart { bodyPart = PersonSortingPart.RightHand, transform = hand },
					new BodyPart { bodyPart = PersonSortingPart.OtherBody, transform = george.transform } });
			// Filling deltas are 0.1 and -0.15, and the four periods are 1.5, 4, 5 and 12 seconds.
			controller.Bind("_deltaPFilling", 0.1f).Bind("_deltaMFilling", -0.15f).Bind("_progressIndicator", ProgressBar())
				.Bind("_indicatorProgressPeriod", Period("ProgressPeriod", 1.5f)).Bind("_mamaPeriod", Period("MamaPeriod", 4f))
				.Bind("_georgePeriod", Period("GeorgePeriod", 5f)).Bind("_hintPeriod", Period("HintPeriod", 12f)).Bind("_persons", persons);
			// dropInColdron is a public field and is set directly, not through Bind.
			controller.dropInColdron = Particles("Splash", null);
		}
	}
}
