/*
 * OK-only popup that shows the text SetMessage last set and passes no close callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト準備：協力ルームの作成・参加の失敗
/// </summary>
public class QuestReadyCoopJoinFaildDialog : PopUpBase
{
	[SerializeField] private Text Message;

	public void SetMessage(string _message)
	{
		Message.text = _message;
	}

	public void Show()
	{
		DispGenericDialog_OK(true, ShowStyle.Scale, null);
	}
}
