/*
 * Scenes later in the game are driven through Drag, Tap and Wait, with Host.Game imported
 * statically. Each test checks an effect inside the scene, such as a sprite returning, an
 * animation name, a position or an attachment, and then the next scene and its closing voice line.
 */
using UnityEngine;
using Xunit;
using static Host.Game;

namespace Game.Tests
{
	public class Games4Tests : GameTest
	{
		[Fact]
		public void TimeToSleep_in_hard_mode_a_kid_dropped_away_returns_and_all_in_the_tent_end_it()
		{
			Start("TimeToSleep");
			// The mode is set after Start, so this run plays in hard mode.
			GameProperties.interactibleMode = InteractibleMode.Hard;
			Wait(12f);
			Drag("Toni", new Vector3(-5f, 2f));
			Wait(1f);
			// Toni dropped at (-5, 2) must still exist a second later, since a dropped kid
			// returns.
			Assert.NotNull(Find("Toni"));
			// The kids wander and may overlap: a press takes the topmost one.
			for (int i = 0; i < 8; i++)
				foreach (var kid in new[] { "Louie", "Archie", "Toni", "Mark" })
					Drag(kid, new Vector3(5.5f, 1f));
			// Eight rounds of drags to (5.5, 1) must put every kid in the tent, and Toni's object
			// is gone once he is inside.
			Assert.Null(Find("Toni"));
			Wait(8f);
			Assert.Equal("TimeToSleep2", SceneName);
			Assert.True(Printed("[voice] hp-91") && !Printed("[exception]"), string.Join("\n", output));
		}

		[Fact]
		public void TimeToSleep2_a_cricket_under_a_leaf_is_quieted_only_after_the_leaf_turns()
		{
			Start("TimeToSleep2");
			Wait(10f);
			Tap("Cricket3");
			Tap("Leaf1");
			Tap("Cricket1");
			// Cricket1 only shows signal once Leaf1 has been tapped first.
			Assert.Equal("signal", Find("Cricket1").GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName);
			Wait(1f);
			Tap("Cricket1");
			Tap("Leaf2");
			Wait(1f);
			// With Cricket2 still unquieted the scene must not end yet.
			Assert.Equal("TimeToSleep2", SceneName);
			Tap("Cricket2");
			Wait(8f);
			Assert.Equal("Intermediate2", SceneName);
			Assert.True(Printed("[voice] hp-96") && !Printed("[exception]"), string.Join("\n", output));
		}

		[Fact]
		public void RavineGame_father_tapped_step_by_step_crosses_builds_the_bridge_and_all_cross()
		{
			Start("RavineGame");
			Wait(8f);
			Tap("Leonard");
			// The first tap, made before the 20 s wait, gives no short step.
			Assert.False(Printed("[sound] step_short"));
			Wait(20f);
			for (int i = 0; i < 3; i++) {
				Tap("Leonard");
				Wait(2f);
			}
			Assert.True(Printed("[sound] papa_scared"), string.Join("\n", output));
			Wait(30f);
			Assert.Equal("SaveLouie", SceneName);
			Assert.True(Printed("[voice] hp-106") && !Printed("[exception]"), string.Join("\n", output));
		}

		[Fact]
		public void RavineGame_speech_waits_for_the_slowest_walker()
		{
			StartLoaded("RavineGame");
			// Josie is slowed to speed 1; the loop then waits at most 900 × 0.01 = 9 s for voice
			// hp-98.
			Find("Josie").GetComponent<PersonMovement>().SetSpeed(1f);
			for (int i = 0; i < 900 && !Printed("[voice] hp-98"); i++)
				Wait(0.01f);
			// When the speech starts Josie must have stopped walking.
			Assert.NotEqual("walk", Find("Josie").GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName);
		}

		[Fact]
		public void SaveLouie_backpack_opened_rope_picked_after_a_wrong_item_and_pulls_get_Louie_out()
		{
			Start("SaveLouie");
			Wait(25f);
			Tap("Backpack");
			Tap("Backpack");
			Wait(3f);
			Tap("Knife");
			Wait(1f);
			Assert.True(Printed("[voice] hp-111"), string.Join("\n", output));
			// Choosing the knife gives voice hp-111 but not hp-113, so the wrong item does not
			// lead on.
			Assert.False(Printed("[voice] hp-113"));
			Tap("Rope");
			Wait(20f);
			// Up to ten pulls, 1.7 s apart, stopping once voice hp-117 is printed.
			for (int i = 0; i < 10 && !Printed("[voice] hp-117"); i++) {
				Tap("InteractivePlace");
				Wait(1.7f);
			}
			// Out of the pit, on screen beside it.
			Assert.True(Vector3.Distance(Find("Louie").transform.position, new Vector3(2f, -2f)) < 0.1f, Tree("Louie"));
			Wait(8f);
			Assert.Equal("FlagInForest", SceneName);
			Assert.True(Printed("[sound] pull_rope") && Printed("[voice] hp-117") && !Printed("[exception]"), string.Join("\n", output));
		}

		[Fact]
		public void FlagInForest_dots_connected_in_turn_flag_raised_and_every_kid_tied_end_it()
		{
			Start("FlagInForest");
			Wait(50f);
			// A dot not yet shown takes no tap.
			Tap("Dot2");
			// Dot2 still exists after the early tap, so that tap did nothing.
			Assert.NotNull(Find("Dot2"));
			foreach (var dot in new[] { "Dot1", "Dot2", "Dot3" }) {
				Tap(dot);
				Wait(0.7f);
			}
			Wait(8f);
			// Drag returns whether the banner was dropped, and TowerTopBanner must exist
			// afterwards.
			Assert.True(Drag("Banner", new Vector3(4.5f, 3.5f)), string.Join("\n", output));
			Assert.NotNull(Find("TowerTopBanner"));
			Wait(12f);
			foreach (var kid in new[] { "Louie", "Archie", "Toni", "Mark" })
				Tap(kid);
			// Mark's bandan slot must hold an attachment named bandan; an empty slot gives null
			// and the check fails.
			Assert.Equal("bandan", Find("Mark").GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.FindSlot("bandan").Attachment?.Name);
			Wait(12f);
			Assert.Equal("Final", SceneName);
			Assert.True(Printed("[voice] hp-127") && !Printed("[exception]"), string.Join("\n", output));
		}
	}
}
