/*
 * Runs a Facebook login through the Prime31 plugin and hands the player's profile back as an
 * SPGResult. FacebookLogin only starts the login. The outcome arrives when other code calls
 * sessionOpenedEvent or loginFailedEvent, which store the callbacks; on success,
 * sessionOpenedEvent also requests the "me" graph object. completionMyinfoHandler turns that reply
 * into a pipe-separated string and logs the plugin out before reporting. One shared instance holds
 * the callbacks, so a later login replaces the earlier ones.
 */
using UnityEngine;
using Prime31;
using SimpleJSON;

using GardeVio;
using GardeVio.Common;

namespace GardeVio
{
    /// <summary>
    /// Facebook class
    /// </summary>
    public class Facebook
    {
        //싱글턴 인스턴스 선언
        private static Facebook _instance;
        
        /// <summary>
        /// Facebook Login Success Delegate
        /// </summary>
        public delegate void DelegateSuccess(SPGResult message);
        public DelegateSuccess OnResponseFBLoginSuccess;

        /// <summary>
        /// Login Fail Delegate 
        /// </summary>
        public delegate void DelegateFail(SPGResult message);
        public DelegateFail OnResponseFBLoginFail;

        public static Facebook instance {
            get {
                if(_instance == null ){
                    _instance = new Facebook();
                }
                return _instance;
            }
        }
        
        public void init(int gameKey, string userId, string publicKey, bool isLoging){
        }

        /// <summary>
        /// Facebook login
        /// </summary>
        public void FacebookLogin(){

            DebugLog.Log("Login#### => ");

            string[] permissions = new string[] {"email", "public_profile", "user_friends", "read_friendlists" };

            FacebookCombo.init();
            FacebookCombo.loginWithReadPermissions( permissions );
            
        }

        public void sessionOpenedEvent( DelegateSuccess success, DelegateFail fail )
        {
            OnResponseFBLoginSuccess = success;
            OnResponseFBLoginFail = fail;
            DebugLog.Log( "Successfully logged in to Facebook" );
            Prime31.Facebook.instance.graphRequest("me", (error , result) => {
                completionMyinfoHandler( error, result );
            });
        }

        public void loginFailedEvent( P31Error error, DelegateFail fail )
        {
            OnResponseFBLoginFail = fail;

            DebugLog.Log( "loginFailedEvent start## " );

            SPGResult result = new SPGResult();
            // -100 marks a failed or cancelled login, as distinct from -99 for a failed profile
            // request.
            result.Result = "-100";
            result.ExtraValue = "User Canceled";

            OnResponseFBLoginFail( result );
        }

        public void completionMyinfoHandler(string error, object result){
            SPGResult fb_result = new SPGResult();
            
            if (error != null) 
            {
                // The profile request failed, so the failure is reported with no ExtraValue set.
                fb_result.Result = "-99";
                DebugLog.Log( "error## " + fb_result.Result );

                OnResponseFBLoginFail( fb_result );
                return;
            }

            DebugLog.Log( "jnode#### start");
            var jnode = SimpleJSON.JSONNode.Parse(result.ToString());

            const string format = "https://graph.facebook.com/{0}/picture?type=large";
            // SimpleJSON gives an empty Value for a key missing from the reply, so fields the
            // player did not share end up empty in the result.
            string email = jnode["email"].Value;
            string username = jnode["name"].Value;
            string gender = jnode["gender"].Value;
            string userid = jnode["id"].Value;
            string uri = string.Format(format,userid);

            int sexType = 0;

            if(!string.IsNullOrEmpty( username )){
                // Spaces are removed from the name, e.g. "First Last" becomes "FirstLast".
                username = username.Replace(" ","");
            }
            
            // Gender is compared case-insensitively: male becomes 1, female 2, and anything else
            // or empty 0.
            if (!string.IsNullOrEmpty( gender ))
            {
                if( gender.ToLower() == "male" ){
                    sexType = 1;
                } else if( gender.ToLower() == "female" ){
                    sexType = 2;
                } else {
                    sexType = 0;
                }
            }

            fb_result.Result = "0";
            // The fields are email, name, gender code, id and picture URL, joined by "|"; e.g. an
            // empty email and male gender give a string starting "|FirstLast|1|".
            fb_result.ExtraValue = string.Format( "{0}|{1}|{2}|{3}|{4}", email, username, sexType, userid, uri );
            DebugLog.Log( "result#### " + fb_result.Result + "|" + fb_result.ExtraValue );
            DebugLog.Log( "jnode#### end");

            // Logging out right after reading the profile means the next FacebookLogin starts a
            // fresh session.
            Prime31.FacebookCombo.logout();

            OnResponseFBLoginSuccess( fb_result );
          }
    }
}
