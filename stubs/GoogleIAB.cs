// Stand-in for the Google Play billing plugin, which we don't have: it keeps the owned purchases in memory
// and answers through its events on the next frame. It does not pay unless a test's own call sets gPays.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase {
	public string productId;
	public string orderId;
	public string developerPayload;
}

public class GoogleIAB {

	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> consumePurchaseSucceededEvent;

	internal static bool gPays = false;
	internal static List<GooglePurchase> gOwned = new List<GooglePurchase>();
	static int gOrderNo = 0;

	public static void init(string publicKey) {
		PluginMessages.queue.Enqueue(() => billingSupportedEvent?.Invoke());
	}

	public static void queryInventory(string[] skus) {
		List<GooglePurchase> lFound = gOwned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		PluginMessages.queue.Enqueue(() => queryInventorySucceededEvent?.Invoke(lFound));
	}

	public static void purchaseProduct(string sku, string developerPayload) {
		string lError = null;
		GooglePurchase lPurchase = null;
		if (!gPays) lError = "unpaid";
		else
		if (gOwned.Exists(p => p.productId == sku)) lError = "already owned: " + sku;
		else {
			gOrderNo++;
			lPurchase = new GooglePurchase { productId = sku, orderId = "GPA." + gOrderNo, developerPayload = developerPayload };
			gOwned.Add(lPurchase);
		}
		PluginMessages.queue.Enqueue(() => {
			if (lError != null) purchaseFailedEvent?.Invoke(lError);
			else purchaseSucceededEvent?.Invoke(lPurchase);
		});
	}

	public static void consumeProduct(string sku) {
		gOwned.RemoveAll(p => p.productId == sku);
		PluginMessages.queue.Enqueue(() => consumePurchaseSucceededEvent?.Invoke(sku));
	}
}
