/*
 * Yes/no popup shown when leaving a screen that has changes; the two show methods differ only in
 * the message, asking either whether to save or whether to discard. Both pass the caller's
 * callbacks to the shared yes/no dialog with a scale effect.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面を離れるときの確認：変更を保存するか、変更を破棄するか
/// </summary>
public class MenuChangeConfirmationDialog : PopUpBase
{
	[SerializeField]
	private Text Message;

	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// 変更を保存して移動するか
	/// </summary>
	public void SaveShow(Action _yesCallBack, Action _noCallBack)
	{
		// The caller's callbacks decide what yes and no do; this popup only sets the text.
		Message.text = TextManager.GetOutGameTextByLabel("txt_w_MenuChangeSave");
		DispGenericDialog_YesNo(true, ShowStyle.Scale, _yesCallBack, _noCallBack);
	}

	/// <summary>
	/// 変更を破棄して移動するか
	/// </summary>
	public void ReleaseShow(Action _yesCallBack, Action _noCallBack)
	{
		Message.text = TextManager.GetOutGameTextByLabel("txt_w_MenuChangeRelease");
		DispGenericDialog_YesNo(true, ShowStyle.Scale, _yesCallBack, _noCallBack);
	}
}
