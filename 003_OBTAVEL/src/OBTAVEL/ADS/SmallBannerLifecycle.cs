/*
 * Restricts where the small banner ad appears. A single instance is registered with ServiceFade
 * when static awake runs. For each scene query it answers false for a fixed set of scene names and
 * otherwise leaves the decision to the base lifecycle.
 */
using OBTAVEL.ADS.Core;
using OBTAVEL.SceneManagement;
using System.Collections.Generic;

namespace OBTAVEL.ADS {
	public class SmallBannerLifecycle : SmallBannerAdLifecycle {

		[AwakeStatic]
		public new static void StaticAwake() {
			AwakeStatic.Done(typeof(SmallBannerLifecycle));
			ServiceFade.AddReceiver(new SmallBannerLifecycle());
		}

		/// <summary>
		/// Names of the scenes where the banner is always hidden, whatever the base class would
		/// decide.
		/// </summary>
		private readonly HashSet<string> not_allowed_scenes;

		public SmallBannerLifecycle() {
			not_allowed_scenes = new HashSet<string> 
			{
				OBTAVEL.Scenes.MainMenu,
				OBTAVEL.Scenes.PurchaseMeNew,
				OBTAVEL.Scenes.RateMeScene,

				OBTAVEL.Scenes.HomeADSBox,
				OBTAVEL.Scenes.Map,

				OBTAVEL.Scenes.BerriesShooter,
				OBTAVEL.Scenes.Crossing,
				OBTAVEL.Scenes.DressScout,
				OBTAVEL.Scenes.TimeToSleep,
				OBTAVEL.Scenes.BoilerGame,
				OBTAVEL.Scenes.BonfireGame,
				OBTAVEL.Scenes.TiesDistibution2,
				OBTAVEL.Scenes.WakeUpToni,
				OBTAVEL.Scenes.BerriesEntry,
				OBTAVEL.Scenes.MushroomsEntry,
				OBTAVEL.Scenes.Final,
				OBTAVEL.Scenes.FlagInForest
			};
		}

		protected override bool IsVisibleOnScene(string scene_name) {
			if(not_allowed_scenes.Contains(scene_name)) {
				return false;
			} else {
				return base.IsVisibleOnScene(scene_name);
			}
		}
	}
}
