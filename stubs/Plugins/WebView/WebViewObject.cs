// Stand-in for unity-webview's WebViewObject: a web view that shows nothing. It keeps the URL, margins and
// visibility given to it and the scripts evaluated in it; the page's messages reach the callback only
// when the host or a test sends one with SendMessageFromPage.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;

	public string url { get; private set; }
	public bool visibility { get; private set; }
	public int marginLeft, marginTop, marginRight, marginBottom;
	public List<string> evaluatedScripts = new List<string>();

	public void Init (Action<string> cb)
	{
		callback = cb;
	}

	public void LoadURL (string url)
	{
		this.url = url;
	}

	public void SetVisibility (bool v)
	{
		visibility = v;
	}

	public void SetMargins (int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void EvaluateJS (string js)
	{
		evaluatedScripts.Add(js);
	}

	public void SendMessageFromPage (string message)
	{
		if (callback != null) callback(message);
	}
}
