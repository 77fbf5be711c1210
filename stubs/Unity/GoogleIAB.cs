/*
 * Stand-in for the Google Play billing plugin (not its code; no store is reached). The store's
 * products are the setting GoogleIAB.products. It answers every purchase unpaid, through
 * purchaseFailedEvent, and holds the purchases made and not yet consumed. Answers come on a later
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoogleSkuInfo
{
    public string productId { get; set; }
    public string title { get; set; }
    public string price { get; set; }
    public string description { get; set; }
    public string priceCurrencyCode { get; set; }
}

public class GooglePurchase
{
    public string orderId { get; set; }
    public string productId { get; set; }
    public string purchaseToken { get; set; }
    public string developerPayload { get; set; }
}

public static class GoogleIABManager
{
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
    }

    internal static void PurchaseFailed(string error)
    {
        if (purchaseFailedEvent != null) purchaseFailedEvent(error);
    }

    internal static void ConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
    }

    internal static void ConsumePurchaseFailed(string error)
    {
        if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
    }
}

public static class GoogleIAB
{
    public static List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
    private static readonly List<GooglePurchase> purchases = new List<GooglePurchase>();

    /// <summary>
    /// Ignores the public key and does nothing, so no connection to the billing service is made, as
    /// the plugin's init makes.
    /// </summary>
    public static void init(string publicKey)
    {
    }

    public static void queryInventory(string[] skus)
    {
        List<GoogleSkuInfo> found = products.Where(p => skus.Contains(p.productId)).ToList();
        List<GooglePurchase> held = purchases.ToList();
        Player.Later(() => GoogleIABManager.QueryInventorySucceeded(held, found));
    }

    /// <summary>
    /// The purchase that the store's dialog shows, until the store answers it.
    /// </summary>
    public static GooglePurchase asked { get; private set; }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        GooglePurchase purchase = new GooglePurchase();
        purchase.orderId = "GPA." + Guid.NewGuid().ToString("N");
        purchase.productId = sku;
        purchase.purchaseToken = Guid.NewGuid().ToString("N");
        purchase.developerPayload = developerPayload;
        asked = purchase;
        // Every purchase ends in purchaseFailedEvent, even for a known product, and nothing is
        // ever added to purchases, so queryInventory reports none held and consumeProduct always
        // fails; the real store can complete a purchase.
        string error = products.Any(p => p.productId == sku) ? "unpaid: the purchase of " + sku + " was not paid" : "unknown product " + sku;
        Player.Later(() =>
        {
            asked = null;
            GoogleIABManager.PurchaseFailed(error);
        });
    }

    public static void consumeProduct(string sku)
    {
        GooglePurchase purchase = purchases.FirstOrDefault(p => p.productId == sku);
        if (purchase != null) purchases.Remove(purchase);
        Player.Later(() =>
        {
            if (purchase != null) GoogleIABManager.ConsumePurchaseSucceeded(purchase);
            else GoogleIABManager.ConsumePurchaseFailed("no purchase of " + sku + " to consume");
        });
    }
}
