/*
 * Shows the login bonus popup when the response contains bonuses. It writes the stamp day of the
 * last bonus and one line per reward, updates the header and opens an OK dialog; with no bonuses
 * it only runs the callback. The static IsViewLoginBonus is true while the popup is open and
 * becomes false when the dialog closes or the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// ログインボーナスのポップアップ：今日のスタンプと受け取った報酬（報酬はプレゼントボックスへ）
/// </summary>
public class MenuLoginBonusPopup : PopUpBase
{
	/// <summary>
	/// Static so other screens can check the flag without a reference to this popup.
	/// </summary>
	private static bool _IsViewLoginBonus = false;

	/// <summary> 表示中（その間は重要なお知らせを出さない） </summary>
	public static bool IsViewLoginBonus { get { return _IsViewLoginBonus; } }

	[SerializeField]
	private Text Day;

	[SerializeField]
	private Text Reward;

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

	private void OnDestroy()
	{
		_IsViewLoginBonus = false;
	}

	/// <summary>
	/// 受け取ったボーナスを出す：無ければそのままコールバック
	/// </summary>
	public void Show(UserLoginBonusReturn _loginBonus, Action _closeCallBack)
	{
		// A null response, a null array and an empty array are all treated as nothing to show. The
		// callback still runs so the caller's sequence goes on.
		if (_loginBonus == null || _loginBonus.login_bonuses == null || _loginBonus.login_bonuses.Length == 0)
		{
			if (_closeCallBack != null)
			{
				_closeCallBack();
			}
			return;
		}
		_IsViewLoginBonus = true;
		// The day comes from the last entry of the array only, while the reward lines cover every
		// entry in order.
		LoginBonuses bonus = _loginBonus.login_bonuses[_loginBonus.login_bonuses.Length - 1];
		Day.text = TextManager.InsertValueOutLabel("txt_p_LoginBonusDay", bonus.stamp_id);
		List<string> rewards = new List<string>();
		foreach (LoginBonuses item in _loginBonus.login_bonuses)
		{
			// The count is filled into the [0] placeholder that GetRewardName appends after the
			// name.
			rewards.Add(TextManager.InsertValue(GetRewardName(item.reward), item.reward.count));
		}
		Reward.text = string.Join("\n", rewards.ToArray());
		MainMenuCommonManager.AceessHeader(_loginBonus.header);
		DispGenericDialog_OK(true, ShowStyle.Scale, () =>
		{
			_IsViewLoginBonus = false;
			if (_closeCallBack != null)
			{
				_closeCallBack();
			}
		});
	}

	/// <summary>
	/// 報酬の名前（[0] に個数）
	/// </summary>
	private string GetRewardName(LoginBonuses.LoginBonusReward _reward)
	{
		string name = string.Empty;
		// An unknown kind, or a PARAMETER id matching none of the three cases, leaves the name
		// empty, so the line holds only the x and the count.
		switch (_reward.kind)
		{
			case "UNIT":		name = LocalMasterDataManager.GetUnit(_reward.item_id).name;		break;
			case "WEAPON":		name = LocalMasterDataManager.GetWeapon(_reward.item_id).name;		break;
			case "ARMOR":		name = LocalMasterDataManager.GetArmor(_reward.item_id).name;		break;
			case "ACCESSORY":	name = LocalMasterDataManager.GetAccessory(_reward.item_id).name;	break;
			case "SOUL":		name = LocalMasterDataManager.GetSoul(_reward.item_id).name;		break;
			case "PARAMETER":
				switch (_reward.item_id)
				{
					case MainMenuConst.ParameterGem:	name = TextManager.GetOutGameTextByLabel("wrd_p_Gem");	break;
					case MainMenuConst.ParameterGil:	name = TextManager.GetOutGameTextByLabel("wrd_p_Gill");	break;
					case MainMenuConst.ParameterMana:	name = TextManager.GetOutGameTextByLabel("wrd_p_Mana");	break;
				}
				break;
		}
		return name + " x[0]";
	}
}
