/*
 * Sends one GET or form POST with Unity's WWW and reports the outcome through the callbacks passed
 * to the constructor. The reply is awaited in a coroutine started on the supplied MonoBehaviour,
 * so that component must stay active until the reply arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// HTTP 페이지 요청 처리 클래스
/// </summary>
public class T3WWW
{
	public delegate void DelegateSuccess(string astr);
	public delegate void DelegateError(string strError);

	private DelegateSuccess _delegateSuccess;
	private DelegateError   _delegateError;

	private MonoBehaviour _mono;

	public T3WWW(MonoBehaviour mono, DelegateSuccess delegateSuccess, DelegateError delegateError)
	{
		_mono = mono;
		_delegateSuccess = delegateSuccess;
		_delegateError = delegateError;
	}

    public void Get(string strUrl)
    {
        WWW www = new WWW(strUrl);

        _mono.StartCoroutine(WaitForRequest(www));
    }

    public void Post(string url, Dictionary<string, string> dicPost)
    {
        WWWForm form = new WWWForm();

        foreach(var pair in dicPost)
        {
            form.AddField(pair.Key, pair.Value);
        }

        WWW www = new WWW(url, form);

        _mono.StartCoroutine(WaitForRequest(www));
    }

    /// <summary>
    /// After the request finishes, a null error sends the body text to the success callback;
    /// otherwise the error text goes to the error callback. The break keeps it to one pass.
    /// </summary>
    IEnumerator WaitForRequest(WWW www)
    {
		yield return www;

		while(www.isDone)
		{
			// check for errors
			if (www.error == null)
			{
				string strMessage = www.text; //text returns the result of a Get operation

				if(_delegateSuccess != null)
					_delegateSuccess(strMessage);
			}
			else
			{
				if(_delegateError != null)
					_delegateError(www.error);
			}

			www = null;
			break;
		}
    }
}
