using OBTAVEL;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RateMeTests : GameTest
	{
		bool ShowsDialogAfterBerriesShooter()
		{
			SceneLoader.SwitchToScene(Scenes.MushroomsEntry);
			Host.Game.Wait(2f);
			return Host.Game.SceneName == "RateMeScene";
		}

		// A close is counted and leads on; the offer comes again after its interval, and the fifth star opens the store
		// once, though Rate is tapped before its delay ends.
		[Fact]
		public void BerriesShooter_asks_for_stars_and_the_fifth_opens_the_store()
		{
			Start("BerriesShooter");
			Host.Game.Wait(2f);
			Assert.True(ShowsDialogAfterBerriesShooter(), string.Join("\n", output));
			Assert.Contains("five stars", Host.Game.Tree("RateMeText"));
			Assert.True(Printed("[voice] rateme_English"));
			Assert.True(Host.Game.Tap("Close"));
			Host.Game.Wait(2f);
			Assert.Equal("MushroomsEntry", Host.Game.SceneName);
			Assert.Equal(1, PlayerPrefs.GetInt("RateMeModule:closed"));
			Assert.False(Printed("[url]"));
			SceneLoader.SwitchToScene(Scenes.BerriesShooter);
			Host.Game.Wait(60f);
			Assert.True(ShowsDialogAfterBerriesShooter(), string.Join("\n", output));
			Assert.True(Host.Game.Tap("Star5"));
			Assert.True(Host.Game.Tap("Rate"));
			Host.Game.Wait(2f);
			Assert.Single(output.FindAll(line => line.Contains("[url] market://details?id=")));
			Assert.Equal("MushroomsEntry", Host.Game.SceneName);
			Assert.Equal(1, PlayerPrefs.GetInt("RateMeModule:positive"));
		}

		// Close after the fifth star rates once and leads on once.
		[Fact]
		public void Close_after_the_fifth_star_tells_the_close_once()
		{
			Start("BerriesShooter");
			Host.Game.Wait(2f);
			Assert.True(ShowsDialogAfterBerriesShooter(), string.Join("\n", output));
			int closes = 0;
			RateMePlugin.RateMeModule.OnCloseDialogue += rated => closes++;
			Assert.True(Host.Game.Tap("Star5"));
			Assert.True(Host.Game.Tap("Close"));
			Host.Game.Wait(2f);
			Assert.Equal(1, closes);
			Assert.Equal("MushroomsEntry", Host.Game.SceneName);
		}
	}
}
