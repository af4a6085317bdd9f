/*
 * Marked with the scene-offer attribute, this purchase offer's scene set holds only the pairing
 * scene, and the scene it offers is the new purchase scene.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.SceneManagement;

namespace OBTAVEL.PurchaseDialogue
{
	[InitializeSceneOffer]
	public class PurchaseOffer: PurchaseBaseOffer 
	{							
		private readonly HashSet<string> purchase_dialogue_after = new HashSet<string>
		{
			Scenes.Pairing
		};

		public override HashSet<string> ScenesList()
		{
			return purchase_dialogue_after;
		}
			
		public override string OfferScene() 
		{						
			return Scenes.PurchaseMeNew.ToString();
		}
	}
}
