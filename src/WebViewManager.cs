using System;
using UnityEngine;

/// <summary>
/// The in-game browser. The page's messages go to the store bridge (Store.WebViewAPI, purchases
/// asked by the page) and to the caller's callback; the callers close it when the page says "return".
/// </summary>
public class WebViewManager : MonoBehaviour {

	WebViewObject webView;
	Action<string> callback;
	bool closable;
	bool loadingShow;

	/// <summary>
	/// The loading screen behind the page; the scene change that a page asks for shows it again.
	/// </summary>
	public bool isLoadingShow {
		get { return loadingShow; }
		set {
			loadingShow = value;
			if (value) {
				LoadingManager.ShowLoading();
			} else {
				LoadingManager.HideLoading();
			}
		}
	}

	/// <summary>
	/// loading shows the loading screen until the page is closed; closable lets the back key
	/// send the page's "return".
	/// </summary>
	public static WebViewManager ShowWebView(string url, Action<string> callback, bool loading = true, bool closable = false) {
		WebViewManager manager = new GameObject("WebViewManager").AddComponent<WebViewManager>();
		manager.callback = callback;
		manager.closable = closable;
		manager.webView = manager.gameObject.AddComponent<WebViewObject>();
		manager.webView.Init(manager.onMessage);
		Store.WebViewAPI.Initialize(manager.webView);
		manager.webView.LoadURL(url);
		manager.webView.SetVisibility(true);
		manager.isLoadingShow = loading;
		return manager;
	}

	void onMessage(string message) {
		Store.WebViewAPI.Execute(webView, message);
		callback(message);
	}

	void Update() {
		if (closable && Input.GetKeyDown("escape")) {
			callback("return");
		}
	}

	public void Close() {
		if (loadingShow) {
			isLoadingShow = false;
		}
		Destroy(gameObject);
	}
}
