/*
 * Wraps Google Play in-app billing for the reborn item, with a PlayerPrefs flag marking items
 * bought but not yet consumed. PurchaseWithChecking first queries inventory. An owned item is
 * flagged and consumed; otherwise the flag is cleared, a missing SKU is reported, and either a
 * purchase starts or, in consume-only mode, NotYetPurchased is returned. A successful purchase
 * sets the flag and consumes; a successful consume reports success and clears it, so
 * CheckUnconsumedReborn can finish an interrupted purchase later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Http://developer.android.com/google/play/billing/billing_testing.html
/// </summary>
public class FBGoogleIAB : UnityEngine.Object {
    private static FBGoogleIAB _instance;

    private string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

    private string itemReborn = "bradelix.fattybird.reborn";

    public static FBGoogleIAB instance {
        get {
            // ReferenceEquals avoids the overloaded == inherited from UnityEngine.Object, so this
            // is a plain null test.
            if (ReferenceEquals(_instance, null)) {
                _instance = new FBGoogleIAB();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Private, so only the singleton is built and the billing-support handlers are subscribed
    /// once.
    /// </summary>
    private FBGoogleIAB() {
        GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
    }

    /// <summary>
    /// Assumed true until billing reports otherwise; while false, each call reaching
    /// PurchaseWithChecking answers BillingIsNotSupported at once.
    /// </summary>
    private static bool isBillingSupported = true;

    public enum PurchaseReturnCode {
        None,
        Purchased,
        SkuDoesNotExist,
        QueryFailed,
        BillingIsNotSupported,
        PurchaseSucceeded,
        PurchaseFailed,
        ConsumeSucceeded,
        ConsumeFailed,
        NotYetPurchased,
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Starts billing with the public key and enables plugin logging; the support result arrives
    /// through the events hooked in the constructor.
    /// </summary>
    public void Init() {
        CMDebug.Log("FBGoogleIAB.Init");
        GoogleIAB.enableLogging(true);
        GoogleIAB.init(publicKey);
    }

    public void CheckUnconsumedReborn(Action<bool, PurchaseReturnCode> callback) {
        // Without the flag it answers NotYetPurchased without querying. With it, a consume-only
        // pass re-queries inventory and consumes the item if it is still owned.
        if (IsMarkedPurchased(itemReborn)) {
            ConsumeWithChecking(itemReborn, (isSucceeded, code) => {
                callback(isSucceeded, code);
            });
        } else {
            callback(false, PurchaseReturnCode.NotYetPurchased);
        }
    }

    public void PurchaseReborn(Action<bool, PurchaseReturnCode> callback) {
        PurchaseWithChecking(itemReborn, callback);
    }

    private void MarkPurchased(string productId) {
        UnityEngine.PlayerPrefs.SetInt("Purchased." + productId, 1);
    }

    private void UnmarkPurchased(string productId) {
        UnityEngine.PlayerPrefs.SetInt("Purchased." + productId, 0);
    }

    private bool IsMarkedPurchased(string productId) {
        // GetInt returns 0 for a missing key, so never-bought items read as not purchased.
        if (UnityEngine.PlayerPrefs.GetInt("Purchased." + productId) == 1) {
            return true;
        }

        return false;
    }

    public void ConsumeWithChecking(string productId, Action<bool, PurchaseReturnCode> callback) {
        PurchaseWithChecking(productId, callback, true);
    }

    public void PurchaseWithChecking(string productId, Action<bool, PurchaseReturnCode> callback, bool isConsumeOnly = false) {
        CMDebug.Log("FBGoogleIAB.PurchaseReborn");

        if (isBillingSupported) {
            // Declared before the handlers so they can call it, and assigned below once both
            // exist.
            Action done = null;

            var succeeded = new Action<List<GooglePurchase>, List<GoogleSkuInfo>>((List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) => {
                done();

                bool isSkuExist = false;
                bool alreadPurchased = false;

                CMDebug.Log("Purchases:");
                foreach (var p in purchases) {
                    CMDebug.Log(p.ToString());
                    if (p.productId == productId) {
                        alreadPurchased = true;
                    }
                }

                CMDebug.Log("skus:");
                foreach (var s in skus) {
                    CMDebug.Log(s.ToString());
                    if (s.productId == productId) {
                        isSkuExist = true;
                    }
                }

                // Ownership wins over the SKU and consume-only checks, so an owned item is always
                // consumed, e.g. one bought earlier but never consumed.
                if (alreadPurchased) {
                    MarkPurchased(productId);
                    ConsumeWithoutChecking(productId, callback);
                    return;
                }

                // The item is not owned, so any stale flag is cleared before the remaining checks.
                UnmarkPurchased(productId);

                if (!isSkuExist) {
                    callback(false, PurchaseReturnCode.SkuDoesNotExist);
                    return;
                }

                // Consume-only callers never start a new purchase.
                if (isConsumeOnly) {
                    callback(false, PurchaseReturnCode.NotYetPurchased);
                } else {
                    PurchaseWithoutChecking(productId, callback);
                }
            });

            var failed = new Action<string>((string error) => {
                done();

                CMDebug.Log(error);
                // An inventory query failure reports QueryFailed; nothing is bought or consumed.
                callback(false, PurchaseReturnCode.QueryFailed);
            });

            done = () => {
                GoogleIABManager.queryInventorySucceededEvent -= succeeded;
                GoogleIABManager.queryInventoryFailedEvent -= failed;
            };

            GoogleIABManager.queryInventorySucceededEvent += succeeded;
            GoogleIABManager.queryInventoryFailedEvent += failed;

            // Queries only this product; the result arrives through the events subscribed just
            // above.
            GoogleIAB.queryInventory(new string[] { productId });
        } else {
            callback(false, PurchaseReturnCode.BillingIsNotSupported);
        }
    }

    private void PurchaseWithoutChecking(string productId, Action<bool, PurchaseReturnCode> callback) {
        Action done = null;

        // Only logs; it is unsubscribed together with the other two handlers.
        Action<string, string> waiting = new Action<string, string>((purchaseData, signature) => {
            CMDebug.Log("FBGoogleIAB.PurchaseWithoutChecking waiting");
        });

        var succeeded = new Action<GooglePurchase>((GooglePurchase purchase) => {
            done();
            CMDebug.Log("FBGoogleIAB.PurchaseWithoutChecking succeeded");

            // The flag is set before consuming, so an unfinished consume leaves a mark that
            // CheckUnconsumedReborn can pick up.
            MarkPurchased(productId);
            ConsumeWithoutChecking(productId, callback);

            // Logged whether or not the later consume succeeds.
            FBNetworkRequest.instance.LogPurchase("GoogleIAB:" + productId, 0);
        });

        var failed = new Action<string>((string error) => {
            done();
            CMDebug.Log("FBGoogleIAB.PurchaseWithoutChecking failed:" + error);

            callback(false, PurchaseReturnCode.PurchaseFailed);
        });

        done = () => {
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= waiting;
            GoogleIABManager.purchaseSucceededEvent -= succeeded;
            GoogleIABManager.purchaseFailedEvent -= failed;
        };

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += waiting;
        GoogleIABManager.purchaseSucceededEvent += succeeded;
        GoogleIABManager.purchaseFailedEvent += failed;

        GoogleIAB.purchaseProduct(productId);
    }

    private void ConsumeWithoutChecking(string productId, Action<bool, PurchaseReturnCode> callback) {
        Action done = null;

        var succeeded = new Action<GooglePurchase>((GooglePurchase purchase) => {
            done();
            CMDebug.Log("FBGoogleIAB.ConsumeWithoutChecking succeeded");
            // The callback runs before the flag is cleared.
            callback(true, PurchaseReturnCode.ConsumeSucceeded);

            UnmarkPurchased(productId);
        });

        var failed = new Action<string>((string error) => {
            done();
            CMDebug.Log("FBGoogleIAB.ConsumeWithoutChecking failed:" + error);

            // On failure the flag stays set, so a later CheckUnconsumedReborn retries the consume.
            callback(false, PurchaseReturnCode.ConsumeFailed);
        });

        done = () => {
            GoogleIABManager.consumePurchaseSucceededEvent -= succeeded;
            GoogleIABManager.consumePurchaseFailedEvent -= failed;
        };

        GoogleIABManager.consumePurchaseSucceededEvent += succeeded;
        GoogleIABManager.consumePurchaseFailedEvent += failed;

        GoogleIAB.consumeProduct(productId);
    }

    /// <summary>
    /// Static handlers hooked by the constructor; they flip the shared support flag.
    /// </summary>
    public static void BillingSupportedEvent() {
        CMDebug.Log("FBGoogleIAB.BillingSupportedEvent");
        isBillingSupported = true;
    }

    public static void BillingNotSupportedEvent(string error) {
        CMDebug.Log("FBGoogleIAB.BillingNotSupportedEvent: " + error);
        isBillingSupported = false;
    }
}
