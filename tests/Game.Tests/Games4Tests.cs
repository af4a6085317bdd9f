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
			GameProperties.interactibleMode = InteractibleMode.Hard;
			try {
				Start("TimeToSleep");
				Wait(12f);
				Drag("Toni", new Vector3(-5f, 2f));
				Wait(1f);
				Assert.True(Find("Toni") != null, string.Join("\n", output) + Tree());
				// The kids wander and may overlap: a press takes the topmost one.
				for (int i = 0; i < 8; i++)
					foreach (var kid in new[] { "Louie", "Archie", "Toni", "Mark" })
						Drag(kid, new Vector3(5.5f, 1f));
				Assert.Null(Find("Toni"));
				Wait(8f);
				Assert.Equal("TimeToSleep2", SceneName);
				Assert.True(Printed("[voice] hp-91") && !Printed("[exception]"), string.Join("\n", output));
			}
			finally {
				GameProperties.interactibleMode = InteractibleMode.Easy;
			}
		}

		[Fact]
		public void TimeToSleep2_a_cricket_under_a_leaf_is_quieted_only_after_the_leaf_turns()
		{
			Start("TimeToSleep2");
			Wait(10f);
			Tap("Cricket3");
			Tap("Leaf1");
			Tap("Cricket1");
			Assert.Equal("signal", Find("Cricket1").GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName);
			Wait(1f);
			Tap("Cricket1");
			Tap("Leaf2");
			Wait(1f);
			Assert.Equal("TimeToSleep2", SceneName);
			Tap("Cricket2");
			Wait(8f);
			Assert.Equal("Intermediate2", SceneName);
			Assert.True(Printed("[voice] hp-96") && !Printed("[exception]"), string.Join("\n", output));
		}
	}
}
