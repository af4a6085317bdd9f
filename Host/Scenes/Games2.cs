// Scenes TiesDistribution, TiesDistibution2, Pairing, Crossing and BerriesEntry: the family, the kids and what the
// controllers bind.
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The shared line-up of eight people used by several scenes.
	/// </summary>
	static class Games2
	{
		// The family stands at the left, the kids in a row beside them; TParent for Leonard and Josie, TOther for the rest.
		public static List<PersonBase> Family<TParent, TOther>()
			where TParent : PersonBase where TOther : PersonBase
		{
			var list = new List<PersonBase>();
			float x = -6f;
			foreach (var type in new[] { PersonType.Leonard, PersonType.Josie, PersonType.George, PersonType.Hippo,
				PersonType.Louie, PersonType.Archie, PersonType.Toni, PersonType.Mark }) {
				// Kid and parent are decided by comparing enum values: kids are Louie and any
				// later type, parents are Leonard through Josie. If only Louie onward count as
				// kids, x runs -6, -4.5, -3, -1.5, then 0, 1.7, 3.4, 5.1.
				bool kid = type >= PersonType.Louie;
				// The cast to PersonBase gives both branches of the conditional one type when
				// TParent and TOther differ.
				list.Add(type >= PersonType.Leonard && type <= PersonType.Josie ? (PersonBase)SceneBuilders.Person<TParent>(type.ToString(), new Vector3(x, -2f), type)
					: SceneBuilders.Person<TOther>(type.ToString(), new Vector3(x, -2f), type));
				x += kid ? 1.7f : 1.5f;
			}
			return list;
		}
	}

	public static partial class SceneBuilders
	{
		[Scene("TiesDistribution")]
		static void TiesDistribution()
		{
			Camera2D();
			var game = Controller<TiesDistributionController>(Scenes.TiesDistribution);
			// The ball sits at (-3, -2.5). Its Animator's controller lists three clips: Idle,
			// Rotate and Rebound.
			var ball = Child("Ball", null).AddComponent<BallController>();
			ball.transform.position = new Vector3(-3f, -2.5f);
			var animator = ball.gameObject.AddComponent<Animator>();
			animator.runtimeAnimatorController = new RuntimeAnimatorController {
				animationClips = new[] { "Idle", "Rotate", "Rebound" }.Select(n => new AnimationClip { name = n }).ToArray() };
			Set(ball, "_animator", animator);
			var target = Child("ShootTarget", null).transform;
			// The shot target is 3 units in from the screen's left edge, at y = -2.
			target.position = new Vector3(OBTAVEL.GetScreen.left + 3f, -2f);
			Set(ball, "_shootTarget", target);
			Set(game, "_ball", ball);
			Set(game, "_hintPeriod", Period("HintPeriod", 10f));
			Set(game, "_randomPersonActionPeriod", Period("RandomActionPeriod", 5f));
			Set(game, "_persons", Games2.Family<PersonBase, PersonBase>());
		}

		[Scene("TiesDistibution2")]
		static void TiesDistibution2()
		{
			Camera2D();
			var game = Controller<TiesDistribution2Controller>(Scenes.TiesDistibution2);
			// The three adults come first in the list, and the kids are appended after them.
			var persons = new List<PersonBase> { Person<PersonBase>("Leonard", new Vector3(-1f, -1.9f), PersonType.Leonard),
				Person<PersonBase>("Josie", new Vector3(-4f, -1.9f), PersonType.Josie), Person<PersonBase>("Hippo", new Vector3(4.5f, -1.9f), PersonType.Hippo) };
			var canvas = Child("Canvas", null, typeof(Canvas));
			var faces = new List<FaceOnPanel>();
			for (var type = PersonType.Louie; type <= PersonType.Mark; type++) {
				// The offset of the kid's type from Louie. It places each kid's point 1.5 units
				// apart: -3.5, -2, -0.5 and so on.
				int i = type - PersonType.Louie;
				// Every kid starts one unit past the left edge of the screen.
				var kid = Person<PersonTiesDistribution2>(type.ToString(), new Vector3(GetScreen.left - 1f, -1.2f), type);
				var path = Child("Path" + type, null);
				// The kids' row stands below the collider of Leonard, who whistles at (1.6, -1.9).
				Child("Point", path.transform).transform.position = new Vector3(-3.5f + 1.5f * i, -3.6f);
				Set(kid, "_pathParent", path.transform);
				persons.Add(kid);
				// Each kid gets a face on the canvas, tagged with its type, with a Colour image
				// child.
				var face = Child("Face" + type, canvas.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image)).AddComponent<FaceOnPanel>();
				Child("Colour", face.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image));
				face.person = type;
				faces.Add(face);
			}
			Set(game, "_persons", persons);
			Set(game, "_facesOnPanel", faces);
			Set(game, "_hintPeriod", Period("HintPeriod", 10f));
			// Only the three adults are passed to Sorter.
			Sorter(game, persons.Take(3));
		}

		[Scene("Pairing")]
		static void Pairing()
		{
			Camera2D();
			var game = Controller<PairingController>(Scenes.Pairing);
			// Only the non-parent types are built as PersonPairing, so OfType skips Leonard and
			// Josie.
			var persons = Games2.Family<PersonBase, PersonPairing>();
			int i = 0;
			// A pair's column stands in a gap between the kids' places, clear of the colliders of those still waiting.
			foreach (var person in persons.OfType<PersonPairing>()) {
				var point = Child("Target" + person.type, null).transform;
				// i / 2 is read before i++ bumps it, so each pair of people shares a column 1.7
				// apart, with rows at -1.4 and -2.8. The first four points are (0.85, -1.4),
				// (0.85, -2.8), (2.55, -1.4) and (2.55, -2.8).
				point.position = new Vector3(0.85f + 1.7f * (i / 2), -1.4f - 1.4f * (i++ % 2));
				Set(person, "_targetPoint", point);
			}
			var end = Child("TargetInEnd", null).transform;
			// The exit point is 3 units beyond the right edge of the screen.
			end.position = new Vector3(GetScreen.right + 3f, -2f);
			Set(game, "_targetInEnd", end);
			Set(game, "_hintPeriod", Period("HintPeriod", 10f));
			Set(game, "_randomPersonActionPeriod", Period("RandomActionPeriod", 5f));
			Set(game, "_persons", persons);
			Sorter(game, persons);
		}

		// The family and the kids on the left bank in two rows, the tree beside them, the stones across the river.
		[Scene("Crossing")]
		static void Crossing()
		{
			Camera2D();
			var game = Controller<CrossingController>(Scenes.Crossing);
			var persons = new List<PersonCrossing>();
			foreach (PersonType type in new[] { PersonType.Leonard, PersonType.Josie, PersonType.George, PersonType.Hippo,
				PersonType.Louie, PersonType.Archie, PersonType.Toni, PersonType.Mark }) {
				int i = persons.Count;
				// Four people per row: i % 4 gives x of -8.2, -6.6, -5 and -3.4, and i / 4 gives
				// rows at y = -1 and y = -3.5.
				persons.Add(Person<PersonCrossing>(type.ToString(), new Vector3(-8.2f + 1.6f * (i % 4), -1f - 2.5f * (i / 4)), type));
			}
			var tree = Child("Tree", null, typeof(BoxCollider2D), typeof(Rigidbody2D));
			tree.tag = "Tree";
			tree.transform.position = new Vector3(-1.5f, -1.5f);
			// The tree's body is kinematic. Its 1×5 box, offset up by 2.5, spans from the tree's
			// foot at y = -1.5 up to y = 3.5.
			tree.GetComponent<Rigidbody2D>().isKinematic = true;
			tree.GetComponent<BoxCollider2D>().size = new Vector2(1f, 5f);
			tree.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 2.5f);
			var place = tree.AddComponent<InteractivePlace>();
			place.interactiblePlace = InteractiblePlace.Tree;
			place.swipeAvailable = true;
			// The tree completes after 3 taps, or after 5 swipe points since swipes are allowed.
			Set(place, "_countTapsForComplete", 3);
			Set(place, "_countSwipePointForComplete", 5);
			Transform Point(string name, float x, float y)
			{
				var t = Child(name, null).transform;
				t.position = new Vector3(x, y);
				return t;
			}
			Set(game, "_tree", place);
			Set(game, "_preCrossingPoint", Point("PreCrossingPoint", -2f, -1.8f));
			Set(game, "_treePath", new List<Transform> { Point("TreePath0", -1f, -1.5f), Point("TreePath1", 3f, -1.5f) });
			// The first stone, TreeEnd, is the same point as the last tree-path point (3, -1.5),
			// so the walk continues from where the tree path ends.
			Set(game, "_stones", new List<Transform> { Point("TreeEnd", 3f, -1.5f), Point("Stone1", 4.3f, -2.3f), Point("Stone2", 5.6f, -1.9f) });
			Set(game, "_hintPeriod", Period("HintPeriod", 10f));
			Set(game, "_persons", persons);
			Sorter(game, persons);
		}

		// Everyone comes in from the left by _moveOffset; Papa holds a berry and a cane, both hidden.
		[Scene("BerriesEntry")]
		static void BerriesEntry()
		{
			Camera2D();
			var game = Controller<BerriesEntryController>(Scenes.BerriesEntry);
			var persons = Games2.Family<PersonBase, PersonBase>();
			// Everyone is shifted 10 units left, which matches the 10 given as _moveOffset below.
			persons.ForEach(p => p.transform.position += Vector3.left * 10f);
			// Leonard is the first in Family's fixed order, so persons[0] is Papa.
			var papa = persons[0].transform;
			var berry = Child("Berry", papa);
			var cane = Child("Cane", papa);
			berry.SetActive(false);
			cane.SetActive(false);
			Set(game, "_persons", persons);
			Set(game, "_papaBerry", berry);
			Set(game, "_papaСane", cane);
			Set(game, "_moveOffset", 10f);
		}
	}
}
