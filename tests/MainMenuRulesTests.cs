// The rules the main menu's screens rest on: a unit's level and stat growth (MainMenuUtility), which
// abilities a unit can use, party look-ups and updates, and the sort and filter of the lists
// (MenuSortPopup).
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using UnityEngine;
using Xunit;

public class MainMenuRulesTests : GameTest
{
	[Fact]
	public void LevelIsOnePlusTheStatLevelsAndEachLevelAddsTheGrowth()
	{
		var unit = new Unit { lv_hp = 3, lv_str = 2, lv_mdef = 1 };
		Assert.Equal(7, MainMenuUtility.GetUnitLevel(unit));
		// HP 900 + 20 a level: 960 at level 3, 980 at the next, 1100 at the maximum of 10.
		Assert.Equal(960, MainMenuUtility.GetNowLevelUnitStatus(900, 20, 3));
		Assert.Equal(980, MainMenuUtility.GetUnitNextStatus(MenuEnums.STATUS.hp, 960, 3, 20));
		Assert.Equal(1100, MainMenuUtility.GetUnitMaxStatus(900, 10, 20));
		Assert.Equal("99999999", MainMenuUtility.ParameterCountLimit(123456789));
		Assert.Equal("9999", MainMenuUtility.HaveCountLimit(10000));
	}

	[Fact]
	public void AnAbilityNeedsItsJobAndTheEquippedWeaponsType()
	{
		LoadMasterData();
		// Ability 102 (job 2) suits unit 1002 (job 2) only; ability 101 needs equipment type 101,
		// unit 1001's own type, unless a weapon of another type is equipped.
		var fire = new FFO_LocalMaster.unit_abilitiesUnit_ability { unit_id = 1002, ability_id = 102 };
		var slash = new FFO_LocalMaster.unit_abilitiesUnit_ability { unit_id = 1001, ability_id = 101 };
		Assert.True(MainMenuUtility.CheckUnitAbility(fire, new Unit { id = 1002 }, false));
		Assert.False(MainMenuUtility.CheckUnitAbility(fire, new Unit { id = 1001 }, false));
		Assert.True(MainMenuUtility.CheckUnitAbility(slash, new Unit { id = 1001 }, false));
		Assert.False(MainMenuUtility.CheckUnitAbility(slash, new Unit { id = 1001, weapon = new Weapon { id = 2 } }, false));
		Assert.Equal(new[] { 101 }, MainMenuUtility.GetJobWeaponEquipmentList(1).Select(t => t.equipment_type_id));
	}

	[Fact]
	public void PartyNeighboursWrapAroundAndAnUpdatedUnitReplacesItsCopies()
	{
		LoadMasterData();
		new GameObject("MainMenu").AddComponent<MainMenu>();
		var a = new Unit { id = 1001, user_unit_id = 1 };
		var b = new Unit { id = 1002, user_unit_id = 2 };
		var c = new Unit { id = 1003, user_unit_id = 3 };
		var party = new Party { units = new[] { a, b, c } };
		Assert.Same(c, MainMenuUtility.ChangeUnitInParty(true, a, party));
		Assert.Same(a, MainMenuUtility.ChangeUnitInParty(false, c, party));
		Assert.Null(MainMenuUtility.ChangeUnitInParty(true, a, new Party { units = new[] { a } }));

		MainMenu.Partys = new[] { party, new Party { units = new[] { b } } };
		MainMenu.UnitList = new List<Unit> { a, b, c };
		var powered = new Unit { id = 1002, user_unit_id = 2, lv_hp = 4 };
		MainMenuUtility.UpdatePartyUnit(powered);
		Assert.Same(powered, MainMenu.Partys[0].units[1]);
		Assert.Same(powered, MainMenu.Partys[1].units[0]);
		Assert.Same(powered, MainMenu.UnitList[1]);
	}

	class Entry : IMenuSortEntryBase
	{
		public string Name;
		public long Value;
		public bool Fire;
		bool filtered;
		public long MainSortResult { get; set; }
		public int SubSortResult { get; set; }
		public int GetSubSort() { return 0; }
		public long GetSort(MenuSortPopup.SortName _sortNo) { return Value; }
		public bool IsFilter(MenuSortPopup.FilterType _filterType, MenuSortPopup.FilterName _filterName) { return Fire && _filterName == MenuSortPopup.FilterName.AtFire; }
		public void SetFilter(bool _enable) { filtered = _enable; }
		public bool GetFilter() { return filtered; }
	}

	[Fact]
	public void ListsSortByTheKeyHighestFirstUnlessAscendingAndFilteredOutItemsGoLast()
	{
		var list = new List<Entry>
		{
			new Entry { Name = "a", Value = 10, Fire = true },
			new Entry { Name = "b", Value = 30 },
			new Entry { Name = "c", Value = 20, Fire = true },
		};
		var sort = new UserData.SortSaveData.SortInfo { SortNo = MenuSortPopup.SortName.Level };
		Assert.Equal("bca", string.Concat(MenuSortPopup.UpdateSort(list, sort, false).Select(e => e.Name)));

		sort.IsAsc = true;
		Assert.Equal("acb", string.Concat(MenuSortPopup.UpdateSort(list, sort, false).Select(e => e.Name)));

		// Filtered to fire, highest first: b does not match and goes after the matches.
		sort.IsAsc = false;
		sort.Filter = new[] { new UserData.SortSaveData.SortInfo.FilterInfo { Names = new[] { MenuSortPopup.FilterName.AtFire } } };
		Assert.Equal("cab", string.Concat(MenuSortPopup.UpdateSort(list, sort, true).Select(e => e.Name)));
		Assert.True(list[1].GetFilter());
	}
}
