/*
 * Lists the units that could give up the chosen ability: every saved unit other than the current
 * one whose master ability list contains it. Party members and favorites are shown but disabled.
 * Tapping an enabled unit opens a confirmation. Confirming sends the inheritance request; the
 * response refreshes the unit list, the header and the party copy of the current unit. The ability
 * effect then plays and the menu returns to the ability top.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;

/// <summary>
/// 継承に魂を使うユニットの選択：選んだアビリティを持つユニット（パーティとお気に入りは選べない）
/// 確認して継承する（そのユニットは居なくなる）、演出は UnitSubMenu の EventAbility
/// </summary>
public class MenuSelectAsteriskUnit : MainSubMenuBase
{
	[SerializeField] private ScrollRect ScrollRect;
	[SerializeField] private SortList SortList;
	[SerializeField] private AsteriskConfimationDailog ConfimationDailog;

	private List<CommonMenuUnit> UnitList = new List<CommonMenuUnit>();

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		isInitialized = true;
		yield break;
	}

	void OnDestroy()
	{
		// The background shown in Init is hidden when this menu is destroyed, however it is left.
		UnitSubMenu.Bg.HiddenAllBg();
	}

	protected override void Init()
	{
		// 継承の演出はアビリティの背景で
		UnitSubMenu.Bg.VisibleBg(UnitSubMenuBg.BG_KIND.ABILITY, true);
		int abilityId = MainMenu.AbilityData.AbilityID;
		// A null list gives an empty result instead of an exception.
		IEnumerable<Unit> units = (MainMenu.UnitList ?? new List<Unit>()).Where(_u => _u.user_unit_id != MainMenu.UnitData.user_unit_id
			&& LocalMasterDataManager.GetUnitAbilityList(_u.id).Exists(_a => _a.ability_id == abilityId));
		foreach (Unit unit in units)
		{
			CommonMenuUnit icon = CommonMenuUnit.Create(ScrollRect.content, unit, OnTapUnit, CommonMenuBase.IconSize.Medium);
			icon.ShowFavorite = true;
			icon.IsParty = MainMenu.Partys.Any(_p => _p.units.Any(_u => _u.user_unit_id == unit.user_unit_id));
			// An icon is enabled only when its unit is in no party and is not a favorite.
			icon.IsEnable = !(icon.IsParty || icon.IsFavorite);
			UnitList.Add(icon);
		}
		SortList.UpdatePosition();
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

	public void OnTapUnit(Unit _unit)
	{
		CommonMenuUnit icon = UnitList.Find(_i => _i.UnitData.user_unit_id == _unit.user_unit_id);
		// Disabled icons still pass taps through, and this check is what stops them.
		if (icon == null || !icon.IsEnable)
		{
			return;
		}
		ConfimationDailog.Show(MainMenu.UnitData, _unit, MainMenu.AbilityData.AbilityID, OnTapYes);
	}

	private void OnTapYes(int _abilityId, Unit _baseUnit, Unit _usedUnit)
	{
		LoadingAnimetion.Start();
		HttpLitJsonRequest.AsteriskSet(_baseUnit.user_unit_id, _usedUnit.user_unit_id, _abilityId, (_r) =>
		{
			LoadingAnimetion.End();
			MainMenuCommonManager.AceessHeader(_r.header);
			MainMenu.UnitList = _r.units.ToList();
			// The response's unit list must contain the base unit, because First throws otherwise.
			Unit after = _r.units.First(_u => _u.user_unit_id == _baseUnit.user_unit_id);
			// The updated unit replaces its copy in the parties and the selected unit, so later
			// screens show the new ability.
			MainMenuUtility.UpdatePartyUnit(after);
			MainMenu.UnitData = after;
			UnitSubMenu.Ability.MainAbility(_abilityId, after, _usedUnit, () =>
			{
				UnitSubMenu.Ability.InitEnd();
				MainMenu.AccessUnitAbilityTop();
			});
		});
	}
}
