/*
 * Yes/no popup that only passes its two callbacks on to the shared dialog display.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// クエスト準備：LINEで協力を頼むか確かめる
/// </summary>
public class QuestReadyCoopLineDialog : PopUpBase
{
	public void Show(Action _yesCallBack, Action _noCallBack)
	{
		DispGenericDialog_YesNo(true, ShowStyle.Scale, _yesCallBack, _noCallBack);
	}
}
