/*
 * Serves generated asset bundles from a temporary folder over a local HTTP listener and checks how
 * the game downloads, caches, frees and reloads them. It also checks how the game waits while the
 * network is reported unreachable. MakeBundles zips the game's sound folders into three locale
 * bundles plus a manifest archive named Android. StartWithBundles points the game at the server
 * only for the length of one Start.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using OBTAVEL;
using Xunit;

namespace Game.Tests
{
	// A server on this machine that serves a folder's files, as the bundles' host does.
	public sealed class LocalServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly string url;

		public LocalServer(string folder, int port = 0)
		{
			if (port == 0) {
				// Port 0 lets the system pick a free loopback port. The probe is stopped at once
				// so the HttpListener can take that port.
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(url + "/");
			listener.Start();
			Task.Run(() => {
				while (listener.IsListening) {
					HttpListenerContext context;
					// Closing the listener in Dispose makes the waiting GetContext throw, which
					// ends this background loop.
					try { context = listener.GetContext(); } catch (Exception) { return; }
					// The request path maps straight onto the folder, so GET /english.locale reads
					// folder/english.locale. A missing file gets a 404 with no body.
					var file = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
					if (File.Exists(file)) {
						var data = File.ReadAllBytes(file);
						context.Response.ContentLength64 = data.Length;
						context.Response.OutputStream.Write(data, 0, data.Length);
					}
					else
						context.Response.StatusCode = 404;
					context.Response.Close();
				}
			});
		}

		public void Dispose() => listener.Close();
	}

	public class BundlesTests : GameTest
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "obtavel-bundles-" + Guid.NewGuid().ToString("N"));

		// The manifest bundle and the language and non-language bundles, made from the game's placeholder clips.
		public static string MakeBundles(string folder)
		{
			string sounds = Path.Combine(Host.Game.Root, "003_OBTAVEL", "Resources", "Sounds");
			Directory.CreateDirectory(folder);
			// Each bundle is a zip of one sound folder under the name the game requests. The first
			// test expects requests for the manifest, english.locale and nonlanguage.locale.
			foreach (var (bundle, dir) in new[] { ("english.locale", "MultiLanguage/English"), ("russian.locale", "MultiLanguage/Russian"), ("nonlanguage.locale", "NonLanguage") })
				ZipFile.CreateFromDirectory(Path.Combine(sounds, dir), Path.Combine(folder, bundle));
			// The manifest archive holds one JSON entry that lists the three bundle names.
			using (var zip = ZipFile.Open(Path.Combine(folder, "Android"), ZipArchiveMode.Create))
			using (var writer = new StreamWriter(zip.CreateEntry("AssetBundleManifest.json").Open()))
				writer.Write("{\"bundles\":[{\"name\":\"english.locale\"},{\"name\":\"russian.locale\"},{\"name\":\"nonlanguage.locale\"}]}");
			return folder;
		}

		void StartWithBundles(string url)
		{
			Host.SceneBuilders.bundles_url = url;
			// bundles_url is cleared in finally so that tests calling the plain Start never see a
			// server URL left over from this one.
			try { Start(); } finally { Host.SceneBuilders.bundles_url = null; }
		}

		[Fact]
		public void The_start_downloads_the_bundles_and_plays_their_voices_then_uses_the_cache()
		{
			using (var server = new LocalServer(MakeBundles(folder))) {
				StartWithBundles(server.url);
				Host.Game.Wait(3f);
				Assert.Equal("MainMenu", Host.Game.SceneName);
				foreach (var bundle in new[] { "/Android", "/english.locale", "/nonlanguage.locale" })
					Assert.True(Printed("[http] GET " + server.url + bundle), bundle);
				Assert.True(LocalizationManager.storage.TryGetSoundLang("hp-1", out var voice) && voice.length == 3f);
				Assert.True(Printed("[voice] hp-"));
				output.Clear();
				StartWithBundles(server.url);
				Host.Game.Wait(3f);
			}
			Directory.Delete(folder, true);
			// By now the server is gone and the folder deleted. No .locale request printed during
			// the second start means the bundles came from the cache.
			Assert.False(Printed(".locale"), string.Join("\n", output));
			Assert.True(LocalizationManager.storage.TryGetSoundLang("hp-1", out _));
		}

		[Fact]
		public void The_language_bundle_freed_from_memory_loads_again_when_its_language_is_asked_for()
		{
			using (var server = new LocalServer(MakeBundles(folder))) {
				StartWithBundles(server.url);
				Host.Game.Wait(3f);
				var storage = (OBTAVEL.AssetBundles.LocalizationBundles)LocalizationManager.storage;
				storage.LanguageBundleFreeMemory();
				Assert.False(storage.TryGetSoundLang("hp-1", out _));
				LocalizationManager.SetLanguage(Languages.Language.English);
				Host.Game.Wait(1f);
				Assert.True(Host.Game.Tap("Play"));
				Host.Game.Wait(3f);
				Assert.True(storage.IsLanguageReady());
				Assert.True(storage.TryGetSoundLang("hp-1", out _));
			}
			Directory.Delete(folder, true);
		}

		[Fact]
		public void Without_the_network_the_download_waits_with_a_prompt_and_goes_on_when_it_is_back()
		{
			using (var server = new LocalServer(MakeBundles(folder)))
				try {
					// Reachability is set before Start so the first check already sees no network.
					// The finally resets it because it is shared engine state.
					UnityEngine.EngineHost.Reachability = UnityEngine.NetworkReachability.NotReachable;
					StartWithBundles(server.url);
					Host.Game.Wait(3f);
					Assert.Equal("Waiting for network connection", Host.Game.Find("WarningPanel(Clone)/Panel/Message")?.GetComponent<UnityEngine.UI.Text>().text);
					Assert.False(Printed("[http] GET " + server.url));
					UnityEngine.EngineHost.Reachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
					Host.Game.Wait(3f);
					Assert.Equal("MainMenu", Host.Game.SceneName);
					Assert.True(Printed("[http] GET " + server.url + "/english.locale"));
				}
				finally {
					UnityEngine.EngineHost.Reachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
					Directory.Delete(folder, true);
				}
		}
	}
}
