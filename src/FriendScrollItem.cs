/*
 * Builds one friend-list row from a prefab. Create instantiates it, then InitByList or
 * InitByDefault fills in the name, rank, leader unit and last-login age. InitByList stores the
 * friend and callback that OnTapButton later hands back when the row's button is pressed.
 */
using FFOAPI;
using FFO_LocalMaster;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フレンドの一行：プレイヤー、リーダーのユニット、最終ログイン。
/// ボタンを押すと一覧ごとの操作（解除・承認・申請・取り消し）のコールバック
/// </summary>
public class FriendScrollItem : MonoBehaviour
{
	#region Inspector

	[SerializeField]
	private Text UserName;

	[SerializeField]
	private Text Rank;

	[SerializeField]
	private Text UnitName;

	[SerializeField]
	private Text Level;

	[SerializeField]
	private Text LastLogin;

	[SerializeField]
	private Transform UnitPosition;

	[SerializeField]
	private GameObject ButtonObj;

	#endregion

	/// <summary>
	/// 表示しているフレンド
	/// </summary>
	public Friend GetFriendData;

	private Action<Friend> TapCallBack;

	/// <summary>
	/// 一行を作る（プレハブ FriendScrollItem）
	/// </summary>
	public static FriendScrollItem Create()
	{
		GameObject obj = FFO.Instantiate(Resources.Load<GameObject>("Prefabs/MainMenu/FriendScrollItem"));
		return obj.GetComponent<FriendScrollItem>();
	}

	/// <summary>
	/// 一覧の一行：ボタンで _callBack
	/// </summary>
	/// <param name="_isPopup">確認ポップアップの中に出すとき（ボタンなし）</param>
	public void InitByList(Transform _parent, Friend _friend, bool _isPopup, Action<Friend> _callBack)
	{
		transform.SetParent(_parent, false);
		GetFriendData = _friend;
		TapCallBack = _callBack;
		// InitByDefault passes a null callback, so its rows never show the button.
		ButtonObj.SetActive(!_isPopup && _callBack != null);

		UserName.text = _friend.name;
		Rank.text = _friend.rank.ToString();

		// With no unit, the unit name, level and icon stay as the prefab left them.
		if (_friend.unit != null)
		{
			// Only the name comes from the master row; the level and icon use the friend's own
			// unit data.
			unitsUnit unit = LocalMasterDataManager.GetUnit(_friend.unit.id);
			UnitName.text = unit.name;
			Level.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + MainMenuUtility.GetUnitLevel(_friend.unit);
			CommonMenuUnit icon = CommonMenuUnit.Create(UnitPosition, Vector2.zero, _friend.unit, CommonMenuBase.IconSize.Medium);
			icon.ShowSortResult = false;
		}

		// 一番大きい単位だけ見せる
		TimeSpan ts = ServerSyncTimeUtil.UseServerSyncTime
			? ServerSyncTimeUtil.ElapsedTimeForDataTime(_friend.last_login * 1000)
			: MainMenuUtility.ElapsedTimeForDataTime(_friend.last_login);
		// Examples: 1 day 5 hours shows the day text, 0 days 3 hours 20 minutes shows 3 hours, and
		// 40 seconds shows 0 minutes. The server-sync path gets last_login multiplied by 1000,
		// while the other path gets it as is.
		if (ts.Days > 0)
		{
			LastLogin.text = TextManager.InsertValueOutLabel("txt_p_ValueTimeDay", ts.Days);
		}
		else if (ts.Hours > 0)
		{
			LastLogin.text = TextManager.InsertValueOutLabel("txt_p_ValueTimeHours", ts.Hours);
		}
		else
		{
			LastLogin.text = TextManager.InsertValueOutLabel("txt_p_ValueTimeMinutes", ts.Minutes);
		}
	}

	/// <summary>
	/// 表示だけの一行
	/// </summary>
	public void InitByDefault(Transform _parent, Friend _friend, bool _isPopup)
	{
		InitByList(_parent, _friend, _isPopup, null);
	}

	public void OnTapButton()
	{
		if (TapCallBack != null)
		{
			TapCallBack(GetFriendData);
		}
	}
}
