/*
 * Marked with the scene-offer attribute, this offer names the home ads box scene, carries only the
 * final scene in its scene set, and reports float.MaxValue as its interval for every scene.
 * ForceShowNextScene looks up the loader's registered instance and sets its force flag, or adds a
 * new forced instance when none is found.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.Extensions;
using OBTAVEL.SceneManagement;

namespace OBTAVEL.PopularNotify
{
	[InitializeSceneOffer]
	public class HomeAdsOffer: HomeAdsBaseOffer
	{			
		private readonly HashSet<string> home_ads_after_end = new HashSet<string>
		{
			Scenes.Final
		};

		public HomeAdsOffer() : base(false) 
		{
			
		}
		
		public HomeAdsOffer(bool is_force_show) : base(is_force_show)
		{
		}
		
		public override HashSet<string> ScenesList()
		{
			return home_ads_after_end;
		}
		
		public override string OfferScene()
		{
			return Scenes.HomeADSBox.ToString();
		}
		
		public override float Interval(string current_scene)
		{
			return float.MaxValue;
		}
		
		
		public static void ForceShowNextScene()
		{
			HomeAdsOffer home_ads_offer = SceneLoaderBase.FindOffer<HomeAdsOffer>();
			if (home_ads_offer == null) {
				// No instance is registered yet, so a new one is added with the force flag already
				// set through the constructor.
				SceneLoaderBase.AddOffer(new HomeAdsOffer(true));
			} else {
				// Reuses the registered instance so the loader never holds two of these offers.
				home_ads_offer.is_force_show = true;
			}
		}
	}
}
