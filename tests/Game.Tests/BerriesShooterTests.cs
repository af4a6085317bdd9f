using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class BerriesShooterTests : GameTest
	{
		string Ammo => Host.Game.Tree("Count");

		static void Tap(GameObject go)
		{
			EngineHost.PointerDown(EngineHost.ScreenPositionOf(go));
			EngineHost.Frame();
			EngineHost.PointerUp();
			EngineHost.Frame();
		}

		// A tap on the sky throws nothing, taps on the kids throw berries that score, the reload button refills the
		// berries, and when the time is up the hippo speaks and the game goes on.
		[Fact]
		public void BerriesShooter_kids_hit_by_taps_score_until_the_time_is_up()
		{
			StartLoaded("BerriesShooter");
			Host.Game.Wait(1f);
			Assert.True(Host.Game.Tap("Sky"));
			Host.Game.Wait(0.5f);
			Assert.Contains("\"7\"", Ammo);
			for (int i = 0; i < 40 && Host.Game.Tree("Score").Contains("\"0\""); i++) {
				foreach (var kid in Object.FindObjectsOfType<Character>().Where(c => !c.deactivated))
					Tap(kid.gameObject);
				Host.Game.Wait(0.5f);
			}
			Assert.DoesNotContain("\"0\"", Host.Game.Tree("Score"));
			Assert.True(Printed("[sound] berry_hit"));
			Assert.True(Host.Game.Tap("ReloadButton"));
			Host.Game.Wait(0.2f);
			Assert.Contains("\"7\"", Ammo);
			Assert.Contains("\"1:", Host.Game.Tree("Timer"));
			Host.Game.Wait(95f);
			Assert.True(Printed("[voice] hp-57"), string.Join("\n", output));
			Assert.Contains(Host.Game.SceneName, new[] { "MushroomsEntry", "RateMeScene" });
			Assert.False(Printed("[exception]") || Printed("[error]"), string.Join("\n", output));
		}

		// A throw at a bare point, late in the level and again with the same pooled berry, starts at the launch point
		// and flies until it lands.
		[Fact]
		public void BerriesShooter_throws_at_a_point_fly_from_the_launch_point_and_land()
		{
			StartLoaded("BerriesShooter");
			Host.Game.Wait(2.5f);
			for (int i = 0; i < 2; i++) {
				PlayerBehaviour.pb.ShootAtPoint(new Vector3(4f, 1f, 0f));
				var cake = Object.FindObjectsOfType<PlayerCake>().Single();
				Assert.Equal(new Vector3(0f, -3f, 0f), cake.transform.position);
				Host.Game.Wait(0.3f);
				Assert.True(cake.gameObject.activeSelf);
				Assert.InRange(cake.transform.position.x, 0.1f, 4f);
				Host.Game.Wait(1.5f);
				Assert.False(cake.gameObject.activeSelf);
			}
		}

		// A kid's berry launched with a skin shows it, and one destroyed by hits while it falls stays where it was.
		[Fact]
		public void BerriesShooter_a_kids_berry_shows_its_skin_and_stops_when_destroyed_in_its_fall()
		{
			StartLoaded("BerriesShooter");
			var cake = PoolManager.instance.GetPoolByName("Cakes").GetPooledObject().GetComponent<Cake>();
			cake.gameObject.SetActive(true);
			cake.transform.position = new Vector3(2f, 1f, 4f);
			cake.Initialize(1, false, "Cake3");
			Assert.Equal("Cake3", cake.cakeSkeletonAnimation.skeleton.Skin?.Name);
			Host.Game.Wait(0.4f * cake.speed);
			cake.ReduseLifes(cake.lifes);
			Assert.False(cake.gameObject.activeSelf);
			float y = cake.transform.position.y;
			EngineHost.Frame();
			Assert.Equal(y, cake.transform.position.y);
		}

		// A floating text shown again after the last one faded out is seen at full opacity.
		[Fact]
		public void BerriesShooter_a_floating_text_shown_again_is_opaque()
		{
			StartLoaded("BerriesShooter");
			Host.Game.Wait(0.1f);
			for (int i = 0; i < 2; i++) {
				UIManager.uim.CreateFloatingText("Bonus +200");
				var text = Object.FindObjectsOfType<FloatingText>().Single().GetComponent<Text>();
				Assert.Equal(1f, text.color.a);
				Host.Game.Wait(2.5f);
				Assert.False(text.gameObject.activeSelf);
			}
		}
	}
}
