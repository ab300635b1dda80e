/*
 * OK popup for a failed co-op connection or join: SetMessage fills the text, and Show opens the
 * popup with a scale effect and passes on the close callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 協力ルーム検索：接続・入室の失敗
/// </summary>
public class MenuCoopRoomSearchFaildPopup : PopUpBase
{
	[SerializeField] private Text Message;

	public void SetMessage(string _message)
	{
		Message.text = _message;
	}

	/// <summary>
	/// 閉じたら _callBack
	/// </summary>
	public void Show(Action _callBack)
	{
		DispGenericDialog_OK(true, ShowStyle.Scale, _callBack);
	}
}
