/*
 * Drives one native web view object and forwards messages from the page's JavaScript to a parent
 * GameObject. Init stores the parent and reuses any existing object named WebViewObject before
 * creating one, so repeated Init calls share a single view. The setters pass through only while
 * that view exists and do nothing otherwise. Term shuts the view down and destroys it, so a later
 * Init or CreateWebView is needed before anything else has effect. Page messages can be compared
 * with the constants below in the parent's OnCallbackWebView.
 */
using UnityEngine;

namespace GardeVio
{
    public class T3WebView2 : MonoBehaviour
    {
        protected WebViewObject webViewObject;
        protected GameObject parentObject;
        protected Rect marginRect;

        public const string MSG_AppClauseAgree = "obsanor://AppClauseAgree?ClauseAgreeInfo=217";
        public const string MSG_ClickDialogResult = "OnClickAlertDialogResult";
        public const string MSG_ClickCloseButton = "OnClickCloseButton";
        public const string MSG_PageFinished = "OnPageFinished";

        public const string MSG_CheckedHideToday = "OnCheckedHideToday";
        public const string MSG_UncheckedHideToday = "OnUncheckedHideToday";

        /// <summary>
        /// Registered with the native view in CreateWebView, so every page message arrives here;
        /// without a parent it is only logged.
        /// </summary>
        void JSCallback(string msg)
        {
            Debug.Log(string.Format("CallFromJS [{0}]", msg));

            if (parentObject != null)
            {
                // SendMessage looks up a method named OnCallbackWebView on the parent's components
                // by name, so renaming that method breaks the link without a compile error.
                parentObject.SendMessage("OnCallbackWebView", msg);
            }
        }

        public void Init(GameObject parentObject)
        {
            DebugLog.Log("[T3WebView Init] " + parentObject.name);

            this.parentObject = parentObject;

            CreateWebView (false);
        }

        public void EnableCloseButton(bool enable)
        {
            if (webViewObject != null)
            {
                webViewObject.EnableCloseButton(enable);
            }
        }

        public void SetTitle(string title)
        {
            DebugLog.Log("[T3WebView SetTitle] " + title);

            if (webViewObject != null)
            {
                webViewObject.SetTitle(title);
            }
        }

        public void SetHideTodayMessage(string message)
        {
            if (webViewObject != null)
            {
                webViewObject.SetHideTodayMessage(message);
            }
        }

        public void EnableHideTodayCheckBox(bool enable)
        {
            if (webViewObject != null)
            {
                webViewObject.EnableHideTodayCheckBox(enable);
            }
        }

        public void CheckHideToday(bool bChecked)
        {
            if (webViewObject != null)
            {
                webViewObject.CheckHideToday(bChecked);
            }
        }

        public void SetMargin(Rect marginRect)
        {
            DebugLog.Log("[T3WebView SetMargin] " + marginRect);
            this.marginRect = marginRect;

            if (webViewObject != null)
            {
                // The rect only carries four numbers: x, y, width and height are cast to int and
                // passed in that order, so fractions are dropped, e.g. 10.7 becomes 10.
                webViewObject.SetMargins((int)marginRect.x, (int)marginRect.y, (int)marginRect.width, (int)marginRect.height);
            }
        }

        public void CreateWebView(bool isNewCreate)
        {
            DebugLog.Log("[T3WebView CreateWebView] " + isNewCreate);

            // With false, any object named WebViewObject in the scene is adopted, so a view that
            // already exists is reused rather than doubled.
            if (isNewCreate == false)
            {
                GameObject go = GameObject.Find("WebViewObject");

                if (go != null)
                {
                    webViewObject = go.GetComponent<WebViewObject>();
                }
            }

            // With true and a view already held, nothing new is created, because the field is not
            // cleared first.
            if (webViewObject == null)
            {
                webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
                webViewObject.Init(JSCallback);

                webViewObject.SetVisibility(true);
            }
        }

        public void Term()
        {
            DebugLog.Log("[T3WebView Term]");

            if (webViewObject != null)
            {
                webViewObject.Term();

                // DestroyImmediate removes the object at once, so a following CreateWebView(false)
                // will not find it by name and builds a new one.
                DestroyImmediate(webViewObject.gameObject);
                webViewObject = null;
            }
        }

        public void LoadURL(string url, string post)
        {
            DebugLog.Log("[T3WebView LoadURL] url = " + url + ", post = " + post);

            // Only these platforms load the page; on any other platform the call does nothing.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.IPhonePlayer:
                    if (webViewObject != null)
                    {
                        webViewObject.LoadURLWithPost(url, post);
                    }
                    break;
            }
        }

        public void SetVisibility(bool v)
        {
            DebugLog.Log("[T3WebView SetVisibility]" + v);

            if (webViewObject != null)
            {
                webViewObject.SetVisibility(v);
            }
        }
    }
}
