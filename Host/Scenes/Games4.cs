// Scenes TimeToSleep, TimeToSleep2, RavineGame, SaveLouie and FlagInForest: the family, the kids and what the
// controllers bind.
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		// A kid to drag into the tent: it wanders in the zone, its collider off until Hippo has spoken.
		[Scene("TimeToSleep")]
		static void TimeToSleep()
		{
			Camera2D();
			var game = Controller<TimeToSleepController>(Scenes.TimeToSleep);
			// Hippo comes first in the list and is a plain PersonBase; the four kids follow him.
			var persons = new List<PersonBase> { Person<PersonBase>("Hippo", new Vector3(-6f, -2f), PersonType.Hippo) };
			foreach (var (type, x) in new[] { (PersonType.Louie, -1f), (PersonType.Archie, 0.5f), (PersonType.Toni, 2f), (PersonType.Mark, 3.5f) }) {
				var kid = Person<PersonTimeToSleep>(type.ToString(), new Vector3(x, -2f), type);
				// Only Toni is a girl.
				kid.gender = type == PersonType.Toni ? GameGender.Girl : GameGender.Boy;
				// Each kid can be dragged and returns in 0.3 seconds. The drag layer is given by
				// the name "DraggableObject".
				kid.gameObject.AddComponent<DraggableObject>().Bind("_returnDuration", 0.3f).Bind("_dragLayer", "DraggableObject");
				persons.Add(kid);
			}
			var tent = Skeleton("Tent", new Vector3(5.5f, 1f));
			// Skip(1) leaves Hippo out of what Sorter gets, although he stays in _persons.
			Sorter(game, persons.Skip(1));
			// The Zzz particles are parented to the tent, so they follow it.
			game.Bind("_tentAnimator", tent.AddComponent<PersonSpineAnimator>()).Bind("_zoneCenter", Point("ZoneCenter", 0.5f, -2.5f))
				.Bind("_tentTransform", tent.transform).Bind("_zzzParticle", Particles("Zzz", tent.transform))
				.Bind("_persons", persons);
		}

		// Three crickets, two of them under a leaf; a leaf's collider lies over its cricket's and both start off.
		[Scene("TimeToSleep2")]
		static void TimeToSleep2()
		{
			Camera2D();
			var game = Controller<TimeToSleep2Controller>(Scenes.TimeToSleep2);
			// Crickets at x -2, 1 and 4 on y -2.5, each with a 1 by 1 collider.
			var crickets = new[] { -2f, 1f, 4f }.Select((x, i) => {
				var go = Skeleton("Cricket" + (i + 1), new Vector3(x, -2.5f));
				go.AddComponent<PersonSpineAnimator>();
				go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
				return go.AddComponent<Cricket>();
			}).ToList();
			// Only the first two crickets get a leaf; the third stays uncovered.
			var leafs = crickets.Take(2).Select((cricket, i) => {
				var go = Child("Leaf" + (i + 1), null, typeof(BoxCollider2D));
				go.transform.position = cricket.transform.position;
				// The leaf's 1.5 by 1.5 box is centred on its cricket's position, so it overlaps
				// the cricket's 1 by 1 box by 0.25 on every side.
				go.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
				go.GetComponent<BoxCollider2D>().enabled = false;
				return go.AddComponent<Leaf>().Bind("_rotateAngle", 120f).Bind("_cricket", cricket);
			}).ToList();
			game.Bind("_hippo", Person<PersonBase>("Hippo", new Vector3(-6f, -2f), PersonType.Hippo)).Bind("_leafs", leafs).Bind("_crickets", crickets)
				.Bind("_zzzParticle", Particles("Zzz", null));
		}

		/// <summary>
		/// Names get a zero-based index in the given order: Points("Step", three positions) gives
		/// Step0, Step1 and Step2.
		/// </summary>
		static List<Transform> Points(string name, params (float x, float y)[] at) => at.Select((p, i) => Point(name + i, p.x, p.y)).ToList();

		// A background sprite: a unit square scaled to span x from left to right.
		static SpriteRenderer Background(string name, float left, float right)
		{
			var go = Child(name, null, typeof(SpriteRenderer));
			// Centred between left and right, at z 10, further along z than the scene's objects at
			// 0.
			go.transform.position = new Vector3((left + right) / 2f, 0f, 10f);
			// A width of right − left and a height of 12 match the edges only for a sprite one
			// unit across. Example: (-10, 4) gives centre -3 and width 14, and (4, 20) gives
			// centre 12 and width 16, so the two backgrounds meet at x 4.
			go.transform.localScale = new Vector3(right - left, 12f, 1f);
			return go.GetComponent<SpriteRenderer>();
		}

		// The family comes from the left to the ravine (x 4..8); Leonard crosses it on the log, builds a bridge at x 10.8.
		[Scene("RavineGame")]
		static void RavineGame()
		{
			Camera2D();
			// Activated only at the end of the method, after every binding.
			var game = AsleepController<RavineGameController>(Scenes.RavineGame, typeof(CameraController), typeof(PeriodController));
			game.GetComponent<CameraController>().Bind("_focusDuration", 2f);
			game.GetComponent<PeriodController>().Bind("_period", 10f);
			var papa = Person<PersonRavine>("Leonard", new Vector3(-9f, -2f), PersonType.Leonard);
			// Three steps 0.8 apart at y -1, then two crawl points at x 7.2 and 8.2.
			papa.Bind("_stepsPoints", Points("Step", (4.8f, -1f), (5.6f, -1f), (6.4f, -1f))).Bind("_crawlPathPoints", Points("Crawl", (7.2f, -1.2f), (8.2f, -1.2f)));
			// Leonard comes first in this list, then Hippo, George and Josie, each starting 1.5
			// further left.
			var persons = new List<PersonBase> { papa, Person<PersonBase>("Hippo", new Vector3(-10.5f, -2f), PersonType.Hippo),
				Person<PersonBase>("George", new Vector3(-12f, -2.5f), PersonType.George), Person<PersonBase>("Josie", new Vector3(-13.5f, -2f), PersonType.Josie) };
			Sorter(game, persons);
			var bridge = Child("NewBridge", null);
			bridge.SetActive(false);
			// Four targets before the bridge and four after, named Before0 to Before3 and After0
			// to After2. The dust is a single particle system.
			game.Bind("_newBridge", bridge).Bind("_backgroundLeft", Background("BackgroundLeft", -10f, 4f)).Bind("_backgroundRight", Background("BackgroundRight", 4f, 20f))
				.Bind("_pathPointsToStick", Points("ToStick", (3.5f, -1.5f), (4f, -1f))).Bind("_pathByBridge", Points("ByBridge", (4f, -2f), (8.5f, -2f)))
				.Bind("_targetsBeforeBridge", Points("Before", (2.5f, -2f), (1f, -2f), (-0.5f, -2.5f), (-2f, -2f)))
				.Bind("_targetsAfterBridge", Points("After", (9.5f, -2f), (11f, -2.5f), (12.5f, -2f)))
				.Bind("_workParticles", new List<ParticleSystem> { Particles("WorkDust", null) })
				.Bind("_persons", persons);
			game.gameObject.SetActive(true);
		}

		// A tagged tap place, built inactive or off.
		static InteractivePlace Place(InteractiblePlace kind, float x, float y, float size, int taps)
		{
			// Both the name and the tag come from the enum name, so every kind passed in needs a
			// tag of that name in the project.
			var go = new GameObject(kind.ToString()) { tag = kind.ToString() };
			go.transform.position = new Vector3(x, y);
			// The collider is added before InteractivePlace, as a square of the given size.
			go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
			var place = go.AddComponent<InteractivePlace>().Bind("_countTapsForComplete", taps);
			place.interactiblePlace = kind;
			return place;
		}

		// A full-screen dimmer that lets taps through.
		static UIFader Fader(Transform canvas)
		{
			var fader = Cover("Fader", canvas, typeof(Image), typeof(UIFader));
			// Fully transparent black at the start. It takes no raycasts, so taps reach whatever
			// lies beneath.
			fader.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			fader.GetComponent<Image>().raycastTarget = false;
			return fader.GetComponent<UIFader>();
		}

		// Louie is in the pit (x 1); the others come from the left. The rope, its nodes kinematic: node 0 at Louie, four
		// links that the pulls take away, four tail nodes that come out behind the family.
		[Scene("SaveLouie")]
		static void SaveLouie()
		{
			Camera2D();
			var game = AsleepController<SaveLouieController>(Scenes.SaveLouie, typeof(CameraController));
			game.GetComponent<CameraController>().Bind("_focusDuration", 2f);
			// Louie is last, at index 4, and already down at (1, -4.5) while the others start at x
			// -9 or further left.
			var persons = new List<PersonBase> { Person<PersonBase>("Hippo", new Vector3(-9f, -1f), PersonType.Hippo),
				Person<PersonBase>("Leonard", new Vector3(-10.5f, -1f), PersonType.Leonard), Person<PersonBase>("George", new Vector3(-12f, -1f), PersonType.George),
				Person<PersonBase>("Josie", new Vector3(-13.5f, -1f), PersonType.Josie), Person<PersonSaveLouie>("Louie", new Vector3(1f, -4.5f), PersonType.Louie) };
			Sorter(game, persons);
			var rope = Child("RopeLine", null);
			// Nine nodes. Nodes 0 to 4 climb from (1, -3.6) by 0.8 in x and 0.6 in y up to (4.2,
			// -1.2). Nodes 5 to 8 lie flat at y -1, from x 5.5 to 7 in steps of 0.5.
			for (int i = 0; i < 9; i++) {
				var node = Child("Node" + i, rope.transform, typeof(Rigidbody2D));
				node.transform.position = new Vector3(1f + (i < 5 ? i * 0.8f : 4f + (i - 4) * 0.5f), i < 5 ? -3.6f + i * 0.6f : -1f);
				node.GetComponent<Rigidbody2D>().isKinematic = true;
				// Every node except the last, node 8, gets a HingeJoint2D; the Rigidbody2D the
				// joint needs is already on the node.
				if (i < 8)
					node.AddComponent<HingeJoint2D>();
				var logic = node.AddComponent<RopeNode>();
				logic.id = i;
				// Nodes 1 to 4 are the links and nodes 5 to 8 the tail; node 0 is neither.
				logic.isDymanicLink = i >= 1 && i <= 4;
				logic.isTile = i > 4;
			}
			rope.AddComponent<LineRenderer>();
			var canvas = SceneCanvas();
			var fader = Fader(canvas);
			var panel = UI("Inventory", canvas, 0, 0, 800, 400, typeof(Image));
			// Three inventory things 250 apart; only the one named "Rope" is marked as the target.
			var things = new[] { ("Knife", -250f), ("Rope", 0f), ("Flask", 250f) }.Select(t => {
				var thing = Widget(t.Item1, panel.transform, new Vector2(t.Item2, 0f), typeof(InventoryThing));
				thing.SetActive(true);
				var logic = thing.GetComponent<InventoryThing>();
				logic.isTarget = t.Item1 == "Rope";
				return logic;
			}).ToList();
			var bar = UI("TapBar", canvas, 0, 300, 400, 30, typeof(UITapProgressBar));
			// The tap bar fills at 0.2, is bound to its full-size fill Image, and is hidden right
			// after.
			bar.GetComponent<UITapProgressBar>().Bind("_fillingSpeed", 0.2f).Bind("_fillingField", UI("Fill", bar.transform, 0, 0, 400, 30, typeof(Image)).GetComponent<Image>());
			bar.SetActive(false);
			// The backpack needs two taps on a 1 by 1 box and starts inactive.
			var backpack = Place(InteractiblePlace.Backpack, 4.9f, 1.2f, 1f, 2);
			backpack.gameObject.SetActive(false);
			// The rope in Leonard's hand (persons[1]) starts hidden.
			var papa_rope = Child("PapaRope", persons[1].transform);
			papa_rope.SetActive(false);
			// The persons' place needs three taps on a 2 by 2 box and starts active. There are
			// four points above the pit and four for the rank, as many as the persons besides
			// Louie.
			game.Bind("_papaRope", papa_rope).Bind("_getDownPoint", Point("GetDown", 2f, -2f)).Bind("_background", Background("Background", -10f, 20f))
				.Bind("_stone", Child("Stone", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).Bind("_backpack", backpack)
				.Bind("_personsPlace", Place(InteractiblePlace.InteractivePlace, 6.5f, 2f, 2f, 3)).Bind("_inventory", panel.AddComponent<InventoryPanel>().Bind("_inventoryThings", things))
				.Bind("_rope", rope.AddComponent<RopeController>()).Bind("_fader", fader).Bind("_tapProgressBar", bar.GetComponent<UITapProgressBar>())
				.Bind("_hintPeriod", Period("HintPeriod", 10f)).Bind("_loseProgress", Period("LoseProgress", 3f))
				.Bind("_firstPath", Points("Path", (-4f, -1f), (0f, -1.5f))).Bind("_targetsAbovePit", Points("AbovePit", (4f, 0.5f), (5f, 0.8f), (6f, 0.5f), (7f, 0.8f)))
				.Bind("_targetsForRank", Points("Rank", (5f, -1f), (6f, -1.2f), (7f, -1f), (8f, -1.2f))).Bind("_persons", persons);
			game.gameObject.SetActive(true);
		}

		// The tower stands at x 3..5; the family and four kids come from the left. The panel holds three dots to
		// connect; the flag waits on the ground, hidden, and goes to the tower's top.
		[Scene("FlagInForest")]
		static void FlagInForest()
		{
			Camera2D();
			var game = AsleepController<FlagInForestController>(Scenes.FlagInForest, typeof(CameraController));
			game.GetComponent<CameraController>().Bind("_focusDuration", 2f);
			// Eight persons in this order, spaced 1.5 apart from x -10 to -20.5.
			var persons = new[] { PersonType.George, PersonType.Hippo, PersonType.Josie, PersonType.Leonard, PersonType.Louie, PersonType.Archie, PersonType.Toni, PersonType.Mark }
				.Select((type, i) => (PersonBase)Person<PersonBase>(type.ToString(), new Vector3(-10f - 1.5f * i, -2f), type)).ToList();
			Sorter(game, persons);
			var canvas = SceneCanvas();
			var fader = Fader(canvas);
			var panel = UI("Panel", canvas, 0, 0, 800, 500, typeof(Image));
			var dots = UI("Dots", panel.transform, 0, 0, 600, 400, typeof(LineRenderer));
			// Three dots forming a triangle; names built from the count so far give Dot1 to Dot3.
			foreach (var (x, y) in new[] { (-200f, -100f), (0f, 150f), (200f, -100f) })
				UI("Dot" + (dots.transform.childCount + 1), dots.transform, x, y, 80, 80, typeof(Image), typeof(ConnectionPoint));
			var final = UI("FlagPicture", panel.transform, 0, 0, 300, 300, typeof(Image));
			// The finished flag picture starts at zero scale and takes no raycasts.
			final.transform.localScale = Vector3.zero;
			final.GetComponent<Image>().raycastTarget = false;
			var tower_flag = Point("TowerTop", 4.5f, 3.5f);
			// The tower-top point starts inactive.
			tower_flag.gameObject.SetActive(false);
			var flag = Child("Banner", null, typeof(SpriteRenderer), typeof(BoxCollider2D));
			// The banner starts inactive at (-4, 1) and can be dragged, returning in 0.3 seconds.
			flag.SetActive(false);
			flag.transform.position = new Vector3(-4f, 1f);
			var drag = flag.AddComponent<DraggableObject>().Bind("_returnDuration", 0.3f).Bind("_dragLayer", "DraggableObject");
			// Eight targets around the tower, as many as there are persons in the list.
			game.Bind("_beforeClimbPoint", Point("BeforeClimb", 3f, -2f)).Bind("_afterClimbPoint", Point("AfterClimb", 3f, 1f))
				.Bind("_georgeTowerPoint", Point("GeorgeOnTower", 4f, 2f)).Bind("_hippoTowerPoint", Point("HippoOnTower", 5f, 2f)).Bind("_flagOnTower", tower_flag)
				.Bind("_fader", fader).Bind("_panel", panel.AddComponent<Panel>())
				.Bind("_connectionFlag", dots.AddComponent<ConnectionObject>().Bind("_finalObject", (RectTransform)final.transform))
				.Bind("_flagDraggable", drag).Bind("_hintPeriod", Period("HintPeriod", 10f)).Bind("_firstPath", Points("Path", (-6f, -2f)))
				.Bind("_targetsAroundTower", Points("Around", (1f, -2.5f), (2.5f, -2.5f), (-0.5f, -2f), (-2f, -2f), (-7f, -3f), (-5.3f, -3f), (-3.6f, -3f), (6.5f, -3f)))
				.Bind("_persons", persons);
			// Activated only after all bindings.
			game.gameObject.SetActive(true);
		}
	}
}
