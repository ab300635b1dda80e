/*
 * Shows a login-time message in one scene-wide popup. Awake stores the instance in a static field,
 * the static Show fills the period and body text and opens an OK dialog, and OnDestroy clears the
 * field again. For a ban message, Show replaces the caller's close callback so that tapping OK
 * returns to the title.
 */
using System;
using FFOAPI;
using UnityEngine;
using UnityEngine.UI;

public class LoginMessagePopup : PopUpBase
{
	private static LoginMessagePopup _instance;
	private bool isInitialized;

	[SerializeField]
	private Text PeriodText;
	[SerializeField]
	private Text MessageText;



	private void Awake()
	{
		if(_instance != null)
		{
			Debug.LogError("シングルトンのスクリプト「LoginMessagePopup」が複数存在するようです。");
		}

		// A later instance overwrites the earlier one after the error is logged, so Show targets
		// the most recently awakened popup.
		_instance = this;

		isInitialized = false;
	}

	private System.Collections.IEnumerator Start ()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	private void Update ()
	{
		if (!isInitialized) return;

	}


	public static void Show(FFOAPI.LoginReturn.LoginMessage _LoginMessage, Action _CloseCallback)
	{
		if(_instance == null)
		{
			Debug.LogError("シングルトンのスクリプト「LoginMessagePopup」が存在しません。");
			return;
		}
		Action ResultCallback = _CloseCallback;

		string strPeriod = string.Empty;
		switch( _LoginMessage.type )
		{
		case "ban":		// ログイン停止警告
			strPeriod = "停止期間" + "\n";
			ResultCallback = FFO.GotoTitle;	// タップすると強制的に「タイトルに戻る」へ
			break;
		case "notice":			// お知らせ（ログイン時）
		case "information":
			strPeriod = "表示期間" + "\n";
			break;
        default:
            break;
		}
		SetCenterPoint();
		_instance.DispGenericDialog_OK(true,PopUpBase.ShowStyle.Scale,ResultCallback);

		// The period line is the start and close values joined by "～", and it is appended after
		// any heading chosen by the type switch.
		strPeriod += _LoginMessage.start_dt + "\n" + "～" + _LoginMessage.close_dt;
		_instance.PeriodText.text = strPeriod;
		_instance.MessageText.text = _LoginMessage.message;

	}

	void OnDestroy()
	{
		_instance = null;
	}
}
