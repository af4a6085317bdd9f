/*
 * Marked with the scene-offer attribute, the interstitial ad offer gets one fixed scene set: the
 * none, main menu, rate, purchase and home ads scenes, plus five entry and intro scenes.
 * ScenesList returns that same set instance on every call.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.Extensions;
using OBTAVEL.ADS.Core;

namespace OBTAVEL.SceneManagement
{
    [InitializeSceneOffer]
    public class InterstitialAdsOffer: InterstitialAdsBaseOffer 
    {
        private readonly HashSet<string> not_allowed_interstitial = new HashSet<string> {
            Scenes.None,
            Scenes.MainMenu,
            Scenes.RateMeScene,
            Scenes.PurchaseMeNew,
            Scenes.HomeADSBox,
			
            Scenes.BerriesEntry,
            Scenes.Intermediate,
            Scenes.Intro,
            Scenes.MushroomsEntry,
            Scenes.TiesDistribution,
        };

        public override HashSet<string> ScenesList() {
            return not_allowed_interstitial;
        }
    }
}
