using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace GardeVio.Tests
{
    public class BillingTests : Game
    {
        /// <summary>
        /// The logged-in member whose fields (ProductID, Amount, CouponNum, OrderNum) each test
        /// sets as the data of the next call.
        /// </summary>
        private readonly GardeVio.Entity.Common user;

        public BillingTests()
        {
            // A static list, so it is set again for each instance; the product list test expects
            // this order, and "US$0.99" to come back as symbol "US$" and price "0.99".
            GoogleIAB.products = new List<GoogleSkuInfo>
            {
                new GoogleSkuInfo { productId = "gem_100", title = "100 gems", price = "US$0.99", description = "A pouch", priceCurrencyCode = "USD" },
                new GoogleSkuInfo { productId = "gem_500", title = "500 gems", price = "US$4.99", description = "A chest", priceCurrencyCode = "USD" }
            };
            BillingClient.instance.init(AppId, "store-public-key", true);
            // The Guid gives each instance a new address and so a new member, which assertions
            // such as a "0|0" balance after an unpaid purchase rely on.
            NewMember("billing-" + Guid.NewGuid().ToString("N") + "@example.com");
            user = LoggedIn();
            user.ProductID = "gem_100";
            // The held list is static and outlives a test, and tests judge consumption by a
            // purchase leaving it, so it starts empty.
            HeldPurchases().Clear();
        }

        /// <summary>
        /// Test code alone pays: the purchase the store is asked for goes through and is held
        /// unconsumed, as the store stand-in itself never does.
        /// </summary>
        private static GooglePurchase PayAskedPurchase(bool answer)
        {
            // Runs frames until the client's purchase request reaches the store, failing the test
            // if that takes longer than RunUntil's 10-second default.
            Assert.True(Player.RunUntil(() => GoogleIAB.asked != null));
            GooglePurchase purchase = GoogleIAB.asked;
            // A held purchase stands for a paid one not yet consumed; with answer false it stays
            // held and no success event is raised.
            HeldPurchases().Add(purchase);
            if (answer)
            {
                ((Action<GooglePurchase>)typeof(GoogleIABManager).GetField("purchaseSucceededEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))(purchase);
            }
            return purchase;
        }

        private static List<GooglePurchase> HeldPurchases()
        {
            return (List<GooglePurchase>)typeof(GoogleIAB).GetField("purchases", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private string Balance()
        {
            // Passes the Outcome's callbacks to BillingBalance and returns the ExtraValue of its
            // success, for example "0|100" after one paid gem_100.
            Outcome balance = new Outcome();
            BillingClient.instance.BillingBalance(user, balance.Ok, balance.No);
            return balance.Succeeds().ExtraValue;
        }

        [Fact]
        public void UnpaidPurchaseFailsWithTheStoresError()
        {
            // Nothing pays, so the purchase fails with "-1" and the store's text, and the balance
            // stays "0|0".
            Outcome purchase = new Outcome();
            BillingClient.instance.purchase(user, (r, info) => purchase.Ok(r), purchase.No);
            GardeVio.Common.SPGResult fail = purchase.Fails();
            Assert.Equal("-1", fail.Result);
            Assert.Equal("unpaid: the purchase of gem_100 was not paid", fail.ExtraValue);
            Assert.Equal("0|0", Balance());

            // An id the store does not list is expected to fail with result "31".
            user.ProductID = "gem_unknown";
            Outcome unknown = new Outcome();
            BillingClient.instance.purchase(user, (r, info) => unknown.Ok(r), unknown.No);
            Assert.Equal("31", unknown.Fails().Result);
        }

        [Fact]
        public void PaidPurchaseIsChargedConsumedAndReported()
        {
            IAPPurchase bought = null;
            Outcome purchase = new Outcome();
            // The callback keeps the IAPPurchase so its orderId can be matched with the one paid;
            // the second '|' field of developerPayload is the user ID, and the first is read as
            // the order number in the check test.
            BillingClient.instance.purchase(user, (r, info) => { bought = info; purchase.Ok(r); }, purchase.No);
            GooglePurchase paid = PayAskedPurchase(true);
            Assert.Equal("0|100", purchase.Succeeds().ExtraValue);
            Assert.Equal(paid.orderId, bought.orderId);
            Assert.Equal(user.UserID, bought.developerPayload.Split('|')[1]);
            // Consumption can come on a later frame, so frames run until the paid purchase has
            // left the held list.
            Assert.True(Player.RunUntil(() => !HeldPurchases().Contains(paid)));
        }

        [Fact]
        public void ProductListGivesTheStoresProductsAndChargesAnUnconsumedPurchase()
        {
            Outcome purchase = new Outcome();
            BillingClient.instance.purchase(user, (r, info) => purchase.Ok(r), purchase.No);
            // With answer false the purchase is held but never reported paid, so the purchase call
            // fails; the product list that follows is expected to charge it, emptying it from the
            // held list and giving a balance of "0|100".
            GooglePurchase unconsumed = PayAskedPurchase(false);
            purchase.Fails();

            List<IAPProduct> products = null;
            BillingClient.instance.productList(user, list => products = list, r => Assert.Fail(r.ExtraValue));
            Assert.True(Player.RunUntil(() => products != null));
            Assert.Equal(new[] { "gem_100", "gem_500" }, products.ConvertAll(p => p.productId));
            Assert.Equal("US$", products[0].currencySymbol);
            Assert.Equal("0.99", products[0].price);
            Assert.True(Player.RunUntil(() => !HeldPurchases().Contains(unconsumed)));
            Assert.Equal("0|100", Balance());
        }

        [Fact]
        public void DirectCheckPurchaseAndChargeCreditAnOrderOnce()
        {
            Outcome check = new Outcome();
            // BillingCheck gets null callbacks, so its failure is read through this property, set
            // before the call.
            BillingClient.instance.OnResponsePurchaseConsumableProductFail = check.No;
            BillingClient.instance.BillingCheck(user, null, null);
            Assert.True(Player.RunUntil(() => GoogleIAB.asked != null));
            // The order number is the first '|' field of the payload the store was asked with; it
            // is reused below to pay and then to charge again.
            string orderNo = GoogleIAB.asked.developerPayload.Split('|')[0];
            Assert.Equal("-1", check.Fails().Result);

            Outcome charge = new Outcome();
            // Paying for that order credits 100, giving "0|100".
            BillingClient.instance.purchaseConsumableProduct(orderNo, "gem_100", (r, info) => charge.Ok(r), charge.No);
            PayAskedPurchase(true);
            Assert.Equal("0|100", charge.Succeeds().ExtraValue);

            user.OrderNum = orderNo;
            Outcome again = new Outcome();
            BillingClient.instance.OnResponsePurchaseConsumableProductFail = again.No;
            // Charging the same order a second time fails with "3" and the balance is still
            // "0|100", so the order was credited once.
            BillingClient.instance.BillingCharge(user, null, null);
            Assert.Equal("3", again.Fails().Result);
            Assert.Equal("0|100", Balance());
        }

        [Fact]
        public void ConsumePurchaseAndroidReportsTheStoresAnswer()
        {
            // Puts a held gem_500 purchase in the store directly, then expects the second argument
            // 3 to succeed with the product id as ExtraValue and 0 and 2 each to fail with "-1".
            HeldPurchases().Add(new GooglePurchase { orderId = "GPA.held", productId = "gem_500", purchaseToken = "t", developerPayload = "p" });
            Outcome consumed = new Outcome();
            BillingClient.instance.consumePurchaseAndroid("gem_500", 3, consumed.Ok, consumed.No);
            Assert.Equal("gem_500", consumed.Succeeds().ExtraValue);

            Outcome none = new Outcome();
            BillingClient.instance.consumePurchaseAndroid("gem_500", 0, none.Ok, none.No);
            Assert.Equal("-1", none.Fails().Result);

            Outcome refused = new Outcome();
            BillingClient.instance.consumePurchaseAndroid("gem_500", 2, refused.Ok, refused.No);
            Assert.Equal("-1", refused.fail.Result);
        }

        [Fact]
        public void BalanceApplyBonusAndCouponMoveTheUsersCash()
        {
            // Bonus of 120 gives "0|120"; applying 20 leaves 120 - 20 = 100; applying 500, more
            // than the 100 held, fails with "34".
            user.Amount = "120";
            Outcome bonus = new Outcome();
            BillingClient.instance.BillingBonus(user, bonus.Ok, bonus.No);
            Assert.Equal("0|120", bonus.Succeeds().ExtraValue);

            user.Amount = "20";
            Outcome apply = new Outcome();
            BillingClient.instance.BillingApply(user, apply.Ok, apply.No);
            Assert.Equal("0|100", apply.Succeeds().ExtraValue);

            user.Amount = "500";
            Outcome tooMuch = new Outcome();
            BillingClient.instance.BillingApply(user, tooMuch.Ok, tooMuch.No);
            Assert.Equal("34", tooMuch.Fails().Result);

            // The coupon takes the cash from 100 to 150; using it again fails with "37" and leaves
            // "0|150".
            user.CouponNum = "WELCOME2026";
            Outcome coupon = new Outcome();
            BillingClient.instance.BillingCoupon(user, coupon.Ok, coupon.No);
            Assert.Equal("0|150", coupon.Succeeds().ExtraValue);
            Outcome used = new Outcome();
            BillingClient.instance.BillingCoupon(user, used.Ok, used.No);
            Assert.Equal("37", used.Fails().Result);
            Assert.Equal("0|150", Balance());
        }
    }
}
