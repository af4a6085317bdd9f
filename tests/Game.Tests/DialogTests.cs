/*
 * Checks the pause, settings and quit dialogs and the update prompt by tapping UI paths, then
 * reading Time, DOTween values, the quality level and the printed log. Two tests restart the game
 * in the same data folder to see what it kept. The last test answers the version check from a
 * local listener.
 */
using System.Net;
using System.Text;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DialogTests : GameTest
	{
		static string TextOf(string path) => Host.Game.Find(path)?.GetComponent<UnityEngine.UI.Text>()?.text;

		[Fact]
		public void Pause_button_stops_time_and_the_panel_resumes_it()
		{
			Start("Pairing");
			Host.Game.Wait(3f);
			float x = 0f;
			// SetUpdate(true) makes this tween run on unscaled time, so the zero time scale alone
			// would not stop it. x staying put during the wait shows that the pause also holds
			// tweens.
			DOTween.To(() => x, v => x = v, 1f, 1f).SetUpdate(true);
			Assert.True(Host.Game.Tap("PauseButton"));
			Assert.Equal(0f, Time.timeScale);
			float paused_at = Time.time, tweened = x;
			Host.Game.Wait(1f);
			Assert.Equal(paused_at, Time.time);
			Assert.Equal(tweened, x);
			Assert.True(Host.Game.Tap("Pause/Panel/Resume"));
			Assert.Equal(1f, Time.timeScale);
			Host.Game.Wait(0.5f);
			Assert.Null(Host.Game.Find("Pause/Panel"));
			Host.Game.Wait(1f);
			Assert.True(Time.time > paused_at && x == 1f);
		}

		[Fact]
		public void A_tween_paused_before_the_game_pause_stays_paused_after_resume()
		{
			Start("Pairing");
			Host.Game.Wait(3f);
			float x = 0f;
			// This tween is paused by hand about 0.3 s in. If resume restarted every tween, x
			// would go on to 1.
			var held = DOTween.To(() => x, v => x = v, 1f, 1f);
			Host.Game.Wait(0.3f);
			held.Pause();
			float held_at = x;
			Assert.True(Host.Game.Tap("PauseButton"));
			Assert.True(Host.Game.Tap("Pause/Panel/Resume"));
			Host.Game.Wait(1.5f);
			Assert.Equal(held_at, x);
		}

		[Fact]
		public void Game_pauses_while_an_interstitial_shows()
		{
			Start("TiesDistibution2");
			Host.Game.Wait(3f);
			Host.Game.Key(KeyCode.Escape);
			Host.Game.Wait(1.2f);
			Assert.True(Printed("[ad] interstitial shown"));
			Assert.Equal(0f, Time.timeScale);
			Assert.NotNull(Host.Game.Find("Pause/Panel"));
			Host.Game.Wait(3f);
			Assert.Equal("MainMenu", Host.Game.SceneName);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void Quality_chosen_in_the_settings_is_kept_after_a_restart()
		{
			Start();
			Host.Game.Wait(3f);
			Assert.True(Host.Game.Tap("SettingsButton"));
			Host.Game.Wait(0.5f);
			Assert.Null(Host.Game.Find("MoreGames/Button"));
			Assert.Equal("Medium", TextOf("Quality/Level"));
			// From Medium, four QualityUp taps reach Ultra, which QualitySettings reports as level
			// 5.
			for (int i = 0; i < 4; i++)
				Host.Game.Tap("QualityUp");
			Assert.Equal("Ultra", TextOf("Quality/Level"));
			Host.Game.Tap("Settings/Blocker");
			Host.Game.Wait(0.5f);
			Assert.Null(Host.Game.Find("Settings/Panel"));
			Assert.NotNull(Host.Game.Find("MoreGames/Button"));
			Assert.Equal(5, QualitySettings.GetQualityLevel());
			// Restarting with the same data folder shows that the level was saved, not just set
			// for the session.
			Start();
			Host.Game.Wait(3f);
			Assert.Equal(5, QualitySettings.GetQualityLevel());
		}

		[Fact]
		public void Escape_toggles_the_quit_dialog_and_accept_quits()
		{
			Start();
			Host.Game.Wait(3f);
			Host.Game.Key(KeyCode.Escape);
			Assert.False(string.IsNullOrEmpty(TextOf("WarningPanel(Clone)/Panel/Message")));
			// A second Escape closes the open dialog and a third reopens it; only Accept prints
			// [quit].
			Host.Game.Key(KeyCode.Escape);
			Host.Game.Wait(0.6f);
			Assert.Null(Host.Game.Find("WarningPanel(Clone)"));
			Host.Game.Key(KeyCode.Escape);
			Assert.False(Printed("[quit]"));
			Assert.True(Host.Game.Tap("WarningPanel(Clone)/Panel/Accept"));
			Assert.True(Printed("[quit]"));
		}

		[Fact]
		public void Update_button_shows_for_a_newer_version_and_opens_the_store()
		{
			Start();
			Host.Game.Wait(3f);
			Assert.Null(Host.Game.Find("UpdateApp"));
			using (var server = new HttpListener()) {
				// The first Start ran without this listener and showed no UpdateApp. The second
				// Start's version check reads the 2 served here, which makes the button appear.
				server.Prefixes.Add("http://127.0.0.1:18089/");
				server.Start();
				Task.Run(() => {
					var version = Encoding.ASCII.GetBytes("2");
					while (true) {
						var context = server.GetContext();
						context.Response.OutputStream.Write(version, 0, version.Length);
						context.Response.Close();
					}
				});
				Start();
				Host.Game.Wait(3f);
			}
			Assert.True(Host.Game.Tap("UpdateApp"));
			Assert.True(Printed("[url] market://details?id="));
		}
	}
}
