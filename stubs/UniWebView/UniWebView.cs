// Stand-in for UniWebView: an in-app browser that keeps its settings and writes what would be seen to
// the log. Load reports the page finished (status 200) on the next frame. The toolbar's close button
// is OnClickCloseButton (for the player's input and tests): it asks OnShouldClose and, if allowed,
// removes the view.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge
{
	Right,
}

public class UniWebView : MonoBehaviour
{
	public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
	public delegate bool ShouldCloseDelegate(UniWebView webView);

	public event PageFinishedDelegate OnPageFinished;
	public event ShouldCloseDelegate OnShouldClose;

	private static bool _javaScriptEnabled;
	private static bool _allowJavaScriptOpenWindow;

	private string _url;

	public Rect Frame { get; set; }

	public static void SetJavaScriptEnabled(bool enabled)
	{
		_javaScriptEnabled = enabled;
	}

	public static void SetAllowJavaScriptOpenWindow(bool flag)
	{
		_allowJavaScriptOpenWindow = flag;
	}

	public void SetShowToolbar(bool show, bool animated = false, bool onTop = true, bool adjustInset = false)
	{
		Debug.Log("[UniWebView] toolbar " + (show ? "shown" : "hidden") + (onTop ? " on top" : " at bottom"));
	}

	public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
	{
		_url = url;
		Debug.Log("[UniWebView] load " + url + (_javaScriptEnabled ? " (JavaScript on)" : " (JavaScript off)"));
		Action tick = null;
		tick = () =>
		{
			StubHost.FrameTick -= tick;
			if (this && _url == url && OnPageFinished != null)
			{
				OnPageFinished(this, 200, url);
			}
		};
		StubHost.FrameTick += tick;
	}

	public bool Show(bool fade = false, UniWebViewTransitionEdge edge = default(UniWebViewTransitionEdge), float duration = 0.4f, Action completionHandler = null)
	{
		Debug.Log("[UniWebView] shown: " + _url);
		if (completionHandler != null)
		{
			completionHandler();
		}
		return true;
	}

	/// <summary>The player presses the toolbar's close button.</summary>
	public void OnClickCloseButton()
	{
		bool close = true;
		if (OnShouldClose != null)
		{
			foreach (ShouldCloseDelegate handler in OnShouldClose.GetInvocationList())
			{
				close &= handler(this);
			}
		}
		if (close)
		{
			Debug.Log("[UniWebView] closed: " + _url);
			Destroy(this);
		}
	}
}
