using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class Games1Tests : GameTest
	{
		// Lets the game run until it has switched to the scene (and its fade is over), at most the given seconds.
		bool RunUntil(string scene, float seconds)
		{
			for (float t = 0; t < seconds && Host.Game.SceneName != scene; t += 0.5f)
				Host.Game.Wait(0.5f);
			Host.Game.Wait(2f);
			return Host.Game.SceneName == scene;
		}

		[Fact]
		public void Intro_cut_scene_plays_to_DressScout()
		{
			Start("Intro");
			Assert.True(RunUntil("DressScout", 60f), string.Join("\n", output));
			Assert.True(Printed("[sound] take_map") && Printed("[voice] dh-4"));
		}

		[Fact]
		public void DressScout_dresses_both_scouts_then_goes_on()
		{
			Start("DressScout");
			Host.Game.Wait(7f);
			// Easy mode: an item goes to the first scout it may still fit; one that does not fit stays for the next.
			foreach (var item in new[] { "HippoHat", "GeorgeHat", "RedTie", "BlueTie", "BlueTie", "OldShoes", "NewShoes", "NewShoes" })
				Assert.True(Host.Game.Drag(item, new Vector3(-3f, -2f)), item);
			Assert.True(Host.Game.Find("BlueTie") == null, string.Join("\n", output));
			var flag = Host.Game.Find("George").transform.Find("GeorgeFlag").gameObject;
			Assert.False(flag.activeSelf);
			Host.Game.Drag("Flag", new Vector3(1f, -2.5f));
			Assert.True(flag.activeSelf);
			Assert.True(RunUntil("WakeUpLouie", 10f), string.Join("\n", output));
			Assert.True(Printed("[voice] hp-15"));
		}

		// Taps the place every 0.3 s, as an impatient player would, until the scene goes on.
		bool TapUntil(string place, string next, float seconds)
		{
			for (float t = 0; t < seconds && Host.Game.SceneName != next; t += 0.3f) {
				Host.Game.Tap(place);
				Host.Game.Wait(0.3f);
			}
			return RunUntil(next, 0f);
		}

		[Theory]
		[InlineData("WakeUpLouie", "Bell", "WakeUpArchie", "[sound] alarm_clock")]
		[InlineData("WakeUpArchie", "Curtains", "WakeUpToni", "[sound] open_curtains")]
		[InlineData("WakeUpToni", "Plane", "WakeUpMark", "[sound] plane_engine")]
		public void Tapping_the_place_wakes_the_scout(string scene, string place, string next, string sound)
		{
			Start(scene);
			Host.Game.Wait(1f);
			Assert.True(TapUntil(place, next, 30f), string.Join("\n", output));
			Assert.True(Printed(sound) && Printed("[voice] hp-"), string.Join("\n", output));
		}

		[Fact]
		public void Mark_laughs_while_tickled_sleeps_again_and_wakes_when_the_bar_is_full()
		{
			Start("WakeUpMark");
			Host.Game.Wait(7f);
			var mark = Host.Game.Find("Mark").GetComponent<PersonSpineAnimator>();
			Host.Game.Tap("Bed");
			Host.Game.Wait(0.5f);
			Assert.Equal(AnimatorState.laugh, mark.animatorState);
			Host.Game.Wait(2f);
			Assert.Equal(AnimatorState.sleep, mark.animatorState);
			Assert.True(TapUntil("Bed", "Intermediate", 20f), string.Join("\n", output));
			Assert.True(Printed("[sound] child_laugh3") && Printed("[voice] hp-27"));
		}

		[Theory]
		[InlineData("Intermediate", "TiesDistribution", "[voice] hp-29")]
		[InlineData("Intermediate2", "RavineGame", "[sound] whistling")]
		public void Intermediate_cut_scene_plays_to_its_end(string scene, string next, string last)
		{
			Start(scene);
			Assert.True(RunUntil(next, 20f), string.Join("\n", output));
			Assert.True(Printed(last));
		}

		[Fact]
		public void Final_zooms_in_and_leaves_the_game()
		{
			Start("Final");
			for (int i = 0; i < 100 && !Printed("[voice] gf-1"); i++)
				Host.Game.Wait(0.1f);
			// The salutes are still while Grandpa speaks; they go off after him, with their sound.
			Assert.False(Host.Game.Find("Salute").GetComponent<ParticleSystem>().isPlaying);
			Host.Game.Wait(3f);
			Assert.Equal("Final", Host.Game.SceneName);
			Host.Game.Wait(10f);
			Assert.NotEqual("Final", Host.Game.SceneName);
			Assert.True(Printed("[sound] salutes") && Printed("[scene] loading " + Host.Game.SceneName), string.Join("\n", output));
		}
	}
}
