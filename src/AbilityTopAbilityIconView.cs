/*
 * Builds the icon rows for a unit's abilities. Each Init destroys the icons made by the previous
 * call. It then creates a small icon for every nonzero ability in the unit's master list, plus an
 * asterisk icon for the unit's set ability if it has one. Taps are forwarded through the two
 * public events; while an event is unassigned, a tap on that kind of icon does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FFOAPI;
using FFO_LocalMaster;

/// <summary>
/// ユニットのアビリティ一覧：マスターのアビリティとセットしたアビリティ（アスタリスク）のアイコン
/// タップで詳細の表示を呼び出し元に知らせる
/// </summary>
public class AbilityTopAbilityIconView : MonoBehaviour
{
	[SerializeField] private Transform AbilityParent;
	[SerializeField] private Transform AsteriskParent;

	/// <summary> ユニットのアビリティがタップされた（アビリティ、ユニット、アイコン） </summary>
	public Action<unit_abilitiesUnit_ability, Unit, Transform> GetAbiliesUnitEvents;
	/// <summary> セットしたアビリティがタップされた（アビリティID、ユニット、アイコン） </summary>
	public Action<int, Unit, Transform> GetAbiliesIdEvents;

	/// <summary>
	/// Every icon and asterisk made by the last Init, kept so the next Init can destroy them before
	/// rebuilding.
	/// </summary>
	private List<GameObject> Icons = new List<GameObject>();

	public void Init(Unit _unit)
	{
		foreach (GameObject icon in Icons)
		{
			Destroy(icon);
		}
		Icons.Clear();

		foreach (unit_abilitiesUnit_ability ability in LocalMasterDataManager.GetUnitAbilityList(_unit.id))
		{
			if (ability.ability_id == 0)
			{
				continue;
			}
			// Each tap callback captures its own ability entry, not the loop variable.
			unit_abilitiesUnit_ability tapAbility = ability;
			// Declared before Create so the callback can refer to the icon; it is assigned by the
			// time any tap can arrive.
			CommonMenuAbility icon = null;
			// Every nonzero ability id in the unit list must exist in the ability master, since
			// its is_passive flag is read directly to choose the icon style.
			icon = CommonMenuAbility.Create(AbilityParent, ability.ability_id, LocalMasterDataManager.GetAbilityById(ability.ability_id).is_passive == 1, CommonMenuAbility.ICON_SIZE.SMALL, (_id) =>
			{
				if (GetAbiliesUnitEvents != null)
				{
					GetAbiliesUnitEvents(tapAbility, _unit, icon.transform);
				}
			});
			Icons.Add(icon.gameObject);
		}

		// An ability_id of 0 means the unit has no set ability, so no asterisk is made.
		if (_unit.ability_id != 0)
		{
			MenuEnums.ABILITY_TYPE type = LocalMasterDataManager.GetAbilityById(_unit.ability_id).is_passive == 1 ? MenuEnums.ABILITY_TYPE.PASSIVE : MenuEnums.ABILITY_TYPE.ACTIVE;
			CommonMenuAsterisk asterisk = null;
			asterisk = CommonMenuAsterisk.Create(AsteriskParent, _unit.ability_id, type, (_id) =>
			{
				if (GetAbiliesIdEvents != null)
				{
					GetAbiliesIdEvents(_id, _unit, asterisk.transform);
				}
			});
			Icons.Add(asterisk.gameObject);
		}
	}
}
