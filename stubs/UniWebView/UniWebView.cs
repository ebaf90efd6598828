// Stand-in for UniWebView (a Unity web view plugin, 2.x-era API, global namespace), written from the app's calls in
// UnityWebview, UnityWebviewController, ELAUnityWebviewController and UnityWebviewAppCallsMedia. Headless there is no
// page: the component records what it is asked to load, show, hide and evaluate, and raises the events a page load
// would raise, through the frame loop: Load(url) raises OnLoadBegin(view, url) on the next frame and
// OnLoadComplete(view, true, "") on the frame after (a newer load supersedes an older one). The page's calls to the
// app (uniwebview://... messages) come from the host: UniWebView.SimulateMessage(rawMessage) hands one to every shown
// web view's OnReceivedMessage at once, as if the loaded page had sent it (a hidden view shows no page that could call).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public enum UniWebViewTransitionEdge
{
	None = 0,
	Top,
	Left,
	Bottom,
	Right
}

/// <summary>The web view's margins to the screen edges, in points.</summary>
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);

	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

	public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

	/// <summary>The user agent a fresh web view reports.</summary>
	public const string DefaultUserAgent = "Mozilla/5.0 (Linux; Headless) AppleWebKit/537.36 (KHTML, like Gecko) Mobile";

	private static readonly List<UniWebView> s_views = new List<UniWebView>();

	private readonly List<string> m_history = new List<string>();
	private readonly List<string> m_loadedUrls = new List<string>();
	private readonly List<string> m_evaluatedScripts = new List<string>();
	private int m_loadSerial;
	private string m_userAgent = DefaultUserAgent;
	private UniWebViewEdgeInsets m_insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	public event LoadBeginDelegate OnLoadBegin;

	public event LoadCompleteDelegate OnLoadComplete;

	public event ReceivedMessageDelegate OnReceivedMessage;

	public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

	public UniWebView()
	{
		lock (s_views)
		{
			s_views.Add(this);
		}
	}

	/// <summary>The URL that Load() loads.</summary>
	public string url { get; set; }

	/// <summary>The URL of the page on display (set when its load begins; a new view shows the blank page).</summary>
	public string currentUrl { get; private set; } = "about:blank";

	public string userAgent
	{
		get { return m_userAgent; }
	}

	public UniWebViewEdgeInsets insets
	{
		get { return m_insets; }
		set { m_insets = value ?? new UniWebViewEdgeInsets(0, 0, 0, 0); }
	}

	/// <summary>Whether the device's back button goes back in the page history.</summary>
	public bool backButtonEnable { get; set; } = true;

	/// <summary>Host view: whether the web view is on screen (Show/Hide).</summary>
	public bool Visible { get; private set; }

	/// <summary>Host view: every URL asked to load, in order.</summary>
	public IList<string> LoadedUrls
	{
		get { return m_loadedUrls.AsReadOnly(); }
	}

	/// <summary>Host view: every script passed to EvaluatingJavaScript, in order.</summary>
	public IList<string> EvaluatedScripts
	{
		get { return m_evaluatedScripts.AsReadOnly(); }
	}

	/// <summary>Host view: the live web views.</summary>
	public static UniWebView[] All
	{
		get
		{
			lock (s_views)
			{
				s_views.RemoveAll(v => v == null);
				return s_views.ToArray();
			}
		}
	}

	/// <summary>
	/// Hands rawMessage (e.g. "uniwebview://action?key=value") to every shown web view's OnReceivedMessage at once, as
	/// if its page had sent it. Call it on the frame-loop thread (between frames). Returns how many views got it.
	/// </summary>
	public static int SimulateMessage(string rawMessage)
	{
		int count = 0;
		foreach (UniWebView view in All)
		{
			ReceivedMessageDelegate handler = view.OnReceivedMessage;
			if (handler != null && view.Visible)
			{
				handler(view, new UniWebViewMessage(rawMessage));
				count++;
			}
		}
		return count;
	}

	public void SetUserAgent(string value)
	{
		m_userAgent = value ?? DefaultUserAgent;
	}

	public void Load()
	{
		Load(url);
	}

	public void Load(string aUrl)
	{
		if (string.IsNullOrEmpty(aUrl))
		{
			Debug.LogWarning("UniWebView: nothing to load.");
			return;
		}
		url = aUrl;
		StartLoad(aUrl, true);
	}

	public void Reload()
	{
		if (!string.IsNullOrEmpty(currentUrl))
		{
			StartLoad(currentUrl, false);
		}
	}

	public bool CanGoBack()
	{
		return m_history.Count > 1;
	}

	public void GoBack()
	{
		if (CanGoBack())
		{
			m_history.RemoveAt(m_history.Count - 1);
			StartLoad(m_history[m_history.Count - 1], false);
		}
	}

	/// <summary>Forgets the pages before the current one.</summary>
	public void ClearBackHistory()
	{
		if (m_history.Count > 1)
		{
			m_history.RemoveRange(0, m_history.Count - 1);
		}
	}

	public void Show()
	{
		Show(false, UniWebViewTransitionEdge.None, 0.4f);
	}

	public void Show(bool fade, UniWebViewTransitionEdge direction, float duration)
	{
		Visible = true;
	}

	public void Hide()
	{
		Hide(false, UniWebViewTransitionEdge.None, 0.4f);
	}

	public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration)
	{
		Visible = false;
	}

	/// <summary>Records the script; there is no page to run it, so nothing comes back.</summary>
	public void EvaluatingJavaScript(string javaScript)
	{
		m_evaluatedScripts.Add(javaScript);
		Debug.Log("UniWebView: evaluate " + javaScript);
	}

	/// <summary>No page cache headless.</summary>
	public void CleanCache()
	{
	}

	/// <summary>The plugin keeps no cookies of its own headless (UnityWebview keeps the app's).</summary>
	public void CleanCookie(string key = null)
	{
	}

	private void StartLoad(string target, bool addToHistory)
	{
		int serial = ++m_loadSerial;
		m_loadedUrls.Add(target);
		if (addToHistory)
		{
			m_history.Add(target);
		}

		Player.Post(() =>
		{
			if (this == null || serial != m_loadSerial)
			{
				return;
			}
			currentUrl = target;
			LoadBeginDelegate begin = OnLoadBegin;
			if (begin != null)
			{
				begin(this, target);
			}

			Player.Post(() =>
			{
				if (this == null || serial != m_loadSerial)
				{
					return;
				}
				LoadCompleteDelegate complete = OnLoadComplete;
				if (complete != null)
				{
					complete(this, true, string.Empty);
				}
			});
		});
	}
}

/// <summary>
/// A message from the page: "scheme://path?key=value&amp;..." split into scheme, path and args (URL-unescaped);
/// rawMessage is the whole text as sent.
/// </summary>
public struct UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage)
		: this()
	{
		this.rawMessage = rawMessage ?? string.Empty;
		args = new Dictionary<string, string>();

		string rest = this.rawMessage;
		int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
		if (schemeEnd >= 0)
		{
			scheme = rest.Substring(0, schemeEnd);
			rest = rest.Substring(schemeEnd + 3);
		}
		else
		{
			scheme = string.Empty;
		}

		int query = rest.IndexOf('?');
		path = Unescape(query >= 0 ? rest.Substring(0, query) : rest);
		if (query >= 0)
		{
			foreach (string pair in rest.Substring(query + 1).Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int equals = pair.IndexOf('=');
				string key = Unescape(equals >= 0 ? pair.Substring(0, equals) : pair);
				string value = equals >= 0 ? Unescape(pair.Substring(equals + 1)) : string.Empty;
				args[key] = value;
			}
		}
	}

	public string rawMessage { get; private set; }

	public string scheme { get; private set; }

	public string path { get; private set; }

	public Dictionary<string, string> args { get; private set; }

	private static string Unescape(string text)
	{
		try
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}
		catch (UriFormatException)
		{
			return text;
		}
	}
}

/// <summary>Screen size in the web view's points (one point per screen pixel headless).</summary>
public static class UniWebViewHelper
{
	public static int screenWidth
	{
		get { return Mathf.RoundToInt(Screen.width / screenScale); }
	}

	public static int screenHeight
	{
		get { return Mathf.RoundToInt(Screen.height / screenScale); }
	}

	public static float screenScale
	{
		get { return 1f; }
	}
}
