/*
 * Shows the terms text in a centred yes/no dialog that scales in, and passes the caller's two
 * callbacks straight through.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 利用規約への同意（はじめてのスタート）
/// </summary>
public class TermsOfConfirmationPopup : PopUpBase
{
	[SerializeField]
	private Text MessageText;

	/// <summary>
	/// 同意すれば _yesCallback、しなければ _noCallback
	/// </summary>
	public void Show( Action _yesCallback, Action _noCallback )
	{
		MessageText.text = TextManager.GetOutGameTextByLabel( "txt_w_TermsOfService" );
		SetCenterPoint();
		DispGenericDialog_YesNo( false, ShowStyle.Scale, _yesCallback, _noCallback );
	}
}
