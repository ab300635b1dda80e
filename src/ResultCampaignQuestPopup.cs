/*
 * Close-only popup. IsShow is a plain flag that other code reads and clears, and Show passes the
 * close callback on.
 */
using System;

using UnityEngine;

/// <summary>
/// キャンペーンクエストのお知らせ：リザルトの次のページの前に一度だけ出す（IsShow のとき）
/// </summary>
public class ResultCampaignQuestPopup : PopUpBase
{
	/// <summary>出すか（出したらリザルトが下ろす）</summary>
	public bool IsShow;

	public void Show(Action _closeCallBack)
	{
		DispGenericDialog_Close(true, ShowStyle.Scale, _closeCallBack);
	}
}
