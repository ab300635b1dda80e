using UnityEngine;
using System.Collections;
using FFOAPI;

/// <summary>
/// ルームから退出するか確認するポップ
/// </summary>
public class MenuCoopRoomBreakPopupDialog : PopUpBase
{
	bool isInitialized = false;

	#region フレーム処理
	// Use this for initialization
	IEnumerator Start()
	{
		isInitialized = false;
		
		isInitialized = true;
		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if (!isInitialized)
			return;
	}
	#endregion

	/// <summary>
	/// Either callback may be null; both are handed straight to the generic Yes/No dialog.
	/// </summary>
	public void Show(System.Action _YesCallBack, System.Action _NoCallBack)
	{
		DispGenericDialog_YesNo(true, ShowStyle.Scale,_YesCallBack, _NoCallBack);
	}
}
