using System;

namespace OBTAVEL
{
	// Hands each analytics event, by name, to the analytics services that listen.
	public static class AnalyticsManager
	{
		public static event Action<string, string> OnLogEvent;

		public static void LogEvent(AnalyticsEvents analytics_event, string message)
		{
			if (OnLogEvent != null)
				OnLogEvent(analytics_event.ToString(), message);
		}
	}
}
