/*
 * Computes a character's stats by summing separate contributions. Level-based base stats, a
 * limit-over bonus scaled from those base stats, weapon and armor stats read at a level derived
 * from experience, and a facility bonus scaled from the weapon's stats are each built as their own
 * ParameterData and merged with Add. Master tables come from LocalMasterDataManager, and facility
 * rates come from UserData.EnhanceData. Passive-skill bonuses are computed apart from that total,
 * as percentages of it, and are never folded back into it.
 */
using UnityEngine;
using FFO_LocalMaster;

public class UnitParameterCalculation {
	public UnitParameterCalculation () {}

	#region パラメーター計算後の情報格納用

	/// <summary>
	/// Integer stat bundle; every calculation here returns one, with zero in any stat it does not
	/// touch, so results can be summed with Add.
	/// </summary>
	public class ParameterData{
		public int HP;
		public int MP;
		public int STR;
		public int DEF;
		public int MSTR;
		public int MDEF;

		public ParameterData(){
			
		}

		/// <summary>
		/// Mutates this instance field by field and leaves the argument unchanged; sums wrap on int
		/// overflow in the default unchecked context.
		/// </summary>
		public void Add(ParameterData _pratamter){
			HP += _pratamter.HP;
			MP += _pratamter.MP;
			STR += _pratamter.STR;
			DEF += _pratamter.DEF;
			MSTR += _pratamter.MSTR;
			MDEF += _pratamter.MDEF;
		}

		public override string ToString(){
			string text = "Header:\r\n";
			text += "HP:"+HP+"\r\n";
			text += "MP:"+MP+"\r\n";
			text += "STR:"+STR+"\r\n";
			text += "DEF:"+DEF+"\r\n";
			text += "MSTR:"+MSTR+"\r\n";
			text += "MDEF:"+MDEF+"\r\n";

			return text;
		}
	}

	/// <summary>
	/// Float counterpart holding percentage values for passive skills, which the ByRatio path
	/// divides by 100.
	/// </summary>
	public class ParameterRatio{
		public float HP;
		public float MP;
		public float STR;
		public float DEF;
		public float MSTR;
		public float MDEF;
		
		public ParameterRatio(){
			
		}
		
		public void Add(ParameterRatio _pratamter){
			HP += _pratamter.HP;
			MP += _pratamter.MP;
			STR += _pratamter.STR;
			DEF += _pratamter.DEF;
			MSTR += _pratamter.MSTR;
			MDEF += _pratamter.MDEF;
		}
		
		public override string ToString(){
			string text = "Header:\r\n";
			text += "HP:"+HP+"\r\n";
			text += "MP:"+MP+"\r\n";
			text += "STR:"+STR+"\r\n";
			text += "DEF:"+DEF+"\r\n";
			text += "MSTR:"+MSTR+"\r\n";
			text += "MDEF:"+MDEF+"\r\n";
			
			return text;
		}
	}
	#endregion パラメーター計算後の情報格納用

	#region パラメーター計算クラス
	/// <summary>所持している装備品から、ユーザーのステータスを計算し求める
	/// LimitOverで上昇したパラメータ分も含めた
	/// ステータスを返す。
	/// </summary>
	/// <returns>キャラクターステータス</returns>
	/// <param name="_unit">装備品を含めたユーザーキャラクターの情報 </param>
	static public ParameterData CalculateUnitALLParameterByInGame(FFOAPI.Unit _unit){

		ParameterData parameter = new ParameterData();

		parameter.Add(UnitBaseParameterCalculate(_unit));
		// Recomputes base stats internally rather than reusing the contribution added just above,
		// so base stats are derived twice per call.
		parameter.Add(UnitLimitOverParameterCalculate(_unit));
		parameter.Add(WeaponParameterCalculate(_unit.weapon));
		parameter.Add(ArmorParameterCalculate(_unit.armor));
		// Facility bonus is keyed on the weapon because it scales the weapon's STR and MSTR.
		parameter.Add(FacilityCalculate(_unit.weapon));

		return parameter;
	}

	/// <summary>ユーザーのキャラクターのLv情報をもとに計算し、ステータスを求める
	/// </summary>
	/// <returns>キャラクターステータス</returns>
	/// <param name="_unit">キャラクターのLv情報</param>
	static public ParameterData UnitBaseParameterCalculate(FFOAPI.Unit _unit)
	{
		ParameterData parameter = new ParameterData();
		FFO_LocalMaster.unitsUnit unit = LocalMasterDataManager.GetUnit(_unit.id);
		
		// Base value plus per-level growth times levels gained, e.g. base_hp 100, hp 5, lv_hp 10
		// gives 150.
		parameter.HP = unit.base_hp  + unit.hp  * (_unit.lv_hp);
		parameter.MP = unit.base_mp  + unit.mp  * (_unit.lv_mp);
		parameter.STR = unit.base_str + unit.str * (_unit.lv_str);
		parameter.DEF = unit.base_def + unit.def * (_unit.lv_def);
		parameter.MSTR = unit.base_mstr + unit.mstr * (_unit.lv_mstr);
		parameter.MDEF = unit.base_mdef + unit.mdef * (_unit.lv_mdef);	
	
		return parameter;
	}

	/// <summary>キャラクターの基本ステータスとLimitOver情報をもとに、LimitOverで上昇する分のステータスを求める
	/// </summary>
	/// <returns>キャラクターステータス</returns>
	/// <param name="_unit">キャラクターの情報</param>
	static public ParameterData UnitLimitOverParameterCalculate(FFOAPI.Unit _unit){

		ParameterData parameter = new ParameterData();
		ParameterData baseParameter = UnitBaseParameterCalculate(_unit);
		FFO_LocalMaster.limitover_parametersLimitover_parameter limitparamter = LocalMasterDataManager.GetLimitoverParameters(_unit.limitover);
		
		// rate is in thousandths: rate 50 on HP 150 gives 7.5, and CeilToInt rounds it up to 8, so
		// any positive rate on a positive stat adds at least 1.
		parameter.HP = Mathf.CeilToInt(baseParameter.HP * (limitparamter.rate / 1000f));
		parameter.MP = Mathf.CeilToInt(baseParameter.MP * (limitparamter.rate / 1000f));
		parameter.STR = Mathf.CeilToInt(baseParameter.STR * (limitparamter.rate / 1000f));
		parameter.DEF = Mathf.CeilToInt(baseParameter.DEF * (limitparamter.rate / 1000f));
		parameter.MSTR = Mathf.CeilToInt(baseParameter.MSTR * (limitparamter.rate / 1000f));
		parameter.MDEF = Mathf.CeilToInt(baseParameter.MDEF * (limitparamter.rate / 1000f));
		
		return parameter;
	}

	/// <summary>
	/// Same formula for callers that already hold base stats and a limit-over point instead of a
	/// unit.
	/// </summary>
	static public ParameterData UnitLimitOverParameterCalculate(ParameterData _base, int _limitOverPoint){
		
		ParameterData parameter = new ParameterData();
		FFO_LocalMaster.limitover_parametersLimitover_parameter limitparamter = LocalMasterDataManager.GetLimitoverParameters(_limitOverPoint);
		
		parameter.HP = Mathf.CeilToInt(_base.HP * (limitparamter.rate / 1000f));
		parameter.MP = Mathf.CeilToInt(_base.MP * (limitparamter.rate / 1000f));
		parameter.STR = Mathf.CeilToInt(_base.STR * (limitparamter.rate / 1000f));
		parameter.DEF = Mathf.CeilToInt(_base.DEF * (limitparamter.rate / 1000f));
		parameter.MSTR = Mathf.CeilToInt(_base.MSTR * (limitparamter.rate / 1000f));
		parameter.MDEF = Mathf.CeilToInt(_base.MDEF * (limitparamter.rate / 1000f));
		
		return parameter;
	}


	/// <summary>武器の情報をもとに武器によるステータスを求める
	/// </summary>
	/// <returns>キャラクターステータス</returns>
	/// <param name="_weapon">武器情報</param>
	static public ParameterData WeaponParameterCalculate(FFOAPI.Weapon _weapon)
	{
		ParameterData parameter = new ParameterData();
		

		// A missing weapon contributes all zeros.
		if(_weapon == null)
		{
			return parameter;
		}
		
		weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(_weapon.id);
		weapon_parametersWeapon_parameter weapon_parameter = LocalMasterDataManager.GetWeaponParameter(weapon.weapon_archetype_id);
		
		// The parameter table is indexed at level-1, so the derived level must be at least 1 here.
		int level = WeaponLevelCalculate(_weapon.id, _weapon.exp);
		parameter.STR = weapon_parameter.parameters[level-1].str;
		parameter.MSTR = weapon_parameter.parameters[level-1].mstr;
		
		return parameter;
	}

	/// <summary>
	/// Takes an explicit 1-based level instead of deriving it from experience; an unknown weapon id
	/// yields zeros.
	/// </summary>
	static public ParameterData WeaponParameterCalculate(int _weaponid, int _level)
	{
		ParameterData parameter = new ParameterData();
		
		weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(_weaponid);
		
		if(weapon == null)
		{
			return parameter;
		}
		
		weapon_parametersWeapon_parameter weapon_parameter = LocalMasterDataManager.GetWeaponParameter(weapon.weapon_archetype_id);
		
		parameter.STR = weapon_parameter.parameters[_level-1].str;
		parameter.MSTR = weapon_parameter.parameters[_level-1].mstr;

		return parameter;
	}

	/// <summary>
	/// Level is the count of leading table entries whose exp threshold is at or below _exp. With
	/// thresholds 0, 100, 300: exp 150 passes two entries and returns 2; exp 500 passes all and
	/// returns Length, 3. An unknown weapon id is logged and returns -1.
	/// </summary>
	static public int WeaponLevelCalculate(int _weaponid, int _exp){

		weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(_weaponid);
		
		if(weapon == null){
			Debug.Log("武器データがおかしい");
			return -1;
		}

		weapon_parametersWeapon_parameter weapon_parameter = LocalMasterDataManager.GetWeaponParameter(weapon.weapon_archetype_id);

		int level = 0;
		// Stops at the first threshold above _exp, so later entries are never checked once one is
		// missed.
		foreach(var parameter in weapon_parameter.parameters){
			if(_exp < parameter.exp)
			{
				return level;
			}
			level++;
		}
		
		return weapon_parameter.parameters.Length;
	}

	/// <summary>防具の情報をもとに防具によるステータスを求める
	/// </summary>
	/// <returns>キャラクターステータス</returns>
	/// <param name="_armor">防具情報</param>
	static public ParameterData ArmorParameterCalculate(FFOAPI.Armor _armor)
	{
		ParameterData parameter = new ParameterData();
		
		
		// A missing armor contributes all zeros, mirroring the weapon path.
		if(_armor == null)
		{
			return parameter;
		}
		
		armorsArmor armor = LocalMasterDataManager.GetArmor(_armor.id);
		armor_parametersArmor_parameter armor_parameter = LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id);
		
		// Same level rule as the weapon path, indexing the table at level-1.
		int level = ArmorLevelCalculate(_armor.id, _armor.exp);
		parameter.DEF = armor_parameter.parameters[level-1].def;
		parameter.MDEF = armor_parameter.parameters[level-1].mdef;
		
		return parameter;
	}

	/// <summary>
	/// Explicit 1-based level; an unknown armor id yields zeros.
	/// </summary>
	static public ParameterData ArmorParameterCalculate(int _armorid, int _level)
	{
		ParameterData parameter = new ParameterData();
		
		armorsArmor armor = LocalMasterDataManager.GetArmor(_armorid);
		
		if(armor == null)
		{
			return parameter;
		}
		
		armor_parametersArmor_parameter armor_parameter = LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id);
		
		parameter.DEF = armor_parameter.parameters[_level-1].def;
		parameter.MDEF = armor_parameter.parameters[_level-1].mdef;
		
		return parameter;
	}

	/// <summary>
	/// Counts leading thresholds at or below _exp exactly as WeaponLevelCalculate does, returning
	/// -1 for an unknown armor id.
	/// </summary>
	static public int ArmorLevelCalculate(int _armorid, int _exp){
		
		armorsArmor armor = LocalMasterDataManager.GetArmor(_armorid);
		
		if(armor == null){
			Debug.Log("防具データがおかしい");
			return -1;
		}
		
		armor_parametersArmor_parameter armor_parameter = LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id);
		
		int level = 0;
		foreach(var parameter in armor_parameter.parameters){
			if(_exp < parameter.exp)
			{
				return level;
			}
			level++;
		}
		
		return armor_parameter.parameters.Length;
	}

	/// <summary>装備している施設設備からステータスを求める
	/// 武器の装備タイプに対応する施設の補正値を、WeaponParameterCalculateの値に
	/// 掛けて施設分のステータス上昇値を求める
	/// </summary>
	/// <returns>kキャラクターステータス</returns>
	/// <param name="_weapon">キャラクターが装備する武器情報</param>
	static public ParameterData FacilityCalculate(FFOAPI.Weapon _weapon){

		ParameterData parameter = new ParameterData();
		if(_weapon == null)
		{
			return parameter;
		}

		// The weapon's equipment_type_id is matched against each enhance entry's id; only the
		// first match is used.
		weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(_weapon.id);
		
		FFOAPI.Enhance enhance = null;
		if(UserData.EnhanceData != null){
			foreach(var field_enhance in UserData.EnhanceData){
				if(field_enhance.id == weapon.equipment_type_id){
					enhance = field_enhance;
					break;
				}
			}
		}
		
		// No enhance data or no matching entry means no facility bonus.
		if(enhance == null){
			return parameter;
		}
		
		// Recomputes the weapon's stats from its experience rather than taking them from the
		// caller.
		ParameterData weaponParam = WeaponParameterCalculate(_weapon);
		// enhance.rate is a percentage: rate 20 on STR 33 gives 6.6, rounded up to 7.
		float rate = enhance.rate / 100f;
		parameter.STR = Mathf.CeilToInt(weaponParam.STR * rate);
		parameter.MSTR = Mathf.CeilToInt(weaponParam.MSTR * rate);

		return parameter;
	}

	/// <summary>パッシブスキルによるステータス上昇分を計算する
	/// </summary>
	/// <returns>キャラクターステータス</returns>
	/// <param name="_unit">キャラクターの情報</param>
	/// <param name="_passive">パッシブスキルの情報</param>
	static public ParameterData PassiveAbilityCalculate(FFOAPI.Unit _unit, StatusAilmentDB.Data _passive){

		ParameterData parameter = new ParameterData();
		ParameterRatio ratio = PassiveAbilityRatioCalculate(_passive);
		// The percentage is applied to the full in-game total, including limit-over, equipment and
		// facility.
		ParameterData baseParam = CalculateUnitALLParameterByInGame(_unit);


		// Ratio values are percents: General1 10000 gives 10, so HP 500 adds 50.
		parameter.HP = Mathf.CeilToInt(baseParam.HP * (ratio.HP / 100f));
		parameter.MP = Mathf.CeilToInt(baseParam.MP * (ratio.MP / 100f));
		parameter.STR = Mathf.CeilToInt(baseParam.STR * (ratio.STR / 100f));
		parameter.DEF = Mathf.CeilToInt(baseParam.DEF * (ratio.DEF / 100f));
		parameter.MSTR = Mathf.CeilToInt(baseParam.MSTR * (ratio.MSTR / 100f));
		parameter.MDEF = Mathf.CeilToInt(baseParam.MDEF * (ratio.MDEF / 100f));

		return parameter;
	}

	/// <summary>
	/// Same as PassiveAbilityCalculate but takes a caller-built ratio, for example several passives
	/// summed with ParameterRatio.Add.
	/// </summary>
	static public ParameterData PassiveAbilityCalculateByRatio(FFOAPI.Unit _unit, ParameterRatio _ratio){

		ParameterData parameter = new ParameterData();
		ParameterData baseParam = CalculateUnitALLParameterByInGame(_unit);
		
		
		parameter.HP = Mathf.CeilToInt(baseParam.HP * (_ratio.HP / 100f));
		parameter.MP = Mathf.CeilToInt(baseParam.MP * (_ratio.MP / 100f));
		parameter.STR = Mathf.CeilToInt(baseParam.STR * (_ratio.STR / 100f));
		parameter.DEF = Mathf.CeilToInt(baseParam.DEF * (_ratio.DEF / 100f));
		parameter.MSTR = Mathf.CeilToInt(baseParam.MSTR * (_ratio.MSTR / 100f));
		parameter.MDEF = Mathf.CeilToInt(baseParam.MDEF * (_ratio.MDEF / 100f));
		
		return parameter;
	}

	static public ParameterRatio PassiveAbilityRatioCalculate(StatusAilmentDB.Data _passive){

		ParameterRatio parameter = new ParameterRatio();
		// General1 is scaled down by 1000 into the percent value that callers divide by 100.
		float effacy = (float)_passive.General1 / 1000f;
		
		// Patterns 6 to 11 each raise one stat; 12 raises STR, DEF, MSTR and MDEF but not HP or
		// MP; any other pattern returns all zeros.
		switch(_passive.Pattern){
			case(6):
				parameter.HP += effacy;
				break;
			case(7):
				parameter.MP += effacy;
				break;
			case(8):
				parameter.STR += effacy;
				break;
			case(9):
				parameter.DEF += effacy;
				break;
			case(10):
				parameter.MSTR += effacy;
				break;
			case(11):
				parameter.MDEF += effacy;
				break;
			case(12):
				parameter.STR += effacy;
				parameter.DEF += effacy;
				parameter.MSTR += effacy;
				parameter.MDEF += effacy;
				break;
		}
		
		return parameter;
		
	}

	/// <summary>
	/// Uses the master's max-level counts rather than an owned unit's levels, and adds no
	/// limit-over, equipment or facility bonus.
	/// </summary>
	static public ParameterData LocalMasterUnitALLParameter(int _unitId){
		FFO_LocalMaster.unitsUnit unit = LocalMasterDataManager.GetUnit(_unitId);
		
		return new ParameterData(){
			HP = unit.base_hp + unit.hp * unit.max_lv_hp,
			MP = unit.base_mp + unit.mp * unit.max_lv_mp,
			STR = unit.base_str + unit.str * unit.max_lv_str,
			DEF = unit.base_def + unit.def * unit.max_lv_def,
			MSTR = unit.base_mstr + unit.mstr * unit.max_lv_mstr,
			MDEF = unit.base_mdef + unit.mdef * unit.max_lv_mdef
		};

	}
	#endregion パラメーター計算クラス
}
