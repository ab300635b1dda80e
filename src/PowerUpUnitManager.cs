/*
 * Drives the unit power-up screen for MainMenu.UnitData. Six status rows report taps to
 * OnTapStatus, which marks the row and opens the soul confirmation dialog. Confirming runs
 * PowerUpCR, which sends the request, writes the returned header, unit and soul list back into
 * shared menu state, levels up the chosen row, and waits for the result dialog to close. IsAnime
 * and IsButtonEnable block further taps while that runs, and the two one-shot callbacks let
 * outside code react when the result is shown and closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FFOAPI;

/// <summary>
/// ユニット強化画面の中身：6つのステータス行、魂の確認ダイアログ、強化のリクエストと結果
/// ステータスをタップ → 魂と法力の確認（SoulViewDialog） → はいで強化 → 結果ダイアログ
/// </summary>
public class PowerUpUnitManager : MonoBehaviour
{
	[SerializeField] private MenuUnitHeader UnitHeader;
	[SerializeField] private PowerUpUnitStatus HpStatus;
	[SerializeField] private PowerUpUnitStatus MpStatus;
	[SerializeField] private PowerUpUnitStatus StrStatus;
	[SerializeField] private PowerUpUnitStatus DefStatus;
	[SerializeField] private PowerUpUnitStatus MstrStatus;
	[SerializeField] private PowerUpUnitStatus MdefStatus;
	[SerializeField] private SoulViewDialog SoulView;
	[SerializeField] private PowerUpUnitResultDialog ResultDialog;
	[SerializeField] private AbilityTopAbilityIconView AbilityIconView;
	[SerializeField] private AbilityDetailDialog AbilityDetail;

	/// <summary> 結果を出したとき（チュートリアル用） </summary>
	public Action ResultShowCallBack;
	/// <summary> 結果を閉じたとき（チュートリアル用） </summary>
	public Action ResultEndCallBack;

	private PowerUpUnitStatus SelectStatus;
	/// <summary>
	/// Set from outside through AllPowerUpButtonSwitch, and checked only when a row is tapped.
	/// </summary>
	private bool IsButtonEnable = true;

	/// <summary> 強化の通信と結果の表示の間 </summary>
	public bool IsAnime { get; private set; }
	public bool IsSelectStatus { get { return SelectStatus != null; } }
	public SoulViewDialog GetSoulView { get { return SoulView; } }
	public MenuUnitHeader GetUnitHeader { get { return UnitHeader; } }
	public PowerUpUnitResultDialog GetPowerUpUnitResultDialog { get { return ResultDialog; } }

	/// <summary>
	/// MainMenu.UnitData の表示を作る
	/// </summary>
	public void Init(Action _callBack)
	{
		Unit unit = MainMenu.UnitData;
		SelectStatus = null;
		UnitHeader.SetUnit(unit);
		HpStatus.SetStatus(MenuEnums.STATUS.hp, unit, OnTapStatus);
		MpStatus.SetStatus(MenuEnums.STATUS.mp, unit, OnTapStatus);
		StrStatus.SetStatus(MenuEnums.STATUS.str, unit, OnTapStatus);
		DefStatus.SetStatus(MenuEnums.STATUS.def, unit, OnTapStatus);
		MstrStatus.SetStatus(MenuEnums.STATUS.mstr, unit, OnTapStatus);
		MdefStatus.SetStatus(MenuEnums.STATUS.mdef, unit, OnTapStatus);
		AbilityIconView.GetAbiliesUnitEvents = AbilityDetail.OnTapAbiliesUnit;
		AbilityIconView.GetAbiliesIdEvents = AbilityDetail.OnTapAbiliesId;
		AbilityIconView.Init(unit);
		if (_callBack != null)
		{
			_callBack();
		}
	}

	public void AllPowerUpButtonSwitch(bool _enable)
	{
		IsButtonEnable = _enable;
	}

	public void AbilityDetaiViewClose()
	{
		AbilityDetail.CloseAmime();
	}

	/// <summary>
	/// ステータスの行がタップされた：確認ダイアログを出す
	/// </summary>
	private void OnTapStatus(string _name, PowerUpUnitStatus _status)
	{
		// Taps are ignored while disabled or while a power-up is in flight, so SelectStatus cannot
		// change while PowerUpCR is using it.
		if (!IsButtonEnable || IsAnime)
		{
			return;
		}
		SelectStatus = _status;
		_status.Select();
		SoulView.Show(MainMenu.UnitData, _status, OnTapPowerUp, OnTapCancel);
	}

	private void OnTapCancel()
	{
		if (SelectStatus != null)
		{
			SelectStatus.SelectRelease();
		}
		SelectStatus = null;
	}

	/// <summary>
	/// 強化する：サーバーが魂と法力を使ってレベルを上げる
	/// </summary>
	private void OnTapPowerUp(MenuEnums.STATUS _status, int _nowStatus, int _nextStatus, int _upLevel)
	{
		// The next-status value from the dialog is dropped, because PowerUpCR recomputes it from
		// master data and the returned level.
		StartCoroutine(PowerUpCR(_status, _nowStatus, _upLevel));
	}

	private IEnumerator PowerUpCR(MenuEnums.STATUS _status, int _nowStatus, int _upLevel)
	{
		IsAnime = true;
		// Keeps the pre-upgrade unit so that old and new stat and unit levels can be compared
		// after MainMenu.UnitData is replaced.
		Unit before = MainMenu.UnitData;
		UnitPowerupReturn ret = null;
		LoadingAnimetion.Start();
		yield return HttpLitJsonRequest.UnitPowerup(before.user_unit_id, _status, _upLevel, (_r) => ret = _r);
		LoadingAnimetion.End();
		// A null result ends the flow: the lock is released and the row is deselected, and no menu
		// state is changed.
		if (ret == null)
		{
			IsAnime = false;
			OnTapCancel();
			yield break;
		}

		MainMenuCommonManager.AceessHeader(ret.header);
		MainMenuUtility.UpdatePartyUnit(ret.unit);
		MainMenu.UnitData = ret.unit;
		// The soul list is replaced in place with Clear then AddRange. It is left as it was when
		// the response carries no souls.
		if (ret.souls != null)
		{
			MainMenu.SoulList.Clear();
			MainMenu.SoulList.AddRange(ret.souls);
		}

		FFO_LocalMaster.unitsUnit local = LocalMasterDataManager.GetUnit(ret.unit.id);
		// Both levels are read from the chosen stat. The new stat value comes from the unit's base
		// and growth values for that stat, taken at the new level.
		int nowLevel = GetStatusLevel(_status, before);
		int nextLevel = GetStatusLevel(_status, ret.unit);
		int nextStatus = MainMenuUtility.GetNowLevelUnitStatus(MainMenuUtility.GetLocalUnitBaseStatusForStatus(_status, local), MainMenuUtility.GetLocalUnitGrowStatusForStatus(_status, local), nextLevel);
		SelectStatus.LevelUP(nextLevel, MainMenuUtility.GetLocalUnitMaxLeveForStatus(_status, local), nextStatus);
		SelectStatus.SelectRelease();
		SelectStatus = null;
		UnitHeader.SetUnit(ret.unit);

		bool isEnd = false;
		// The close callback sets isEnd, which the loop below checks every frame.
		ResultDialog.Show(_status, nowLevel, nextLevel, _nowStatus, nextStatus, MainMenuUtility.GetUnitLevel(before), MainMenuUtility.GetUnitLevel(ret.unit), new List<string>(), () => isEnd = true);
		if (ResultShowCallBack != null)
		{
			ResultShowCallBack();
			// Each callback is cleared after one call, so it serves a single power-up and must be
			// set again for the next one.
			ResultShowCallBack = null;
		}
		while (!isEnd)
		{
			yield return null;
		}
		IsAnime = false;
		if (ResultEndCallBack != null)
		{
			ResultEndCallBack();
			ResultEndCallBack = null;
		}
	}

	private static int GetStatusLevel(MenuEnums.STATUS _status, Unit _unit)
	{
		switch (_status)
		{
			case MenuEnums.STATUS.hp:	return _unit.lv_hp;
			case MenuEnums.STATUS.mp:	return _unit.lv_mp;
			case MenuEnums.STATUS.str:	return _unit.lv_str;
			case MenuEnums.STATUS.def:	return _unit.lv_def;
			case MenuEnums.STATUS.mstr:	return _unit.lv_mstr;
			case MenuEnums.STATUS.mdef:	return _unit.lv_mdef;
		}
		// A stat outside the six cases gives level 0.
		return 0;
	}
}
