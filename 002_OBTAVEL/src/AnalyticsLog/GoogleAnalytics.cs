/*
 * Sends analytics hits to Google Analytics as HTTP GET requests. StaticAwake builds, once, the URL
 * pieces that every hit shares: a prefix with the system language, and a client block with screen
 * size, app name, tracking id, escaped device UID and a platform-prefixed version. It then
 * subscribes HandleAnalyticsEvent to AnalyticsManager.OnLogEvent. HandleAnalyticsEvent maps event
 * names to a category and action and forwards them to LogEvent or LogScreen. Those methods and
 * LogError join prefix, hit type, client block, hit fields and a fixed suffix, and hand the URL to
 * the Process coroutine; because they read the cached fields, StaticAwake must run first.
 */
using UnityEngine;
using System.Text;
using System.Collections;

namespace OBTAVEL.AnalyticsLog {

	/// <summary>
	/// Отправка статистики в Google Analytics
	/// </summary>
	public static class GoogleAnalytics {
		const string DefaultID = "UA-00000000-1";

		const string urlEndInfo = "&qt=2500&z=185";

		static string AppVersion;
		static string clientID;
		static string urlPrefix;
		static string urlClienInfo;

		[AwakeStatic(true)]
		public static void StaticAwake() {
			AwakeStatic.Done(typeof(GoogleAnalytics));

			var analytics_id = GetAnalyticsID();

			if(OBTAVELSettings.settings.analytics_manager_debug) {
				Debug.Log("GoogleAnalytics: started with id=" + analytics_id);
			}
			var AppName = ConstSettings.GetApplicationAlias();
			AppVersion = Application.version;
			clientID = WWW.EscapeURL(Utils.GetUID());
			// Built before AppName is escaped, so the raw name goes into the version; for example
			// Android, alias Game and version 1.2 give a_Game_1.2, which is then escaped.
			AppVersion = GetPlatform() + AppName + "_" + AppVersion;
			AppName = WWW.EscapeURL(AppName);
			AppVersion = WWW.EscapeURL(AppVersion);
			urlPrefix = new StringBuilder("http://www.google-analytics.com/collect?v=1&ul=").Append(Application.systemLanguage.ToString().ToLower()).ToString();
			urlClienInfo = new StringBuilder("&sr=")
				.Append(Screen.width)
				.Append("x")
				.Append(Screen.height)
				.Append("&an=")
				.Append(AppName)
				.Append("&tid=")
				.Append(WWW.EscapeURL(analytics_id))
				.Append("&aid=")
				.Append(AppName)
				.Append("&cid=")
				.Append(clientID)
				.Append("&_u=.sB&av=")
				.Append(AppVersion)
				.Append("&_v=ma1b3")
				.ToString();
			AnalyticsManager.OnLogEvent += HandleAnalyticsEvent;
		}

		/// <summary>
		/// Falls back to DefaultID on platforms other than Android and iPhone, and when the
		/// configured id is null or empty; the result is trimmed.
		/// </summary>
		static string GetAnalyticsID() {
			string analytics_id;

			switch (Application.platform) {
			case RuntimePlatform.Android:
				analytics_id = OBTAVELSettings.settings.android_analytics_id;
				break;
			case RuntimePlatform.IPhonePlayer:
				analytics_id = OBTAVELSettings.settings.android_analytics_id;
				break;
			default:
				analytics_id = DefaultID;
				break;
			}
			if (string.IsNullOrEmpty(analytics_id)) {
				analytics_id = DefaultID;
			}
			return analytics_id.Trim();
		}

		static string GetPlatform() {
			var platform_prefix = "";
			switch (Application.platform) {
			case RuntimePlatform.Android:
				platform_prefix = "a";
				break;

			case RuntimePlatform.IPhonePlayer:
				platform_prefix = "i";
				break;

			case RuntimePlatform.WSAPlayerX86:
			case RuntimePlatform.WSAPlayerX64:
			case RuntimePlatform.WSAPlayerARM:
				platform_prefix = "w";
				break;

			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
				platform_prefix = "editor";
				break;

			case RuntimePlatform.WebGLPlayer:
				platform_prefix = "web";
				break;

			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.LinuxPlayer:
				platform_prefix = "PC";
				break;
			}

			// The underscore is added only when a prefix was set, so unlisted platforms add
			// nothing to the version string.
			if (!string.IsNullOrEmpty(platform_prefix))
				platform_prefix += "_";

			return platform_prefix;
		}

		public static void LogScreen(string title) {
			// Screen names carry the version string as a prefix, for example a_Game_1.2_Menu
			// before escaping.
			title = AppVersion + "_" + title;
			title = WWW.EscapeURL(title);
			CoroutineHandler.Start(Process(urlPrefix + "&t=appview" + urlClienInfo + "&cd=" + title + urlEndInfo));
		}

		public static void LogEvent(string titleCat, string titleAction, string titleLabel = "", int value = 0) {
			titleCat = WWW.EscapeURL(titleCat);
			titleAction = WWW.EscapeURL(titleAction);
			// The literal label CLIENT_ID is swapped for the escaped client id; any other label is
			// inserted as given.
			titleLabel = (titleLabel == "CLIENT_ID") ? clientID : titleLabel;
			CoroutineHandler.Start(Process(urlPrefix + "&t=event" + urlClienInfo + "&ec=" + titleCat + "&ea=" + titleAction + "&ev=" + value + "&el=" + titleLabel + urlEndInfo));
		}

		public static void LogError(string description, bool isFatal) {
			description = WWW.EscapeURL(description);
			CoroutineHandler.Start(Process(urlPrefix + "&t=exception" + urlClienInfo + "&exd=" + description + "&exf=" + ((isFatal) ? "1" : "0") + urlEndInfo));
		}

		/// <summary>
		/// Waits for the request to finish, logs any error, and disposes the WWW object when the
		/// coroutine ends.
		/// </summary>
		static IEnumerator Process(string url) {
			using (WWW www = new WWW(url)) {
				yield return www;
				if (string.IsNullOrEmpty(www.error) == false) {
					Debug.LogError("GoogleAnalytics: error sending event - " + www.error);
				}
			}
		}

		public static void HandleAnalyticsEvent(string _event, string _message) {
			string titleCat = null, titleAction = null, titleLabel = "";
			int value = 0;
			// LogScreen returns early because screen views use their own hit type; all other cases
			// fall through to a single event hit with an empty label and value 0.
			switch (_event) {
			case "LogScreen":
				LogScreen(_message);
				return;
			case "CloseApplication":
			case "StartApplication":
				titleCat = _event.ToString();
				titleAction = _event.ToString();
				break;

			case "OpenPub":
				titleCat = "Promo";
				titleAction = "OpenURL " + Application.platform.ToString() + ": MoreGames";
				break;

			case "OpenPromo":
				titleCat = "Promo";
				titleAction = "OpenURL " + Application.platform.ToString() + ": " + _message;
				break;

			case "LevelComplete":
				titleCat = "LevelComplete";
				titleAction = _message;
				break;
			default:
				titleCat = _event.ToString();
				titleAction = _message;
				break;
			}
			LogEvent(titleCat, titleAction, titleLabel, value);
		}
	}
}
