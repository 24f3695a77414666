// Stand-in for Prime31's Google Play In-App Billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo): no store is reached. Billing is supported, every product asked about is on sale and
// nothing is owned at first. A purchase comes back unpaid unless a test's own call has set
// isPaidForTest; a paid product is owned until it is consumed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB {
    // Set by tests only.
    public static bool isBillingSupportedForTest = true;
    public static bool isPaidForTest = false;

    private static readonly List<string> ownedProductIds = new List<string>();

    public static void enableLogging(bool shouldEnable) {
    }

    public static void init(string publicKey) {
        if (isBillingSupportedForTest) {
            GoogleIABManager.billingSupportedEvent?.Invoke();
        } else {
            GoogleIABManager.billingNotSupportedEvent?.Invoke("Billing is not available on this device.");
        }
    }

    public static void queryInventory(string[] skus) {
        List<string> owned = ownedProductIds.FindAll(id => Array.IndexOf(skus, id) >= 0);
        GoogleIABManager.queryInventorySucceededEvent?.Invoke(owned.ConvertAll(id => new GooglePurchase { productId = id }),
            new List<string>(skus).ConvertAll(id => new GoogleSkuInfo { productId = id }));
    }

    public static void purchaseProduct(string sku) {
        if (!isPaidForTest) {
            Debug.Log("[Google Play] purchase of " + sku + " not paid");
            GoogleIABManager.purchaseFailedEvent?.Invoke("The purchase was not paid.");
            return;
        }
        ownedProductIds.Add(sku);
        Debug.Log("[Google Play] purchased " + sku);
        GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
    }

    public static void consumeProduct(string sku) {
        if (ownedProductIds.Remove(sku)) {
            Debug.Log("[Google Play] consumed " + sku);
            GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
        } else {
            GoogleIABManager.consumePurchaseFailedEvent?.Invoke(sku + " is not owned.");
        }
    }
}

public class GoogleIABManager {
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;
}

public class GooglePurchase {
    public string productId;

    public override string ToString() {
        return "GooglePurchase: " + productId;
    }
}

public class GoogleSkuInfo {
    public string productId;

    public override string ToString() {
        return "GoogleSkuInfo: " + productId;
    }
}
