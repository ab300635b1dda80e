using System;
using UnityEngine;

/// <summary>
/// ウェブビュー（ゲーム内ブラウザ）
/// A web view is a device feature; here it is plain: it keeps the page it shows, and what the
/// page's script sends to the game arrives through OnCallFromJS. A link of the app's own scheme
/// ("ffo://...") opens the app, as the device does.
/// </summary>
public class WebViewManager : MonoBehaviour
{
	// アプリのURIスキーム
	public const string AppUriScheme = "ffo://";

	private static WebViewManager _instance;

	private Action<string> CallFromJS;

	/// <summary>
	/// 次に閉じたときに一度だけクッキーを消す（別のアカウントでログインし直せるように）
	/// </summary>
	public static bool IsClosedOnceRemoveCookie { get; set; }

	/// <summary>
	/// 表示中のページ（閉じていれば空）
	/// </summary>
	public static string Url { get; private set; }

	public static bool IsShow
	{
		get { return !string.IsNullOrEmpty( Url ); }
	}

	void Awake()
	{
		if( _instance != null )
		{
			Debug.LogError( "シングルトンのスクリプト「WebViewManager」が複数存在するようです。" );
		}
		_instance = this;
		Url = string.Empty;
		IsClosedOnceRemoveCookie = false;
	}

	void OnDestroy()
	{
		if( _instance == this )
		{
			_instance = null;
		}
	}

	/// <summary>
	/// ページを開く。_callFromJS はページのスクリプトからの知らせを受ける
	/// </summary>
	public static void Show( string _url, Action<string> _callFromJS )
	{
		Url = _url;
		_instance.CallFromJS = _callFromJS;
		Debug.Log( "WebView: " + _url );
	}

	public static void Close()
	{
		Url = string.Empty;
		_instance.CallFromJS = null;
		// The stand-in keeps no cookies, so there are none to remove.
		IsClosedOnceRemoveCookie = false;
	}

	/// <summary>
	/// ページのスクリプトからの知らせ（アプリのリンクならアプリを開く）
	/// </summary>
	public void OnCallFromJS( string _message )
	{
		if( !IsShow )
		{
			return;
		}
		if( _message.StartsWith( AppUriScheme ) )
		{
			Application.absoluteURL = _message;
		}
		if( CallFromJS != null )
		{
			CallFromJS( _message );
		}
	}
}
