/*
 * In-app billing on the Google Play billing plugin: asks the store about products, purchases and
 * consumes them, and turns the store's answers into IAPProduct and IAPPurchase. Each call listens
 * to the plugin's events until its own answer arrives.
 */
using System;
using System.Collections.Generic;


public static class IAP {
		/// <summary>
		/// Purchases the store reported at the last product request and that are not yet consumed.
		/// </summary>
		public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

		/// <summary>
		/// Called after consumePurchase: true and the product id, or false and the store's error.
		/// </summary>
		public static Action<bool, string> _consumeCompletionAction;

		public static void init(string publicKey) {
				GoogleIAB.init(publicKey);
		}

		public static void requestProductData(string[] iosSkus, string[] androidSkus, Action<List<IAPProduct>> completion) {
				Action<List<GooglePurchase>, List<GoogleSkuInfo>> succeeded = null;
				succeeded = (purchases, skus) => {
						GoogleIABManager.queryInventorySucceededEvent -= succeeded;
						androidPurchasedItems = purchases;
						List<IAPProduct> products = new List<IAPProduct>();
						foreach (GoogleSkuInfo sku in skus) {
								products.Add(new IAPProduct(sku));
						}
						completion(products);
				};
				GoogleIABManager.queryInventorySucceededEvent += succeeded;
				GoogleIAB.queryInventory(androidSkus);
		}

		public static void purchaseConsumableProduct(string productId, string developerPayload, Action<bool, IAPPurchase> completion) {
				Action<GooglePurchase> succeeded = null;
				Action<string> failed = null;
				succeeded = purchase => {
						GoogleIABManager.purchaseSucceededEvent -= succeeded;
						GoogleIABManager.purchaseFailedEvent -= failed;
						completion(true, new IAPPurchase(purchase));
				};
				failed = error => {
						GoogleIABManager.purchaseSucceededEvent -= succeeded;
						GoogleIABManager.purchaseFailedEvent -= failed;
						IAPPurchase purchase = new IAPPurchase();
						purchase.productId = productId;
						purchase.developerPayload = developerPayload;
						purchase.error = error;
						completion(false, purchase);
				};
				GoogleIABManager.purchaseSucceededEvent += succeeded;
				GoogleIABManager.purchaseFailedEvent += failed;
				GoogleIAB.purchaseProduct(productId, developerPayload);
		}

		public static void consumePurchase(string productId) {
				Action<GooglePurchase> succeeded = null;
				Action<string> failed = null;
				succeeded = purchase => {
						GoogleIABManager.consumePurchaseSucceededEvent -= succeeded;
						GoogleIABManager.consumePurchaseFailedEvent -= failed;
						_consumeCompletionAction(true, purchase.productId);
				};
				failed = error => {
						GoogleIABManager.consumePurchaseSucceededEvent -= succeeded;
						GoogleIABManager.consumePurchaseFailedEvent -= failed;
						_consumeCompletionAction(false, error);
				};
				GoogleIABManager.consumePurchaseSucceededEvent += succeeded;
				GoogleIABManager.consumePurchaseFailedEvent += failed;
				GoogleIAB.consumeProduct(productId);
		}
}
