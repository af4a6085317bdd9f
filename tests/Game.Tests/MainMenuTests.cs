/*
 * Tests on the main menu: a run through its sounds, voices and buttons, and a check of speech and
 * walking on the menu's hippo once the controller is removed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MainMenuTests : GameTest
	{
		[Fact]
		public void Menu_plays_music_wind_and_the_hippo_in_turn_and_Play_leads_to_Map()
		{
			Start();
			Host.Game.Wait(18f);
			Assert.Equal("MainMenu", Host.Game.SceneName);
			Assert.True(Printed("[sound] Loop") && Printed("[sound] wind"), string.Join("\n", output));
			// The voices are sorted before comparing, so exactly these three must play, and the
			// order they play in is not checked.
			Assert.Equal(new[] { "[voice] hp-1", "[voice] hp-2", "[voice] hp-3" }, output.Where(l => l.StartsWith("[voice]")).OrderBy(l => l));
			// The mode is a static setting, so finally puts it back to Easy even when an assertion
			// fails, and later tests do not start in hard mode.
			try {
				Assert.True(Host.Game.Tap("Hard"));
				Assert.Equal(InteractibleMode.Hard, GameProperties.interactibleMode);
			}
			finally {
				GameProperties.interactibleMode = InteractibleMode.Easy;
			}
			Assert.True(Host.Game.Tap("Play"));
			Host.Game.Wait(2f);
			Assert.Equal("Map", Host.Game.SceneName);
		}

		// Every scene skips speech with a tap: the set still ends, once, and the talker goes back to its idle state.
		[Fact]
		public void Skipped_speech_ends_once_and_a_walk_ends_in_its_end_state()
		{
			Start();
			Host.Game.Wait(0.2f);
			// Without the controller the hippo takes only the calls made here.
			Object.Destroy(Host.Game.Find("MainMenuController"));
			Host.Game.Wait(0.1f);
			var hippo = Host.Game.Find("Hippo");
			var talker = hippo.GetComponent<PersonSpineTalker>();
			var animator = hippo.GetComponent<PersonSpineAnimator>();
			int ends = 0;
			talker.TalkPhrases(new PhraseSetController(new List<PhraseSet> { new PhraseSet("hp-2"), new PhraseSet("hp-3") }), () => ends++);
			Host.Game.Wait(0.5f);
			Assert.Equal(AnimatorState.idle_talk, animator.animatorState);
			talker.StopPhrases();
			// Stopping twice must still give a single end callback.
			talker.StopPhrases();
			Host.Game.Wait(4f);
			Assert.Equal(1, ends);
			Assert.False(talker.isTalking || OBTAVEL.AudioController.IsSoundPlaying("hp-2") || Printed("[voice] hp-3"));
			Assert.Equal(AnimatorState.Idle, animator.animatorState);

			var state = AnimatorState.None;
			// The callback records the animator state on arrival; walk must be set at once, and
			// Idle on arrival.
			hippo.GetComponent<PersonMovement>().MoveTo(new Vector3(0f, -2f), () => state = animator.animatorState);
			Assert.Equal(AnimatorState.walk, animator.animatorState);
			Host.Game.Wait(3f);
			Assert.Equal(AnimatorState.Idle, state);
			Assert.Equal(new Vector3(0f, -2f), hippo.transform.position);
		}
	}
}
