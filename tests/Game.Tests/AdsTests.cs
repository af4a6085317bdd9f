using System.Reflection;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A run of the game starts with fresh scene offers, though the test process (and the game's statics) outlives it.
	static class Offers
	{
		internal static void Reset() => typeof(SceneLoaderBase).GetField("offers_list", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public class AdsTests : GameTest
	{
		int Index(string text) => output.FindIndex(line => line.Contains(text));

		[Fact]
		public void Interstitial_holds_the_switch_with_the_game_paused_until_it_closes()
		{
			Offers.Reset();
			Start("RavineGame");
			Host.Game.Wait(1f);
			Assert.True(Printed("[ad] banner shown"), string.Join("\n", output));
			output.Clear();
			SceneLoader.SwitchToScene(Scenes.FlagInForest);
			Host.Game.Wait(1f);
			Assert.Equal("RavineGame", Host.Game.SceneName);
			Assert.Equal(0f, Time.timeScale);
			Host.Game.Wait(3f);
			Assert.Equal("FlagInForest", Host.Game.SceneName);
			Assert.Equal(1f, Time.timeScale);
			int hidden = Index("[ad] banner hidden"), shown = Index("[ad] interstitial shown"), closed = Index("[ad] interstitial closed");
			Assert.True(hidden >= 0 && hidden < shown && shown < closed && closed < Index("[scene] loading FlagInForest"), string.Join("\n", output));
			Assert.False(Printed("[ad] banner shown"));
		}

		[Fact]
		public void Final_leads_once_a_run_through_the_house_ads_to_MainMenu()
		{
			Offers.Reset();
			Start("Final");
			Host.Game.Wait(15f);
			Assert.True("HomeADSBox" == Host.Game.SceneName, string.Join("\n", output));
			Assert.False(Printed("[ad] interstitial shown"));
			Assert.True(Host.Game.Tap("Close"));
			Host.Game.Wait(2f);
			Assert.Equal("MainMenu", Host.Game.SceneName);
			SceneLoader.SwitchToScene(Scenes.Final);
			Host.Game.Wait(2f);
			SceneLoader.SwitchToScene(Scenes.MainMenu);
			Host.Game.Wait(5f);
			Assert.Equal("MainMenu", Host.Game.SceneName);
		}
	}
}
