// Scenes TimeToSleep, TimeToSleep2, RavineGame, SaveLouie and FlagInForest: the family, the kids and what the
// controllers bind.
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using UnityEngine;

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
			var persons = new List<PersonBase> { Person<PersonBase>("Hippo", new Vector3(-6f, -2f), PersonType.Hippo) };
			foreach (var (type, x) in new[] { (PersonType.Louie, -1f), (PersonType.Archie, 0.5f), (PersonType.Toni, 2f), (PersonType.Mark, 3.5f) }) {
				var kid = Person<PersonTimeToSleep>(type.ToString(), new Vector3(x, -2f), type);
				kid.gender = type == PersonType.Toni ? GameGender.Girl : GameGender.Boy;
				kid.gameObject.AddComponent<DraggableObject>().Bind("_returnDuration", 0.3f).Bind("_dragLayer", "DraggableObject");
				persons.Add(kid);
			}
			var tent = Skeleton("Tent", new Vector3(5.5f, 1f));
			Sorter(game, persons.Skip(1));
			game.Bind("_tentAnimator", tent.AddComponent<PersonSpineAnimator>()).Bind("_zoneCenter", Point("ZoneCenter", 0.5f, -2.5f))
				.Bind("_tentTransform", tent.transform).Bind("_zzzParticle", Child("Zzz", tent.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>())
				.Bind("_persons", persons);
		}

		// Three crickets, two of them under a leaf; a leaf's collider lies over its cricket's and both start off.
		[Scene("TimeToSleep2")]
		static void TimeToSleep2()
		{
			Camera2D();
			var game = Controller<TimeToSleep2Controller>(Scenes.TimeToSleep2);
			var crickets = new[] { -2f, 1f, 4f }.Select((x, i) => {
				var go = Skeleton("Cricket" + (i + 1), new Vector3(x, -2.5f));
				go.AddComponent<PersonSpineAnimator>();
				go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
				return go.AddComponent<Cricket>();
			}).ToList();
			var leafs = crickets.Take(2).Select((cricket, i) => {
				var go = Child("Leaf" + (i + 1), null, typeof(BoxCollider2D));
				go.transform.position = cricket.transform.position;
				go.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
				go.GetComponent<BoxCollider2D>().enabled = false;
				return go.AddComponent<Leaf>().Bind("_rotateAngle", 120f).Bind("_cricket", cricket);
			}).ToList();
			game.Bind("_hippo", Person<PersonBase>("Hippo", new Vector3(-6f, -2f), PersonType.Hippo)).Bind("_leafs", leafs).Bind("_crickets", crickets)
				.Bind("_zzzParticle", Child("Zzz", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
		}
	}
}
