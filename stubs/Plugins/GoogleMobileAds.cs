// Stand-in for the Google Mobile Ads plug-in: the types that the game's GoogleMobileAds fragments name but do not define.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest { }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs { }
}
