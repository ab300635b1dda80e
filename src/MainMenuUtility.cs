/*
 * Static helpers for the menus. They compute unit levels and stats from master data, build
 * growth-cost tables, resolve abilities to their skill or ailment DB rows, and check ability use
 * terms. They also collect the tribes a unit has attack bonuses against, classify quests, keep
 * MainMenu's party and unit lists in step with server results, and cap or convert values for
 * display. Master rows come from LocalMasterDataManager and DB rows from DataStack.Instance; the
 * only state written is MainMenu's static lists, in UpdatePartyUnit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FFOAPI;
using FFO_LocalMaster;

/// <summary>
/// メニュー共通の計算とマスター参照
/// ユニットのレベルとステータス、成長コスト、アビリティ、種族特攻、表示上限、時間
/// </summary>
public static class MainMenuUtility
{
	/// <summary> 通貨の表示上限 </summary>
	private const int PARAMETER_COUNT_MAX = 99999999;
	/// <summary> 所持数の表示上限 </summary>
	private const int HAVE_COUNT_MAX = 9999;
	/// <summary> 種族特攻のパッシブ（ActorCharPassiveAbirity.PassiveAbirityCategory.RACE） </summary>
	private const int PASSIVE_PATTERN_RACE = 30;

	/// <summary>
	/// ステータスごとの成長コスト（レベルごとの法力と魂）
	/// </summary>
	public class UnitGrowParameter
	{
		/// <summary>
		/// When built by GetUnitGrowParameter, all six fields refer to one list, so changing one
		/// changes all.
		/// </summary>
		public List<unit_growsUnit_growItem> HP;
		public List<unit_growsUnit_growItem> MP;
		public List<unit_growsUnit_growItem> STR;
		public List<unit_growsUnit_growItem> DEF;
		public List<unit_growsUnit_growItem> MSTR;
		public List<unit_growsUnit_growItem> MDEF;
	}

	#region ユニットのレベルとステータス

	/// <summary>
	/// ユニットのレベル：1 + 各ステータスのレベルの合計
	/// </summary>
	public static int GetUnitLevel(Unit _unit)
	{
		// Level starts at 1, so all six stat levels at 0 give level 1; for example, levels 2, 1,
		// 0, 0, 3, 0 give 7.
		return 1 + _unit.lv_hp + _unit.lv_mp + _unit.lv_str + _unit.lv_def + _unit.lv_mstr + _unit.lv_mdef;
	}

	/// <summary>
	/// 今のレベルのステータス：基本値 + 成長値 × レベル
	/// </summary>
	public static int GetNowLevelUnitStatus(int _base, int _grow, int _level)
	{
		// For example, base 100, grow 5 and level 3 give 100 + 5 × 3 = 115.
		return _base + _grow * _level;
	}

	/// <summary>
	/// 1 レベル上げたときのステータス
	/// </summary>
	public static int GetUnitNextStatus(MenuEnums.STATUS _status, int _nowStatus, int _nowLevel, int _grow)
	{
		// The result is one growth step above _nowStatus, for example 115 + 5 = 120, which equals
		// GetNowLevelUnitStatus at the next level.
		return _nowStatus + _grow;
	}

	/// <summary>
	/// 最大レベルでのステータス
	/// </summary>
	public static int GetUnitMaxStatus(int _base, int _maxLevel, int _grow)
	{
		// Same formula at the maximum level; note that this method takes the level before grow,
		// while GetNowLevelUnitStatus takes grow first.
		return GetNowLevelUnitStatus(_base, _grow, _maxLevel);
	}

	/// <summary>
	/// Returns the master base value for one stat; a status outside the six cases gives 0.
	/// </summary>
	public static int GetLocalUnitBaseStatusForStatus(MenuEnums.STATUS _status, unitsUnit _unit)
	{
		switch (_status)
		{
			case MenuEnums.STATUS.hp:	return _unit.base_hp;
			case MenuEnums.STATUS.mp:	return _unit.base_mp;
			case MenuEnums.STATUS.str:	return _unit.base_str;
			case MenuEnums.STATUS.def:	return _unit.base_def;
			case MenuEnums.STATUS.mstr:	return _unit.base_mstr;
			case MenuEnums.STATUS.mdef:	return _unit.base_mdef;
		}
		return 0;
	}

	/// <summary>
	/// Returns the per-level growth amount, stored on the master row under the bare stat name; an
	/// unknown status gives 0.
	/// </summary>
	public static int GetLocalUnitGrowStatusForStatus(MenuEnums.STATUS _status, unitsUnit _unit)
	{
		switch (_status)
		{
			case MenuEnums.STATUS.hp:	return _unit.hp;
			case MenuEnums.STATUS.mp:	return _unit.mp;
			case MenuEnums.STATUS.str:	return _unit.str;
			case MenuEnums.STATUS.def:	return _unit.def;
			case MenuEnums.STATUS.mstr:	return _unit.mstr;
			case MenuEnums.STATUS.mdef:	return _unit.mdef;
		}
		return 0;
	}

	/// <summary>
	/// Returns the stat's maximum level from the master row; an unknown status gives 0.
	/// </summary>
	public static int GetLocalUnitMaxLeveForStatus(MenuEnums.STATUS _status, unitsUnit _unit)
	{
		switch (_status)
		{
			case MenuEnums.STATUS.hp:	return _unit.max_lv_hp;
			case MenuEnums.STATUS.mp:	return _unit.max_lv_mp;
			case MenuEnums.STATUS.str:	return _unit.max_lv_str;
			case MenuEnums.STATUS.def:	return _unit.max_lv_def;
			case MenuEnums.STATUS.mstr:	return _unit.max_lv_mstr;
			case MenuEnums.STATUS.mdef:	return _unit.max_lv_mdef;
		}
		return 0;
	}

	/// <summary>
	/// 成長コスト：どのステータスも同じ成長表（items[レベル] が次のレベルへのコスト）
	/// </summary>
	public static UnitGrowParameter GetUnitGrowParameter(int _growId)
	{
		// A missing grow id yields an empty list rather than null, so callers always get lists.
		unit_growsUnit_grow grow = LocalMasterDataManager.GetUnitGrowData(_growId);
		List<unit_growsUnit_growItem> items = grow == null ? new List<unit_growsUnit_growItem>() : grow.items.ToList();
		// One list is shared by all six fields, because every stat uses the same growth table.
		return new UnitGrowParameter { HP = items, MP = items, STR = items, DEF = items, MSTR = items, MDEF = items };
	}

	#endregion

	#region アビリティ

	/// <summary>
	/// サポートアビリティ（パッシブ）のデータ：アビリティのラベルで状態異常DBを引く
	/// </summary>
	public static StatusAilmentDB.Data GetSuppoutAbilityDataById(int _abilityId)
	{
		abilitiesAbility ability = LocalMasterDataManager.GetAbilityById(_abilityId);
		// A missing ability returns null without a warning; a warning is logged only when the
		// ability exists but its label has no DB row.
		return ability == null ? null : GetSuppoutAbilityDataByLabel(ability.label);
	}

	public static StatusAilmentDB.Data GetSuppoutAbilityDataByLabel(string _label)
	{
		// Linear search by skill_label; if labels repeat, the first match wins.
		StatusAilmentDB.Data data = DataStack.Instance.StatusAilmentDBList.Find(_d => _d.skill_label == _label);
		if (data == null)
		{
			Debug.LogWarning("サポートアビリティがありません : " + _label);
		}
		return data;
	}

	/// <summary>
	/// アクションアビリティのデータ：アビリティのラベルでスキルDBを引く
	/// </summary>
	public static SkillDB.Data GetActionAbilityDataById(int _abilityId)
	{
		abilitiesAbility ability = LocalMasterDataManager.GetAbilityById(_abilityId);
		if (ability == null)
		{
			return null;
		}
		// Same lookup as for support abilities, but against SkillDBList.
		SkillDB.Data data = DataStack.Instance.SkillDBList.Find(_d => _d.skill_label == ability.label);
		if (data == null)
		{
			Debug.LogWarning("アクションアビリティがありません : " + ability.label);
		}
		return data;
	}

	/// <summary>
	/// スキルの値（1/1000 単位）を表示の値へ
	/// </summary>
	public static float SkillParameterFormat(int _value)
	{
		// For example, 1500 becomes 1.5.
		return _value / 1000f;
	}

	/// <summary>
	/// ユニットがアビリティを使えるか：ジョブと装備タイプの条件（AbilityUseTermView と同じ）
	/// ability_id 0 はユニットにセットしたアビリティ
	/// </summary>
	public static bool CheckUnitAbility(unit_abilitiesUnit_ability _unitAbility, Unit _unit, bool _ignoreTerms)
	{
		// An ability_id of 0 on the row means the unit's own set ability; if that is also 0, there
		// is nothing to check, so the result is true.
		int abilityId = _unitAbility.ability_id == 0 ? _unit.ability_id : _unitAbility.ability_id;
		if (_ignoreTerms || abilityId == 0)
		{
			return true;
		}
		abilitiesAbility ability = LocalMasterDataManager.GetAbilityById(abilityId);
		if (ability == null)
		{
			return false;
		}
		// A job_id of 0 on the ability means any job; otherwise it must equal the job on the
		// unit's master row.
		unitsUnit unit = LocalMasterDataManager.GetUnit(_unit.id);
		if (ability.job_id != 0 && ability.job_id != unit.job_id)
		{
			return false;
		}
		// An equipment_type_id of 0 means the ability has no equipment condition.
		if (ability.equipment_type_id != 0)
		{
			// 武器を装備していればその装備タイプ、無ければユニットの装備タイプ
			int equipmentType = _unit.weapon != null ? LocalMasterDataManager.GetWeapon(_unit.weapon.id).equipment_type_id : unit.equipment_type_id;
			return ability.equipment_type_id == equipmentType;
		}
		return true;
	}

	#endregion

	#region ジョブと種族

	/// <summary>
	/// ジョブが装備できる武器の装備タイプ
	/// </summary>
	public static List<equipment_typesEquipment_type_data> GetJobWeaponEquipmentList(int _jobId)
	{
		// Returns an empty list for an unknown job or one without weapons; equipment types not
		// found in master data are skipped.
		List<equipment_typesEquipment_type_data> list = new List<equipment_typesEquipment_type_data>();
		jobsJob job = LocalMasterDataManager.GetJob(_jobId);
		if (job == null || job.weapons == null)
		{
			return list;
		}
		foreach (jobsJobWeapon weapon in job.weapons)
		{
			equipment_typesEquipment_type_data type = LocalMasterDataManager.GetEquipmentType(weapon.Value);
			if (type != null)
			{
				list.Add(type);
			}
		}
		return list;
	}

	/// <summary>
	/// ユニット（マスター）が得意な種族：ユニットのラベルとパッシブアビリティの種族特攻
	/// </summary>
	public static List<int> GetTribeAttackForUnitId(int _unitId)
	{
		// Labels come from the unit master's labels and from each passive (is_passive == 1)
		// ability in the unit's ability list; GetTribeAttack keeps only the race-bonus ones.
		List<string> labels = new List<string>();
		unitsUnit unit = LocalMasterDataManager.GetUnit(_unitId);
		if (unit != null && unit.labels != null)
		{
			labels.AddRange(unit.labels.Select(_l => _l.Value));
		}
		foreach (unit_abilitiesUnit_ability unitAbility in LocalMasterDataManager.GetUnitAbilityList(_unitId))
		{
			abilitiesAbility ability = LocalMasterDataManager.GetAbilityById(unitAbility.ability_id);
			if (ability != null && ability.is_passive == 1)
			{
				labels.Add(ability.label);
			}
		}
		return GetTribeAttack(labels);
	}

	/// <summary>
	/// ユニットが得意な種族：マスターの分に、セットしたアビリティと装備品のラベルを加える
	/// </summary>
	public static List<int> GetTribeAttackForUnit(Unit _unit)
	{
		// Collects labels from the set passive ability, from the weapon and armor (read from the
		// owned items), and from the four accessories (read from the accessory master).
		List<string> labels = new List<string>();
		if (_unit.ability_id != 0)
		{
			abilitiesAbility ability = LocalMasterDataManager.GetAbilityById(_unit.ability_id);
			if (ability != null && ability.is_passive == 1)
			{
				labels.Add(ability.label);
			}
		}
		if (_unit.weapon != null && _unit.weapon.labels != null)
		{
			labels.AddRange(_unit.weapon.labels);
		}
		if (_unit.armor != null && _unit.armor.labels != null)
		{
			labels.AddRange(_unit.armor.labels);
		}
		if (_unit.accessories != null)
		{
			foreach (Accessory accessory in new Accessory[] { _unit.accessories.ear, _unit.accessories.wrist, _unit.accessories.neck, _unit.accessories.finger })
			{
				if (accessory == null)
				{
					continue;
				}
				accessoriesAccessory local = LocalMasterDataManager.GetAccessory(accessory.id);
				if (local != null && local.labels != null)
				{
					labels.AddRange(local.labels.Select(_l => _l.Value));
				}
			}
		}
		// Starts from the master-derived tribes and appends only new ones, so the result has no
		// duplicates and the master tribes come first.
		List<int> tribes = GetTribeAttackForUnitId(_unit.id);
		foreach (int tribe in GetTribeAttack(labels))
		{
			if (!tribes.Contains(tribe))
			{
				tribes.Add(tribe);
			}
		}
		return tribes;
	}

	/// <summary>
	/// ラベルのうち種族特攻（攻撃時に効くもの）の種族（General1）
	/// </summary>
	private static List<int> GetTribeAttack(List<string> _labels)
	{
		List<int> tribes = new List<int>();
		foreach (string label in _labels)
		{
			StatusAilmentDB.Data data = DataStack.Instance.StatusAilmentDBList.Find(_d => _d.skill_label == label);
			// Keeps a row only if it uses the race passive pattern (30), General2 is not 1 and
			// General1 is nonzero; a tribe is added once even if several labels give it.
			if (data != null && data.Pattern == PASSIVE_PATTERN_RACE && data.General2 != 1 && data.General1 != 0 && !tribes.Contains(data.General1))
			{
				tribes.Add(data.General1);
			}
		}
		return tribes;
	}

	#endregion

	#region クエスト

	/// <summary>
	/// クエストの種類：マップを使うものはマップ、ワールドマップにあるものは通常、ほかはイベント
	/// </summary>
	public static MenuEnums.QuestType GetQuestType(questsQuest _quest)
	{
		// Any map ids make the quest a Map quest, before the world map is consulted.
		if (_quest.map_ids != null && _quest.map_ids.Length != 0)
		{
			return MenuEnums.QuestType.Map;
		}
		MenuQuestMapLocalMaster questMap = MainMenu.QuestLocalData;
		if (questMap == null)
		{
			// Loads the asset from Resources when MainMenu.QuestLocalData is null.
			questMap = Resources.Load<MenuQuestMapLocalMaster>(DefineDataSystem.DataObjectFolderName + "/MenuQuestMapLocalMasterAsset");
		}
		// The quest is Normal when any area lists a point with this quest id; otherwise it is
		// Event, which is also the result when the asset could not be loaded.
		if (questMap != null && questMap.AreaList.Exists(_area => _area.QuestList.Exists(_point => _point.QuestID == _quest.id)))
		{
			return MenuEnums.QuestType.Normal;
		}
		return MenuEnums.QuestType.Event;
	}

	#endregion

	#region パーティ

	/// <summary>
	/// サーバーから返ったユニットでパーティと所持ユニットの情報を置き換える
	/// </summary>
	public static void UpdatePartyUnit(Unit _unit)
	{
		// Matches by user_unit_id in every party slot, in the owned unit list and in UnitData, so
		// all three then hold the returned object.
		if (_unit == null)
		{
			return;
		}
		if (MainMenu.Partys != null)
		{
			foreach (Party party in MainMenu.Partys)
			{
				for (int i = 0; i < party.units.Length; i++)
				{
					if (party.units[i] != null && party.units[i].user_unit_id == _unit.user_unit_id)
					{
						party.units[i] = _unit;
					}
				}
			}
		}
		if (MainMenu.UnitList != null)
		{
			int index = MainMenu.UnitList.FindIndex(_u => _u.user_unit_id == _unit.user_unit_id);
			if (index >= 0)
			{
				MainMenu.UnitList[index] = _unit;
			}
		}
		if (MainMenu.UnitData != null && MainMenu.UnitData.user_unit_id == _unit.user_unit_id)
		{
			MainMenu.UnitData = _unit;
		}
	}

	/// <summary>
	/// パーティの中で左右のユニット（端は反対側へ回る）：ほかに居なければ null
	/// </summary>
	public static Unit ChangeUnitInParty(bool _isLeft, Unit _unit, Party _party)
	{
		if (_party == null || _unit == null)
		{
			return null;
		}
		// Empty slots are dropped first, so stepping left or right skips them.
		List<Unit> units = _party.units.Where(_u => _u != null).ToList();
		int index = units.FindIndex(_u => _u.user_unit_id == _unit.user_unit_id);
		// Returns null when the unit is not in the party or is its only member.
		if (index < 0 || units.Count <= 1)
		{
			return null;
		}
		// Adding Count before the modulo keeps the index non-negative; with 3 units, going left
		// from index 0 gives (0 − 1 + 3) % 3 = 2, the last unit.
		index = (index + (_isLeft ? -1 : 1) + units.Count) % units.Count;
		return units[index];
	}

	#endregion

	#region 表示

	/// <summary>
	/// 通貨などの表示（上限で止める）
	/// </summary>
	public static string ParameterCountLimit(int _count)
	{
		// For example, 123456789 shows as 99999999; values below the cap, including negative ones,
		// are shown unchanged.
		return Mathf.Min(_count, PARAMETER_COUNT_MAX).ToString();
	}

	/// <summary>
	/// 所持数の表示（上限で止める）
	/// </summary>
	public static string HaveCountLimit(int _count)
	{
		// For example, 12000 shows as 9999.
		return Mathf.Min(_count, HAVE_COUNT_MAX).ToString();
	}

	/// <summary>
	/// 現在時刻 - 指定時刻（UNIX 秒）
	/// </summary>
	public static TimeSpan ElapsedTimeForDataTime(ulong _time)
	{
		// Adds the seconds to MainMenuConst.UNIX_EPOCH and subtracts the result from
		// DateTime.UtcNow, so a time in the past gives a positive span.
		return DateTime.UtcNow - MainMenuConst.UNIX_EPOCH.AddSeconds(_time);
	}

	/// <summary>
	/// 指定時刻（UNIX 秒） - 現在時刻
	/// </summary>
	public static TimeSpan PreviousTimeForDataTime(ulong _time)
	{
		// The span becomes negative once the given time has passed.
		return MainMenuConst.UNIX_EPOCH.AddSeconds(_time) - DateTime.UtcNow;
	}

	#endregion
}
