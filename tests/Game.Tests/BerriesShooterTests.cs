using System.Linq;
using UnityEngine;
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
			Start("BerriesShooter");
			for (int i = 0; i < 50 && Host.Game.SceneName != "BerriesShooter"; i++)
				Host.Game.Wait(0.1f);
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
	}
}
