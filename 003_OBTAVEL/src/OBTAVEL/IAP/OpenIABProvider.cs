/*
 * Implements IBillingProvider by logging through OnMessageLogged and raising events. Init only
 * logs a set-up message, a purchase request logs the SKU and then raises OnPurchaseFailure, and
 * Restore does nothing. Each private raise helper checks for subscribers first, so an event with
 * no handlers is skipped instead of throwing.
 */
using UnityEngine;
using OBTAVEL;
using System;

namespace OBTAVEL.IAP
{
	public  class OpenIABProvider : IBillingProvider
	{
		private bool _isInitialized;
		public event Action<string> OnPurchaseSucceded;
		public event Action<string> OnPurchaseCancelled;
		public event Action OnPurchaseFailure;
		public event Action OnInitializationComplete;
		public event Action<string, bool> OnMessageLogged;

		public bool IsInitialized()
		{
			return _isInitialized;
		}

		//------------------------------------------------------------------
		private void DebugLog(string s, bool error = false) {
			if(OnMessageLogged != null) {
				OnMessageLogged(s, error);
			}
		}

		public void Init(string public_key)
		{
			DebugLog("Set up OpenIAB");
		}
			
		public void Purchase(ProductProperties prod)
		{
			DebugLog("Trying to purchase " + prod.sku);
			PurchaseFailed();
		}

		public void Restore()
		{
		}

		//------------------------------------------------------------------
		private void PurchaseSucceded(string sku) {
			if(OnPurchaseSucceded != null) {
				OnPurchaseSucceded(sku);
			}
		}

		//------------------------------------------------------------------
		private void PurchaseCancelled(string sku) {
			if(OnPurchaseCancelled != null) {
				OnPurchaseCancelled(sku);
			}
		}

		//------------------------------------------------------------------
		private void PurchaseFailed() {
			if(OnPurchaseFailure != null) {
				OnPurchaseFailure();
			}
		}
	}
	
}
