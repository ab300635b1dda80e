/*
 * Shows the account-transfer failure text in a centred OK dialog that scales in, with no callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引き継ぎ失敗：引き継ぐアカウントが無かった
/// </summary>
public class TakeOverFailurePopup : PopUpBase
{
	[SerializeField]
	private Text MessageText;

	public void Show()
	{
		MessageText.text = TextManager.GetOutGameTextByLabel( "txt_w_TakeOverFailure" );
		SetCenterPoint();
		DispGenericDialog_OK( false, ShowStyle.Scale, null );
	}
}
