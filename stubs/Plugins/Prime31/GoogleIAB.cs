// Stand-in for Prime31's GoogleIAB (Google IAB plug-in). No Google Play account stands behind it, so it
// answers unpaid: billing is supported, the inventory lists the products asked for (with no price) and owns
// none, and every purchase fails, unless a test has set a purchase with setPurchaseForTest; then the next
// purchase of that product succeeds.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	// Google Play's result code for a purchase the user did not pay for (cancelled).
	public const int RESULT_USER_CANCELED = 1;

	static readonly HashSet<string> paidForTest = new HashSet<string>();
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static bool initialized;
	static bool logging;

	public static void setPurchaseForTest (string productId)
	{
		paidForTest.Add(productId);
	}

	// For tests: no purchase set, nothing owned, not initialized, and no listener left from an earlier test's store.
	public static void resetForTest ()
	{
		paidForTest.Clear();
		owned.Clear();
		initialized = false;
		GoogleIABManager.billingSupportedEvent = null;
		GoogleIABManager.billingNotSupportedEvent = null;
		GoogleIABManager.queryInventorySucceededEvent = null;
		GoogleIABManager.queryInventoryFailedEvent = null;
		GoogleIABManager.purchaseSucceededEvent = null;
		GoogleIABManager.purchaseFailedEvent = null;
		GoogleIABManager.consumePurchaseSucceededEvent = null;
	}

	public static void enableLogging (bool shouldEnable)
	{
		logging = shouldEnable;
	}

	public static void setAutoVerifySignatures (bool shouldVerify)
	{
		Log("setAutoVerifySignatures " + shouldVerify);
	}

	public static void init (string publicKey)
	{
		initialized = true;
		Log("init");
		if (GoogleIABManager.billingSupportedEvent != null) GoogleIABManager.billingSupportedEvent();
	}

	public static void queryInventory (string[] skus)
	{
		if (!initialized)
		{
			if (GoogleIABManager.queryInventoryFailedEvent != null) GoogleIABManager.queryInventoryFailedEvent("billing is not initialized");
			return;
		}
		Log("queryInventory " + (skus == null ? 0 : skus.Length));
		List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
		foreach (string sku in skus ?? new string[0])
			products.Add(new GoogleSkuInfo { productId = sku, title = sku, price = string.Empty, priceCurrencyCode = string.Empty });
		if (GoogleIABManager.queryInventorySucceededEvent != null)
			GoogleIABManager.queryInventorySucceededEvent(new List<GooglePurchase>(owned), products);
	}

	public static void purchaseProduct (string sku)
	{
		Log("purchaseProduct " + sku);
		if (!initialized || !paidForTest.Remove(sku))
		{
			if (GoogleIABManager.purchaseFailedEvent != null) GoogleIABManager.purchaseFailedEvent("purchase of " + sku + " not paid", RESULT_USER_CANCELED);
			return;
		}
		GooglePurchase purchase = new GooglePurchase(sku);
		owned.Add(purchase);
		if (GoogleIABManager.purchaseSucceededEvent != null) GoogleIABManager.purchaseSucceededEvent(purchase);
	}

	public static void consumeProduct (string sku)
	{
		Log("consumeProduct " + sku);
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			Debug.LogWarning("GoogleIAB: " + sku + " is not owned, nothing to consume.");
			return;
		}
		owned.Remove(purchase);
		if (GoogleIABManager.consumePurchaseSucceededEvent != null) GoogleIABManager.consumePurchaseSucceededEvent(purchase);
	}

	static void Log (string message)
	{
		if (logging) Debug.Log("GoogleIAB: " + message);
	}
}
