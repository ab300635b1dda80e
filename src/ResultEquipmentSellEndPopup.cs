using UnityEngine;
using System.Collections;

/// <summary>
/// 売却Popup
/// </summary>
public class ResultEquipmentSellEndPopup : PopUpBase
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
		// Exactly one of the two texts is visible, chosen by _reqest.
		ActiveText.SetActive(_reqest);
		NoneText.SetActive(!_reqest);
		// A later Show overwrites this callback, so only the most recent one is kept.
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
		// A null callback is allowed and makes OK a no-op in this class.
		if (EndCallBack != null)
		{
			EndCallBack();
		}
	}
	#endregion
}
