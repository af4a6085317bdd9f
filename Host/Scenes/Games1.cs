// Scenes Intro, DressScout, WakeUpLouie/Archie/Toni/Mark, Intermediate, Intermediate2 and Final: the family,
// the sleepers and what the controllers bind.
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using UnityEngine;

namespace Host
{
	public static partial class SceneBuilders
	{
		[Scene("Intro")]
		static void Intro()
		{
			// The chair is placed at (3, -1.5), and Leonard is created at that same point with the
			// chair's transform passed to Person. The chair's Animator is then handed to the
			// controller.
			Camera2D();
			var game = Controller<IntroController>(Scenes.Intro);
			var chair = Child("Chair", null);
			chair.transform.position = new Vector3(3f, -1.5f);
			var map = Child("Map", null);
			map.transform.position = new Vector3(0f, 2f);
			Set(game, "_hippo", Person<PersonBase>("Hippo", new Vector3(-2f, -2f), PersonType.Hippo));
			Set(game, "_george", Person<PersonBase>("George", new Vector3(-0.5f, -2f), PersonType.George));
			Set(game, "_papa", Person<PersonBase>("Leonard", new Vector3(3f, -1.5f), PersonType.Leonard, chair.transform));
			Set(game, "_mama", Person<PersonBase>("Josie", new Vector3(-9f, -3.5f), PersonType.Josie));
			Set(game, "_chairAnimator", chair.AddComponent<Animator>());
			Set(game, "_map", map);
		}

		[Scene("Intermediate2")]
		static void Intermediate2()
		{
			Camera2D();
			var game = Controller<Intermediate2Controller>(Scenes.Intermediate2);
			// Each pair gives a person type and its x position.
			Set(game, "_persons", Family<PersonBase>((PersonType.Hippo, -4f), (PersonType.George, -2.5f), (PersonType.Leonard, 0f), (PersonType.Josie, 1.5f)));
		}

		[Scene("Final")]
		static void Final()
		{
			Camera2D();
			var game = Controller<FinalController>(Scenes.Final);
			// The CameraController is added to the controller's own object.
			Set(game.gameObject.AddComponent<CameraController>(), "_focusDuration", 2f);
			Set(game, "_grandpa", Person<PersonBase>("Grandpa", new Vector3(-0.5f, -2.3f), PersonType.Grandpa));
			// ToList runs the selector immediately, so both salutes are built now, at x = -4 and x
			// = 4 with y = 3.
			Set(game, "_salutes", new[] { -4f, 4f }.Select(x => {
				var salute = Particles("Salute", null);
				salute.transform.position = new Vector3(x, 3f);
				return salute;
			}).ToList());
		}

		[Scene("DressScout")]
		static void DressScout()
		{
			Camera2D();
			var game = Controller<DressScoutController>(Scenes.DressScout);
			var hint = Child("HintPeriod", null).AddComponent<PeriodController>();
			Set(hint, "_period", 10f);
			Set(game, "_hintPeriod", hint);
			var cupboards = new List<DressCupboard>();
			// The cupboards stand at x = 3.5 and x = 6.5. The test x < 5 names the first one
			// "LeftCupboard" and the second one "RightCupboard".
			foreach (float x in new[] { 3.5f, 6.5f }) {
				var cupboard = Child(x < 5f ? "LeftCupboard" : "RightCupboard", null);
				cupboard.transform.position = new Vector3(x, 0f);
				var cupboard_cells = Enumerable.Range(0, 4).Select(i => {
					var cell = Child("Cell" + i, cupboard.transform).transform;
					// Here i % 2 picks the column and the integer i / 2 picks the row. Cell0 lands
					// at (-0.6, 2), Cell1 at (0.6, 2), Cell2 at (-0.6, 0) and Cell3 at (0.6, 0).
					cell.localPosition = new Vector3(i % 2 * 1.2f - 0.6f, 2f - i / 2 * 2f);
					return new DressCupboardCell { cell = cell };
				}).ToList();
				var logic = cupboard.AddComponent<DressCupboard>();
				Set(logic, "_cupboardCells", cupboard_cells);
				cupboards.Add(logic);
			}
			Set(game, "_cupboards", cupboards);
			// Each scout wears a hat, a tie and shoes; George carries the flag too.
			var flag = Child("GeorgeFlag", null);
			var persons = new[] { PersonType.Hippo, PersonType.George }.Select(type => {
				// Hippo stands at (-5, -2) and George at (1, -3).
				var person = Person<DressBase>(type.ToString(), type == PersonType.Hippo ? new Vector3(-5f, -2f) : new Vector3(1f, -3f), type);
				var point = Child("BindingPoint", person.transform).transform;
				point.localPosition = new Vector3(0f, 0.5f);
				var elements = new[] { DressItemType.BrownHat, DressItemType.Tie, DressItemType.Shoes }
					.Select(item => new CostumeElement { type = item }).ToList();
				if (type == PersonType.George) {
					flag.transform.SetParent(person.transform, false);
					elements.Add(new CostumeElement { type = DressItemType.Flag, personСonformity = flag });
				}
				Set(person, "_bindingPoint", point);
				Set(person, "_costumePatterns", new List<CostumePattern> { new CostumePattern { costumeElements = elements } });
				return person;
			}).ToList();
			flag.SetActive(false);
			Set(game, "_dressPersons", persons);
			// One SkeletonAnimation per dressed person, in the same order as _dressPersons.
			Set(game, "_desyncAnimations", persons.Select(p => p.GetComponent<Spine.Unity.SkeletonAnimation>()).ToList());
			// Seven items: a hat each for Hippo and George, two ties and two pairs of shoes for
			// anyone, and the flag for George alone.
			Set(game, "_dressItems", new[] {
				("HippoHat", DressItemType.BrownHat, DressItemAppointment.ForHippo), ("GeorgeHat", DressItemType.BrownHat, DressItemAppointment.ForGeorge),
				("RedTie", DressItemType.Tie, DressItemAppointment.ForAll), ("BlueTie", DressItemType.Tie, DressItemAppointment.ForAll),
				("OldShoes", DressItemType.Shoes, DressItemAppointment.ForAll), ("NewShoes", DressItemType.Shoes, DressItemAppointment.ForAll),
				("Flag", DressItemType.Flag, DressItemAppointment.ForGeorge) }.Select(d => {
				var go = Child(d.Item1, null);
				var item = go.AddComponent<DressItem>();
				item.type = d.Item2;
				item.appointment = d.Item3;
				var drag = go.AddComponent<DraggableObject>();
				Set(drag, "_returnDuration", 0.3f);
				Set(drag, "_dragLayer", "DraggableObject");
				// GetComponent finds a collider only if one of the two added components brought
				// it. Otherwise collider is null and setting its size throws. Each item starts
				// with a disabled 1×1 box.
				var collider = go.GetComponent<BoxCollider2D>();
				collider.size = new Vector2(1f, 1f);
				collider.enabled = false;
				return item;
			}).ToList());
		}

		// A wake-up room: Hippo narrates, the sleeper lies under its blanket, the place is tapped taps times to wake it.
		static T WakeUp<T>(Scenes scene, PersonType sleeper, Vector3 at, InteractiblePlace kind, Vector3 place_at, int taps,
			bool period = true) where T : WakeUpGCBase
		{
			Camera2D();
			var game = Controller<T>(scene);
			// WakeUpMark passes false here and adds two named periods of its own.
			if (period)
				Set(game.gameObject.AddComponent<PeriodController>(), "_period", 8f);
			var person = Person<PersonBase>(sleeper.ToString(), at, sleeper);
			Set(person.GetComponent<Spine.Unity.SkeletonAnimation>(), "_animationName", "sleep");
			// The place is named and tagged with the enum's name, for example "Bell". The Louie,
			// Archie and Toni builders look it up by that name. Unity throws if the tag is not
			// defined in the project.
			var place = new GameObject(kind.ToString()) { tag = kind.ToString() };
			place.transform.position = place_at;
			var interactive = place.AddComponent<InteractivePlace>();
			interactive.interactiblePlace = kind;
			Set(interactive, "_countTapsForComplete", taps);
			Set(interactive, "_responseDelay", 0.5f);
			// The same rule holds as for the dress items: the collider must come from
			// InteractivePlace, and it starts as a disabled 2×2 box.
			var collider = place.GetComponent<BoxCollider2D>();
			collider.size = new Vector2(2f, 2f);
			collider.enabled = false;
			Set(game, "_person", person);
			// Hippo is created at (-6, -2) as the narrator, and only his PersonSpineTalker is
			// handed over.
			Set(game, "_naratorTalker", Person<PersonBase>("Hippo", new Vector3(-6f, -2f), PersonType.Hippo).GetComponent<PersonSpineTalker>());
			Set(game, "_interactivePlace", interactive);
			Set(game, "_personBlanket", Child("Blanket", person.transform).transform);
			return game;
		}

		[Scene("WakeUpLouie")]
		static void WakeUpLouie()
		{
			var game = WakeUp<WULouieGC>(Scenes.WakeUpLouie, PersonType.Louie, new Vector3(2f, -2f), InteractiblePlace.Bell, new Vector3(5f, 1f), 3);
			// "Bell" is the place object built in WakeUp, at (5, 1), which needs 3 taps.
			var bell = GameObject.Find("Bell").AddComponent<BellController>();
			Set(bell, "acceleration", 60f);
			Set(bell, "_alarmDuration", 0.1f);
			Set(bell, "_minutesArrow", Child("MinutesArrow", bell.transform).transform);
			Set(bell, "_hoursArrow", Child("HoursArrow", bell.transform).transform);
			Set(game, "_bell", bell);
		}

		[Scene("WakeUpArchie")]
		static void WakeUpArchie()
		{
			var game = WakeUp<WUArchieGC>(Scenes.WakeUpArchie, PersonType.Archie, new Vector3(2f, -2f), InteractiblePlace.Curtains, new Vector3(0f, 2f), 3);
			// The curtains object sits at (0, 2). Both curtains and the light are its children.
			var window = GameObject.Find("Curtains").transform;
			Set(game, "_leftCurtain", Child("LeftCurtain", window).transform);
			Set(game, "_rightCurtain", Child("RightCurtain", window).transform);
			var light = Child("Light", window).transform;
			// The light starts as a tenth of its full width.
			light.localScale = new Vector3(0.1f, 1f, 1f);
			Set(game, "_light", light);
			Set(game, "_dark", Child("Dark", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
			// Archie is found by the name his type gave him in WakeUp.
			Set(game, "_desyncAnimations", new List<Spine.Unity.SkeletonAnimation> { GameObject.Find("Archie").GetComponent<Spine.Unity.SkeletonAnimation>() });
		}

		[Scene("WakeUpToni")]
		static void WakeUpToni()
		{
			var game = WakeUp<WUToniGC>(Scenes.WakeUpToni, PersonType.Toni, new Vector3(-1f, -2f), InteractiblePlace.Plane, new Vector3(4f, 1f), 3);
			var toni = GameObject.Find("Toni").transform;
			var toni_plane = Child("ToniPlane", toni);
			toni_plane.SetActive(false);
			Set(game, "_toniPlane", toni_plane);
			var plane = GameObject.Find("Plane").AddComponent<PlaneController>();
			var path = Child("PlanePath", null).transform;
			// The ten points lie on an ellipse centred at (0, 1.5), with a radius of 4 across and
			// 2 up, at steps of 0.63 radians. Point0 is at (4, 1.5) and Point5 is near (-4, 1.5).
			// Point9 at 5.67 rad stops short of a full turn.
			for (int i = 0; i < 10; i++)
				Child("Point" + i, path).transform.position = new Vector3(4f * Mathf.Cos(i * 0.63f), 1.5f + 2f * Mathf.Sin(i * 0.63f));
			Set(plane, "_speed", 0.2f);
			Set(plane, "_pathParent", path);
			Set(plane, "_target", toni);
			Set(game, "_plane", plane);
		}

		[Scene("WakeUpMark")]
		static void WakeUpMark()
		{
			// The bed is placed on Mark himself at (2, -2) and needs 5 taps. The default 8-second
			// period is turned off.
			var game = WakeUp<WUMarkGC>(Scenes.WakeUpMark, PersonType.Mark, new Vector3(2f, -2f), InteractiblePlace.Bed, new Vector3(2f, -2f), 5, false);
			Set(game, "_periodSoundHint", Period("SoundHintPeriod", 8f));
			Set(game, "_periodBar", Period("BarPeriod", 1f));
			// The laugh bar gets its own canvas and starts hidden. Its fill Image is a child of
			// the bar.
			var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
			var bar = Child("LaughBar", canvas, typeof(RectTransform));
			bar.SetActive(false);
			var bar_logic = bar.AddComponent<UITapProgressBar>();
			Set(bar_logic, "_fillingSpeed", 0.2f);
			Set(bar_logic, "_fillingField", Child("Fill", bar.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>());
			Set(game, "_personLaughBar", bar_logic);
		}

		[Scene("Intermediate")]
		static void Intermediate()
		{
			Camera2D();
			var game = Controller<IntermediateController>(Scenes.Intermediate);
			// The first entry becomes the narrator, and Skip(1) leaves it out of the people who
			// walk to the target at (7, -2).
			var persons = Family<PersonBase>((PersonType.Hippo, 0f), (PersonType.George, -4.5f), (PersonType.Leonard, -6f), (PersonType.Josie, -7.5f));
			var target = Child("Target", null).transform;
			target.position = new Vector3(7f, -2f);
			Set(game, "_target", target);
			Set(game, "_naratorTalker", persons[0].GetComponent<PersonSpineTalker>());
			Set(game, "_persons", persons.Skip(1).ToList());
		}
	}
}
