using UnityEngine;
using System.Collections;

/// <summary>
/// リザルト画面装備一杯ポップ
/// </summary>
public class ResultEquipmentOverPopup : PopUpBase
{
	//Active
	[SerializeField]
	private GameObject ActiveText;
	//None
	[SerializeField]
	private GameObject NoneText;

	/// <summary>終了時に他動作を行う場合に登録する</summary>
	private System.Action EndCallBack = null;

	#region 初期化完了確認用変数
	/// <summary>初期化完了フラグ</summary>
	private bool isInitialized;
	#endregion

	#region 起動時処理
	/// <summary>
		/// 起動時処理
		/// </summary>
	private IEnumerator Start()
	{
		// 変数初期化
		this.isInitialized = false;

		// 処理に時間のかかる初期化処理を書く場合は
		// Load中フラグをつけてここでフラグを立ててください

		// 変数初期化
		this.isInitialized = true;

		yield break;
	}
	#endregion

	#region 更新処理
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// 初期化出来ていなければ処理しない
		if (!this.isInitialized) { return; }

	}
	#endregion

	#region ポップUP表示
	/// <summary>
	/// ポップUP表示
	/// </summary>
	public void Show(bool _reqest, System.Action _endCallBack)
	{
		// _reqest picks which of the two texts is shown; exactly one of them is active.
		ActiveText.SetActive(_reqest);
		NoneText.SetActive(!_reqest);
		// The stored callback replaces any earlier one, so only the latest Show's callback runs on
		// OK.
		EndCallBack = _endCallBack;

		//ポップアップ
		DispGenericDialog_OK(true, PopUpBase.ShowStyle.Scale, null);
	}
	#endregion

	#region OKボタン
	/// <summary>
	/// OKボタン
	/// </summary>
	public void OnTapOk()
	{
		// With no callback, tapping OK does nothing here; closing the dialog is left to PopUpBase.
		if (EndCallBack != null)
		{
			EndCallBack();
		}
	}
	#endregion
}
