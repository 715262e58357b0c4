// Stand-in for the Prime31 Google billing plug-in (GoogleIAB, GoogleIABManager). It answers at once,
// inside the call, by raising the manager's events. It answers unpaid: a purchase fails unless a
// test's own call sets pay; a consume succeeds only for an owned product.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public override string ToString() => "GooglePurchase: " + productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public override string ToString() => "GoogleSkuInfo: " + productId;
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;
}

public static class GoogleIAB
{
	// Only a test's own call sets these; no run of the game can.
	internal static bool pay;
	internal static readonly HashSet<string> owned = new HashSet<string>();

	public static void enableLogging(bool shouldEnable) { }
	public static void setAutoVerifySignatures(bool shouldVerify) { }

	public static void init(string publicKey)
	{
		Debug.Log("GoogleIAB|init");
		GoogleIABManager.billingSupportedEvent?.Invoke();
	}

	public static void unbindService() { }

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = owned.Select(id => new GooglePurchase { productId = id }).ToList();
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(purchases, skus.Select(id => new GoogleSkuInfo { productId = id }).ToList());
	}

	public static void purchaseProduct(string sku)
	{
		if (!pay)
		{
			GoogleIABManager.purchaseFailedEvent?.Invoke("unpaid: " + sku);
			return;
		}
		owned.Add(sku);
		GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
	}

	public static void consumeProduct(string sku)
	{
		if (owned.Remove(sku)) GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
		else GoogleIABManager.consumePurchaseFailedEvent?.Invoke("not owned: " + sku);
	}
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj) => Debug.Log(obj is System.Collections.IEnumerable list ? string.Join(", ", list.Cast<object>()) : obj);
	}
}

// PlayerData names this namespace and uses nothing of it.
namespace P31.Utils
{
	static class Namespace { }
}
