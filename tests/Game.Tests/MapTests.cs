using System.Linq;
using OBTAVEL;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.Game;

namespace Game.Tests
{
	public class MapTests : GameTest
	{
		static bool Open(string point) => Find("Points/" + point).GetComponent<Button>().interactable;
		static float Shown(string path) => Find(path).GetComponent<Image>().color.a;

		// A fresh map makes Intro current and, after its time, opens it in the mode chosen in the menu.
		[Fact]
		public void A_fresh_map_opens_Intro_in_the_chosen_mode()
		{
			Start();
			Wait(1.5f);
			try {
				Tap("Hard");
				Tap("Play");
				Wait(1.5f);
				Assert.Equal("Map", SceneName);
				Assert.True(Open("Intro"));
				Assert.False(Open("DressScout"));
				Wait(7f);
				Assert.Equal("Intro", SceneName);
				Assert.Equal(InteractibleMode.Hard, GameControllerBase.Instance.interactibleMode);
			}
			finally {
				GameProperties.interactibleMode = InteractibleMode.Easy;
			}
		}

		// Intermediate, once played through, is done on the map: the way on is drawn dot by dot, then
		// TiesDistribution is current and opens.
		[Fact]
		public void A_finished_scene_is_done_on_the_map_and_the_next_opens()
		{
			Start();
			Wait(1.5f);
			foreach (var scene in Host.SceneBuilders.game_order.TakeWhile(s => s != Scenes.Intermediate))
				PlayerPrefs.SetInt(scene.ToString(), 1);
			Tap("Play");
			Wait(1.5f);
			Assert.True(Open("WakeUpMark") && Open("Intermediate"));
			Assert.False(Open("TiesDistribution"));
			Wait(7f);
			Assert.Equal("Intermediate", SceneName);
			Wait(15f);
			Assert.Equal("TiesDistribution", SceneName);
			Assert.Equal(1, PlayerPrefs.GetInt("Intermediate"));
			Key(KeyCode.Escape);
			Wait(1.5f);
			Tap("Play");
			Wait(1.5f);
			Assert.Equal("Map", SceneName);
			Assert.Equal(1f, Shown("Intermediate/Enabled"));
			Assert.False(Open("TiesDistribution"));
			var dots = Find("Way7").GetComponentsInChildren<Image>().Select(i => i.color.a).ToArray();
			Assert.Contains(1f, dots);
			Assert.Contains(0f, dots);
			Wait(1.5f);
			Assert.True(Open("TiesDistribution"));
			Assert.False(Open("Pairing"));
			Wait(7f);
			Assert.Equal("TiesDistribution", SceneName);
		}

		// With every point done the map opens nothing and the hint voice repeats each period.
		[Fact]
		public void A_map_all_done_repeats_the_hint()
		{
			Start();
			Wait(1.5f);
			foreach (var scene in Host.SceneBuilders.game_order)
				PlayerPrefs.SetInt(scene.ToString(), 1);
			Tap("Play");
			Wait(22f);
			Assert.Equal("Map", SceneName);
			Assert.True(Open("Final") && Shown("Final/Enabled") == 1f);
			Assert.Equal(2, output.Count(l => l.StartsWith("[voice] hp-128") || l.StartsWith("[voice] hp-129")));
		}
	}
}
