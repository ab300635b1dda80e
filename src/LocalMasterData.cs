using UnityEngine;
using FFO_LocalMaster;

/// <summary>
/// The local master data: one table of each kind. AssetBundleManager.LoadLocalMaster fills each
/// field from the XML file named after the field's table (LocalMaster/units.xml for UnitsLM, ...).
/// </summary>
public class LocalMasterData : ScriptableObject
{
	public abilities AbilitiesLM;
	public accessories AccessoriesLM;
	public areas Area;
	public armor_abilities ArmorAbilitiesLM;
	public armor_parameters ArmorParametersLM;
	public armors ArmorsLM;
	public dice DiceLM;
	public enemies EnemiesLM;
	public enemy_archetypes EnemyArchetypesLM;
	public enemy_parts EnemyParts;
	public equipment_types EquipmentTypesLM;
	public facilities FacilitiesLM;
	public items Items;
	public jobs JobsLM;
	public limitover_parameters LimitoverParametersLM;
	public limitover_points LimitoverPointsLM;
	public login_bonuses LoginBonusesLM;
	public maps MapLM;
	public points PointLM;
	public point_rewards PointRewardsLM;
	public quests QuestsLM;
	public rank_data RanksLM;
	public souls SoulsLM;
	public sugorokus SugorokusLM;
	public summon_grows SummonGrowsLM;
	public summons SummonsLM;
	public supplements Supplements;
	public unit_abilities UnitAbilitiesLM;
	public unit_grows UnitGrowItems;
	public unit_release_point_rates UnitReleasePointRates;
	public units UnitsLM;
	public weapon_abilities WeaponAbilitiesLM;
	public weapon_parameters WeaponParametersLM;
	public weapons WeaponsLM;
}
