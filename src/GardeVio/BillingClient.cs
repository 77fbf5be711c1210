/*
 * Runs in-app billing for a Unity app by chaining a billing web API with the native store plugin
 * IAP. A purchase goes purchase → BillingCheck (the server returns an order number) →
 * purchaseConsumableProduct (a store purchase tagged with a pipe-joined payload) → BillingCharge
 * (the server records the receipt) → consumePurchaseAndroid (the store consumes the item), and the
 * caller's callbacks are raised along the way. Product listing goes productList → BillingGoods →
 * productListInApp, which also sends any store purchases still pending to BillingCharge. Balance,
 * Apply, Bonus and Coupon are single request-and-reply calls. Every request is a JSON object
 * encrypted with AES under the app secret that init loads, so init must run first; callbacks and
 * the last purchase are kept in instance fields that these steps share.
 */
using GardeVio.Common;
using GardeVio.Entity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GardeVio {
    /// <summary>
    /// One shared instance, reached through instance, holds the settings and the pending callbacks.
    /// Each request kind keeps only one success/fail pair, so starting a second request of the same
    /// kind before the first replies sends both replies to the newer callbacks.
    /// </summary>
    public class BillingClient {
        #region UserInfo
        /// <summary>
        /// Sent as ClientAppID with every request and written as the third field of the purchase
        /// payload; it is empty until init sets it.
        /// </summary>
        private string gameKey = string.Empty;
        /// <summary>
        /// Assigned only in BillingCheck from data.UserID, then read by purchaseConsumableProduct
        /// to build the payload. Before any BillingCheck it is the empty string, so the payload's
        /// second field comes out empty.
        /// </summary>
        private string userId = string.Empty;
        private string location = string.Empty;
        /// <summary>
        /// AES key for every ClientAppEncData value; it is copied from Client.instance in init.
        /// </summary>
        private string clientAppSecrete = string.Empty;
        private string apiDomain = string.Empty;
        /// <summary>
        /// Set by BillingCheck so that BillingCheckSuccess, which receives only the server text,
        /// knows which product to buy next.
        /// </summary>
        private string productId = string.Empty ;
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// Each of these is given to T3WWW as the first constructor argument for one endpoint. The
        /// initializers run when the instance is constructed, so FindObjectOfType looks for an
        /// active MonoBehaviour at the first read of instance.
        /// </summary>
        MonoBehaviour mb_BillingApply = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
        MonoBehaviour mb_BillingGoods = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
        MonoBehaviour mb_BillingCheck = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
        MonoBehaviour mb_BillingBalance = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
        MonoBehaviour mb_BillingCharge = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
        MonoBehaviour mb_BillingBonus = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
        MonoBehaviour mb_BillingCoupon = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
        #endregion

        /// <summary>
        /// DelegateSuccess and DelegateFail have the same signature; their Result holds the reply's
        /// first pipe field, and ExtraValue holds the full reply or a store error.
        /// </summary>
        public delegate void DelegateSuccess(SPGResult message);
        /// <summary>
        /// productListInApp invokes this without a null check, so productList must have set it
        /// before the store replies.
        /// </summary>
        public DelegateProductListSuccess OnResponseProductListSuccess;

        public delegate void DelegateNotConsumeProductReceiptListToString(List<string> message);
        public DelegateNotConsumeProductReceiptListToString OnResponseProductListSuccessToString;

        public delegate void DelegateFail(SPGResult message);
        public DelegateProductListFail OnResponseProductListFail;

        public delegate void DelegateProductListSuccess(List<IAPProduct> productList);
        public delegate void DelegateProductListFail(SPGResult message);

        /// <summary>
        /// Raised when a receipt is saved (reply code "0"), with the server reply and the purchase
        /// that purchaseInfo holds at that moment.
        /// </summary>
        public delegate void DelegateSuccessConsumeProductReceipt(SPGResult message, IAPPurchase purchaseInfo);
        /// <summary>
        /// Used by both the purchase path and the direct store path; purchase overwrites it even
        /// with null, while purchaseConsumableProduct keeps the old value when given null.
        /// </summary>
        public DelegateSuccessConsumeProductReceipt OnResponsePurchaseConsumableProductSuccess;
        public DelegateFail OnResponsePurchaseConsumableProductFail;

        /// <summary>
        /// Raised from onConsumeCompletionAction when the store finishes a consume, and only if it
        /// is not null.
        /// </summary>
        public DelegateSuccess OnResponseConsumePurchaseAndroidSuccess;
        public DelegateFail OnResponseConsumePurchaseAndroidFail;

        /// <summary>
        /// The Balance, Apply, Bonus and Coupon pairs below are overwritten on each call of their
        /// method and read only by that method's reply handlers.
        /// </summary>
        public DelegateSuccess OnResponseBillingBalanceSuccess;
        public DelegateFail OnResponseBillingBalanceFail;

        public DelegateSuccess OnResponseBillingApplySuccess;
        public DelegateFail OnResponseBillingApplyFail;

        public DelegateSuccess OnResponseBillingBonusSuccess;
        public DelegateFail OnResponseBillingBonusFail;

        public DelegateSuccess OnResponseBillingCouponSuccess;
        public DelegateFail OnResponseBillingCouponFail;

        /// <summary>
        /// Copied from Client.instance in init; zoneId goes into every request as ZoneID.
        /// </summary>
        private int zoneId;
        private int os;
        /// <summary>
        /// Sent as GoodKind and copied into each charge record; init takes it from
        /// Client.instance.GetOS(), so it always equals os.
        /// </summary>
        private int goodKind;


        /// <summary>
        /// The purchase most recently stored by purchaseConsumableProduct or productListInApp.
        /// BillingChargeSuccess reads its productId to decide what to consume, because the server
        /// reply itself names no purchase.
        /// </summary>
        private IAPPurchase purchaseInfo;

        /// <summary>
        /// Created lazily on the first read of instance; nothing ever resets it.
        /// </summary>
        private static BillingClient _instance = null;

        public static BillingClient instance {
            get {
                if (null == _instance)
                    _instance = new BillingClient();
                return _instance;
            }
        }

        /// <summary>
        /// BillingClient 정보 초기화
        /// 
        /// init( ,  )
        /// @since 1.0.0
        /// </summary>
        public void init(string gameKey, string publicKey, Boolean isLoging) {
            // Every later request reads these fields, so calling any Billing method before init
            // sends empty strings and zeros.
            this.gameKey = gameKey;
            this.clientAppSecrete = Client.instance.GetClientAppSecrete();
            this.os = Client.instance.GetOS();
            this.zoneId = Client.instance.GetZoneId();
            this.apiDomain = Client.instance.GetApiDomain();
            this.location = Client.instance.GetLocation();
            this.goodKind = Client.instance.GetOS();
            

            // publicKey goes only to the store plugin; the web API calls use clientAppSecrete
            // instead.
            IAP.init(publicKey);
        }

        /// <summary>
        /// 상품 리스트 요청
        /// 
        /// productListInApp( ,  )
        /// 
        /// </summary>
        public void productListInApp(string[] skus) {           
            // The same skus array is passed as both id lists. The callback runs when the store
            // replies, and that can be after this method has returned.
            IAP.requestProductData(skus, skus, productList => {
                DebugLog.Log("Product list received");
                DebugLog.Log("################################# " + productList[0].ToString());

                List<IAPPurchase> list = new List<IAPPurchase>();

                // Purchases the store still holds are sent to the server again below, so a
                // purchase whose earlier charge never completed gets another chance to be recorded
                // and consumed.
                if (IAP.androidPurchasedItems.Count > 0) {
                    IAPPurchase obj;

                    foreach (GooglePurchase item in IAP.androidPurchasedItems) {
                        obj = new IAPPurchase();
                        obj.orderId = item.orderId;
                        obj.productId = item.productId;
                        obj.developerPayload = item.developerPayload;
                        obj.purchaseToken = item.purchaseToken;

                        list.Add(obj);
                        // After the loop this holds the last pending item, and every
                        // BillingChargeSuccess triggered by this loop consumes that item's
                        // productId.
                        purchaseInfo = obj;
                    }
                }

                if (list.Count > 0) {
                    GardeVio.Entity.Common item;
                    foreach (IAPPurchase info in list) {
                        item = new GardeVio.Entity.Common();
                        item.UserType = Client.instance.GetLoginUserInfo().UserType;
                        // The developer payload is "orderNo|userId|gameKey|productId", as
                        // purchaseConsumableProduct builds it. For "A100|u1|g1|p1", UserID is "u1"
                        // and OrderNum is "A100".
                        item.UserID = info.developerPayload.Split('|')[1];
                        item.ProductID = info.productId;
                        item.OrderNum = info.developerPayload.Split('|')[0];
                        item.GoodKind = this.goodKind;
                        item.AcptNo = info.orderId;
                        item.ActEncryt = info.purchaseToken;

                        // Null callbacks: replies to these charges go through
                        // BillingChargeSuccess, which raises whichever purchase callbacks are
                        // stored at that time.
                        BillingCharge(item, null, null);
                    }
                }

                // Raised right after the charge requests are sent, without waiting for their
                // replies.
                OnResponseProductListSuccess(productList);
            });
        }

        /// <summary>
        /// 소모성 상품 결재 요청
        /// 
        /// purchaseConsumableProduct( ,  )
        /// @since 1.0.0
        /// </summary>
        public void purchaseConsumableProduct(string orderNo, string productId, DelegateSuccessConsumeProductReceipt success, DelegateFail fail) {
            // A null argument leaves the earlier callback in place, which is how the
            // BillingCheckSuccess call with nulls keeps the callbacks that purchase stored.
            if (success != null) {
                this.OnResponsePurchaseConsumableProductSuccess = success;
            }
            if (fail != null) {
                this.OnResponsePurchaseConsumableProductFail = fail;
            }

            // Four pipe-separated fields; the store returns this string with the purchase, and
            // index 0 (order number) and index 1 (user id) are read back from it. With orderNo
            // "A100", userId "u1", gameKey "g1", productId "p1" it is "A100|u1|g1|p1".
            string developerPayload = string.Format("{0}|{1}|{2}|{3}", orderNo , this.userId , this.gameKey, productId);

            DebugLog.Log("purchaseConsumableProduct #####################################" + productId + " " + developerPayload);
            // The lambda runs when the store finishes; on success the flow goes on to
            // BillingCharge, and on failure it ends at the fail callback.
            IAP.purchaseConsumableProduct(productId, developerPayload, (didSucceed, purchase) => {
               

                if (didSucceed) {
                    IAPPurchase info = new IAPPurchase();
                    info.orderId = purchase.orderId;
                    info.productId = purchase.productId;
                    info.purchaseToken = purchase.purchaseToken;
                    info.developerPayload = purchase.developerPayload;

                    // Stored so that BillingChargeSuccess can consume this product and hand it to
                    // the success callback.
                    this.purchaseInfo = info;

                    GardeVio.Entity.Common item = new GardeVio.Entity.Common();
                    item.UserType = Client.instance.GetLoginUserInfo().UserType;
                    // The same payload split as in productListInApp: index 1 gives the user id and
                    // index 0 gives the order number.
                    item.UserID = info.developerPayload.Split('|')[1];
                    item.ProductID = info.productId;
                    item.OrderNum = info.developerPayload.Split('|')[0];
                    item.GoodKind = this.goodKind;
                    item.AcptNo = info.orderId;
                    item.ActEncryt = info.purchaseToken;

                    // The fail callback for this purchase is raised later by BillingChargeError if
                    // the server does not accept the charge.
                    BillingCharge(item, null, null);
                }
                else {
                    // Store failures report Result "-1" and carry the store's error text in
                    // ExtraValue.
                    SPGResult message = new SPGResult();
                    message.Result = "-1";
                    message.ExtraValue = purchase.error;
                    OnResponsePurchaseConsumableProductFail(message);
                }
                DebugLog.Log("purchasing product #####################################" + productId + " result: " + didSucceed + " result: " + purchase);
                if (!didSucceed) {
                    DebugLog.Log("purchase error: " + purchase);
                }
            });
        }
       

        /// <summary>
        /// 구매 소모 요청.
        /// 
        /// consumePurchaseAndroid( ,  )
        /// 
        /// </summary>
        public void consumePurchaseAndroid(string productId, int chargeResult, DelegateSuccess success, DelegateFail fail) {
            DebugLog.Log("consumePurchaseAndroid  " + productId);

            // Re-registered on every call, so the store's consume result always comes back to
            // onConsumeCompletionAction on this instance.
            IAP._consumeCompletionAction = this.onConsumeCompletionAction;
            

            if (success != null) {
                OnResponseConsumePurchaseAndroidSuccess = success;
            }

            if (fail != null) {
                OnResponseConsumePurchaseAndroidFail = fail;
            }

            // Only charge codes 0 and 3 lead to a consume; the callers in this class always pass
            // 0. Any other code reports Result "-1" without contacting the store.
            if (chargeResult == 0 || chargeResult == 3) {
                DebugLog.Log("consumePurchase  " + productId);
                IAP.consumePurchase(productId);
            } else {
                SPGResult message = new SPGResult();
                message.Result = "-1";
                message.ExtraValue = "";
                OnResponseConsumePurchaseAndroidFail(message);
            }
        }
        /// <summary>
        /// 구매 소모 완료시 callback 함수
        /// 
        /// onConsumeCompletionAction( ,  )
        /// 
        /// </summary>
        private void onConsumeCompletionAction(bool didSucceed, string error) {
            DebugLog.Log("onConsumeCompletionAction  " + didSucceed + " " + error);
            // The store's second argument is passed through as ExtraValue in both branches, so on
            // success it holds whatever text the store gave.
            if (didSucceed) {
                SPGResult message = new SPGResult();
                message.Result = "0";
                message.ExtraValue = error;
                if (OnResponseConsumePurchaseAndroidSuccess != null) {
                    OnResponseConsumePurchaseAndroidSuccess(message);
                }
            } else {
                SPGResult message = new SPGResult();
                message.Result = "-1";
                message.ExtraValue = error;
                if (OnResponseConsumePurchaseAndroidFail != null) {
                    OnResponseConsumePurchaseAndroidFail(message);
                }
            }
        }
        /// <summary>
        /// 앱 내 인앱 결재 (구글)
        /// 
        /// purchase( data : Common,  success : Delegate, fail : Delegate )
        /// @param[success : Delegate] 성공 시 호출될 delegate 함수
        /// @param[fail : Delegate] 실패 시 호출될 delegate 함수
        /// 
        /// </summary>
        /// <param name="data">결재 입력 정보</param>
        /// <param name="success">성공시 함수</param>
        /// <param name="fail">실패시 함수</param>
        public void purchase(GardeVio.Entity.Common data , DelegateSuccessConsumeProductReceipt success, DelegateFail fail) {
            // Assigned as given, including null, which replaces any callbacks left by an earlier
            // purchase.
            this.OnResponsePurchaseConsumableProductSuccess = success;
            this.OnResponsePurchaseConsumableProductFail = fail;

            // Starts the purchase chain; every later step runs from network or store callbacks, so
            // this method returns before the purchase finishes.
            this.BillingCheck(data , null , null );
        }

        #region Game Full Web API

        #region BillingCheck
        /// <summary>
        /// 인앱 결재 구매 체크
        /// 
        /// BillingCheck( ,  )
        /// @since 1.0.0
        /// </summary>
        public void BillingCheck(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail) {
            // Asks the server to open an order for data.ProductID; the reply gives the order
            // number that goes into the store payload.
            SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();
            jsonClass.Add("UserID", data.UserID);
            jsonClass.Add("UserType", data.UserType.ToString());
            jsonClass.Add("Location", this.location);
            jsonClass.Add("ZoneID", this.zoneId.ToString());
            jsonClass.Add("GoodKind", this.goodKind.ToString());
            jsonClass.Add("ItemNo", data.ProductID);
            jsonClass.Add("Amount", data.Amount);
            jsonClass.Add("UTC", "");

            // Both are saved for the next step: BillingCheckSuccess reads productId, and
            // purchaseConsumableProduct reads userId.
            this.productId = data.ProductID;
            this.userId = data.UserID;

            string val = jsonClass.ToString();

            // The JSON text is replaced by its encrypted form; only ClientAppID travels in plain
            // form next to it.
            val = AES.Encrypt(val, this.clientAppSecrete, System.Security.Cryptography.CipherMode.ECB);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ClientAppID", this.gameKey.ToString());
            parameters.Add("ClientAppEncData", val);

            // The success and error handlers are this instance's methods, so replies update the
            // shared fields of this same instance.
            T3WWW www = new T3WWW(this.mb_BillingCheck,
                new T3WWW.DelegateSuccess(this.BillingCheckSuccess),
                new T3WWW.DelegateError(this.BillingCheckError));
            www.Post("http://" + this.apiDomain + "/Billing/Check", parameters);
        }

        private void BillingCheckSuccess(string responseData) {
            DebugLog.Log("BillingCheckSuccess  " + responseData);
            try {
                // The reply is pipe-separated: field 0 is the result code and field 1 the order
                // number. "0|A100" buys this.productId under order "A100".
                string result = responseData.Split('|')[0];
                if (result.Equals("0")) {
                    string orderNo = responseData.Split('|')[1];
                    // Null callbacks keep the pair that purchase stored.
                    purchaseConsumableProduct(orderNo, this.productId, null, null);
                } else {
                    BillingCheckError(responseData);
                }       
            } catch (Exception e) {
                // This also covers a "0" reply with no second field: for "0", Split gives one
                // element, index 1 throws, and BillingCheckError reports Result "0".
                BillingCheckError(responseData);
            }
        }

        private void BillingCheckError(string responseData) {
            DebugLog.Log("BillingCheckError  " + responseData);
            try{
                // Field 0 becomes Result. A reply with no '|' yields the whole text as Result.
                string result = responseData.Split('|')[0];
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponsePurchaseConsumableProductFail(message);
            } catch (Exception e) {
                // Reached when the try block throws, for example when Split is called on a null
                // reply; Result "-100" marks it.
                SPGResult message = new SPGResult();
                message.Result = "-100";
                message.ExtraValue = responseData;

                OnResponsePurchaseConsumableProductFail(message);
            }
        }
        #endregion

        #region BillingGoods
        /// <summary>
        /// 상품 리스트
        /// 
        /// productList( ,  )
        /// 
        /// </summary>
        public void productList(GardeVio.Entity.Common data  , DelegateProductListSuccess success, DelegateProductListFail fail) {           
            DebugLog.Log("productList");
            // Overwritten on every call; productListInApp and the error handler read these later.
            OnResponseProductListSuccess = success;
            OnResponseProductListFail = fail;
            // This request only fetches product codes; store prices and details come from
            // productListInApp once the reply arrives.
            BillingGoods(data);
        }

        private void BillingGoods(GardeVio.Entity.Common data) {
            DebugLog.Log("BillingGoods");
            // Same encrypted envelope as the other requests, but this reply is parsed as JSON
            // rather than pipe-separated text.
            SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();
            jsonClass.Add("UserType", data.UserType.ToString());
            jsonClass.Add("UserID", data.UserID);
            jsonClass.Add("ZoneID", this.zoneId.ToString());
            jsonClass.Add("Location", this.location.ToString());
            jsonClass.Add("GoodKind", this.goodKind.ToString());
            jsonClass.Add("UTC", "");

            string val = jsonClass.ToString();

            val = AES.Encrypt(val, this.clientAppSecrete, System.Security.Cryptography.CipherMode.ECB);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ClientAppID", this.gameKey.ToString());
            parameters.Add("ClientAppEncData", val);

            T3WWW www = new T3WWW(this.mb_BillingGoods,
                new T3WWW.DelegateSuccess(this.BillingGoodsSuccess),
                new T3WWW.DelegateError(this.BillingGoodsError));
            www.Post("http://" + this.apiDomain + "/Billing/Goods", parameters);
        }

        private void BillingGoodsSuccess(string responseData) {
            DebugLog.Log("BillingGoodsSuccess  " + responseData);
            try {
                SimpleJSON.JSONNode productJSONObject = SimpleJSON.JSONNode.Parse(responseData);

                // Expected shape: {"status":"0","product":[{"GOOD_NO":...},...]}. Any other status
                // goes to the error path with the raw body.
                if (productJSONObject["status"].Value.Equals("0")) {
                    List<string> list = new List<string>();

                    // An empty or missing product array gives Count 0, so an empty sku array is
                    // passed on.
                    for (int i = 0; i < productJSONObject["product"].Count; i++) {
                        SimpleJSON.JSONNode result = productJSONObject["product"][i];

                        list.Add(result["GOOD_NO"].Value);
                    }

                    DebugLog.Log("BillingGoodsSuccess  " + list.Count);

                    // Each GOOD_NO value is used as a store product id in the IAP request.
                    productListInApp(list.ToArray());
                } else {
                    BillingGoodsError(responseData);
                }
            } catch (Exception e) {
                // Unparsable JSON also ends here; the error handler then splits the raw text on
                // '|'.
                BillingGoodsError(responseData);
            }
        }

        private void BillingGoodsError(string responseData) {
            DebugLog.Log("BillingGoodsError  " + responseData);
            try {
                // A JSON body usually has no '|', so Result is the whole body, the same as
                // ExtraValue.
                string result = responseData.Split('|')[0];
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponseProductListFail(message);
            } catch (Exception e) {
                SPGResult message = new SPGResult();
                message.Result = "-100";
                message.ExtraValue = responseData;

                OnResponseProductListFail(message);
            }
        }
        #endregion

        #region BillingBalance
        /// <summary>
        /// 게임 머니 잔액 조회
        /// 
        /// BillingBalance( ,  )
        /// @since 1.0.0
        /// </summary>
        public void BillingBalance(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail) {
            // Unlike the purchase requests, the body carries OS instead of Location and GoodKind.
            OnResponseBillingBalanceSuccess = success;
            OnResponseBillingBalanceFail = fail;

            SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();
            jsonClass.Add("UserID", data.UserID);
            jsonClass.Add("UserType", data.UserType.ToString());
            jsonClass.Add("OS", this.os.ToString());
            jsonClass.Add("ZoneID", this.zoneId.ToString());
            jsonClass.Add("UTC", "");

            string val = jsonClass.ToString();

            val = AES.Encrypt(val, this.clientAppSecrete, System.Security.Cryptography.CipherMode.ECB);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ClientAppID", this.gameKey.ToString());
            parameters.Add("ClientAppEncData", val);

            T3WWW www = new T3WWW(this.mb_BillingBalance,
                new T3WWW.DelegateSuccess(this.BillingBalanceSuccess),
                new T3WWW.DelegateError(this.BillingBalanceError));
            www.Post("http://" + this.apiDomain + "/Billing/Balance", parameters);
        }

        private void BillingBalanceSuccess(string astrParam) {
            DebugLog.Log("BillingBalanceSuccess  " + astrParam);

            // Any code other than "0" is sent to BillingBalanceError with the same text, so the
            // fail callback sees that code as Result.
            string result = astrParam.Split('|')[0];
            if (result.Equals("0")) {
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = astrParam;

                // Invoked without a null check, so the caller must pass a success delegate to
                // BillingBalance.
                OnResponseBillingBalanceSuccess(message);
            } else {
                BillingBalanceError(astrParam);
            }
        }

        private void BillingBalanceError(string responseData) {
            DebugLog.Log("BillingBalanceError  " + responseData);
            try
            {
                string result = responseData.Split('|')[0];
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponseBillingBalanceFail(message);
            }
            catch (Exception e)
            {
                SPGResult message = new SPGResult();
                message.Result = "-100";
                message.ExtraValue = responseData;

                OnResponseBillingBalanceFail(message);
            }
        }
        #endregion

        #region BillingCharge
        /// <summary>
        /// 인앱 결재 구매 저장
        /// 
        /// BillingCharge( ,  )
        /// @since 1.0.0
        /// </summary>
        public void BillingCharge(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
        {
            // Records a completed store purchase on the server: OrderNum ties it to the order from
            // BillingCheck, while AcptNo and ActEncryt carry the store order id and purchase
            // token.
            SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();
            jsonClass.Add("UserType", data.UserType.ToString());
            jsonClass.Add("UserID", data.UserID);
            jsonClass.Add("ZoneID", this.zoneId.ToString());
            jsonClass.Add("Location", this.location);
            jsonClass.Add("GoodKind", this.goodKind.ToString());
            jsonClass.Add("ItemNo", data.ProductID);
            jsonClass.Add("OrderNum", data.OrderNum);
            jsonClass.Add("AcptNo", data.AcptNo);
            jsonClass.Add("ActEncryt", data.ActEncryt);
            // Fixed field values; the server defines their meaning.
            jsonClass.Add("IsReal", "1");
            jsonClass.Add("UTC", "");

            string val = jsonClass.ToString();

            val = AES.Encrypt(val, this.clientAppSecrete, System.Security.Cryptography.CipherMode.ECB);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ClientAppID", this.gameKey.ToString());
            parameters.Add("ClientAppEncData", val);

            T3WWW www = new T3WWW(this.mb_BillingCharge,
                new T3WWW.DelegateSuccess(this.BillingChargeSuccess),
                new T3WWW.DelegateError(this.BillingChargeError));
            www.Post("http://" + this.apiDomain + "/Billing/Charge", parameters);
        }

        private void BillingChargeSuccess(string responseData) {
            DebugLog.Log("BillingChargeSuccess  " + responseData);
            // Codes handled: "0" consumes and reports success; "3" consumes and reports failure;
            // anything else only reports failure and leaves the store purchase unconsumed, so
            // productListInApp finds it again later.
            string result = responseData.Split('|')[0];
            if (result.Equals("0")) {
                // The consume is requested before the success callback runs; its outcome arrives
                // later through onConsumeCompletionAction.
                consumePurchaseAndroid(this.purchaseInfo.productId, 0, null, null);

                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                if (this.OnResponsePurchaseConsumableProductSuccess != null) {
                    this.OnResponsePurchaseConsumableProductSuccess(message , this.purchaseInfo);
                }
            } else if (result.Equals("3")) {
                consumePurchaseAndroid(this.purchaseInfo.productId, 0, null, null);
                BillingChargeError(responseData);
            } else {
                BillingChargeError(responseData);
            }
        }

        private void BillingChargeError(string responseData) {
            DebugLog.Log("BillingChargeError  " + responseData);
            try {
                // Reports to the same fail callback as store failures, so a caller tells them
                // apart by Result: "-1" from the store, a server code or "-100" from here.
                string result = responseData.Split('|')[0];
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponsePurchaseConsumableProductFail(message);
            } catch (Exception e) {
                SPGResult message = new SPGResult();
                message.Result = "-100";
                message.ExtraValue = responseData;

                OnResponsePurchaseConsumableProductFail(message);
            }
        }
        #endregion

        #region BillingApply
        /// <summary>
        /// 아이템 구매 적용 요청
        /// 
        /// BillingApply( ,  )
        /// @since 1.0.0
        /// </summary>
        public void BillingApply(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail) {
            DebugLog.Log("OnResponseBillingApplySuccess  " + success);
            DebugLog.Log("OnResponseBillingApplyFail  " + fail);

            // Both are logged first, so the log shows whether either callback is null.
            OnResponseBillingApplySuccess = success;
            OnResponseBillingApplyFail = fail;

            SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();
            jsonClass.Add("UserType", data.UserType.ToString());
            jsonClass.Add("UserID", data.UserID);
            jsonClass.Add("Location", this.location);
            jsonClass.Add("ZoneID", this.zoneId.ToString());
            jsonClass.Add("GoodKind", this.goodKind.ToString());
            // This call reads data.ItemNo, while the Check and Charge calls send data.ProductID
            // under the same ItemNo key.
            jsonClass.Add("ItemNo", data.ItemNo);
            jsonClass.Add("ItemName", data.ItemName);
            // Always one item per request, whatever the data holds.
            jsonClass.Add("ItemCount", "1");
            jsonClass.Add("Amount", data.Amount);
            jsonClass.Add("ApplyType", "M1");
            jsonClass.Add("UTC", "");

            string val = jsonClass.ToString();

            val = AES.Encrypt(val, this.clientAppSecrete, System.Security.Cryptography.CipherMode.ECB);
           Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ClientAppID", this.gameKey.ToString());
            parameters.Add("ClientAppEncData", val);

            T3WWW www = new T3WWW(this.mb_BillingApply,
               new T3WWW.DelegateSuccess(this.BillingApplySuccess),
                new T3WWW.DelegateError(this.BillingApplyError));
            www.Post("http://" + this.apiDomain + "/Billing/Apply", parameters);
        }

        private void BillingApplySuccess(string responseData) {
            DebugLog.Log("BillingApplySuccess  " + responseData);

            // The reply's first field decides the path: "0" raises success with the full reply as
            // ExtraValue; anything else goes to BillingApplyError.
            string result = responseData.Split('|')[0];
            if (result.Equals("0")) {
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponseBillingApplySuccess(message);
            } else {
                BillingApplyError(responseData);
            }
        }

        private void BillingApplyError(string responseData) {
            DebugLog.Log("BillingApplyError  " + responseData);

            try {
                string result = responseData.Split('|')[0];
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponseBillingApplyFail(message);
            } catch (Exception e) {
                SPGResult message = new SPGResult();
                message.Result = "-100";
                message.ExtraValue = responseData;

                OnResponseBillingApplyFail(message);
            }
        }
        #endregion

        #region BillingBonus
        /// <summary>
        /// 보너스 지급 요청
        /// 
        /// BillingBonus( ,  )
        /// @since 1.0.0
        /// </summary>
        public void BillingBonus(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail) {
            // Like the other single requests, these stored callbacks are invoked later without a
            // null check.
            OnResponseBillingBonusSuccess = success;
            OnResponseBillingBonusFail = fail;

            SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();
            jsonClass.Add("UserType", data.UserType.ToString());
            jsonClass.Add("UserID", data.UserID);
            jsonClass.Add("Location", this.location);
            jsonClass.Add("ZoneID", this.zoneId.ToString());
            jsonClass.Add("GoodKind", this.goodKind.ToString());
            jsonClass.Add("Amount", data.Amount);
            // The bonus request carries an order number and bonus type from data, but no item
            // number.
            jsonClass.Add("OrderNum", data.OrderNum);
            jsonClass.Add("BonusType", data.BonusType);
            jsonClass.Add("UTC", "");

            string val = jsonClass.ToString();

            val = AES.Encrypt(val, this.clientAppSecrete, System.Security.Cryptography.CipherMode.ECB);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ClientAppID", this.gameKey.ToString());
            parameters.Add("ClientAppEncData", val);

            T3WWW www = new T3WWW(this.mb_BillingBonus,
                new T3WWW.DelegateSuccess(this.BillingBonusSuccess),
                new T3WWW.DelegateError(this.BillingBonusError));
            www.Post("http://" + this.apiDomain + "/Billing/Bonus", parameters);
        }

        private void BillingBonusSuccess(string responseData) {
            DebugLog.Log("BillingBonusSuccess  " + responseData);

            string result = responseData.Split('|')[0];
            if (result.Equals("0")) {
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponseBillingBonusSuccess(message);
            } else {
                BillingBonusError(responseData);
            }
        }

        private void BillingBonusError(string responseData) {
            DebugLog.Log("BillingBonusError  " + responseData);
            try {
                string result = responseData.Split('|')[0];
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponseBillingBonusFail(message);
            } catch (Exception e) {
                SPGResult message = new SPGResult();
                message.Result = "-100";
                message.ExtraValue = responseData;

                OnResponseBillingBonusFail(message);
            }
        }
        #endregion

        #region BillingCoupon
        /// <summary>
        /// 쿠폰 등록 요청
        /// 
        /// BillingCoupon( ,  )
        /// @since 1.0.0
        /// </summary>
        public void BillingCoupon(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail) {
            // The coupon body omits Location, unlike the Check, Charge, Apply and Bonus bodies.
            OnResponseBillingCouponSuccess = success;
            OnResponseBillingCouponFail = fail;
            SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();
            jsonClass.Add("UserType", data.UserType.ToString());
            jsonClass.Add("UserID", data.UserID);
            jsonClass.Add("ZoneID", this.zoneId.ToString());
            jsonClass.Add("GoodKind", this.goodKind.ToString());
            jsonClass.Add("CouponNum", data.CouponNum);
            jsonClass.Add("UTC", "");

            string val = jsonClass.ToString();

            val = AES.Encrypt(val, this.clientAppSecrete, System.Security.Cryptography.CipherMode.ECB);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ClientAppID", this.gameKey.ToString());
            parameters.Add("ClientAppEncData", val);

            T3WWW www = new T3WWW(this.mb_BillingCoupon,
                new T3WWW.DelegateSuccess(this.BillingCouponSuccess),
                new T3WWW.DelegateError(this.BillingCouponError));
            www.Post("http://" + this.apiDomain + "/Billing/Coupon", parameters);
        }

        private void BillingCouponSuccess(string responseData) {
            DebugLog.Log("BillingBonusSuccess  " + responseData);

            // The same pipe-code rule as the other single requests: "0" means success.
            string result = responseData.Split('|')[0];
            if (result.Equals("0")) {
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponseBillingCouponSuccess(message);
            } else {
                BillingCouponError(responseData);
            }
        }

        /// <summary>
        /// The same fallback as the other error handlers: Result is the first pipe field, or "-100"
        /// if the try block throws.
        /// </summary>
        private void BillingCouponError(string responseData) {
            DebugLog.Log("BillingCouponError  " + responseData);
            try {
                string result = responseData.Split('|')[0];
                SPGResult message = new SPGResult();
                message.Result = result;
                message.ExtraValue = responseData;

                OnResponseBillingCouponFail(message);
            } catch (Exception e) {
                SPGResult message = new SPGResult();
                message.Result = "-100";
                message.ExtraValue = responseData;

                OnResponseBillingCouponFail(message);
            }
        }
        #endregion

        #endregion
    }
}
