/*
 * Each test starts a scene, drives it through Host.Game taps and waits, and checks the scene that
 * follows plus the sound, voice and exception lines gathered in output. TapUntilNext is the shared
 * driver: it waits out InitScene, records the current scene, then keeps tapping its paths until
 * that scene changes. Assertions pass the whole output joined by newlines as the failure message,
 * so a failing run shows every logged line.
 */
using Xunit;

namespace Game.Tests
{
	public class Games3Tests : GameTest
	{
		// Taps the object every `every` seconds (taps also skip the talk) until the scene changes.
		void TapUntilNext(float every, params string[] paths)
		{
			// If the scene were recorded while still InitScene, the tap loop would end as soon as
			// the wanted scene loaded; this waits at most 50 × 0.1 = 5 s for it.
			for (int i = 0; i < 50 && Host.Game.SceneName == "InitScene"; i++)
				Host.Game.Wait(0.1f);
			string scene = Host.Game.SceneName;
			// Paths are tapped in turn by i % paths.Length: with Hippo, Leonard, Josie the taps go
			// Hippo, Leonard, Josie, Hippo… The loop gives up after 400 taps, for example 120 s at
			// every = 0.3, and the caller's scene assertion then fails.
			for (int i = 0; i < 400 && Host.Game.SceneName == scene; i++) {
				Host.Game.Tap(paths[i % paths.Length]);
				Host.Game.Wait(every);
			}
		}

		[Fact]
		public void MushroomsEntry_bush_tapped_three_times_leads_the_family_on()
		{
			Start("MushroomsEntry");
			TapUntilNext(0.5f, "Bush");
			Assert.Equal("MushroomsGame", Host.Game.SceneName);
			Assert.True(Printed("[voice] hp-59") && Printed("[sound] choose"), string.Join("\n", output));
		}

		[Fact]
		public void MushroomsGame_george_tapped_from_the_start_bounces_to_the_top_without_faults()
		{
			Start("MushroomsGame");
			TapUntilNext(0.3f, "George");
			Assert.Equal("TentAssembling", Host.Game.SceneName);
			Assert.True(Printed("[voice] dh-17") && !Printed("[exception]"), string.Join("\n", output));
		}

		[Fact]
		public void TentAssembling_scouts_tapped_in_turn_build_the_tent_through_four_falls()
		{
			Start("TentAssembling");
			Host.Game.Wait(10f);
			// The smoke is still until the first scout works: his tap raises it with the building sound.
			Host.Game.Tap("Hippo");
			Assert.True(Printed("[sound] tent_building"), string.Join("\n", output));
			TapUntilNext(0.3f, "Hippo", "Leonard", "Josie");
			Assert.Equal("BonfireGame", Host.Game.SceneName);
			// Exactly four crush sounds must appear in the whole output, one for each fall in the
			// test name.
			Assert.Equal(4, output.FindAll(l => l.Contains("[sound] tent_crush")).Count);
			Assert.True(Printed("[voice] hp-67") && !Printed("[exception]"), string.Join("\n", output));
		}

		[Fact]
		public void BonfireGame_every_brushwood_found_then_father_tapped_lights_the_fire()
		{
			Start("BonfireGame");
			Host.Game.Wait(6f);
			Host.Game.Tap("Leonard");
			for (int i = 1; i <= 6; i++) {
				Host.Game.Tap("Hint");
				Host.Game.Tap("Spawn" + i + "/Brushwood(Clone)");
				Host.Game.Wait(0.3f);
			}
			// Finding all six brushwood pieces does not strike the flint yet; only the father's
			// taps that follow may light the fire.
			Assert.False(Printed("[sound] flint"));
			TapUntilNext(0.5f, "Leonard");
			Assert.Equal("BoilerGame", Host.Game.SceneName);
			Assert.True(Printed("[voice] hp-73") && Printed("[sound] fire") && !Printed("[exception]"), string.Join("\n", output));
		}

		[Fact]
		public void BoilerGame_george_caught_each_time_he_peeks_throws_no_more_and_the_bar_fills()
		{
			Start("BoilerGame");
			// Peeking is only watched after voice hp-80 is printed, waiting at most 300 × 0.1 = 30
			// s.
			for (int i = 0; i < 300 && !Printed("[voice] hp-80"); i++)
				Host.Game.Wait(0.1f);
			var george = Host.Game.Find("George").GetComponent<Spine.Unity.SkeletonAnimation>();
			for (int catches = 0; catches < 3; catches++) {
				// Each catch waits up to 30 s for the look_out animation, so the tap lands while
				// George is peeking.
				for (int i = 0; i < 300 && george.AnimationName != "look_out"; i++)
					Host.Game.Wait(0.1f);
				Host.Game.Tap("George");
				Host.Game.Wait(1.7f);
				// After 1.7 s a caught George must be left of x = -8.
				Assert.True(george.transform.position.x < -8f, "George caught while peeking hides, catch " + catches);
			}
			TapUntilNext(0.3f, "George");
			Assert.Equal("TiesDistibution2", Host.Game.SceneName);
			// One appearance sound only, so after the three catches George does not come out
			// again.
			Assert.Single(output.FindAll(l => l.Contains("[sound] appearance")));
			Assert.True(Printed("[voice] mh-10") && !Printed("[exception]"), string.Join("\n", output));
		}
	}
}
