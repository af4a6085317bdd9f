/*
 * Plays the middle scenes of the game by tapping and dragging named objects through Host.Game,
 * which is imported statically. Each test checks the scene that follows and what the kids wear or
 * do. Every test starts at its own scene and relies mostly on fixed waits for the game's speech
 * and walks to finish.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;
using static Host.Game;

namespace Game.Tests
{
	public class Games2Tests : GameTest
	{
		/// <summary>
		/// Gives the name of the attachment in the person's bandan slot, or null when the slot
		/// shows none, so a kid without a tie gives null rather than throwing.
		/// </summary>
		static string Tie(string person) => Find(person).GetComponent<SkeletonAnimation>().skeleton.FindSlot("bandan").Attachment?.Name;

		[Fact]
		public void TiesDistribution_gives_each_kid_a_red_tie_then_goes_on()
		{
			Start("TiesDistribution");
			Wait(30f);
			foreach (var kid in new[] { "Louie", "Louie", "Archie", "Toni" })
				Tap(kid);
			Wait(3f);
			Assert.Equal("TiesDistribution", SceneName);
			Assert.Equal("bandan1", Tie("Louie"));
			Assert.NotEqual("bandan1", Tie("Mark"));
			Tap("Mark");
			Wait(3f);
			Assert.Equal("Pairing", SceneName);
		}

		[Fact]
		public void TiesDistibution2_whistles_the_kids_in_then_gives_blue_ties()
		{
			Start("TiesDistibution2");
			Wait(12f);
			for (int i = 1; i <= 4; i++) {
				Tap("Leonard");
				Wait(12f);
				// A tap where Mark stands in the row is not a tap on Papa.
				Tap("PathMark/Point");
				// Each Leonard tap should add exactly one whistle line, so after the i-th round
				// the count is i. A whistle from the PathMark tap would push it past.
				Assert.Equal(i, output.FindAll(l => l.Contains("[sound] whistling")).Count);
			}
			Wait(13f);
			Assert.Equal("TiesDistibution2", SceneName);
			foreach (var kid in new[] { "Louie", "Archie", "Toni", "Mark" })
				Tap(kid);
			Assert.Equal("bandan2", Tie("Mark"));
			Wait(8f);
			Assert.Equal("TimeToSleep", SceneName);
		}

		[Fact]
		public void Pairing_sends_everyone_to_a_pair_then_goes_on()
		{
			Start("Pairing");
			Wait(12f);
			foreach (var kid in new[] { "Hippo", "George", "Louie", "Archie", "Mark", "Louie" })
				Tap(kid);
			Wait(10f);
			// A tap on Mark in his place sends no one: Toni still waits for hers.
			Tap("Mark");
			Wait(1f);
			Assert.False(Find("Toni").GetComponent<PersonPairing>().inPosition);
			Assert.Equal("Pairing", SceneName);
			Tap("Toni");
			Wait(12f);
			Assert.True(Printed("whistling") && Printed("hp-1"));
			// The remove-ads offer comes in between; its Close leads on to Crossing.
			Assert.Equal("PurchaseMeNew", SceneName);
			Tap("Close");
			Wait(2f);
			Assert.Equal("Crossing", SceneName);
		}

		[Fact]
		public void Crossing_fells_the_tree_with_taps_then_everyone_crosses()
		{
			Start("Crossing");
			Wait(20f);
			for (int i = 0; i < 3; i++)
				Tap("Tree");
			Assert.True(Printed("tree_fall"));
			Wait(12f);
			foreach (var person in new[] { "Leonard", "Josie", "George", "Hippo", "Louie", "Archie", "Toni", "Mark" }) {
				Tap(person);
				Wait(7f);
				Tap(person);
				Wait(3.5f);
				Tap(person);
				Wait(3.5f);
			}
			Wait(10f);
			Assert.Equal("BerriesEntry", SceneName);
		}

		[Fact]
		public void Crossing_in_hard_mode_fells_the_tree_by_a_swipe_not_taps()
		{
			try {
				Start("Crossing");
				// The mode is static, so it is set after Start and put back to Easy in finally,
				// which keeps later tests on easy taps.
				GameProperties.interactibleMode = InteractibleMode.Hard;
				Wait(20f);
				for (int i = 0; i < 4; i++)
					Tap("Tree");
				Assert.False(Printed("tree_fall"));
				// In hard mode the four taps felled nothing; this drag from the tree toward (-1.5,
				// 2.5) is the swipe that does.
				Drag("Tree", new Vector3(-1.5f, 2.5f));
				Assert.True(Printed("tree_fall"));
			}
			finally {
				GameProperties.interactibleMode = InteractibleMode.Easy;
			}
		}

		[Fact]
		public void BerriesEntry_plays_through_faster_when_taps_skip_speech()
		{
			Start("BerriesEntry");
			Wait(1f);
			// Makes up to 50 taps 0.4 s apart, about 20 s at most, and stops as soon as the scene
			// changes.
			for (int i = 0; i < 50 && SceneName == "BerriesEntry"; i++) {
				Tap("Hippo");
				Wait(0.4f);
			}
			Assert.True(Printed("hp-51"));
			Assert.Equal("BerriesShooter", SceneName);
		}

		[Fact]
		public void BerriesEntry_speech_waits_for_a_slower_walker()
		{
			StartLoaded("BerriesEntry");
			// StartLoaded returns before the scene's objects have started, so the slower speed is
			// in place before Mark begins walking.
			Find("Mark").GetComponent<PersonMovement>().SetSpeed(1f);
			for (int i = 0; i < 900 && !Printed("[voice] hp-48"); i++)
				Wait(0.01f);
			// Mark has walked his whole way in before Hippo speaks.
			Assert.Equal(5.1f, Find("Mark").transform.position.x, 2);
		}
	}
}
