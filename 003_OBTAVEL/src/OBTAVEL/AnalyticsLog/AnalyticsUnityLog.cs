/*
 * Forwards the project's analytics events to Unity Analytics. A static method marked AwakeStatic
 * subscribes Log to AnalyticsManager.OnLogEvent. Log renames some events and turns the message
 * into a parameter dictionary, then calls Analytics.CustomEvent.
 */
using OBTAVEL;
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

namespace OBTAVEL.AnalyticsLog
{
	/// <summary>
	/// Логирования аналитики.
	/// </summary>
	public static class AnalyticsUnityLog
	{
        /// <summary>
        /// Subscrbe for watch AnalyticsManager events.
        /// </summary>
        [AwakeStatic(true)]
        public static void Subscrbe()
        {
            AwakeStatic.Done(typeof(AnalyticsUnityLog));
            AnalyticsManager.OnLogEvent += Log;
        }

        /// <summary>
        /// Log the analytics to Unity Analytics.
        /// </summary>
        /// <param name="_event">Событие.</param>
        /// <param name="_message">Параметры события.</param>
        public static void Log(string _event, string _message) 
		{
			var param = new Dictionary<string, object>();
			string logEvent = null;

			switch(_event)
			{
			case "LogScreen":
				logEvent = _event;
				param.Add("screen", _message);
				break;
			
			case "CloseApplication":
			case "StartApplication":
				logEvent = _event;
				break;
			
			case "OpenPub":
				logEvent = "Promo";
				// OpenPub and OpenPromo share the Promo event and differ only by their key, which
				// includes the platform, such as "MoreGames Android".
				param.Add("MoreGames "+ Application.platform.ToString(), _message);
				break;
			
			case "OpenPromo":
				logEvent = "Promo";
				param.Add("OpenURL "+ Application.platform.ToString(), _message);
				break;
			
			case "LevelComplete":
				logEvent = _event;
				// The message is a list of key:value items separated by ';'.
				// "stars:3;time:12.5;mode:easy" gives stars 3f, time 12.5f and mode "easy". Items
				// with no key or no value are skipped, and keys must be unique because
				// Dictionary.Add throws on a repeat.
				string[] splts = _message.Split(';');
				for(int i = 0; i < splts.Length; i++)
				{
					string str = splts[i];
					if (!string.IsNullOrEmpty(str))
					{
						int dpos = str.IndexOf(':');
						if(dpos > 0 && dpos < str.Length - 1)
						{
							string key = str.Substring(0, dpos);
							string val = str.Substring(dpos + 1);
							object val_obj;
							float fval = 0;
							int ival = 0;
							if(float.TryParse(val, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out fval)) 
							{
								val_obj = fval;	
								UnityEngine.Debug.Log("UnityAnalytics: " + logEvent + " param " + key + " is float");
							}
							else if (int.TryParse(val, out ival))
							{
								val_obj = ival;
								UnityEngine.Debug.Log("UnityAnalytics: " + logEvent + " param " + key + " is int");
							} 
							else 
							{
								val_obj = val;
								UnityEngine.Debug.Log("UnityAnalytics: " + logEvent + " param " + key + " is string");
							}
							param.Add(key, val_obj);
						}
					}
				}
				break;

			default:
				logEvent = _event;
				param.Add("message", _message);
				break;
			}

			// An empty or null event name reaches only the default case and is dropped here.
			if(!string.IsNullOrEmpty(logEvent))
				UnityEngine.Analytics.Analytics.CustomEvent(logEvent, param);
		}
	}
}
