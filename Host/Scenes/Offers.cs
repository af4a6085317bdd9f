// The offer scenes that the scene switch puts between two scenes (house ads after Final, the remove-ads dialogue after
// Pairing, the rate-me dialog after BerriesShooter), the main menu's purchase buttons and the tap blocker over the banner.
using OBTAVEL;
using OBTAVEL.ADS;
using OBTAVEL.IAP;
using RateMePlugin;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		[Scene("HomeADSBox")]
		static void HomeADSBox()
		{
			Camera2D();
			var canvas = Navigation.UICanvas();
			Navigation.UI("HouseAd", canvas, Vector2.zero, new Vector2(600f, 300f), typeof(Image), typeof(OpenURL));
			Navigation.UIButton<OBTAVEL.PopularNotify.HomeAdsCloseButton>("Close", canvas, new Vector2(540f, 280f), new Vector2(160f, 80f));
		}

		[Scene("PurchaseMeNew")]
		static void PurchaseMeNew()
		{
			Camera2D();
			var canvas = Navigation.UICanvas();
			Navigation.UI("Buy", canvas, Vector2.zero, new Vector2(300f, 120f), typeof(Image), typeof(PurchaseButton));
			Navigation.UIButton<OBTAVEL.PurchaseDialogue.PurchaseCloseButton>("Close", canvas, new Vector2(540f, 280f), new Vector2(160f, 80f));
		}

		// The dialog in scene mode: the prompt, five stars left to right (four and five are positive), rate and close.
		[Scene("RateMeScene")]
		static void RateMeScene()
		{
			Camera2D();
			var canvas = Navigation.UICanvas();
			Navigation.UI("RateMeText", canvas, new Vector2(0f, 150f), new Vector2(800f, 100f), typeof(Text), typeof(TextScript));
			for (int i = 1; i <= 5; i++)
				Navigation.UI("Star" + i, canvas, new Vector2(i * 120f - 360f, 0f), new Vector2(100f, 100f), typeof(StarScript)).GetComponent<StarScript>().positive = i >= 4;
			Navigation.UI("Rate", canvas, new Vector2(0f, -200f), new Vector2(200f, 80f), typeof(Image), typeof(RateButtonScript));
			Navigation.UI("Close", canvas, new Vector2(540f, 280f), new Vector2(80f, 80f), typeof(Image), typeof(CloseButton));
		}

		[Scene("MainMenu")]
		static void MainMenuPurchases()
		{
			var canvas = GameObject.Find("Canvas").transform;
			Navigation.UI("RemoveAds", canvas, new Vector2(-540f, 280f), new Vector2(160f, 80f), typeof(Image), typeof(PurchaseAdsButton));
			Navigation.UI("Restore", canvas, new Vector2(-540f, 180f), new Vector2(160f, 80f), typeof(Image), typeof(RestorePurchaseButton));
		}

		// The tap blocker over the banner, in the scenes with a banner and nothing to tap at the bottom.
		[Scene("Intermediate")][Scene("Intermediate2")]
		static void BannerCollider() => Child("BannerCollider", null, typeof(BoxCollider2D), typeof(BannerPannelCollider));
	}
}
