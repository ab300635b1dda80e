/*
 * Menu screen for a unit's equipment slots: Init calls the manager's Init, and the status then
 * moves straight through FADE to EXEC, which calls MenuClose.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 装備を変えるユニットの装備一覧：MainMenu.UnitData の6つの枠（タップで変更先の選択へ）
/// </summary>
public class MenuEquipmentChangeUnit : MainSubMenuBase
{
	[SerializeField]
	private EquipmentChangeUnitManager Manager;

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		isInitialized = true;
		yield break;
	}

	protected override void Init()
	{
		Manager.Init();
		_Status = MENUSTATUS.FADE;
	}

	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}
}
