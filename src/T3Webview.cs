/*
 * Wraps a UniWebView component so callers get plain callbacks instead of subscribing to the view's
 * events themselves. Instantiate creates a child GameObject, adds the component and calls Init,
 * which hooks four event handlers; OnDestroy unhooks the same handlers before the base cleanup
 * runs. A successful page load shows the view and reports the current URL, and a failed load
 * reports the error text. Messages from the page go to the success callback, and a close request
 * runs the close callback.
 */
using UnityEngine;

public class T3Webview : UniWebView
{
	public delegate void DelegateSuccess(UniWebViewMessage message);
	public delegate void DelegateError(string strError);
	public delegate void DelegateLoadComplete(string strUrl);
	public delegate void DelegateClose();

	public T3Webview.DelegateSuccess _delegateSuccess = null;
	public T3Webview.DelegateError _delegateError = null;
	public T3Webview.DelegateClose _delegateClose = null;
	public T3Webview.DelegateLoadComplete _delegateLoadComplete = null;

	/// <summary>
	/// Whether the view shows: set by Visible, by the load handler that shows the view and by the
	/// close handler that lets it close.
	/// </summary>
	private bool _bVisible = false;

	public override void OnDestroy()
	{
		Debug.Log("OnDestroy 2");

		this.OnReceivedMessage -= new ReceivedMessageDelegate(OnReceivedMessageMy);
		this.OnLoadComplete -= new LoadCompleteDelegate(OnLoadCompleteMy);
		this.OnWebViewShouldClose -= new WebViewShouldCloseDelegate(OnWebViewShouldCloseMy);
		this.OnEvalJavaScriptFinished -= new EvalJavaScriptFinishedDelegate(OnEvalJavaScriptFinishedMy);

		base.OnDestroy();
	}

	public void Init()
	{
		this.OnReceivedMessage += new ReceivedMessageDelegate(OnReceivedMessageMy);
		this.OnLoadComplete += new LoadCompleteDelegate(OnLoadCompleteMy);
		this.OnWebViewShouldClose += new WebViewShouldCloseDelegate(OnWebViewShouldCloseMy);
		this.OnEvalJavaScriptFinished += new EvalJavaScriptFinishedDelegate(OnEvalJavaScriptFinishedMy);

		// Zero insets on every edge leave no margin around the web view.
		this.insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	}

	public void Clear()
	{
		Visible(false);
		GameObject.Destroy(this.gameObject);
		Debug.Log("clear 1");
	}

	public static T3Webview Instantiate(GameObject goParent)
	{
		GameObject goWeb = new GameObject();
		goWeb.transform.parent = goParent.transform;
		goWeb.name = "web";
		T3Webview web = goWeb.AddComponent<T3Webview>();

		web.Init();

		return web;
	}

	public void Visible(bool bVisible)
	{
		if(bVisible)
		{
			this.Show();
		}
		else
		{
			this.Dismiss();
		}

		_bVisible = bVisible;
	}

	public bool IsVisible()
	{
		return _bVisible;
	}

	private void OnLoadCompleteMy(UniWebView webView, bool success, string errorMessage)
	{
		if (success)
		{
			webView.Show();
			_bVisible = true;

			if (_delegateLoadComplete != null)
			{
				_delegateLoadComplete(webView.currentUrl);
			}
		}
		else 
		{
			if (_delegateError != null)
			{
				_delegateError(errorMessage);
			}
		}
	}

	private void OnReceivedMessageMy(UniWebView webView, UniWebViewMessage message)
	{
		if (_delegateSuccess != null)
		{
			_delegateSuccess(message);
		}
	}

	private void OnEvalJavaScriptFinishedMy(UniWebView webView, string result)
	{
	}

	private bool OnWebViewShouldCloseMy(UniWebView webView)
	{
		if(_delegateClose != null)
		{
			_delegateClose();
		}

		// Returning true lets the view close after the close callback has run.
		_bVisible = false;
		return true;
	}
}
