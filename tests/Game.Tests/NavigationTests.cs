using System.Collections;
using System.Collections.Generic;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.Game;

namespace Game.Tests
{
	public class NavigationTests : GameTest
	{
		static IEnumerator Steps(List<string> steps)
		{
			steps.Add("loading");
			yield return null;
			steps.Add("loaded");
		}

		// MainMenu's Play, a GoToSceneButton: the screen fades out, the queued loadables load, the loading percent
		// shows on the fade, Map loads and the screen fades back in.
		[Fact]
		public void A_scene_button_fades_loads_the_queue_shows_the_percent_and_switches()
		{
			Start();
			Wait(1.5f);
			var steps = new List<string>();
			new LoadableObject.LoadableEnumerator(Steps(steps), "queued").LoadForNextScene();
			Assert.True(Tap("Play"));
			bool black = false;
			string percent = null;
			for (int i = 0; i < 60; i++) {
				EngineHost.Frame();
				var fade = Find("FadeScreen(Clone)");
				black |= fade != null && fade.GetComponent<CanvasGroup>().alpha == 1f && SceneName == "MainMenu";
				percent = Find("LoadingPercent")?.GetComponent<Text>().text ?? percent;
				if (SceneName == "Map")
					steps.Add("Map");
			}
			Assert.True(black);
			Assert.False(string.IsNullOrEmpty(percent));
			Assert.Equal(new[] { "loading", "loaded", "Map" }, steps.GetRange(0, 3));
			Assert.Null(Find("FadeScreen(Clone)"));
			Assert.False(SceneLoaderBase.IsLoadingLevel());
		}

		// Escape leads to MainMenu from a game scene (GameControllerBase) and from Map (SwitchBackToScene, after an ad);
		// the sleepless offer keeps the screen on in the scenes of its list only.
		[Theory]
		[InlineData("MushroomsEntry", SleepTimeout.NeverSleep)]
		[InlineData("Map", 60)]
		public void Escape_leads_to_MainMenu(string scene, int sleep)
		{
			Start(scene);
			Wait(1.5f);
			Assert.Equal(scene, SceneName);
			Assert.Equal(sleep, Screen.sleepTimeout);
			Key(KeyCode.Escape);
			Wait(3.5f);
			Assert.Equal("MainMenu", SceneName);
			Assert.Equal(60, Screen.sleepTimeout);
		}

		// TiesDistibution2's screen change: black, the interstitial when asked for and shown, the queue, then the
		// callback and back, in the same scene; without the ad it goes on at once.
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void Simulated_transition_loads_the_queue_then_calls_back_in_the_same_scene(bool ad)
		{
			Start("TiesDistibution2");
			Wait(1.5f);
			var steps = new List<string>();
			new LoadableObject.LoadableEnumerator(Steps(steps), "queued").LoadForNextScene();
			SceneLoaderBase.SimulateTransition(() => steps.Add("obscured"), ad);
			Wait(ad ? 4f : 1.5f);
			Assert.Equal(new[] { "loading", "loaded", "obscured" }, steps);
			Assert.Equal(ad, Printed("[ad] interstitial shown"));
			Assert.False(SceneLoaderBase.IsLoadingLevel());
			Assert.Equal("TiesDistibution2", SceneName);
			Assert.Null(Find("FadeScreen(Clone)"));
		}
	}
}
