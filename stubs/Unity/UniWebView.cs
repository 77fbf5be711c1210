/*
 * Stand-in for the UniWebView native web view (not its code; it renders nothing). Load() fetches
 * the url through the engine stand-in's WWW, file:///android_asset/ from the folder that
 * androidAssetFolder names, and reports OnLoadComplete. Two user actions of its own: Navigate (the
 * page going to a url; uniwebview:// urls become OnReceivedMessage) and ClickCloseButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public class UniWebViewMessage
{
    public string path { get; private set; }
    public Dictionary<string, string> args { get; private set; }

    /// <summary>
    /// path is the text after "://" up to "?", args the URL-decoded query pairs.
    /// </summary>
    public UniWebViewMessage(string rawMessage)
    {
        string rest = rawMessage.Substring(rawMessage.IndexOf("://", StringComparison.Ordinal) + 3);
        int query = rest.IndexOf('?');
        path = query < 0 ? rest : rest.Substring(0, query);
        args = new Dictionary<string, string>();
        if (query < 0) return;
        foreach (string pair in rest.Substring(query + 1).Split('&'))
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
        }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);

    public event ReceivedMessageDelegate OnReceivedMessage;
    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;

    /// <summary>
    /// Where file:///android_asset/ is read from: the app's Android assets beside the program.
    /// </summary>
    public static string androidAssetFolder = Path.Combine(AppContext.BaseDirectory, "Plugins", "Android", "assets");

    public string url;
    public bool closeButtonEnable = true;
    public UniWebViewEdgeInsets insets;

    public string currentUrl { get; private set; }
    public bool shown { get; private set; }

    public void Load()
    {
        const string asset = "file:///android_asset/";
        string fetch = url.StartsWith(asset) ? "file://" + Path.Combine(androidAssetFolder, url.Substring(asset.Length)) : url;
        StartCoroutine(Loading(url, new WWW(fetch)));
    }

    private IEnumerator Loading(string loading, WWW www)
    {
        yield return www;
        currentUrl = loading;
        if (OnLoadComplete != null) OnLoadComplete(this, www.error == null, www.error);
    }

    public void Show()
    {
        shown = true;
    }

    public void Dismiss()
    {
        shown = false;
    }

    public void CleanCache()
    {
    }

    public virtual void OnDestroy()
    {
        shown = false;
    }

    /// <summary>
    /// User action: the page goes to a url.
    /// </summary>
    public void Navigate(string target)
    {
        if (target.StartsWith("uniwebview://"))
        {
            if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(target));
            return;
        }
        url = target;
        Load();
    }

    /// <summary>
    /// User action: the close button. A true answer closes the view and its GameObject.
    /// </summary>
    public void ClickCloseButton()
    {
        if (OnWebViewShouldClose != null && OnWebViewShouldClose(this)) Destroy(gameObject);
    }
}
