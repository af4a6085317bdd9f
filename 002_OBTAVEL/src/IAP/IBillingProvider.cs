/*
 * Contract for a billing backend: initialise it with a public key, purchase or restore products,
 * and report outcomes and log messages through events.
 */
using System;
using UnityEngine;

namespace OBTAVEL.IAP
{
    public interface IBillingProvider
    {
        bool IsInitialized();
        void Init(string public_key);
        void Purchase(ProductProperties prod);

        void Restore();
        event Action<string> OnPurchaseSucceded;  
		event Action<string> OnPurchaseCancelled;   
		event Action OnInitializationComplete;    
		event Action OnPurchaseFailure;

		event Action<string, bool> OnMessageLogged;
    }
}
