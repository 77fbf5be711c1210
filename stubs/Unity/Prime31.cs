/*
 * Stand-in for the Prime31 Facebook plugin (not its code; no Facebook service is reached). The
 * device's Facebook user is the setting FacebookCombo.deviceUser, a profile in JSON: a login opens
 * a session when one is set and fails when none is, and graph "me" answers that profile.
 */
using System;
using UnityEngine;

namespace Prime31
{
    public class P31Error
    {
        public string message { get; private set; }

        public P31Error(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }

    public class FacebookManager : MonoBehaviour
    {
        public static Action sessionOpenedEvent;
        public static Action<P31Error> loginFailedEvent;

        public static GameObject getPrime31ManagerGameObject()
        {
            FacebookManager manager = FindObjectOfType<FacebookManager>();
            if (manager != null) return manager.gameObject;
            GameObject go = new GameObject("prime31");
            go.AddComponent<FacebookManager>();
            return go;
        }
    }

    public static class FacebookCombo
    {
        public static string deviceUser;
        internal static bool sessionOpen;

        /// <summary>
        /// Does nothing here; the plugin's init sets up the Facebook SDK.
        /// </summary>
        public static void init()
        {
        }

        /// <summary>
        /// The permissions are ignored and no login dialog is shown; the outcome rests only on
        /// deviceUser.
        /// </summary>
        public static void loginWithReadPermissions(string[] permissions)
        {
            Player.Later(() =>
            {
                sessionOpen = deviceUser != null;
                if (sessionOpen)
                {
                    if (FacebookManager.sessionOpenedEvent != null) FacebookManager.sessionOpenedEvent();
                }
                else if (FacebookManager.loginFailedEvent != null)
                {
                    FacebookManager.loginFailedEvent(new P31Error("no Facebook user on this device"));
                }
            });
        }

        public static void logout()
        {
            sessionOpen = false;
        }
    }

    public class Facebook
    {
        private static Facebook _instance;

        public static Facebook instance
        {
            get { return _instance ?? (_instance = new Facebook()); }
        }

        /// <summary>
        /// Only "me" gets a result; the Graph API serves other paths too.
        /// </summary>
        public void graphRequest(string path, Action<string, object> completionHandler)
        {
            Player.Later(() =>
            {
                if (!FacebookCombo.sessionOpen) completionHandler("no open session", null);
                else if (path != "me") completionHandler("unknown graph path " + path, null);
                else completionHandler(null, FacebookCombo.deviceUser);
            });
        }
    }
}
