/*
 * Handles account login, registration and related server calls for a Unity client through one
 * lazily created Client instance. Each public operation stores the caller's callbacks in the
 * OnResponse* delegate fields. It then either opens a T3Webview page, whose success, error and
 * close handlers wrap the outcome in an SPGResult, or posts AES-encrypted JSON through T3WWW,
 * whose reply is a pipe-separated string with the result code in field 0. The stored-credential,
 * web, Google Plus, Facebook and guest login paths all end in MemberCheck, whose success saves the
 * encrypted reply in PlayerPrefs and fills the static loginUserInfo. Init must run before any
 * request, because it sets the parent GameObject, app key, secret, zone, OS, language and location
 * that every request uses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using SimpleJSON;
using GardeVio.Common;
using GardeVio.Entity;
using Prime31;
using System.Text;

namespace GardeVio
{
	public class Client
	{
		/// <summary>
		/// Both delegate types take an SPGResult. In this class Result is a string code ("0" on
		/// success, "-99" for errors, "-100" together with "User Canceled" for a closed page), and
		/// ExtraValue carries the raw reply or page argument.
		/// </summary>
		public delegate void DelegateSuccess(SPGResult message);
		public delegate void DelegateFail(SPGResult message);

		private static Client _instance;

		/// <summary>
		/// Creates the instance on first access without arguments, so Init still has to be called
		/// before any request or web page is opened.
		/// </summary>
		public static Client instance
		{
			get { 
				if (_instance == null) 
				{
					_instance = new Client ();	
				}
				return _instance;
			}
		}

		/// <summary>
		/// Holds the one web view currently open. Each web callback clears and nulls it before
		/// reporting, and each new page overwrites it, so only one page is tracked at a time.
		/// </summary>
		private T3Webview _web;
		private T3WebView2 _web2;

		/// <summary>
		/// Looked up once, when the instance's fields are initialized on first access. MemberCheck
		/// and LoginAuthCheck run their T3WWW requests on this object, while the other requests
		/// look up a MonoBehaviour again on every call.
		/// </summary>
		private MonoBehaviour mb_MemberCheck = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
        private string gameKey = string.Empty;
        private bool isReal = true;
        private string language = string.Empty;
        private string location = string.Empty;
        /// <summary>
        /// User type sent by the member, web and SNS login flows. The guest flows send "4" instead,
        /// and MemberCheckSuccess uses "4" to decide which PlayerPrefs key receives the reply.
        /// </summary>
        private readonly int login_userType = 5;
		
		/// <summary>
		/// LoginSuccess installs this as the Facebook session-opened handler. It passes the
		/// Facebook wrapper our success and failure handlers, so a completed Facebook login
		/// continues in OnResponseFBLoginSuccess.
		/// </summary>
		private void sessionOpenedEvent()
		{
			
			Facebook.instance.sessionOpenedEvent(OnResponseFBLoginSuccess, OnResponseFBLoginFail);
		}
		
		/// <summary>
		/// Installed as the Facebook login-failed handler. It logs the error and forwards it with
		/// our failure handler, so the caller hears about it through OnResponseLoginFail.
		/// </summary>
		private void loginFailedEvent( P31Error error )
		{
			DebugLog.Log("Facebook login failed: " + error );
			Facebook.instance.loginFailedEvent(error , OnResponseFBLoginFail);
		}
		
		/// <summary>
		/// Splits the Facebook result on '|'. Field 0 is used as both the user email and the SNS
		/// email, and field 3 as the SNS ID, so the string needs at least four fields or the
		/// indexing throws. The outcome reaches the caller through RegisterSuccess, which calls
		/// MemberCheck and from there OnResponseLoginSuccess or OnResponseLoginFail.
		/// </summary>
		private void OnResponseFBLoginSuccess(SPGResult message)
		{			
			DebugLog.Log("OnResponseFBLoginSuccess " + message);
			var extraValue = message.ExtraValue.Split ('|');
			
			GardeVio.Entity.Common entityComm = new GardeVio.Entity.Common();
			entityComm.UserType = login_userType.ToString();
			entityComm.UserEmail = extraValue [0];
			entityComm.SnsType = 12;
			entityComm.SnsEmail = extraValue [0];
			entityComm.SnsID = extraValue [3];
			Register (entityComm, this.OnResponseFacebookLoginSuccess, this.OnResponseLoginFail);
		}
		
		/// <summary>
		/// Forwards a Facebook failure unchanged to the shared login failure callback.
		/// </summary>
		private void OnResponseFBLoginFail(SPGResult message)
		{
			DebugLog.Log("OnResponseFBLoginFail " + message);
			this.OnResponseLoginFail.Invoke(message);
		}
		
		
		
		/// <summary>
		/// Clears the pending Google account first, so RegisterSuccess cannot save a pairing left
		/// over from an earlier attempt. If no GameObject named GooglePlusObj exists, the plugin is
		/// initialized under that name and the connect or connection-failed event carries the flow
		/// on. Because _bInitGoogle is set, the first failure retries once through LoginGooglePlus.
		/// Otherwise the flow goes straight to LoginGooglePlus.
		/// </summary>
		public void GooglePlusDirectLogin()
		{
			tmpGooglePlusLoginSuccessAccount = string.Empty;
			if(GameObject.Find("GooglePlusObj") == null){
				DebugLog.Log("###### GooglePlusDirectLogin GooglePlusObj null");
				_bInitGoogle = true;
				GooglePlus.onConnectedEvent += SuccessGooglePlus;
				GooglePlus.onConnectionFailedEvent += FailedGooglePlus;
				GooglePlus.onQuestCompletedEvent += SuccessQuestCompleted;
				GooglePlus.Init("GooglePlusObj");
			} else {
				DebugLog.Log("###### GooglePlusDirectLogin GooglePlusObj LoginGooglePlus");
				LoginGooglePlus();
			}
		}
		
		/// <summary>
		/// Signs out only when a connection exists. LogOut calls this for non-guest users.
		/// </summary>
		private void GooglePlusSignOut()
		{
			if(GooglePlus.IsConnected()){
				GooglePlus.SignOut();
			}
		}
		
		private void GooglePlusDisconnect()
		{
			if(GooglePlus.IsConnected()){
				GooglePlus.Disconnect();
			}
		}
		
		/// <summary>
		/// Stores the caller's callbacks in the Google Plus fields and opens the gateway page with
		/// its close button hidden. A success goes to OnResponseGooglePlusLoginSuccess, while a
		/// failure or close is reported through OnResponseLoginFail.
		/// </summary>
		private void GooglePlusWeb(DelegateSuccess success, DelegateFail fail)
		{
			OnResponseGooglePlusLoginSuccess = success;
			OnResponseGooglePlusLoginFail = fail;
			
			DebugLog.Log ("GooglePlusWeb#### => ");
			
			
			string strbaseUrl = "http://" + GetAppDomain() + "/OpenId/GooglePlus/GateWay.aspx";
			
			_web = T3Webview.Instantiate(this._GameObject);
			_web._delegateSuccess = new T3Webview.DelegateSuccess(GooglePlusWebSuccess);
			_web._delegateError = new T3Webview.DelegateError(GooglePlusWebFail);
			_web._delegateClose = new T3Webview.DelegateClose(GooglePlusClose);
			_web.closeButtonEnable = false;
			_web.url = strbaseUrl;
			
			_web.Load();
			_web.Visible(true);
		}
		
		/// <summary>
		/// Disposes of the page before reporting so a later page can open. The page must pass a
		/// GooglePlusWebInfo argument, which becomes ExtraValue with Result "0".
		/// </summary>
		private void GooglePlusWebSuccess(UniWebViewMessage message)
		{
			 if (null != _web){
                _web.Clear();     
                _web = null;
         }
			
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = message.args["GooglePlusWebInfo"];
			DebugLog.Log ("GooglePlusWebSuccess#### => " + sPGResult.ExtraValue);
			
			OnResponseGooglePlusLoginSuccess (sPGResult);
		}
		
		/// <summary>
		/// A page load error is reported as Result "-99" with no ExtraValue.
		/// </summary>
		private void GooglePlusWebFail(string message)
		{
				if (null != _web){
                _web.Clear();     
                _web = null;
         }
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			OnResponseLoginFail (sPGResult);
		}
		
		/// <summary>
		/// Closing the gateway page counts as a user cancel and is reported as "-100".
		/// </summary>
		private void GooglePlusClose()
		{
			if (null != _web){
                _web.Clear();     
                _web = null;
         }
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-100";
			sPGResult.ExtraValue = "User Canceled";
			OnResponseLoginFail (sPGResult);
		}
		
		/// <summary>
		/// Key for every AES.Encrypt and AES.Decrypt call in this class, covering both request
		/// payloads and the records saved in PlayerPrefs. Records saved under a different value
		/// will not decrypt back to the expected pipe-separated fields.
		/// </summary>
		private string clientAppSecrete = string.Empty;
		
		/// <summary>
		/// Creates a new child GameObject under the given object, and every web view is then
		/// instantiated on it. A null or empty location falls back to "US" and a null or empty
		/// language to "en". The OS code is Android only on the Android platform; every other
		/// platform, the editor included, reports iOS.
		/// </summary>
		public void Init (GameObject gameObject, string clientAppID, string clientAppSecrete, bool isReal, string language, int zoneID, string location, bool isLoging = false)
		{
			this._GameObject = new GameObject();
			this._GameObject.transform.parent = gameObject.transform;
			
			this.gameKey = clientAppID;
			this.clientAppSecrete = clientAppSecrete;
			
			this.isReal = isReal;
			this.isLoging = isLoging;
			this.zoneId = zoneID;
			this.location = string.IsNullOrEmpty (location) ? "US" : location;
			this.language = string.IsNullOrEmpty (language) ? "en" : language;    
			this.os = Application.platform == RuntimePlatform.Android ? ((int)OS.Android) : ((int)OS.iOS);      
		}
		
		/// <summary>
		/// isReal selects the live host or the test host. The app domain serves the web pages and
		/// event endpoints, and GetApiDomain serves the encrypted POST endpoints. isReal defaults
		/// to true until Init sets it.
		/// </summary>
		public string GetAppDomain ()
		{
            if(!this.isReal){
                return "testapp.gameportal.example";
            }
            return "app.gameportal.example";
		}
		
		public string GetApiDomain ()
		{
            if(!this.isReal){
                return "testapi.gameportal.example";
            }
            return "api.gameportal.example";
		}
		
		public string GetClientAppSecrete ()
		{
			return this.clientAppSecrete;
		}
		
		private int os;
		
		public int GetOS ()
		{
			return os;
		}
		
		private int zoneId;
		
		public int GetZoneId ()
		{
			return zoneId; 
		}
		
		public string GetLocation ()
		{
			return location;
		}
		
		private bool isLoging;
		
		public bool IsLoging ()
		{
			return isLoging; 
		}
		
		/// <summary>
		/// Chooses a bundled Android asset page. Only the exact value "ko" gets the Korean page;
		/// every other language gets the English one. The outcome comes back through AgreeSuccess,
		/// AgreeFail or AgreeClose.
		/// </summary>
		public void Agreement (DelegateSuccess success, DelegateFail fail)
		{
			this.OnResponseAgreementSuccess = success;
			this.OnResponseAgreementFail = fail;
			
			DebugLog.Log ("Agreement#### => " + language);
			
			string strbaseUrl = string.Empty;
			
			if (language.Equals ("ko")) {
				strbaseUrl = "file:///android_asset/www/AppAgreement_ko.html";
			} else {
				strbaseUrl = "file:///android_asset/www/AppAgreement_en.html";
			}
			
			
			this._web = T3Webview.Instantiate(this._GameObject); 
			this._web._delegateSuccess = new T3Webview.DelegateSuccess(AgreeSuccess);
			this._web._delegateError = new T3Webview.DelegateError(AgreeFail);
			this._web._delegateClose = new T3Webview.DelegateClose(AgreeClose);
			this._web.closeButtonEnable = false;
			this._web.url = strbaseUrl;
			
			this._web.Load();
			this._web.Visible(true);    
		}
		
		/// <summary>
		/// Tries the saved session before showing any page. GardeVioLastLogin holds the PlayerPrefs
		/// key, either GardeVioMember or GardeVioGuest, under which MemberCheckSuccess last saved a
		/// reply. A member record that has a saved Google pairing goes back through Google sign-in.
		/// Any other record is decrypted and checked again, and the web login opens only when no
		/// such record exists.
		/// </summary>
		public void Login()
		{
            if (PlayerPrefs.HasKey("GardeVioLastLogin")) {
                var lastLogin = PlayerPrefs.GetString("GardeVioLastLogin");
                if (PlayerPrefs.HasKey(lastLogin)) {
					if(lastLogin.Equals("GardeVioMember") && PlayerPrefs.HasKey("GardeVioGooglePlusLoginInfo")){
						GooglePlusDirectLogin();
						return;
					} else {
	                    var getText = PlayerPrefs.GetString(lastLogin);
	                    // The decrypted record is the full MemberCheck reply, so its field indexes
	                    // follow that layout. For example "0|a|u1|t1|5|k1" gives UserID u1,
	                    // AuthToken t1 and UserType 5. A record with fewer than five fields throws
	                    // here.
	                    var strRtn = AES.Decrypt(getText, this.clientAppSecrete, CipherMode.ECB);
	                    var getData = strRtn.Split('|');
	                    GardeVio.Entity.Common entityComm = new GardeVio.Entity.Common ();
	                    entityComm.UserID = getData[2];
	                    entityComm.AuthToken = getData [3];
	                    entityComm.UserType = getData [4];
	                    // Passing null callbacks keeps the OnResponseLoginSuccess and
	                    // OnResponseLoginFail values already set, so the caller must assign them
	                    // before calling Login.
	                    MemberCheck (entityComm, null, null);
	                    return;
                    }
                }
            }
            DebugLog.Log("Login#### => " + language);
			// Every query value comes from Init, and userType is always login_userType. The
			// outcome arrives in LoginSuccess, LoginFail or LoginClose.
			var strbaseUrl = "http://" + this.GetAppDomain() + "/Default.aspx";
			
			this._web = T3Webview.Instantiate(this._GameObject);
			this._web._delegateSuccess = new T3Webview.DelegateSuccess(LoginSuccess);
			this._web._delegateError = new T3Webview.DelegateError(LoginFail);
			this._web._delegateClose = new T3Webview.DelegateClose(LoginClose);
			this._web.url = string.Format ("{0}?ClientAppID={1}&language={2}&userType={3}&os={4}&zoneID={5}&location={6}",
                                           strbaseUrl,
                                           this.gameKey,
                                           this.language,                      
                                           this.login_userType,
                                           this.os,
                                           this.zoneId,
                                           this.location);
            
            this._web.CleanCache();

            this._web.Load();
            this._web.Visible(true);
		}
		
		/// <summary>
		/// Every web callback clears _web first. Agreement success reports Result "0" with an empty
		/// ExtraValue.
		/// </summary>
		private void AgreeSuccess(UniWebViewMessage message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = "";
			OnResponseAgreementSuccess (sPGResult);
		}
		
		/// <summary>
		/// A page load error during the agreement is reported as "-99" through the agreement
		/// failure callback.
		/// </summary>
		private void AgreeFail(string message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			OnResponseAgreementFail (sPGResult);
		}
		
		/// <summary>
		/// Closing the agreement page reports "-100" through the same failure callback as a load
		/// error.
		/// </summary>
		private void AgreeClose()
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-100";
			sPGResult.ExtraValue = "User Canceled";
			OnResponseAgreementFail (sPGResult);
		}
		
		/// <summary>
		/// Handles the redirect from the login page by matching substrings of message.path in a
		/// fixed order: "register", then "loginSnsAuth", then "loginGooglePlusIos", then anything
		/// else. A path that matches an earlier test never reaches a later one. Only the iOS Google
		/// branch reports sPGResult directly; the other branches continue through MemberCheck or an
		/// SNS login.
		/// </summary>
		private void LoginSuccess(UniWebViewMessage message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			if(message.path.Contains("register"))
			{
				sPGResult.ExtraValue = message.args["registerInfo"];
				DebugLog.Log("ExtraValue(register)#### => " + sPGResult.ExtraValue);
				
				// A newly registered account is checked like a normal login: field 2 is the UserID
				// and field 3 the AuthToken. The user type is forced to login_userType.
				var getdata = message.args["registerInfo"].Split('|');
				GardeVio.Entity.Common entityComm = new GardeVio.Entity.Common ();
				entityComm.UserType = login_userType.ToString();
				entityComm.UserID = getdata [2];
				entityComm.AuthToken = getdata [3];
				MemberCheck (entityComm, null, null);
			}
				
			else if(message.path.Contains("loginSnsAuth"))
			{
				sPGResult.ExtraValue = message.args["loginSnsInfo"];
				DebugLog.Log("ExtraValue(SnsLogin)#### => " + sPGResult.ExtraValue);				
				DebugLog.Log("OnResponseMemberSnsLogin(register)#### => " + message.args["loginSnsInfo"]);
				// "googleplus" is tested before "facebook". If loginSnsInfo contains neither,
				// nothing further happens and no callback fires.
				if(message.args["loginSnsInfo"].Contains("googleplus")){
					tmpGooglePlusLoginSuccessAccount = string.Empty;
					// Uses the same initialize-or-sign-in choice as GooglePlusDirectLogin.
					if(GameObject.Find("GooglePlusObj") == null){
						DebugLog.Log("###### GoogleLogin#1");	
						_bInitGoogle = true;		
						GooglePlus.onConnectedEvent += SuccessGooglePlus;
						GooglePlus.onConnectionFailedEvent += FailedGooglePlus;
						GooglePlus.onQuestCompletedEvent += SuccessQuestCompleted;
						GooglePlus.Init("GooglePlusObj");
					} else {
						DebugLog.Log("###### GoogleLogin#2");		
						LoginGooglePlus();		
					}	
				} else if(message.args["loginSnsInfo"].Contains("facebook")){
					// Installs the session-opened and login-failed handlers and renames the
					// manager's child object before calling FacebookLogin, so the login result is
					// routed into this class's handlers.
					FacebookManager.sessionOpenedEvent = sessionOpenedEvent;
					FacebookManager.loginFailedEvent = loginFailedEvent;
					FacebookManager.getPrime31ManagerGameObject().GetComponentInChildren<FacebookManager>().gameObject.name = "FacebookManager";
					Facebook.instance.FacebookLogin();
				}
			}				
			else if(message.path.Contains("loginGooglePlusIos"))
			{
                DebugLog.Log("###### googleplusios(start)#### => " + sPGResult.ExtraValue);
                if (null != _web)
                {
                    _web.Clear();
                    _web = null;
                }
                
                // The iOS Google page sends its account data as GooglePlusWebInfo, which is handed
                // as-is to the Google Plus success callback.
                sPGResult.ExtraValue = message.args["GooglePlusWebInfo"];
                DebugLog.Log("###### GooglePlusWebSuccess#### => " + sPGResult.ExtraValue);
                
                OnResponseGooglePlusLoginSuccess(sPGResult);
			}
			else
			{
				// Plain web login: fields 2 and 3 of loginInfo are the UserID and AuthToken, which
				// are checked through MemberCheck.
				sPGResult.ExtraValue = message.args["loginInfo"];
				DebugLog.Log("ExtraValue(Login)#### => " + sPGResult.ExtraValue);

				var getdata = message.args["loginInfo"].Split('|');
				GardeVio.Entity.Common entityComm = new GardeVio.Entity.Common ();
				entityComm.UserType = login_userType.ToString();
				entityComm.UserID = getdata [2];
				entityComm.AuthToken = getdata [3];
				MemberCheck (entityComm, null, null);
			}


		}
		
		/// <summary>
		/// Clears _bInitGoogle so that the next connection failure is reported as a cancel instead
		/// of retrying again. If a connection already exists, the current account and token are
		/// used without signing in; otherwise the handlers are subscribed and SignIn is started.
		/// </summary>
		private void LoginGooglePlus()
		{
			_bInitGoogle = false;
			if(GooglePlus.IsConnected()){
				DebugLog.Log("###### GoogleLogin#3");
				SuccessGooglePlus(GooglePlus.GetAccountName(), GooglePlus.GetAccessToken());
			} else {
				DebugLog.Log("###### GoogleLogin#4");
				GooglePlus.onConnectedEvent += SuccessGooglePlus;
				GooglePlus.onConnectionFailedEvent += FailedGooglePlus;
				GooglePlus.SignIn();
			}
		}
		
		/// <summary>
		/// Unsubscribes both connection handlers so that a later connect event does not run this
		/// flow again. Builds a registration entity with SnsType 11, using the access token as
		/// AuthToken, and remembers the account name for RegisterSuccess.
		/// </summary>
		private void SuccessGooglePlus(string strAccountName, string strAccessToken)
		{
			DebugLog.Log("###### GoogleLogin#5");
			GooglePlus.onConnectedEvent -= SuccessGooglePlus;
			GooglePlus.onConnectionFailedEvent -= FailedGooglePlus;
			DebugLog.Log ("###### SuccessGooglePlus => " + strAccountName);
			
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = strAccountName + "|" + strAccessToken;
			
			GardeVio.Entity.Common entityComm = new GardeVio.Entity.Common ();
			entityComm.UserType = login_userType.ToString();
			entityComm.AuthToken = strAccessToken;
			entityComm.UserEmail = strAccountName;
			entityComm.SnsType = 11;
			entityComm.SnsEmail = strAccountName;		
			tmpGooglePlusLoginSuccessAccount = strAccountName;

        try{
    			// Reuses the saved member when the saved pairing "account|UserID" matches both
    			// this account and field 2 of the saved member reply. For example, pairing
    			// "a@x|u1", member field 2 "u1" and account "a@x" lead to MemberCheck instead of
    			// Register.
    			if(PlayerPrefs.HasKey("GardeVioGooglePlusLoginInfo") && PlayerPrefs.HasKey("GardeVioMember")){
						var member = AES.Decrypt(PlayerPrefs.GetString("GardeVioMember"), this.clientAppSecrete, CipherMode.ECB).Split('|');
						var googleLogin = AES.Decrypt(PlayerPrefs.GetString("GardeVioGooglePlusLoginInfo"), this.clientAppSecrete, CipherMode.ECB).Split('|');
						DebugLog.Log("GardeVioMember => " + member[2]);
						DebugLog.Log("GardeVioGooglePlusLoginInfo => " + AES.Decrypt(PlayerPrefs.GetString("GardeVioGooglePlusLoginInfo"), this.clientAppSecrete, CipherMode.ECB));
						if(tmpGooglePlusLoginSuccessAccount.Equals(googleLogin[0]) && member[2].Equals(googleLogin[1])){
							GardeVio.Entity.Common entityTmp = new GardeVio.Entity.Common ();
							entityTmp.UserID = member[2];
							entityTmp.AuthToken = member [3];
							entityTmp.UserType = member [4];
							MemberCheck (entityTmp, null, null);	
							return;
						}
				}
         }catch(Exception e){
                        
                        DebugLog.Log ("###### SuccessGooglePlus Exception " + e.StackTrace);
              }
			// Because tmpGooglePlusLoginSuccessAccount is set, RegisterSuccess will save a new
			// pairing for this account.
			Register (entityComm, this.OnResponseGooglePlusLoginSuccess, this.OnResponseLoginFail);
		}
		
		/// <summary>
		/// Unsubscribes the same handlers that SuccessGooglePlus removes. While _bInitGoogle is
		/// set, a failure right after plugin Init retries once through LoginGooglePlus, which
		/// clears the flag. A second failure then reports "-100" "User Canceled".
		/// </summary>
		private void FailedGooglePlus()
		{
			DebugLog.Log("###### GoogleLogin#6");
			GooglePlus.onConnectedEvent -= SuccessGooglePlus;
			GooglePlus.onConnectionFailedEvent -= FailedGooglePlus;
			
			DebugLog.Log ("###### FailedGooglePlus");
			
			if(_bInitGoogle){
				DebugLog.Log("###### GoogleLogin#7");
				LoginGooglePlus();
			} else {
				DebugLog.Log("###### GoogleLogin#8");
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = "-100";
				sPGResult.ExtraValue = "User Canceled";
				OnResponseLoginFail (sPGResult);
			}
		}
		
		/// <summary>
		/// Decodes only the first _lenLoginID and _LenToken bytes as UTF-8, so the arrays may be
		/// longer than the data. A length past the end of its array throws
		/// ArgumentOutOfRangeException. The decoded strings then follow the same path as a plugin
		/// connect event.
		/// </summary>
		public void ResponseGoogleLogin(int enumResult, int _lenLoginID, byte[] _pLoginID, int _LenToken, byte[] _pLoginToken)
        {
        	DebugLog.Log("###### ResponseGoogleLogin");
        	string LoginID = System.Text.Encoding.UTF8.GetString(_pLoginID, 0, _lenLoginID);
            string LoginToken = System.Text.Encoding.UTF8.GetString(_pLoginToken, 0, _LenToken);
            SuccessGooglePlus(LoginID, LoginToken);
        }
		
		/// <summary>
		/// A load error on the login page is reported as "-99" with no ExtraValue.
		/// </summary>
		private void LoginFail(string message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";

			OnResponseLoginFail (sPGResult);
		}
		
		/// <summary>
		/// Closing the login page reports "-100" "User Canceled" through the login failure
		/// callback.
		/// </summary>
		private void LoginClose()
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-100";
			sPGResult.ExtraValue = "User Canceled";
			OnResponseLoginFail (sPGResult);
		}
		
		/// <summary>
		/// Reports the redirect path of the event page as ExtraValue, so the caller can tell which
		/// link was followed.
		/// </summary>
		private void EventSuccess(UniWebViewMessage message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null; 
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = message.path.ToString();
			OnResponseEventSuccess (sPGResult);
		}
		
		/// <summary>
		/// A load error on an event page reports "-99" with an empty ExtraValue.
		/// </summary>
		private void EventFail(string message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = "";
			OnResponseEventFail (sPGResult);
		}

		/// <summary>
		/// The pipe-separated list of event post keys last returned by AppMainEventGetPar.
		/// BannerClose walks through it using iSeq.
		/// </summary>
		private string EventParam = string.Empty;

		/// <summary>
		/// Sends the same request as GetEventBanner but without language, and it does not set the
		/// event callbacks. Its results therefore go to whatever event callbacks were stored
		/// earlier.
		/// </summary>
		public void GetEventParams ()
		{
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("worldServerCode", this.zoneId.ToString());
			parameter.Add ("storeType", this.os.ToString());
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess(GetParamSuccess), new T3WWW.DelegateError(GetParamError));
			t3w.Post("http://" + GetAppDomain() + "/App/AppMainEventGetPar.aspx", parameter);
		}
		
		/// <summary>
		/// A non-empty reply opens the page for the first key, temp[0], and its close handler
		/// BannerClose shows the remaining keys in turn. An empty reply reports "-99" through the
		/// event failure callback.
		/// </summary>
		private void GetParamSuccess (string astrParam)
		{
			DebugLog.Log("Return EventParam ==> " + astrParam);
			this.EventParam = astrParam;
			
			string baseURL = "http://" + this.GetAppDomain() + "/App/AppMainEvent.aspx";
			if (astrParam.Length > 0) 
			{
				string[] temp = astrParam.Split ('|');
				this._web = T3Webview.Instantiate(this._GameObject);
				this._web._delegateSuccess = new T3Webview.DelegateSuccess(EventSuccess);
				this._web._delegateError = new T3Webview.DelegateError(EventFail);
				this._web._delegateClose = new T3Webview.DelegateClose(BannerClose);
				this._web.url = string.Format ("{0}?eventpostKey={1}",
											   baseURL,
				                               temp [0]);
				this._web.Load();
				this._web.Show();
			}
			else
			{
				DebugLog.Log("EventParamFail");
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = "-99";
				sPGResult.ExtraValue = "";
				OnResponseEventFail (sPGResult);
			}
		}
		
		private void GetParamError (string strError)
		{
			DebugLog.Log("Return EventParam ==> " + strError);
			
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = strError;
			OnResponseEventFail (sPGResult);
		}
		
		/// <summary>
		/// Stores the event callbacks and requests the event key list. The reply is handled by
		/// GetParamSuccess or GetParamError.
		/// </summary>
		public void GetEventBanner (DelegateSuccess success, DelegateFail fail)
		{
			this.OnResponseEventSuccess = success;
			this.OnResponseEventFail = fail;
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("worldServerCode", this.zoneId.ToString());
			parameter.Add ("storeType", this.os.ToString());
			parameter.Add ("language", this.language.ToString());
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess(GetParamSuccess), new T3WWW.DelegateError(GetParamError));
			t3w.Post("http://" + GetAppDomain() + "/App/AppMainEventGetPar.aspx", parameter);
		}
		
		/// <summary>
		/// Each close opens the page for key iSeq and then increments iSeq. These chained pages
		/// have error and close handlers but no success handler. Example with "k0|k1|k2": k0 is
		/// shown first, and each close shows k1 and then k2. The next close finds iSeq 3, which is
		/// neither below 3 nor equal to 4, so it opens the notice page and sets iSeq to 4. The
		/// close after that reports success.
		/// </summary>
		private void BannerClose()
		{
			string [] temp = new string[0];
			
			if (this.EventParam.Length > 0) 
			{
				temp = this.EventParam.Split ('|');
				if( iSeq < temp.Length ) 
				{
					var baseURL = "http://" + this.GetAppDomain() + "/App/AppMainEvent.aspx";
					this._web = T3Webview.Instantiate(this._GameObject);
					this._web._delegateError = new T3Webview.DelegateError(EventFail);
					this._web._delegateClose = new T3Webview.DelegateClose(BannerClose);
			
					this._web.url = string.Format ("{0}?eventpostKey={1}",
					                               baseURL,
					                               temp [iSeq]);
					this._web.Load();
					this._web.Show();
					iSeq ++;
				} 
				else
				{
					// The value 4 marks that the notice page has been shown. With exactly four
					// keys, iSeq reaches 4 after the last key, so success is reported without
					// showing the notice page. iSeq is reset to 1 only when a web view is still
					// held.
					if(iSeq == 4){
						if (null != _web)
						{
							_web.Clear();
							_web = null;
 							iSeq = 1; 
						}
						SPGResult sPGResult = new SPGResult();
						sPGResult.Result = "0";
						sPGResult.ExtraValue = "";
						
						OnResponseEventSuccess (sPGResult);
					}
					else
					{
						var baseURL = "http://" + this.GetAppDomain() + "/Event/EventNoticeMain.aspx";
						this._web = T3Webview.Instantiate(this._GameObject);
						this._web._delegateError = new T3Webview.DelegateError(EventFail);
						this._web._delegateClose = new T3Webview.DelegateClose(BannerClose);
						this._web.url = string.Format ("{0}?ClientAppID={1}&zoneID={2}&os={3}&language={4}", 
													   baseURL,
													   this.gameKey,
													   this.zoneId,
													   this.os,
													   this.language);
						this._web.Load();
						this._web.Show();
						iSeq = 4;
					}
				}
			}
			else
			{
				if (null != _web)
				{
					_web.Clear();     
					_web = null;  
 					iSeq = 1; 
				}
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = "-99";
				sPGResult.ExtraValue = "";
				OnResponseEventFail (sPGResult);
			}
		}
		
		/// <summary>
		/// Opens the portal page named by Entity.PageName and passes the entity's user type, UserID
		/// and AuthToken in the query. The outcome arrives in SpotSuccess, SpotFail or SpotClose.
		/// </summary>
		public void OpenSpot( GardeVio.Entity.Common Entity, DelegateSuccess success, DelegateFail fail)
		{
			this.OnResponseSpotSuccess = success;
			this.OnResponseSpotFail = fail;
			
			var strbaseUrl = "http://" + GetAppDomain() + "/Default.aspx";
			
			this._web = T3Webview.Instantiate(this._GameObject);
			this._web._delegateSuccess = new T3Webview.DelegateSuccess(SpotSuccess);
			this._web._delegateError = new T3Webview.DelegateError(SpotFail);
			this._web._delegateClose = new T3Webview.DelegateClose(SpotClose);
			this._web.url = string.Format ("{0}?ClientAppID={1}&language={2}&userType={3}&os={4}&zoneID={5}&location={6}&pageName={7}&userID={8}&authToken={9}", 
                                           strbaseUrl, 
                                           this.gameKey, 
                                           this.language, 
                                           Entity.UserType, 
                                           this.os, 
                                           this.zoneId,
                                           this.location, 
                                           Entity.PageName, 
                                           Entity.UserID, 
                                           Entity.AuthToken);
			this._web.Load();
			this._web.Show();	
		}
		
		/// <summary>
		/// Closing the page reports "-100" through the spot failure callback.
		/// </summary>
		private void SpotClose()
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-100";
			sPGResult.ExtraValue = "User Canceled";
			OnResponseSpotFail (sPGResult);
		}
		
		/// <summary>
		/// A load error on the page reports "-99" through the spot failure callback.
		/// </summary>
		private void SpotFail(string message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = "";
			OnResponseSpotFail (sPGResult);
		}
		
		/// <summary>
		/// Branches on the redirect path. "DeleteAccount" sends both outcomes to
		/// OnResponseMemberDeleteSuccess, with Result "0" only when DeleteResult is exactly
		/// "Success". "UploadMedia" starts the image picker, but only for pageName "profile"; other
		/// upload pages report nothing. Every other path goes to OnResponseSpotSuccess with the
		/// path as ExtraValue.
		/// </summary>
		private void SpotSuccess(UniWebViewMessage message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = message.path.ToString();
			
			if (sPGResult.ExtraValue.Contains ("DeleteAccount"))
			{
				var delResult = message.args["DeleteResult"].ToString ();
				if (delResult == "Success") {
					sPGResult.Result = "0";
				} else {
					sPGResult.Result = "-99";
				}
				sPGResult.ExtraValue = "";
				OnResponseMemberDeleteSuccess (sPGResult);
			} 
			else if(sPGResult.ExtraValue.Contains ("UploadMedia"))
			{
				var getUploadType = message.args["pageName"].ToString ();
				if(getUploadType == "profile")
				{
					// Passes the current upload callback fields back into UploadMediaFile, so the
					// callbacks stored by an earlier upload call, or assigned directly, receive
					// the result.
					this.UploadMediaFile(OnResponseUploadSuccess, OnResponseUploadFail);			
				}
			}
			else
			{
				OnResponseSpotSuccess (sPGResult);
			}
		}
		
		/// <summary>
		/// Overwrites PageName on the caller's entity object before building the same portal URL as
		/// OpenSpot.
		/// </summary>
		public void OpenDataTransfer(GardeVio.Entity.Common Entity, DelegateSuccess success, DelegateFail fail)
		{
			this.OnResponseDataTransferSuccess = success;
			this.OnResponseDataTransferFail = fail;
			
			Entity.PageName = "DATATRANS";
			
			var strbaseUrl = "http://" + GetAppDomain() + "/Default.aspx";
			
			this._web = T3Webview.Instantiate(this._GameObject);
			this._web._delegateSuccess = new T3Webview.DelegateSuccess(DataTransferSuccess);
			this._web._delegateError = new T3Webview.DelegateError(DataTransferFail);
			this._web._delegateClose = new T3Webview.DelegateClose(DataTransferClose);
			this._web.url = string.Format ("{0}?ClientAppID={1}&language={2}&userType={3}&os={4}&zoneID={5}&location={6}&pageName={7}&userID={8}&authToken={9}", 
                                           strbaseUrl, 
                                           this.gameKey, 
                                           this.language, 
                                           Entity.UserType, 
                                           this.os, 
                                           this.zoneId,
                                           this.location, 
                                           Entity.PageName, 
                                           Entity.UserID, 
                                           Entity.AuthToken);
			this._web.Load();
			this._web.Show();
		}
		
		/// <summary>
		/// Closing the transfer page reports "-100" through the data transfer failure callback.
		/// </summary>
		private void DataTransferClose()
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-100";
			sPGResult.ExtraValue = "User Canceled";
			OnResponseDataTransferFail (sPGResult);
		}
		
		/// <summary>
		/// A load error on the transfer page reports "-99" through the data transfer failure
		/// callback.
		/// </summary>
		private void DataTransferFail(string message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = "";
			OnResponseDataTransferFail (sPGResult);
		}
		
		/// <summary>
		/// Both outcomes of a redirect go to the success callback, and Result tells them apart.
		/// Result is "0" only when the path contains "datatransferauth" and transferInfo is
		/// non-empty; otherwise it is "-99".
		/// </summary>
		private void DataTransferSuccess(UniWebViewMessage message)
		{
			if (null != _web)
			{
				_web.Clear();     
				_web = null;
			}
			
			SPGResult sPGResult = new SPGResult();
			
			if(message.path.Contains ("datatransferauth"))
			{
				if(!string.IsNullOrEmpty(message.args["transferInfo"]))
				{
					sPGResult.Result = "0";
					sPGResult.ExtraValue = message.args["transferInfo"];
				}
				else
				{
					sPGResult.Result = "-99";
				}
			}			
			else
			{
				sPGResult.Result = "-99";
			}
			
			OnResponseDataTransferSuccess (sPGResult);
		}
		
		/// <summary>
		/// Only ZoneID and UserType are encrypted; ClientAppID is sent in plain form alongside
		/// them. The reply is handled by CheckInspectSuccess or CheckInspectError.
		/// </summary>
		public void CheckInspect (DelegateSuccess success, DelegateFail fail)
		{
			this.OnResponseInspectSuccess = success;
			this.OnResponseInspectFail = fail;
			
			JSONClass json = new JSONClass();
			json.Add ("ZoneID", this.zoneId.ToString ());
			json.Add ("UserType", login_userType.ToString());
			string encStr = json.ToString ();
			
			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess (CheckInspectSuccess), new T3WWW.DelegateError (CheckInspectError));
			t3w.Post("http://" + GetApiDomain() + "/Game/Check", parameter);
		}
		
		/// <summary>
		/// Accepts a result code of "0" or "1" as success and keeps that code as Result with the
		/// full reply as ExtraValue. Any other code goes to CheckInspectError, which reports "-99"
		/// with the raw reply.
		/// </summary>
		private void CheckInspectSuccess (string responseData)
		{
			string [] temp = responseData.Split ('|');
			
			if (temp [0].Equals ("0")|| temp [0].Equals ("1")) {
				SPGResult sPGResult = new SPGResult ();
				sPGResult.Result = temp [0];
				sPGResult.ExtraValue = responseData;
				OnResponseInspectSuccess (sPGResult);
			} else {
				CheckInspectError (responseData);
			}
		}
		
		private void CheckInspectError (string strError)
		{
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = strError;
			OnResponseInspectFail (sPGResult);
		}
		
		/// <summary>
		/// Subscribes to the picker's image-selected event and opens the Android image browser. The
		/// selected path arrives in OnImageSelect.
		/// </summary>
		public void UploadMediaFile (DelegateSuccess success, DelegateFail fail)
		{
			this.OnResponseUploadSuccess = success;
			this.OnResponseUploadFail = fail;			
			ImageVideoContactPicker.PickerEventListener.onImageSelect += OnImageSelect;
			ImageVideoContactPicker.AndroidPicker.BrowseImage();
		}
		
		/// <summary>
		/// Unsubscribes before starting the upload so that a later pick does not upload twice. The
		/// upload coroutine runs on whatever MonoBehaviour is found at that moment.
		/// </summary>
		private void OnImageSelect(string imgPath)
		{
			ImageVideoContactPicker.PickerEventListener.onImageSelect -= OnImageSelect;
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			mb_Login.StartCoroutine(FileUpload(imgPath));
		}
		
		public IEnumerator FileUpload(string path)
		{
			string strUrl = "http://appapi.gameportal.example/App/UploadImgFiles";
			WWW localFile = new WWW("file:///"+path);
			
			yield return localFile;
			if(localFile.error == null){
				
				DebugLog.Log("Loaded file successfully");
			}
			else{
				
				DebugLog.Log("Open file error: "+localFile.error);
				UploadResult("-99", localFile.error);
				yield break; // stop the coroutine here
			}
			
			WWWForm postForm = new WWWForm();
			postForm.AddBinaryData("file",localFile.bytes, path, "text/plain");
			
			WWW upload = new WWW( strUrl, postForm );
			yield return upload;
			if(upload.error == null) {
				
				DebugLog.Log("upload done :" + upload.text);
				UploadResult("0", upload.text);
			} else {
				
				DebugLog.Log("Error during upload: " + upload.error);
				UploadResult("-99", upload.error);
			}
		}
		
		/// <summary>
		/// Only "0" reaches the upload success callback; every other code goes to the failure
		/// callback with the error text.
		/// </summary>
		private void UploadResult(string result, string extraValue)
		{
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = result;
			sPGResult.ExtraValue = extraValue;
			if (result.Equals("0")) {
				OnResponseUploadSuccess (sPGResult);
			} else {
				OnResponseUploadFail (sPGResult);
			}
		}
		
		/// <summary>
		/// Reuses a saved guest reply when one exists, checking fields 2 and 3 with user type "4".
		/// Otherwise it registers a new guest with an empty UTC value. Both paths end in
		/// MemberCheck, whose success saves the reply under GardeVioGuest.
		/// </summary>
		public void GuestRegisterLogin ()
		{
			
			if (PlayerPrefs.HasKey("GardeVioGuest")) {
                var getText = PlayerPrefs.GetString("GardeVioGuest");
                var strRtn = AES.Decrypt(getText, this.clientAppSecrete, CipherMode.ECB);
                var getData = strRtn.Split('|');
				GardeVio.Entity.Common entityComm = new GardeVio.Entity.Common ();
				entityComm.UserType = "4";
				entityComm.UserID = getData [2];
				entityComm.AuthToken = getData [3];
				MemberCheck (entityComm, null, null);
				return;
			}
			
			JSONClass json = new JSONClass();
			json.Add ("UserType", "4");
			json.Add ("OS", this.os.ToString ());
			json.Add ("ZoneID", this.zoneId.ToString ());
			json.Add ("Location", this.location);
			json.Add ("UTC", "");
			string encStr = json.ToString ();

			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess(GuestRegisterLoginSuccess), new T3WWW.DelegateError(GuestRegisterLoginFail));
			t3w.Post("http://" + GetApiDomain() + "/Member/Register", parameter);
		}
		
		/// <summary>
		/// Continues to MemberCheck only when field 0 is "0". For a new guest, field 2 is the
		/// UserID and field 3 the AuthToken.
		/// </summary>
		private void GuestRegisterLoginSuccess (string message)
		{
			DebugLog.Log("GuestRegisterLoginSuccess " + message);
			var temp = message.Split('|');
			var result = temp [0];
			if (result.Equals ("0")) {
					GardeVio.Entity.Common entityComm = new GardeVio.Entity.Common ();
					entityComm.UserType = "4";
					entityComm.UserID = temp [2];
					entityComm.AuthToken = temp [3];
					MemberCheck (entityComm, null, null);
			} else {
				GuestRegisterLoginFail (message);	
			}
		}
		
		/// <summary>
		/// Result is field 0 of the reply; for example "12|msg" gives Result "12" with the whole
		/// reply as ExtraValue. If anything in the block throws, including for a null reply, Result
		/// falls back to "-99".
		/// </summary>
		private void GuestRegisterLoginFail (string responseData)
		{
			DebugLog.Log("GuestRegisterLoginFail  " + responseData);
			try {
				string [] temp = responseData.Split('|');				
				string result = temp[0];
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = result;
				sPGResult.ExtraValue = responseData;
				OnResponseLoginFail (sPGResult);
			} catch (Exception e) {
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = "-99";
				sPGResult.ExtraValue = responseData;
				OnResponseLoginFail (sPGResult);
				return;
			}
		}
		
		/// <summary>
		/// Clears the in-memory user for every user type. For a non-guest user it also deletes the
		/// saved member record and Google pairing and signs out of Google Plus. A guest keeps
		/// GardeVioGuest, so GuestRegisterLogin later reuses the same guest account. Removing
		/// GardeVioLastLogin makes the next Login open the web page, and the success callback runs
		/// before this method returns.
		/// </summary>
		public void LogOut(DelegateSuccess success ,DelegateFail fail)
		{
			if(loginUserInfo.UserType.Equals ("4"))
			{
				loginUserInfo.UserID = string.Empty;
				loginUserInfo.UserType = string.Empty;
				loginUserInfo.AuthToken = string.Empty;
				loginUserInfo.UserKey = string.Empty;
			}
			else
			{
				loginUserInfo.UserID = string.Empty;
				loginUserInfo.UserType = string.Empty;
				loginUserInfo.AuthToken = string.Empty;
				loginUserInfo.UserKey = string.Empty;
				PlayerPrefs.DeleteKey("GardeVioMember");
				PlayerPrefs.DeleteKey("GardeVioGooglePlusLoginInfo");
				GooglePlusSignOut();
			}
            
			PlayerPrefs.DeleteKey ("GardeVioLastLogin");
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			success(sPGResult);	
		}
		
		/// <summary>
		/// Expects the MemberCheck reply layout, with fields 2 to 5 holding UserID, AuthToken,
		/// UserType and UserKey. A reply with fewer than six fields throws here.
		/// </summary>
		private void SetUserInfo(string data)
		{
			var temp = data.Split('|');
			loginUserInfo.UserID = temp [2];
			loginUserInfo.AuthToken = temp [3];
			loginUserInfo.UserType = temp [4];
			loginUserInfo.UserKey = temp [5];
		}
		
		public UserInfo GetLoginUserInfo()
		{
			return loginUserInfo;
		}
		
		/// <summary>
		/// Serializes the entity into encrypted JSON together with the zone, OS and location set in
		/// Init. The reply goes to RegisterSuccess, and a transport error goes to Error, so both
		/// outcomes end in the login callbacks.
		/// </summary>
		public void Register(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
		{
			DebugLog.Log ("Register " + data.ToString ());
			JSONClass json = new JSONClass();
			json.Add ("UserType", data.UserType.ToString());
			json.Add ("OS", this.os.ToString ());
			json.Add ("UserID", data.UserID);
			json.Add ("UserEmail", data.UserEmail);
			json.Add ("ZoneID", this.zoneId.ToString ());
			json.Add ("Location", this.location);
			json.Add ("SnsType", data.SnsType.ToString ());
			json.Add ("SnsEmail", data.SnsEmail);
			json.Add ("UserGender", data.UserGender.ToString ());
			json.Add ("SnsID", data.SnsID);
			json.Add ("UTC", "");
			string encStr = json.ToString ();
			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess(RegisterSuccess), new T3WWW.DelegateError(Error));
			t3w.Post("http://" + GetApiDomain() + "/Member/Register", parameter);
		}
		
		/// <summary>
		/// On "0", saves the encrypted "account|UserID" pairing if a Google account is waiting, so
		/// the next SuccessGooglePlus can match it to the saved member. It then clears the pending
		/// account and checks the new credentials. Any other code is reported through
		/// OnResponseLoginFail with that code as Result.
		/// </summary>
		private void RegisterSuccess (string message)
		{
			DebugLog.Log("RegisterSuccess " + message);
			var temp = message.Split('|');
			var result = temp [0];
			if (result.Equals ("0")) {
					GardeVio.Entity.Common entityComm = new GardeVio.Entity.Common ();
					entityComm.UserType = login_userType.ToString();
					entityComm.UserID = temp [2];
					entityComm.AuthToken = temp [3];
					if(!string.IsNullOrEmpty(tmpGooglePlusLoginSuccessAccount)){
						var googleLogin = string.Format("{0}|{1}", tmpGooglePlusLoginSuccessAccount, entityComm.UserID);
						DebugLog.Log ("GardeVioGooglePlusLoginInfo " + googleLogin);
						PlayerPrefs.SetString("GardeVioGooglePlusLoginInfo", AES.Encrypt(googleLogin, this.clientAppSecrete, CipherMode.ECB));
						tmpGooglePlusLoginSuccessAccount = string.Empty;
					}
					MemberCheck (entityComm, null, null);
			} else {
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = result;
				sPGResult.ExtraValue = message;
				OnResponseLoginFail (sPGResult);	
			}
		}
		
		/// <summary>
		/// Every login path ends here. A null callback keeps the one already stored, so internal
		/// calls that pass null report to the callbacks the caller set earlier. TokenType "0" sets
		/// this check apart from LoginAuthCheck, which posts to the same endpoint with "1".
		/// </summary>
		public void MemberCheck (GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
		{
			DebugLog.Log ("MemberCheck " + data);
			if(success != null){
				OnResponseLoginSuccess = success;
			}
			if(fail != null){
				OnResponseLoginFail = fail;
			}
			
			JSONClass json = new JSONClass();
			json.Add ("UserType", data.UserType.ToString());
			json.Add ("OS", this.os.ToString ());
			json.Add ("UserID", data.UserID);
			json.Add ("AuthToken", data.AuthToken);
			json.Add ("TokenType", "0");
			json.Add ("DeviceID", data.DeviceID);
			json.Add ("ZoneID", this.zoneId.ToString ());
			json.Add ("Location", this.location);
			json.Add ("UTC", "");
			string encStr = json.ToString ();
			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			T3WWW t3w = new T3WWW(mb_MemberCheck, new T3WWW.DelegateSuccess(MemberCheckSuccess), new T3WWW.DelegateError(MemberCheckFail));
			t3w.Post("http://" + GetApiDomain() + "/Member/Check", parameter);
		}
		
		/// <summary>
		/// UserType is read from field 4 when present. A value of "4" saves the reply under
		/// GardeVioGuest, and anything else under GardeVioMember. GardeVioLastLogin then records
		/// which key was written for Login to use. Example: "0|a|u1|t1|4|k1" is saved as the guest
		/// record and sets UserKey to k1.
		/// </summary>
		private void MemberCheckSuccess (string message)
		{
			DebugLog.Log("MemberCheckSuccess " + message);
			var temp = message.Split('|');
			var result = temp [0];
			var userType = temp.Length > 4 ? temp [4] : string.Empty;
			if (result.Equals ("0")) {
                
				if(userType.Equals("4")){
                    PlayerPrefs.SetString("GardeVioGuest", AES.Encrypt(message, this.clientAppSecrete, CipherMode.ECB));
                    PlayerPrefs.SetString("GardeVioLastLogin", "GardeVioGuest");
                } else {
					PlayerPrefs.SetString("GardeVioMember", AES.Encrypt(message, this.clientAppSecrete, CipherMode.ECB));
					PlayerPrefs.SetString("GardeVioLastLogin", "GardeVioMember");
                }
                SetUserInfo(message);
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = result;
				sPGResult.ExtraValue = message;
				OnResponseLoginSuccess (sPGResult);
			} else {
				MemberCheckFail (message);	
			}
		}
		
		/// <summary>
		/// Deletes the saved member record and Google pairing but keeps GardeVioLastLogin. The next
		/// Login then finds that the named key is missing and opens the web page. The guest record
		/// is left in place.
		/// </summary>
		private void MemberCheckFail (string responseData)
		{
			DebugLog.Log("MemberCheckFail  " + responseData);
			PlayerPrefs.DeleteKey("GardeVioMember");
			PlayerPrefs.DeleteKey("GardeVioGooglePlusLoginInfo");
			try {
				string [] temp = responseData.Split('|');				
				string result = temp[0];
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = result;
				sPGResult.ExtraValue = responseData;
				OnResponseLoginFail (sPGResult);
			} catch (Exception e) {
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = "-99";
				sPGResult.ExtraValue = responseData;
				OnResponseLoginFail (sPGResult);
				return;
			}
		}
		
		/// <summary>
		/// Checks the credentials currently held in loginUserInfo again with TokenType "1" and an
		/// empty DeviceID. Unlike MemberCheck, it saves nothing and does not change loginUserInfo.
		/// </summary>
		public void LoginAuthCheck (DelegateSuccess success, DelegateFail fail)
		{
			DebugLog.Log ("LoginAuthCheck ");
			
			if(success != null){
				OnResponseLoginAuthCheckSuccess = success;
			}
			if(fail != null){
				OnResponseLoginAuthCheckFail = fail;
			}

			JSONClass json = new JSONClass();
			json.Add ("UserType", loginUserInfo.UserType);
			json.Add ("OS", this.os.ToString ());
			json.Add ("UserID", loginUserInfo.UserID);
			json.Add ("AuthToken", loginUserInfo.AuthToken);
			json.Add ("TokenType", "1");
			json.Add ("DeviceID", "");
			json.Add ("ZoneID", this.zoneId.ToString ());
			json.Add ("Location", this.location);
			json.Add ("UTC", "");
			string encStr = json.ToString ();
			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			T3WWW t3w = new T3WWW(mb_MemberCheck, new T3WWW.DelegateSuccess(LoginAuthCheckSuccess), new T3WWW.DelegateError(LoginAuthCheckFail));
			t3w.Post("http://" + GetApiDomain() + "/Member/Check", parameter);
		}
		
		/// <summary>
		/// Only result code "0" reaches the auth-check success callback; any other code goes to
		/// LoginAuthCheckFail.
		/// </summary>
		private void LoginAuthCheckSuccess (string message)
		{
			DebugLog.Log("LoginAuthCheckSuccess " + message);
			var temp = message.Split('|');
			var result = temp [0];
			
			if (result.Equals ("0")) {
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = result;
				sPGResult.ExtraValue = message;
				OnResponseLoginAuthCheckSuccess (sPGResult);
			} else {
				LoginAuthCheckFail (message);	
			}
		}
		
		/// <summary>
		/// Maps result code "11" to "1" and passes every other code through unchanged. For example
		/// "11|x" gives Result "1", while "7|x" gives "7".
		/// </summary>
		private void LoginAuthCheckFail (string responseData)
		{
			DebugLog.Log("LoginAuthCheckFail  " + responseData);
			try {

				string [] temp = responseData.Split('|');				
				string result = temp[0];
				if (result.Equals ("11")) {
					result = "1";
				}
				
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = result;
				sPGResult.ExtraValue = responseData;
				OnResponseLoginAuthCheckFail (sPGResult);
			} catch (Exception e) {
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = "-99";
				sPGResult.ExtraValue = responseData;
				OnResponseLoginAuthCheckFail (sPGResult);
				return;
			}
		}

		/// <summary>
		/// Registers a character name for the given user and zone. The reply is handled by
		/// GameRegisterSuccess or GameRegisterError.
		/// </summary>
		public void GameRegister(GardeVio.Entity.Common data, DelegateSuccess success, DelegateFail fail)
		{
			OnResponseGameRegisterSuccess = success;
			OnResponseGameRegisterFail = fail;
		
			JSONClass json = new JSONClass ();
			json.Add ("UserType", data.UserType.ToString ());
			json.Add ("UserID", data.UserID);
			json.Add ("ZoneID", this.zoneId.ToString ());
			json.Add ("OS", this.os.ToString ());
			json.Add ("CharacterName", data.CharacterName);		
			json.Add ("UTC", "");

			string encStr = json.ToString ();
			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess (GameRegisterSuccess), new T3WWW.DelegateError (GameRegisterError));
			t3w.Post("http://" + GetApiDomain() + "/Game/Register", parameter);		
		}
		
		/// <summary>
		/// Any reply the transport accepts becomes Result "0"; the body is passed on without being
		/// parsed for a result code.
		/// </summary>
		private void GameRegisterSuccess (string astrParam)
		{
			DebugLog.Log("OnResponseInspectSuccess  " + astrParam);
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = astrParam;
			OnResponseGameRegisterSuccess (sPGResult);
		}
		
		/// <summary>
		/// A transport error during character registration is reported as "-99" with the error
		/// text.
		/// </summary>
		private void GameRegisterError (string strError)
		{
			DebugLog.Log ("GameRegisterError  " + strError);
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = strError;
			OnResponseGameRegisterFail (sPGResult);
		}
		
		/// <summary>
		/// Transport errors from Register are reported as "-99" through the login failure callback.
		/// </summary>
		private void Error (string strError)
		{
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = strError;
			OnResponseLoginFail (sPGResult);
		}
		
		
		/// <summary>
		/// This and the following achievement, leaderboard and event calls go straight to the
		/// plugin. Unlike sign-out and disconnect, they make no connection check.
		/// </summary>
		public void ShowAchievements()
		{
			GooglePlus.ShowAchievements();
		}
		
		public void UnlockAchievement(string achievement_id)
		{
			GooglePlus.UnlockAchievement(achievement_id);
		}
		
		public void IncrementAchievement(string achievement_id, int numSteps)
		{
			GooglePlus.IncrementAchievement(achievement_id, numSteps);
		}
		
		public void ShowLeaderBoard(string leaderboard_id)
		{
			GooglePlus.ShowLeaderBoard(leaderboard_id);
		}
		public void ShowAllLeaderBoards()
		{
			GooglePlus.ShowAllLeaderBoards();
		}
		
		public void SubmitScoreLeaderBoard(string leaderboard_id, long score)
		{
			GooglePlus.SubmitScoreLeaderBoard(leaderboard_id, score);
		}
		
		/// <summary>
		/// The UserID field carries loginUserInfo.UserKey, field 5 of the last MemberCheck reply,
		/// so a successful login must come first. Setup and cancel share one pair of callback
		/// fields, so the later call's callbacks receive both replies.
		/// </summary>
		public void DevicePushSetUp(string pushToken, DelegateSuccess success, DelegateFail fail) 
		{
			OnResponseDevicePushSuccess = success;
			OnResponseDevicePushFail = fail;
			JSONClass json = new JSONClass ();
			json.Add ("UserID", loginUserInfo.UserKey);
			json.Add ("OS", this.os.ToString ());
			json.Add ("PushToken", pushToken);
			json.Add ("Language", this.language);
			json.Add ("Location", this.location);
			json.Add ("UTC", "");

			string encStr = json.ToString ();
			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess (DevicePushSetUpSuccess), new T3WWW.DelegateError (DevicePushSetUpError));
			t3w.Post("http://" + GetApiDomain() + "/Push/SetUp", parameter);
		}
		
		/// <summary>
		/// Any reply the transport accepts is reported as "0" with the raw reply as ExtraValue.
		/// </summary>
		private void DevicePushSetUpSuccess (string astrParam)
		{
			DebugLog.Log("DevicePushSetUpSuccess  " + astrParam);
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = astrParam;
			OnResponseDevicePushSuccess (sPGResult);
		}
		
		/// <summary>
		/// A transport error during push setup is reported as "-99" through the shared push failure
		/// callback.
		/// </summary>
		private void DevicePushSetUpError (string strError)
		{
			DebugLog.Log ("DevicePushSetUpError  " + strError);
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = strError;
			OnResponseDevicePushFail (sPGResult);
		}	
		
		/// <summary>
		/// Sends the same fields as setup except PushToken, to the cancel endpoint.
		/// </summary>
		public void DevicePushCancel(DelegateSuccess success, DelegateFail fail) 
		{
			OnResponseDevicePushSuccess = success;
			OnResponseDevicePushFail = fail;
			JSONClass json = new JSONClass ();
			json.Add ("UserID", loginUserInfo.UserKey);
			json.Add ("OS", this.os.ToString ());
			json.Add ("Language", this.language);
			json.Add ("Location", this.location);
			json.Add ("UTC", "");
			string encStr = json.ToString ();
			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess (DevicePushCancelSuccess), new T3WWW.DelegateError (DevicePushCancelError));
			t3w.Post("http://" + GetApiDomain() + "/Push/Cancel", parameter);
		}
		
		/// <summary>
		/// A successful cancel reply is reported as "0" through the shared push success callback.
		/// </summary>
		private void DevicePushCancelSuccess (string astrParam)
		{
			DebugLog.Log("DevicePushCancelSuccess  " + astrParam);
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = astrParam;
			OnResponseDevicePushSuccess (sPGResult);
		}
		
		/// <summary>
		/// A transport error during cancel is reported as "-99" through the shared push failure
		/// callback.
		/// </summary>
		private void DevicePushCancelError (string strError)
		{
			DebugLog.Log ("DevicePushCancelError  " + strError);
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = strError;
			OnResponseDevicePushFail (sPGResult);
		}
		
		/// <summary>
		/// Both branches read the device accounts synchronously; the only difference is that the
		/// first one initializes the plugin before reading.
		/// </summary>
		public void DeviceGoogleAccount(DelegateSuccess success, DelegateFail fail)
		{
			OnResponseDeviceGoogleAccountSuccess = success;
			OnResponseDeviceGoogleAccountFail = fail;
			
			
			if(GameObject.Find("GooglePlusObj") == null){
		        DebugLog.Log("###### DeviceGoogleAccounts GooglePlusObj null");
				GooglePlus.Init("GooglePlusObj");
	            DeviceGoogleAccountSuccess(GooglePlus.GetDeviceGoogleAccounts());
	        } else {
	            DebugLog.Log("###### DeviceGoogleAccounts GooglePlusObj DeviceGoogleAccounts");
	            DeviceGoogleAccountSuccess(GooglePlus.GetDeviceGoogleAccounts());
       		}
		}
		
		/// <summary>
		/// A null or empty account string is reported as a failure with Result "-1".
		/// </summary>
		private void DeviceGoogleAccountSuccess (string strAccountName)
		{
			DebugLog.Log("DeviceGoogleAccountSuccess  " + strAccountName);
			GooglePlus.onDeviceGoogleAccountsEvent -= DeviceGoogleAccountSuccess;
			if(!string.IsNullOrEmpty(strAccountName)){
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = "0";
				sPGResult.ExtraValue = strAccountName;
				OnResponseDeviceGoogleAccountSuccess (sPGResult);
			}else{
				DeviceGoogleAccountFail(strAccountName);
			}
		}
		
		private void DeviceGoogleAccountFail (string strAccountName)
		{
			DebugLog.Log ("DeviceGoogleAccountFail  " + strAccountName);
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-1";
			sPGResult.ExtraValue = strAccountName;
			OnResponseDeviceGoogleAccountFail (sPGResult);
		}
		
		/// <summary>
		/// Sends the same encrypted ZoneID and UserType payload as CheckInspect, but to the
		/// CurrentUTCTime endpoint.
		/// </summary>
		public void CurrentUTCTime(DelegateSuccess success, DelegateFail fail)
		{
			OnResponseCurrentUTCTimeSuccess = success;
			OnResponseCurrentUTCTimeFail = fail;
			
			JSONClass json = new JSONClass();
			json.Add ("ZoneID", this.zoneId.ToString ());
			json.Add ("UserType", login_userType.ToString());
			string encStr = json.ToString ();
			
			encStr = AES.Encrypt (encStr, this.clientAppSecrete, CipherMode.ECB);
			Dictionary<string, string> parameter = new Dictionary<string, string>();
			parameter.Add ("ClientAppID", this.gameKey.ToString());
			parameter.Add ("ClientAppEncData", encStr);
			
			MonoBehaviour mb_Login = MonoBehaviour.FindObjectOfType<MonoBehaviour>();
			T3WWW t3w = new T3WWW(mb_Login, new T3WWW.DelegateSuccess (CurrentUTCTimeSuccess), new T3WWW.DelegateError (CurrentUTCTimeError));
			t3w.Post("http://" + GetApiDomain() + "/Game/CurrentUTCTime", parameter);
		}

		/// <summary>
		/// Success requires code "0", and ExtraValue is field 1; for example "0|T" gives T. A reply
		/// of just "0" throws when field 1 is read.
		/// </summary>
		private void CurrentUTCTimeSuccess (string responseData)
		{			
			string [] temp = responseData.Split ('|');			
			if (temp [0].Equals ("0")) {
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = temp[0];
			sPGResult.ExtraValue = temp[1];
			OnResponseCurrentUTCTimeSuccess (sPGResult);
			} else {
				CurrentUTCTimeError (responseData);
			}
		}
		
		/// <summary>
		/// Any error or non-zero code is reported as "-99" with the raw reply.
		/// </summary>
		private void CurrentUTCTimeError (string strError)
		{
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "-99";
			sPGResult.ExtraValue = strError;
			OnResponseCurrentUTCTimeFail (sPGResult);
		}		
		
		
		/// <summary>
		/// Subscribes on every call. The handler unsubscribes on the first accepted quest, and an
		/// empty quest ID reports nothing.
		/// </summary>
		public void ShowQuests(DelegateSuccess success){
			OnResponseQuestAcceptedSuccess = success;
			GooglePlus.onQuestAcceptedEvent += SuccessQuestAccepted;
			GooglePlus.ShowQuests();			
		}
		
		private void SuccessQuestAccepted(string questId)
		{
			DebugLog.Log("SuccessQuestAccepted  " + questId);
			GooglePlus.onQuestAcceptedEvent -= SuccessQuestAccepted;
			if(!string.IsNullOrEmpty(questId)){
				SPGResult sPGResult = new SPGResult();
				sPGResult.Result = "0";
				sPGResult.ExtraValue = questId;
				OnResponseQuestAcceptedSuccess (sPGResult);
			}
		}
		
		/// <summary>
		/// Subscribed in the Google Plus initialization paths and never unsubscribed.
		/// OnResponseQuestCompletedSuccess is not set by any method here, so it has to be assigned
		/// on the public field directly.
		/// </summary>
		private void SuccessQuestCompleted(string questReward)
		{
			DebugLog.Log("SuccessQuestCompleted  " + questReward);
			SPGResult sPGResult = new SPGResult();
			sPGResult.Result = "0";
			sPGResult.ExtraValue = questReward;
			OnResponseQuestCompletedSuccess (sPGResult);			
		}
		
		public void SubmitEvent(string eventID, int incrementAmount){
			GooglePlus.SubmitEvent(eventID, incrementAmount);
		}
		
		/// <summary>
		/// Index of the next event key for BannerClose. It starts at 1 because GetParamSuccess
		/// already shows key 0, and the value 4 marks that the notice page has been shown.
		/// </summary>
		private int iSeq = 1;
		/// <summary>
		/// Shared by every caller. It is filled by SetUserInfo after a successful MemberCheck,
		/// cleared by LogOut, and read by LoginAuthCheck and the push calls.
		/// </summary>
		public static UserInfo loginUserInfo = new UserInfo ();
		
		/// <summary>
		/// These public callback fields can also be assigned directly. Most are overwritten by
		/// their matching public call; the login pair changes only when MemberCheck or
		/// LoginAuthCheck receives a non-null callback.
		/// </summary>
		public DelegateSuccess OnResponseAgreementSuccess;
		public DelegateFail OnResponseAgreementFail;
		public DelegateSuccess OnResponseLoginSuccess;
		public DelegateFail OnResponseLoginFail;
		public DelegateSuccess OnResponseLoginAuthCheckSuccess;
		public DelegateFail OnResponseLoginAuthCheckFail;
		public DelegateSuccess OnResponseFacebookLoginSuccess;
		public DelegateFail OnResponseFacebookLoginFail;
		public DelegateSuccess OnResponseGooglePlusLoginSuccess;
		public DelegateFail OnResponseGooglePlusLoginFail;
		
		public DelegateSuccess OnResponseMemberRegisterSuccess;
		public DelegateFail OnResponseMemberRegisterFail;
		
		public DelegateSuccess OnResponseEventSuccess;
		public DelegateFail OnResponseEventFail;
		
		public DelegateSuccess OnResponseSpotSuccess;
		public DelegateFail OnResponseSpotFail;
		
		public DelegateSuccess OnResponseInspectSuccess;
		public DelegateFail OnResponseInspectFail;
		
		public DelegateSuccess OnResponseMemberDeleteSuccess;
		public DelegateSuccess OnResponseMemberSnsLogin;
		
		public DelegateSuccess OnResponseUploadSuccess;
		public DelegateFail OnResponseUploadFail;
		
		public DelegateSuccess OnGetParameterSuccess;
		public DelegateFail OnGetParameterFail;
		
		public DelegateSuccess OnResponseDataTransferSuccess;
		public DelegateFail OnResponseDataTransferFail;
		
		public DelegateSuccess OnResponseGameRegisterSuccess;
		public DelegateFail OnResponseGameRegisterFail;
		
		public DelegateSuccess OnResponseDevicePushSuccess;
		public DelegateFail OnResponseDevicePushFail;
		
		public DelegateSuccess OnResponseDeviceGoogleAccountSuccess;
		public DelegateFail OnResponseDeviceGoogleAccountFail;

		public DelegateSuccess OnResponseCurrentUTCTimeSuccess;
		public DelegateFail OnResponseCurrentUTCTimeFail;
		
		public DelegateSuccess OnResponseQuestAcceptedSuccess;
		public DelegateSuccess OnResponseQuestCompletedSuccess;
		
		/// <summary>
		/// True while the first connection attempt after plugin Init is pending, so that one
		/// connection failure leads to exactly one sign-in retry.
		/// </summary>
		private static bool _bInitGoogle = false;
		/// <summary>
		/// The Google account waiting to be paired with the UserID returned by Register. It is
		/// cleared at the start of each Google login flow and after the pairing is saved.
		/// </summary>
		private string tmpGooglePlusLoginSuccessAccount = string.Empty;

		/// <summary>
		/// Parent object for every web view; Init creates it and attaches it under the given
		/// GameObject.
		/// </summary>
		private UnityEngine.GameObject _GameObject;
	}
}
