/*
 * Ability screen for MainMenu.UnitData. Init fills the unit header, routes icon taps to the detail
 * dialog and builds the icons, then FADE leads to EXEC, which calls MenuClose. The asterisk tap
 * closes the detail dialog before moving to inheritance selection.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ユニットのアビリティ：マスターのアビリティとセットしたアビリティ（タップで詳細）、継承へ
/// </summary>
public class MenuUnitAbilityTop : MainSubMenuBase
{
	[SerializeField] private MenuUnitHeader UnitHeader;
	[SerializeField] private AbilityTopAbilityIconView AbilityIconView;
	[SerializeField] private AbilityDetailDialog AbilityDetail;

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		isInitialized = true;
		yield break;
	}

	protected override void Init()
	{
		UnitHeader.SetUnit(MainMenu.UnitData);
		// Both handlers are assigned before AbilityIconView.Init, so the icons it builds can
		// already forward taps to AbilityDetail.
		AbilityIconView.GetAbiliesUnitEvents = AbilityDetail.OnTapAbiliesUnit;
		AbilityIconView.GetAbiliesIdEvents = AbilityDetail.OnTapAbiliesId;
		AbilityIconView.Init(MainMenu.UnitData);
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

	/// <summary>
	/// 継承するアビリティを選ぶ
	/// </summary>
	public void OnTapAsterisk()
	{
		AbilityDetail.CloseAmime();
		MainMenu.AccessSelectAsteriskAbility();
	}
}
