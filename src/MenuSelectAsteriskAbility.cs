/*
 * Fetches all owned units and collects ability ids from the master ability lists of every unit
 * other than the current one. It leaves out ids the current unit already has, whether through its
 * own master list or its ability_id field, and shows one item for each distinct id that remains.
 * Tapping an item stores the choice and moves on to the donor picker, which reuses the unit list
 * saved here.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;

/// <summary>
/// 継承するアビリティの選択：ほかの所持ユニットが持つアビリティ（このユニットのものは除く）
/// 選ぶと MainMenu.AbilityData に入れて、魂を使うユニットの選択へ
/// </summary>
public class MenuSelectAsteriskAbility : MainSubMenuBase
{
	[SerializeField] private ScrollRect ScrollRect;
	[SerializeField] private SortList SortList;
	[SerializeField] private GameObject AbilityPrefab;

	/// <summary>
	/// Filled with the created items but never read again in this class.
	/// </summary>
	private List<GameObject> ItemList = new List<GameObject>();

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		isInitialized = true;
		yield break;
	}

	protected override void Init()
	{
		LoadingAnimetion.Start();
		HttpLitJsonRequest.UnitList((_r) =>
		{
			// Saved on MainMenu so that the next screen can filter donors from this list without
			// fetching it again.
			MainMenu.UnitList = _r.units.ToList();
			List<int> own = LocalMasterDataManager.GetUnitAbilityList(MainMenu.UnitData.id).Select(_a => _a.ability_id).ToList();
			IEnumerable<int> abilityIds = _r.units.Where(_u => _u.user_unit_id != MainMenu.UnitData.user_unit_id)
				.SelectMany(_u => LocalMasterDataManager.GetUnitAbilityList(_u.id))
				.Select(_a => _a.ability_id)
				.Where(_id => _id != 0 && !own.Contains(_id) && _id != MainMenu.UnitData.ability_id)
				.Distinct();
			foreach (int abilityId in abilityIds)
			{
				GameObject obj = FFO.Instantiate<GameObject>(AbilityPrefab);
				obj.transform.SetParent(ScrollRect.content, false);
				obj.SetActive(true);
				obj.GetComponent<AsteriskAbilityScrollItem>().Init(LocalMasterDataManager.GetAbilityById(abilityId), OnTapAbility);
				ItemList.Add(obj);
			}
			SortList.UpdatePosition();
			LoadingAnimetion.End();
			// The status moves to FADE only inside the callback, so the menu waits here until the
			// response arrives.
			_Status = MENUSTATUS.FADE;
		});
	}

	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}

	private void OnTapAbility(int _abilityId, bool _isPassive)
	{
		MainMenu.AbilityData = new AbilityData { AbilityID = _abilityId, IsPassive = _isPassive };
		MainMenu.AccessSelectAsteriskUnit();
	}
}
