// The local master data as start-up loads it (LocalMasterDataManager.LoadLocalMasterData from the
// data files), and the look-up rules the jobs rest on.
using System.Linq;
using FFO_LocalMaster;
using UnityEngine;
using Xunit;

public class LocalMasterDataTests : GameTest
{
	/// <summary>
	/// Hides GameTest.LoadMasterData with its own version. This one also checks that the load
	/// callback ran and that no engine error was logged, so no look-up below runs on a failed load.
	/// </summary>
	static new void LoadMasterData()
	{
		GameStart.Boot();
		new GameObject("LocalMasterDataManager").AddComponent<LocalMasterDataManager>();
		bool loaded = false;
		LocalMasterDataManager.LoadLocalMasterData(() => loaded = true);
		EngineLoop.RunUntilIdle();
		Assert.True(loaded);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void StartUpLoadHandsEveryTableToTheLookUpsAndTheRowsReferToEachOther()
	{
		LoadMasterData();

		// The units must span at least three distinct job ids.
		Assert.True(LocalMasterDataManager.MasterUnits.Items.Select(u => u.job_id).Distinct().Count() >= 3);
		foreach (unitsUnit unit in LocalMasterDataManager.MasterUnits.Items)
		{
			// Weapon id 0 asks for the unit's default weapon, so every unit needs one whose
			// archetype has a parameter row.
			weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(0, unit.id);
			Assert.NotNull(weapon);
			Assert.NotNull(LocalMasterDataManager.GetWeaponParameter(weapon.weapon_archetype_id));
			Assert.NotNull(LocalMasterDataManager.GetJob(unit.job_id));
			Assert.NotNull(LocalMasterDataManager.GetUnitGrowData(unit.unit_grow_id));
			Assert.NotEmpty(LocalMasterDataManager.GetUnitAbilityList(unit.id));
			foreach (unit_abilitiesUnit_ability ability in LocalMasterDataManager.GetUnitAbilityList(unit.id))
			{
				Assert.NotNull(LocalMasterDataManager.GetAbilityById(ability.ability_id));
			}
		}
		foreach (armorsArmor armor in LocalMasterDataManager.MasterArmors.Items)
		{
			Assert.NotNull(LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id));
		}
		foreach (questsQuest quest in LocalMasterDataManager.MasterQuests.Items)
		{
			// An unknown quest scene name gives an empty string, as the next test shows with
			// Quest_None, so every quest must map to a real map scene.
			Assert.NotEqual(string.Empty, LocalMasterDataManager.GetMapSceneNameFromQuestSceneName(quest.quest_scene_name));
			foreach (questsQuestQuest_boss boss in quest.quest_bosses)
			{
				enemiesEnemy enemy = LocalMasterDataManager.GetEnemy(boss.enemy_id);
				// Every enemy named as a quest boss must have is_boss set to 1, with an archetype
				// and parts rows.
				Assert.Equal(1, enemy.is_boss);
				Assert.NotNull(LocalMasterDataManager.GetEbemyArchetype(enemy.enemy_archetype_id));
				Assert.NotNull(LocalMasterDataManager.GetEnemyParts(boss.enemy_id));
			}
			foreach (string mapId in quest.map_ids)
			{
				// Map ids are held as strings; int.Parse throws on one that is not a number, which
				// also fails the test.
				Assert.NotNull(LocalMasterDataManager.GetMap(int.Parse(mapId)));
			}
		}
		Assert.Equal(3, LocalMasterDataManager.Areas.Items.Length);
		Assert.Contains(LocalMasterDataManager.MasterQuests.Items, q => q.quest_bosses.Length > 0);
		// Only squares of kind FACILITY in sugoroku 1 name a facility through square_kind_id; the
		// other kinds are skipped.
		foreach (sugorokusItemSugoroku_square square in LocalMasterDataManager.GetSugorokus(1).sugoroku_squares.Where(s => s.square_kind == "FACILITY"))
		{
			Assert.NotNull(LocalMasterDataManager.GetFacilities(square.square_kind_id));
		}
		Assert.NotNull(LocalMasterDataManager.GetDice(1));
		Assert.NotNull(LocalMasterDataManager.GetGachaTicket(1));
		Assert.NotNull(LocalMasterDataManager.GetLoginBonuses(1));
	}

	[Fact]
	public void QuestSceneNamesLeadToTheirMapSceneAndAnUnknownOneToNone()
	{
		LoadMasterData();
		// The map scene depends on the quest scene name: Quest_Plain_02 gives Map_Plain and
		// Quest_Cave_01 gives Map_Cave.
		Assert.Equal("Map_Plain", LocalMasterDataManager.GetMapSceneNameFromQuestSceneName("Quest_Plain_02"));
		Assert.Equal("Map_Cave", LocalMasterDataManager.GetMapSceneNameFromQuestSceneName("Quest_Cave_01"));
		Assert.Equal(string.Empty, LocalMasterDataManager.GetMapSceneNameFromQuestSceneName("Quest_None"));
	}

	[Fact]
	public void UnitWeaponAndAbilityLookUpsFallBackAsTheGameExpects()
	{
		LoadMasterData();

		// An unknown unit gives the first unit.
		Assert.Equal(LocalMasterDataManager.MasterUnits.Items[0].id, LocalMasterDataManager.GetUnit(9999).id);

		// Weapon id 0 means the unit's default weapon; an unknown weapon gives the stand-in model.
		Assert.Equal("Wea_RD_General_001_A", LocalMasterDataManager.GetWeaponModelID(0, 1002));
		// An existing weapon id gives that weapon's model whichever unit asks. Here id 4 for unit
		// 1001 gives Wea_SW_General_005_A.
		Assert.Equal("Wea_SW_General_005_A", LocalMasterDataManager.GetWeaponModelID(4, 1001));
		Assert.Equal("Wea_SW_General_003_A", LocalMasterDataManager.GetWeaponModelID(9999, 1001));
		// A unit without a weapon shows the model of its own row.
		Assert.Equal("Wea_KN_General_001_A", LocalMasterDataManager.GetWeaponModelID(new FFOAPI.Unit { id = 1003 }));
		// The Unit overload uses the equipped weapon's id when there is one, so id 4 gives the
		// same model here as it does through the id overload.
		Assert.Equal("Wea_SW_General_005_A", LocalMasterDataManager.GetWeaponModelID(new FFOAPI.Unit { id = 1003, weapon = new FFOAPI.Weapon { id = 4 } }));

		// A unit's abilities in table order; none for an unknown unit.
		Assert.Equal(new[] { 102, 104, 202 }, LocalMasterDataManager.GetUnitAbilityList(1002).Select(a => a.ability_id));
		// An unknown unit gives an empty list rather than null, so callers can iterate it
		// directly.
		Assert.Empty(LocalMasterDataManager.GetUnitAbilityList(9999));
		Assert.Equal(102, LocalMasterDataManager.GetAbilityByLabel("SK_FIRE").id);
		Assert.Equal(1, LocalMasterDataManager.GetAbilityById(202).is_passive);

		// Limit over past the table gives its last row.
		Assert.Equal(50, LocalMasterDataManager.GetLimitoverParameters(2).rate);
		// Any level past the table, such as 99, gives the last row, whose point equals
		// GetLimitoverMax's.
		Assert.Equal(LocalMasterDataManager.GetLimitoverMax().point, LocalMasterDataManager.GetLimitoverParameters(99).point);
	}
}
