/*
 * Loads the local master data once and serves it through static members of a Unity singleton
 * MonoBehaviour. LoadLocalMasterData runs a coroutine through CoroutineManager. The asset-bundle
 * loader passes the loaded object back to a closure, and only after that yield does the coroutine
 * store it in the static LocalMaster, set the flag and run the optional callback. The table
 * getters and the lookup helpers all read that one static field. Most lookups scan a table's Items
 * linearly, log a warning or error and return null on a miss, while some fall back to another row.
 * Awake registers the instance and clears the flag, and OnDestroy clears the instance and the
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NORVIRIX;

using System.Linq;
using FFO_LocalMaster;

public class LocalMasterDataManager : MonoBehaviour
{
	//------------------------------------------------------------
	// シングルトン
	//------------------------------------------------------------	
	private static LocalMasterDataManager _instance;
	
	//初期化するまでアセットバンドルを使用をしない
	private static bool isInitialized = false;
		
	/// <summary>
	/// Shared by every getter and lookup below; it is null until the load coroutine resumes and
	/// again after OnDestroy.
	/// </summary>
	private static LocalMasterData LocalMaster;
	
	//------------------------------------------------------------
	/// <summary>
	/// 初期化が終了しているかどうか
	/// </summary>
	/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
	public static bool IsInitialized
	{
		get
		{
			// Both conditions are needed: after OnDestroy the flag can still be true, so the
			// instance check is what makes this report false.
			if( _instance == null )
			{
				return false;
			}
			
			return isInitialized;
		}
	}
	//------------------------------------------------------------
	private void Awake()
	{
		// A second instance only triggers a warning and then takes over; the newest Awake wins and
		// resets the flag, so IsInitialized stays false until LoadLocalMasterData runs again, even
		// if LocalMaster still holds data.
		if( _instance != null )
		{
			Debug.LogWarning("シングルトンのスクリプト「LocalMasterDataManager」が複数存在するようです。");
		}
		
		_instance = this;
		isInitialized = false;
	}
	//------------------------------------------------------------
	private void OnDestroy()
	{
		// Clears the shared statics whichever instance is being destroyed, so destroying any
		// instance drops the loaded data for every caller.
		_instance = null;
		LocalMaster = null;
	}
	//------------------------------------------------------------

	
	public static Coroutine LoadLocalMasterData( Action _callBack = null )
	{
		// The returned Coroutine can be yielded on by the caller; after that yield, or inside the
		// callback, the getters are usable.
		return CoroutineManager.StartCR( LoadLocalMasterDataCR( _callBack ) );
	}
	
	/// <summary>
	/// LocalMaster is assigned only after the load yields, so the getters below must not be used
	/// before the callback runs. If the loader never invokes its delegate, data stays null and
	/// every getter throws. isInitialized is set here once the load completes.
	/// </summary>
	private static IEnumerator LoadLocalMasterDataCR( Action _callBack )
	{
		LocalMasterData data = null;
		// The loader writes into the local through the closure, and the static field is assigned
		// only after this yield resumes, so no getter sees a partly set state.
		yield return AssetBundleManager.LoadLocalMaster( ( LocalMasterData _dat ) =>
		{
			data = _dat;
		});
		
		LocalMaster = data;
		// Set even when data came back null, so a true flag alone does not prove the tables are
		// present.
		isInitialized = true;
		
		// Runs after both statics are assigned, so the callback may call any getter or lookup
		// directly.
		if( _callBack != null )
		{
			_callBack();
		}
		
		yield break;
	}
	
		//------------------------------------------------------------
	// Getter
	//------------------------------------------------------------
	
	//敵データ
	public static enemies MasterEnemies
	{
		get
		{
			// Each getter below returns one member of LocalMaster as it is, with no null check and
			// no caching, so all of them depend on the load having finished.
			return LocalMaster.EnemiesLM;	
		}
	}
	
	//武器データ
	public static weapons MasterWeapons
	{
		get
		{
			return LocalMaster.WeaponsLM;	
		}
	}

	//防具データ
	public static armors MasterArmors
	{
		get
		{
			return LocalMaster.ArmorsLM;	
		}
	}

	//ユニットデータ
	public static units MasterUnits
	{
		get
		{
			return LocalMaster.UnitsLM;	
		}
	}

	//アクセサリデータ
	public static accessories MasterAccessories
	{
		get
		{
			return LocalMaster.AccessoriesLM;	
		}
	}

	//クエストデータ
	public static quests MasterQuests
	{
		get
		{
			return LocalMaster.QuestsLM;	
		}
	}

	//ランクデータ
	public static rank_data MasterRanks
	{
		get
		{
			return LocalMaster.RanksLM;	
		}
	}

	//魂データ
	public static souls MasterSouls
	{
		get
		{
			return LocalMaster.SoulsLM;	
		}
	}
	
	//防具アビリティデータ
	public static armor_abilities MasterArmorAbilities
	{
		get
		{
			return LocalMaster.ArmorAbilitiesLM;	
		}
	}

	//武器アビリティデータ
	public static weapon_abilities MasterWeaponAbilities
	{
		get
		{
			return LocalMaster.WeaponAbilitiesLM;	
		}
	}

	//召喚獣データ
	public static summons MasterSummons
	{
		get
		{
			return LocalMaster.SummonsLM;	
		}
	}

	//召喚獣成長タイプデータ
	public static summon_grows MasterSummonGrows
	{
		get
		{
			return LocalMaster.SummonGrowsLM;	
		}
	}

	//ユニットアビリティデータ
	public static unit_abilities MasterUnitAbilities
	{
		get
		{
			return LocalMaster.UnitAbilitiesLM;	
		}
	}

	//装備タイプ
	public static equipment_types MasterEquipmentTypes
	{
		get
		{
			return LocalMaster.EquipmentTypesLM;	
		}
	}
	
	//リミットポイントパラメータ
	public static limitover_parameters MasterLimitoverParameters
	{
		get
		{
			return LocalMaster.LimitoverParametersLM;	
		}
	}

	//リミットオーバーポイント
	public static limitover_points MasterLimitoverPoints
	{
		get
		{
			return LocalMaster.LimitoverPointsLM;	
		}
	}
	//スゴロク用のカード
	public static sugorokus MasterSugorokus
	{
		get
		{
			return LocalMaster.SugorokusLM;	
		}
	}
	//施設
	public static facilities MasterFacilities
	{
		get
		{
			return LocalMaster.FacilitiesLM;	
		}
	}
	//ダイス
	public static dice MasterDice
	{
		get
		{
			return LocalMaster.DiceLM;	
		}
	}
	//補助
	public static supplements MasterSupplements
	{
		get
		{
			return LocalMaster.Supplements;	
		}
	}
	
	//ユニット成長アイテム
	public static unit_grows UnitGrowItems
	{
		get
		{
			return LocalMaster.UnitGrowItems;	
		}
	}
	
	//ユニット突破ポイント引き換え
	public static unit_release_point_rates UnitReleasePointRates
	{
		get
		{
			return LocalMaster.UnitReleasePointRates;	
		}
	}
	
	//地域
	public static areas Areas
	{
		get
		{
			return LocalMaster.Area;	
		}
	}
	
	//ログインボーナス
	public static login_bonuses LoginBonuses
	{
		get
		{
			return LocalMaster.LoginBonusesLM;	
		}
	}
	
	//マップ
	public static maps Map
	{
		get
		{
			return LocalMaster.MapLM;	
		}
	}
	
	//ポイント
	public static points Points
	{
		get
		{
			return LocalMaster.PointLM;	
		}
	}

	//ポイント報酬
	public static point_rewards PointRewards
	{
		get
		{
			return LocalMaster.PointRewardsLM;	
		}
	}
	
	//ジョブ
	public static jobs Jobs
	{
		get
		{
			return LocalMaster.JobsLM;	
		}
	}
	
	// アビリティ
	public static abilities Abilities
	{
		get
		{
			return LocalMaster.AbilitiesLM;
		}
	}

	//モンスターアーキタイプ
	public static enemy_archetypes EnemyArchetypes
	{
		get
		{
			return LocalMaster.EnemyArchetypesLM;
		}
	}

	//武器パラメーター
	public static weapon_parameters WeaponParameter
	{
		get
		{
			return LocalMaster.WeaponParametersLM;
		}
	}

	//防具パラメーター
	public static armor_parameters ArmorParameter
	{
		get
		{
			return LocalMaster.ArmorParametersLM;
		}
	}

	//敵部位判定
	public static enemy_parts EnemyParts
	{
		get
		{
			return LocalMaster.EnemyParts;
		}
	}
	
	//アイテム
	public static items Items
	{
		get
		{
			return LocalMaster.Items;
		}
	}
	//------------------------------------------------------------

	//モンスター<int>
	public static enemiesEnemy GetEnemy( int _enemyID )
	{
		// FirstOrDefault scans the whole table on each call; with duplicate ids the first row in
		// array order wins, and a miss yields null after the warning.
		var enemy = MasterEnemies.Items.FirstOrDefault( _a => _a.id == _enemyID );
		
		if( enemy == null )
		{
			Debug.LogWarning("マスターデータにID:" + _enemyID + " のEnemyが見つかりません");
		}
		
		return enemy;
	}

	//防具<int>
	public static armorsArmor GetArmor( int _armorID )
	{
		var armor = MasterArmors.Items.FirstOrDefault( _a => _a.id == _armorID );
		
		if( armor == null )
		{
			Debug.LogWarning("マスターデータにID:" + _armorID + " のArmorが見つかりません");
		}
		
		return armor;
	}

	//防具<int>
	public static armorsArmor GetArmorByArchetype( int _armorArchetypeId )
	{
		// Matches on armor_archetype_id, which several armors may share; only the first such row
		// in array order is returned.
		var armor = MasterArmors.Items.FirstOrDefault( _a => _a.armor_archetype_id == _armorArchetypeId );
		
		if( armor == null )
		{
			Debug.LogWarning("マスターデータにArchtypeID:" + _armorArchetypeId + " のArmorが見つかりません");
		}
		
		return armor;
	}

	//武器<int>
	public static weaponsWeapon GetWeapon( int _weaponID )
	{
		var weapon = MasterWeapons.Items.FirstOrDefault( _w => _w.id == _weaponID );
		
		if( weapon == null )
		{
			Debug.LogWarning("マスターデータにID:" + _weaponID + " のWeaponが見つかりません");
		}
		
		return weapon;
	}
	
	//武器<int, int>
	public static weaponsWeapon GetWeapon( int _weaponID, int _unitID )
	{
		// A weapon ID of zero means use the unit's default weapon. Because GetUnit falls back to
		// the first unit, GetWeapon(0, 5) with no unit 5 resolves to Items[0].default_weapon_id.
		if( _weaponID == 0 )
		{
			//ID0の場合ユニットから参照
			_weaponID = GetUnit( _unitID ).default_weapon_id;
		}
		
		weaponsWeapon weapon = GetWeapon( _weaponID );

		return weapon;
	}

	//武器<int>
	public static weaponsWeapon GetWeaponByArchetype( int _weaponArchetypeId )
	{
		var weapon = MasterWeapons.Items.FirstOrDefault( _w => _w.weapon_archetype_id == _weaponArchetypeId );
		
		if( weapon == null )
		{
			Debug.LogWarning("マスターデータにArchtypeID:" + _weaponArchetypeId + " のWeaponが見つかりません");
		}
		
		return weapon;
	}

	public static string GetWeaponModelID( int _weaponID, int _unitID )
	{
		weaponsWeapon weapon = GetWeapon( _weaponID, _unitID );
		// A missing weapon yields a fixed placeholder model id instead of null, so a model can
		// still be loaded.
		if( weapon == null )
		{
			//仮の武器をロード
			return "Wea_SW_General_003_A";
		}
		
		return weapon.model_id;
	}
	
	public static string GetWeaponModelID( FFOAPI.Unit _unit )
	{
		// With no equipped weapon this takes the unit row's own weapon_model_id, not the model of
		// its default weapon.
		if( _unit.weapon == null )
		{
			unitsUnit unitData = GetUnit( _unit.id );
			return unitData.weapon_model_id;
		}
		
		// An equipped weapon with id 0 still goes through the unit's default weapon, via the
		// two-argument GetWeapon.
		return GetWeaponModelID( _unit.weapon.id, _unit.id );
	}
	

	
		//アクセサリ
	public static accessoriesAccessory GetAccessory( int _accessory_id )
	{
		// Same linear first-match lookup as the others; returns null after a warning when the id
		// is absent.
		var accessory = MasterAccessories.Items.FirstOrDefault( _w => _w.id == _accessory_id );
		
		if( accessory == null )
		{
			Debug.LogWarning("マスターデータにID:" + _accessory_id + " のアクセサリが見つかりません");
		}
		
		return accessory;
	}
	
	//ユニット
	public static unitsUnit GetUnit( int _unitID )
	{
		// Unlike most lookups, a miss here never returns null: the first unit row is used instead,
		// and an empty Items array makes the index below throw.
		var unit = MasterUnits.Items.FirstOrDefault( _u => _u.id == _unitID );
		
		//見つからない時は先頭のデータを返す
		if( unit == null )
		{
			unit = MasterUnits.Items[ 0 ];
			Debug.LogWarning("マスターデータにID:" + _unitID + " のユニットが見つかりません。\n代わりにID:" + unit.id  +"をロードします。");
		}
		
		return unit;
	}

	public static weapon_abilitiesAbility GetWeaponAbility( int _abilityId )
	{
		var ability = MasterWeaponAbilities.Items.FirstOrDefault( _q => _q.id == _abilityId );
		
		if( ability == null )
		{
			Debug.LogWarning("マスターデータにID:" + _abilityId + " の武器アビリティが見つかりません");
		}
		
		return ability;
	}

	public static armor_abilitiesAbility GetArmorAbility( int _abilityId)
	{
		var ability = MasterArmorAbilities.Items.FirstOrDefault( _q => _q.id == _abilityId );
		
		if( ability == null )
		{
			Debug.LogWarning("マスターデータにID:" + _abilityId + " の防具アビリティが見つかりません");
		}
		
		return ability;
	}

	//クエスト<int>
	public static questsQuest GetQuest( int _questID )
	{
		// A missing quest is logged as an error rather than a warning, but the result is still
		// null.
		var quest = MasterQuests.Items.FirstOrDefault( _q => _q.id == _questID );
		
		if( quest == null )
		{
			Debug.LogError("マスターデータにID:" + _questID + " のクエストが見つかりません");
		}
		
		return quest;
	}

	public static string GetMapSceneNameFromQuestSceneName( string _questSceneName )
	{
		// Maps a quest scene name to its map scene name using the first quest with that scene
		// name. The match is an exact string comparison, and a miss returns an empty string rather
		// than null.
		var quest = MasterQuests.Items.FirstOrDefault( _q => _q.quest_scene_name == _questSceneName );
		
		if( quest != null )
		{
			return quest.map_scene_name;
		}
		
		Debug.LogError("クエストシーン名に対応するクエストがありません。" + _questSceneName );
		return string.Empty;
	}

	//魂<int>
	public static soulsSoul GetSoul( int _id )
	{
		var soul = MasterSouls.Items.FirstOrDefault( _u => _u.id == _id );
		
		if( soul == null )
		{
			Debug.LogWarning("マスターデータにID:" + _id + " の魂が見つかりません");
		}
		
		return soul;
	}
	
	//魂[]
	public static soulsSoul [] GetSouls()
	{
		// Returns the table's Items directly rather than building a new collection.
		return MasterSouls.Items;
	}
	
	public static List<unit_abilitiesUnit_ability> GetUnitAbilityList( int _id )
	{
		// Collects every ability row for the unit in table order; no match gives an empty list,
		// not null.
		var list = MasterUnitAbilities.Items.Where( _ua => _ua.unit_id == _id );
		return list.ToList();
	}

	//召喚獣データ
	public static summonsSummon GetSummonsSummon( int _id )
	{
		var summon = MasterSummons.Items.FirstOrDefault( _a => _a.id == _id );
		
		if( summon == null )
		{
			Debug.LogWarning( "Summon IDがローカルマスターに見つかりません:" + _id );
		}
		
		return summon;
	}
	
	
	
	//装備タイプ
	public static equipment_typesEquipment_type_data GetEquipmentType( int _id )
	{
		// Matches on equipment_type_id rather than id.
		var equipmentType = MasterEquipmentTypes.Items.FirstOrDefault( _e => _e.equipment_type_id == _id );
		
		if( equipmentType == null )
		{
			Debug.LogError("マスターデータにID:" + _id + " の装備タイプが見つかりません");
		}
		
		return equipmentType;
	}

		//ジョブ
	public static jobsJob GetJob( int _id )
	{
		// Reads through the Jobs getter; a miss logs a warning and returns null.
		var job = Jobs.Items.FirstOrDefault( _e => _e.id == _id );
		
		if( job == null)
		{
			Debug.LogWarning("マスターデータにID:" + _id + " のジョブIDが見つかりません");
		}
		
		return job;
	}
	
		//マップ<int>
	public static mapsMap GetMap( int _id )
	{
		// Looked up through the Map getter by id; returns null on a miss.
		var map = Map.Items.FirstOrDefault(  _e => _e.id == _id );
		
		if( map == null)
		{
			Debug.LogWarning("マスターデータにID:" + _id + " の装備ジョブタイプが見つかりません");
		}
		
		return map;
	}
	
	// リミットポイントパラメータ。
	public static limitover_parametersLimitover_parameter GetLimitoverParameters( int _limitover_point )
	{
		// マスターデータを所得。
		var He = MasterLimitoverParameters.Items.FirstOrDefault( _e => _e.point == _limitover_point );
		
		// 所得できたら帰る。
		if( He != null )
		{
			return He;
		}
		
		// なかった場合。
		
		int max = MasterLimitoverParameters.Items.Max( _e => _e.point );
			
		// 所得できなかったので、最大値を所得。
		if( He == null )
		{
			He = MasterLimitoverParameters.Items.FirstOrDefault( _e => _e.point == max );
		}
		
		return He;
	}
	
	// リミットポイントパラメータ。
	public static limitover_pointsLimitover_point GetLimitoverPoints( int _unit_level )
	{
		// マスターデータを所得。
		var He = MasterLimitoverPoints.Items.FirstOrDefault( _e => _e.lv == _unit_level );
		
		// 所得できたら帰る。
		if( He != null )
		{
			return He;
		}
		
		// なかった場合。
		int max = MasterLimitoverPoints.Items.Max( _e => _e.lv );
			
		// 所得できなかったので、最大値を所得。
		if( He == null )
		{
			He = MasterLimitoverPoints.Items.FirstOrDefault( _e => _e.lv == max );
		}
		
		return He;
	}
	
	//リミットオーバ最大
	public static limitover_parametersLimitover_parameter GetLimitoverMax()
	{
		// マスターデータを所得。
		return MasterLimitoverParameters.Items[ MasterLimitoverParameters.Items.Length - 1 ];
	}
	
	// 補助
	public static supplementsSupplement GetSupplements( int _id )
	{
		// First match by id; null and a warning when it is absent.
		var supplements = MasterSupplements.Items.FirstOrDefault( _a => _a.id == _id );
		
		if( supplements == null )
		{
			Debug.LogWarning( "SupplementsIDがローカルマスターに見つかりません:" + _id );
		}
		
		return supplements;
	}
	
	// スゴロク
	public static sugorokusItem GetSugorokus( int _id )
	{
		// Keyed on sugoroku_id, not on a plain id field.
		var dat = MasterSugorokus.Items.FirstOrDefault( _e => _e.sugoroku_id == _id );
		
		if( dat == null )
		{
			Debug.LogWarning("マスターデータにID:" + _id + " のスゴロクデータが見つかりません");
		}
		
		return dat;
	}
	//施設
	public static facilitiesFacility GetFacilities( int _facility_id )
	{
		// Keyed on facility_id; null on a miss.
		var dat = MasterFacilities.Items.FirstOrDefault( _e => _e.facility_id == _facility_id );
		
		if( dat == null )
		{
			Debug.LogWarning("マスターデータにID:" + _facility_id + " の施設データが見つかりません");
		}
		
		return dat;
	}
	
	// ダイス
	public static diceDie GetDice( int _id )
	{
		var dat = MasterDice.Items.FirstOrDefault( _a => _a.id == _id );
		
		if( dat == null )
		{
			Debug.LogWarning( "DiceIDがローカルマスターに見つかりません:" + _id );
		}
		
		return dat;
	}
	
	
	//成長用のユニット性能変化データ
	public static unit_growsUnit_grow GetUnitGrowData( int _growId )
	{
		// Looks up grow data by its id; null on a miss after the warning.
		unit_growsUnit_grow unitGrow = UnitGrowItems.Items.FirstOrDefault( _r => _r.id == _growId );
		
		//あるはずがないエラー
		if( unitGrow == null )
		{
			Debug.LogWarning("GrowID " + _growId + "は存在しません" );
		}
		
		return unitGrow;
	}
	
	//成長用のユニット性能変化データ
	public static unit_release_point_ratesUnit_release_point_rate GetUnitReleasePointRate( int _level )
	{
		// Keyed on lv, so this takes a level, not a grow id.
		unit_release_point_ratesUnit_release_point_rate unitGrow = UnitReleasePointRates.Items.FirstOrDefault( _r => _r.lv == _level );
		
		//あるはずがないエラー
		if( unitGrow == null )
		{
			Debug.LogWarning("GrowID " + _level + "は存在しません" );
		}
		
		return unitGrow;
	}
	
	//地域
	public static areasArea GetAreas( int _id )
	{
		// First area with the id, or null.
		areasArea area = Areas.Items.FirstOrDefault( _r => _r.id == _id );
		
		//あるはずがないエラー
		if( area == null )
		{
			Debug.LogWarning("AreaID" + _id + "は存在しません" );
		}
		
		return area;
	}
	
	
	//ログインボーナス
	public static login_bonusesLogin_bonus GetLoginBonuses( int _id )
	{
		// First login bonus row with the id, or null.
		login_bonusesLogin_bonus login_bonuse = LoginBonuses.Items.FirstOrDefault( _r => _r.id == _id );
		
		//あるはずがないエラー
		if( login_bonuse == null )
		{
			Debug.LogWarning("LoginBonusesID" + _id + "は存在しません" );
		}
		
		return login_bonuse;
	}
	
	//スコアポイント
	public static pointsPoint GetPoint( int _id )
	{
		// First point row with the id, or null.
		pointsPoint Point = Points.Items.FirstOrDefault( _r => _r.id == _id );
		
		//あるはずがないエラー
		if( Point == null )
		{
			Debug.LogWarning("PointID" + _id + "は存在しません" );
		}
		
		return Point;
	}
	
	//ポイント報酬
	public static point_rewardsPoint_reward[] GetPointRewards( int _id )
	{
		// Collects every reward row whose point_id matches, in table order; with no match the
		// array is empty.
		IEnumerable<point_rewardsPoint_reward>  rewards = PointRewards.Items.Where( _r => _r.point_id == _id );
		
		//あるはずがないエラー
		if( rewards == null )
		{
			Debug.LogWarning("PointID" + _id + "は存在しません" );
		}
		
		return rewards.ToArray();
	}
	
	//アビリティ
	public static abilitiesAbility GetAbilityById( int _id )
	{
		// Looks up by numeric id; GetAbilityByLabel searches the same table by label.
		abilitiesAbility _ability = Abilities.Items.FirstOrDefault( _r => _r.id == _id );
		//あるはずがないエラー
		if( _ability == null )
		{
			Debug.LogWarning("abilityID : " + _id + "は存在しません" );
		}
		
		return _ability;
	}
	
	//アビリティ
	public static abilitiesAbility GetAbilityByLabel( string _label )
	{
		// The label comparison is ordinal and case-sensitive, and the first row whose label
		// matches wins.
		abilitiesAbility _ability = Abilities.Items.FirstOrDefault( _r => _r.label == _label );
		
		//あるはずがないエラー
		if( _ability == null )
		{
			Debug.LogWarning("label : " + _label + "は存在しません" );
		}
	
		return _ability;
	}
	
	//モンスターアーキタイプ
	public static enemy_archetypesEnemy_archetype GetEbemyArchetype( int _archetypeId )
	{
		// Returns the first archetype with the id, or null.
		enemy_archetypesEnemy_archetype _aachetype = EnemyArchetypes.Items.FirstOrDefault( _r => _r.id == _archetypeId );
		
		//あるはずがないエラー
		if( _aachetype == null )
		{
			Debug.LogWarning("ArchetypeId : " + _archetypeId + "は存在しません" );
		}
		
		return _aachetype;
	}
	
	//武器パラメーター<int>
	public static weapon_parametersWeapon_parameter GetWeaponParameter( int _id )
	{
		// Returns the first weapon parameter row with the id, or null.
		weapon_parametersWeapon_parameter _param = WeaponParameter.Items.FirstOrDefault( _r => _r.id == _id );
		
		//あるはずがないエラー
		if( _param == null )
		{
			Debug.LogWarning("WeaponParameterID : " + _id + "は存在しません" );
		}
		
		return _param;
	}

	//防具パラメーター<int>
	public static armor_parametersArmor_parameter GetArmorParameter( int _id )
	{
		// Returns the first armor parameter row with the id, or null.
		armor_parametersArmor_parameter _param = ArmorParameter.Items.FirstOrDefault( _r => _r.id == _id );
		
		//あるはずがないエラー
		if( _param == null )
		{
			Debug.LogWarning("ArmorParameterID : " + _id + "は存在しません" );
		}
		
		return _param;
	}

	// 敵部位判定
	public static enemy_partsEnemy_part GetEnemyParts( int _enemyId )
	{
		// Keyed on enemy_id, so it returns the first part row for that enemy, not a row selected
		// by part id.
		enemy_partsEnemy_part _param = EnemyParts.Items.FirstOrDefault( _r => _r.enemy_id == _enemyId );
		
		//あるはずがないエラー
		if( _param == null )
		{
			Debug.LogWarning("enemyId : " + _enemyId + "は存在しません" );
		}
		
		return _param;
	}


	//虹ガチャチケット
	public static itemsItem GetGachaTicket( int _ticketId )
	{
		// Searches the whole item table by item_id; nothing here limits the result to ticket
		// items.
		itemsItem _param = Items.Items.FirstOrDefault( _r => _r.item_id == _ticketId );
		
		//あるはずがないエラー
		if( _param == null )
		{
			Debug.LogWarning("ticketId : " + _ticketId + "は存在しません" );
		}
		
		return _param;
	}

}
