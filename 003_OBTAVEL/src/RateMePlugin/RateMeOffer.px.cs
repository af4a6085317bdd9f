/*
 * Marked with the scene-offer attribute, the rate-me offer's scene set holds only the berries
 * shooter scene, and the scene it offers is the rate-me scene.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL;
using OBTAVEL.SceneManagement;
using OBTAVEL.Extensions;

namespace RateMePlugin
{
	[InitializeSceneOffer]
	public class RateMeOffer: RataMeBaseOffer
	{
		private readonly HashSet<string> rate_me_after_end = new HashSet<string>
		{
			Scenes.BerriesShooter
		};

		public override HashSet<string> ScenesList() {
			return rate_me_after_end;
		}
		
		public override string OfferScene() {	
			return Scenes.RateMeScene.ToString();
		}
	}
}
