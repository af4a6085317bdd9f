/*
 * Checks the sound and vibration toggles through the printed log and the scene's playing
 * AudioSources. It also checks that the muted state survives a restart of the game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AudioTests : GameTest
	{
		static AudioSource[] Playing() => Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).ToArray();

		[Fact]
		public void Sound_toggle_silences_what_plays_and_what_comes_and_is_remembered()
		{
			Start();
			Host.Game.Wait(2f);
			Assert.Contains(Playing(), s => s.clip.name == "wind" && !s.mute);
			Assert.True(Host.Game.Tap("Sounds"));
			Assert.True(Playing().Length >= 2 && Playing().All(s => s.mute));
			Host.Game.Wait(8f);
			Assert.True(output.Exists(l => l.StartsWith("[voice] hp-") && l.EndsWith(" (muted)")), string.Join("\n", output));

			output.Clear();
			// A second Start reuses this test's data folder, so the saved mute choice is read
			// back. The Sounds toggle then shows on, and the first wind line already says muted.
			Start();
			Host.Game.Wait(1f);
			Assert.True(Printed("[sound] wind (muted)") && Host.Game.Find("Sounds").GetComponent<UnityEngine.UI.Toggle>().isOn);
			Host.Game.Tap("Sounds");
			Assert.True(Playing().All(s => !s.mute));
		}

		[Fact]
		public void Buttons_click_and_vibrate_until_the_vibration_toggle_is_off()
		{
			Start();
			Host.Game.Wait(1f);
			Host.Game.Tap("Easy");
			Assert.True(Printed("[sound] click") && Printed("[vibrate] 20 ms"), string.Join("\n", output));
			Host.Game.Tap("Vibro");
			output.Clear();
			Host.Game.Tap("Easy");
			Assert.True(Printed("[sound] click") && !Printed("[vibrate]"), string.Join("\n", output));
		}
	}
}
