/*
 * Checks that analytics events leave the game both as a Google Analytics collect request over HTTP
 * and as a Unity Analytics log line. It also checks that a decimal in an event's message survives
 * a locale that writes decimals with a comma.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class AnalyticsTests : GameTest
	{
		[Fact]
		public void The_update_button_event_reaches_Google_Analytics_and_Unity_Analytics()
		{
			string folder = Path.Combine(Path.GetTempPath(), "obtavel-version-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "version.txt"), "2");
			var settings = File.ReadAllText(Path.Combine(Host.Game.Root, "002_OBTAVEL", "Resources", "OBTAVELSettings.json"));
			var version_url = System.Text.Json.JsonDocument.Parse(settings).RootElement.GetProperty("version_url").GetString();
			// The port comes from version_url in the game's settings file, so the game's version
			// check reaches this server and reads the 2 written above. That newer version is what
			// makes UpdateApp appear.
			using (new LocalServer(folder, new Uri(version_url).Port)) {
				Start();
				Host.Game.Wait(3f);
			}
			Directory.Delete(folder, true);
			Assert.True(Host.Game.Tap("UpdateApp"));
			Assert.True(Printed("[http] GET http://www.google-analytics.com/collect?v=1&ul=english&t=event&sr=1280x720&an=ScoutCamp&tid=UA-00000000-1"), string.Join("\n", output));
			Assert.True(Printed("&_u=.sB&av=a_ScoutCamp_1.0&_v=ma1b3&ec=FB_FMVSE_UPDATE_APP&ea=Click+Update+button&ev=0&el=&qt=2500&z=185"));
			Assert.True(Printed("[analytics] FB_FMVSE_UPDATE_APP {message=Click Update button}"));
		}

		// On a device whose locale writes 12,5 the message's 12.5 still goes as the number 12.5.
		[Fact]
		public void A_level_complete_value_goes_as_its_number_on_a_comma_locale()
		{
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			try {
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
				Start();
				OBTAVEL.AnalyticsManager.LogEvent(OBTAVEL.AnalyticsEvents.LevelComplete, "stars:3;time:12.5");
				Assert.True(Printed("[analytics] LevelComplete {stars=3, time=12,5}"), string.Join("\n", output));
			}
			finally {
				// Restored in finally so that a failed assert does not leave de-DE in place for
				// the tests that follow.
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}
	}
}
