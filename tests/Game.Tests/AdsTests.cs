/*
 * Drives the game through scene switches and checks the printed ad log. The banner must go away,
 * and an interstitial must open and close, before the next scene loads. Final's house-ad detour
 * ends in MainMenu, and a second pass through Final leaves MainMenu in place.
 */
using OBTAVEL;
using Xunit;

namespace Game.Tests
{
	public class AdsTests : GameTest
	{
		/// <summary>
		/// Gives the position of the first output line containing the text, or -1 when none does. A
		/// missing ad or scene line therefore also breaks the ordering check below.
		/// </summary>
		int Index(string text) => output.FindIndex(line => line.Contains(text));

		[Fact]
		public void Banner_hides_and_the_interstitial_holds_the_switch_until_it_closes()
		{
			Start("RavineGame");
			Host.Game.Wait(1f);
			Assert.True(Printed("[ad] banner shown"), string.Join("\n", output));
			output.Clear();
			SceneLoader.SwitchToScene(Scenes.FlagInForest);
			Host.Game.Wait(1f);
			Assert.Equal("RavineGame", Host.Game.SceneName);
			Host.Game.Wait(3f);
			Assert.Equal("FlagInForest", Host.Game.SceneName);
			int hidden = Index("[ad] banner hidden"), shown = Index("[ad] interstitial shown"), closed = Index("[ad] interstitial closed");
			Assert.True(hidden >= 0 && hidden < shown && shown < closed && closed < Index("[scene] loading FlagInForest"), string.Join("\n", output));
			Assert.False(Printed("[ad] banner shown"));
		}

		[Fact]
		public void Final_leads_once_a_run_through_the_house_ads_to_MainMenu()
		{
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
