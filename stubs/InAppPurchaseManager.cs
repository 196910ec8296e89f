// Stand-in for the store's billing plug-in: no payment service is reached, so every request answers unpaid.
using System;
using UnityEngine;

/// <summary>
/// Billing plug-in stand-in. RequestPurchase answers at once through OnPurchaseFailed; only a
/// test may call ApproveNextPurchase to have the next request answered as paid.
/// </summary>
public static class InAppPurchaseManager
{
	public static Action<string> OnPurchaseSucceeded;
	public static Action<string> OnPurchaseCancelled;
	public static Action<string> OnPurchaseFailed;
	
	private static bool approveNext = false;
	
	public static void ApproveNextPurchase()
	{
		approveNext = true;
	}
	
	public static void RequestPurchase(string productId, string title, string description, string price, string bundleId, int quantity)
	{
		Debug.Log("RequestPurchase " + productId);
		bool approved = approveNext;
		approveNext = false;
		if(approved)
		{
			OnPurchaseSucceeded(productId);
		}
		else
		{
			OnPurchaseFailed("No payment was made");
		}
	}
}
