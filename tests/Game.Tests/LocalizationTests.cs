/*
 * Switching the language to Russian is checked through the quit warning's text before the switch,
 * after it, and after a fresh Start that must keep the choice.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LocalizationTests : GameTest
	{
		/// <summary>
		/// Escape opens the warning and a second Escape closes it again; if the message object is
		/// missing, the method returns null.
		/// </summary>
		string QuitText()
		{
			Host.Game.Key(KeyCode.Escape);
			Host.Game.Wait(0.5f);
			string text = Host.Game.Find("WarningPanel(Clone)/Panel/Message")?.GetComponent<Text>().text;
			Host.Game.Key(KeyCode.Escape);
			Host.Game.Wait(1f);
			return text;
		}

		[Fact]
		public void Choosing_Russian_reloads_the_texts_and_is_kept_at_the_next_start()
		{
			Start();
			Host.Game.Wait(2f);
			Assert.Equal("Do you want to quit?", QuitText());
			Assert.True(Host.Game.Tap("SettingsButton"));
			Host.Game.Wait(0.5f);
			Assert.Equal("English", Host.Game.Find("LangButton").GetComponent<Image>().sprite.name);
			// Ukrainian must not be offered in the language list.
			Assert.Null(Host.Game.Find("LangPanel/Content/Ukrainian"));
			Assert.True(Host.Game.Tap("LangButton"));
			Host.Game.Wait(1f);
			Assert.True(Host.Game.Tap("LangPanel/Content/Russian"));
			Host.Game.Wait(0.5f);
			Assert.Equal("Russian", Host.Game.Find("LangButton").GetComponent<Image>().sprite.name);
			Assert.Equal("Вы хотите выйти?", QuitText());

			Start();
			Host.Game.Wait(2f);
			Assert.Equal("Вы хотите выйти?", QuitText());
		}
	}
}
