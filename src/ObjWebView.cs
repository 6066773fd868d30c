using UnityEngine;

/// <summary>
/// Single in-app browser component reached through GetInstance; it owns one UniWebView and an
/// optional close callback.
/// </summary>
public class ObjWebView : MonoBehaviour
{
	private UniWebView _webView;
	bool _isJavaScriptEnabled;
	System.Action _callbackAction;

	private static ObjWebView _instance = null;
	
	public static ObjWebView GetInstance()
	{
		// Looked up lazily under the "Root" object, so the first call needs that object and a
		// child named ObjWebView in the scene.
		if (!_instance) {
			GameObject root = GameObject.Find ("Root");
			_instance = root.FindDeep ("ObjWebView", true).GetComponent<ObjWebView> ();
		}
		return _instance;
	}
		
	public void Open(string url, bool javaScriptEnabled = false, bool skipEncoding = true)
	{
		// The JavaScript setting only applies to a newly created view, so a change of mode
		// destroys the current one and lets it be rebuilt below.
		if (_isJavaScriptEnabled != javaScriptEnabled && _webView != null)
		{
			Destroy (_webView);
			_webView = null;
		}
		_isJavaScriptEnabled = javaScriptEnabled;
		
		UniWebView.SetJavaScriptEnabled (javaScriptEnabled);

		//in some cases opening new windows are not handled well in iOS
		//we don't allow javascript to open new window
		UniWebView.SetAllowJavaScriptOpenWindow (false);
		
		if (_webView == null)
		{
			_webView = gameObject.AddComponent<UniWebView> ();
			//turn on top toolbar
			_webView.SetShowToolbar(true, false, true, false);
			_webView.Frame = new Rect(0, 0, CtrlScreen.GetInstance().ScreenWidthOriginal, CtrlScreen.GetInstance().ScreenHeightOriginal);
			
			// The handlers are added once, with the view, so a view reused across several calls
			// runs each once.
			_webView.OnPageFinished += (view, statusCode, urlStr) => {
				Debug.Log(statusCode);
				Debug.Log("Web view loading finished for: " + urlStr);
			};
			
			_webView.OnShouldClose += (view) => {
				// Clearing the field makes the next Open create a fresh view; the callback runs at
				// most once per close and is then dropped.
				_webView = null;
				if(null != _callbackAction) {
					_callbackAction();
					_callbackAction = null;
				}
				Debug.Log("[ms020] ObjWebView Close");
				return true;
			};
		}
		Debug.Log("[ms020] ObjWebView Open:" + url);
		string hostName = "m.iciba.com";
		// Dictionary pages on this host go to CtrlTTS.Android_OpenURL instead of the in-app view,
		// and the match ignores case.
		if (url.ToLower().Contains(hostName.ToLower())) {
			CtrlTTS.GetInstance().Android_OpenURL(url);
		}
		else {
			_webView.Load(url, true);
			_webView.Show(true, UniWebViewTransitionEdge.Right, 0.3f, null);
		}
	}

	/// <summary>
	/// The callback is stored before opening and is invoked when the view closes, not when loading
	/// ends.
	/// </summary>
	public void Open(string url, System.Action callbackAction, bool javaScriptEnabled = false, bool skipEncoding = true)
	{
		_callbackAction = callbackAction;
		Open (url, javaScriptEnabled, skipEncoding);
	}
}
