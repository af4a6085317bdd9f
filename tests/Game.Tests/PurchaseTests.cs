/*
 * Purchase tests use the remove-ads product. An unpaid answer must leave ads on and still go on to
 * Crossing; a paid purchase must stick across a new Start and silence both the ads and the offer.
 * Pay passes a paid purchase straight to the game's listener through reflection.
 */
using System;
using System.Reflection;
using OBTAVEL;
using OBTAVEL.IAP;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	public class PurchaseTests : GameTest
	{
		[Fact]
		public void Pairing_offers_no_ads_and_a_refused_purchase_goes_on_to_Crossing()
		{
			Start("Pairing");
			Host.Game.Wait(2f);
			// Leaving Pairing for Crossing first shows the PurchaseMeNew offer.
			SceneLoader.SwitchToScene(Scenes.Crossing);
			Host.Game.Wait(2f);
			Assert.Equal("PurchaseMeNew", Host.Game.SceneName);
			Assert.True(Host.Game.Tap("Buy"));
			Host.Game.Wait(2f);
			Assert.True(Printed("[purchase] asked com.example.scoutcamp.noads: not paid"), string.Join("\n", output));
			// The unpaid answer still leads on to the requested scene.
			Assert.Equal("Crossing", Host.Game.SceneName);
			Assert.False(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
			Assert.True(ManagerGoogle.IsAdmobEnabled());
		}

		// The store stand-in answers every purchase unpaid; here the game's own store listener is handed the paid purchase,
		// as a store that took the payment would.
		static void Pay(string sku)
		{
			const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Static;
			// The listener is read from the private static field iap_provider of
			// BillingManagerBase, and the controller from UnityIAPProvider's m_StoreController.
			var listener = (IStoreListener)typeof(BillingManagerBase).GetField("iap_provider", hidden).GetValue(null);
			var store = (IStoreController)typeof(UnityIAPProvider).GetField("m_StoreController", hidden).GetValue(null);
			// PurchaseEventArgs has no public constructor, so it is built through its non-public
			// one from the product with the given id.
			var purchase = Activator.CreateInstance(typeof(PurchaseEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { store.products.WithID(sku) }, null);
			listener.ProcessPurchase((PurchaseEventArgs)purchase);
		}

		// Paid: stored, ads off in this run and the next, no more offers or ads.
		[Fact]
		public void Paid_remove_ads_is_kept_and_silences_ads_and_offers()
		{
			Start();
			Host.Game.Wait(3f);
			Assert.True(Host.Game.Tap("RemoveAds"));
			Host.Game.Wait(1f);
			Assert.True(Printed("[purchase] asked com.example.scoutcamp.noads: not paid"), string.Join("\n", output));
			Pay("com.example.scoutcamp.noads");
			Host.Game.Wait(1f);
			Assert.Null(Host.Game.Find("RemoveAds"));
			Assert.False(ManagerGoogle.IsAdmobEnabled());
			// A new Start checks that the purchase was stored, not only held in this run.
			Start("Pairing");
			Host.Game.Wait(2f);
			Assert.True(BillingManager.IsProductPurchased(Products.SKU_ADMOB));
			SceneLoader.SwitchToScene(Scenes.Crossing);
			Host.Game.Wait(2f);
			Assert.Equal("Crossing", Host.Game.SceneName);
			Assert.False(Printed("[ad]"), string.Join("\n", output));
		}
	}
}
