/*
 * Stand-in for the native WebViewObject (not its code; it renders nothing). It loads pages through
 * the engine stand-in's WWW, keeps what it was told so that a run can read it, reports
 * "OnPageFinished" after a page loads, and has one user action of its own: Send, a message from the
 * page or the view's buttons going to the callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> callback;

    public bool visible { get; private set; }
    public bool closeButton { get; private set; }
    public string title { get; private set; }
    public string hideTodayMessage { get; private set; }
    public bool hideTodayCheckBox { get; private set; }
    public bool hideTodayChecked { get; private set; }
    public int[] margins { get; private set; }
    public bool terminated { get; private set; }

    public void Init(Action<string> callback)
    {
        this.callback = callback;
    }

    /// <summary>
    /// A GET when post is empty, else a POST of the url-encoded pairs in post.
    /// </summary>
    public void LoadURLWithPost(string url, string post)
    {
        if (string.IsNullOrEmpty(post))
        {
            StartCoroutine(Loading(new WWW(url)));
            return;
        }
        WWWForm form = new WWWForm();
        foreach (string pair in post.Split('&'))
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            form.AddField(Uri.UnescapeDataString(kv[0]), kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "");
        }
        StartCoroutine(Loading(new WWW(url, form)));
    }

    private IEnumerator Loading(WWW www)
    {
        yield return www;
        if (www.error != null) yield break;
        Send("OnPageFinished");
    }

    public void SetVisibility(bool v)
    {
        visible = v;
    }

    public void EnableCloseButton(bool enable)
    {
        closeButton = enable;
    }

    public void SetTitle(string title)
    {
        this.title = title;
    }

    public void SetHideTodayMessage(string message)
    {
        hideTodayMessage = message;
    }

    public void EnableHideTodayCheckBox(bool enable)
    {
        hideTodayCheckBox = enable;
    }

    public void CheckHideToday(bool bChecked)
    {
        hideTodayChecked = bChecked;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        margins = new[] { left, top, right, bottom };
    }

    public void Term()
    {
        terminated = true;
        visible = false;
    }

    /// <summary>
    /// User action: a message from the page or the view's buttons.
    /// </summary>
    public void Send(string message)
    {
        if (callback != null) callback(message);
    }
}
