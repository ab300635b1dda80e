/*
 * Stores the menu's icon sprites and icon prefabs, which are assigned in the Inspector, and hands
 * them out through static getters. Every getter reads one static instance that Awake registers, so
 * callers must wait until Awake has run and must stop before OnDestroy clears the instance. Keyed
 * sprites sit in lists of Id/Sprite pairs and are found by matching an Id string or a parsed
 * number. Weapon, armor and accessory sprites sit in arrays, indexed by a mystery value that
 * GetMysteryNo maps to a slot. Limit-over icons come from a rank derived from the master-data cap.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuIconManager : MonoBehaviour
{
	/// <summary>
	/// Divisor that turns a capped limit-over value into a rank; see GetLimitOverRank.
	/// </summary>
	private const int LIMIT_OVER_BASIS_VALE	= 50;										// リミットブレイクの段階を判定する値

	/// <summary>
	/// Shared by every static getter; the last instance to run Awake wins.
	/// </summary>
	private static MenuIconManager _instance;	//シングルトン用
	[SerializeField] private Sprite GilIcon;
	[SerializeField] private Sprite ManaIcon;
	[SerializeField] private Sprite GemIcon;
	[SerializeField] private Sprite ExpIcon;
	[SerializeField] private Sprite LevelMaxSprite;
	[SerializeField] private Sprite CurrentEquipSprite;
	[SerializeField] private Sprite EquipmentNotSprite;

	[System.Serializable]
	public class IconData
	{
		public string Id;
		public Sprite Icon;
	}
	[SerializeField] private List<IconData> AttributeIconList;
	[SerializeField] private List<IconData> EnemyIconList;
	[SerializeField] private List<IconData> EnemyRaceIconList;
	[SerializeField] private List<IconData> EquipmentIconList;
	[SerializeField] private List<IconData> JobIconList;
	[SerializeField] private List<IconData> RarityBorderList;
	[SerializeField] private List<IconData> RarityBGList;
	[SerializeField] private List<IconData> RarityWeaponArmorBorderList;
	[SerializeField] private List<IconData> RarityNumberList;
	[SerializeField] private List<IconData> MysteriousIconList;
	[SerializeField] private List<IconData> SoulItemIconList;
	[SerializeField] private List<IconData> AbilityIconList;
	[SerializeField] private List<IconData> LimitOverIconList;
	[SerializeField] private List<IconData> PassiveIconList;
	[SerializeField] private Sprite ManIcon;
	[SerializeField] private Sprite WomanIcon;
	[SerializeField] private GameObject CommonMenuUnitIcon;
	[SerializeField] private GameObject CommonMenuWeaponIcon;
	[SerializeField] private GameObject CommonMenuArmorIcon;
	[SerializeField] private GameObject CommonMenuAccessoryIcon;
	[SerializeField] private GameObject CommonMenuSummonIcon;
	[SerializeField] private GameObject CommonMenuAbilityIcon;
	[SerializeField] private GameObject CommonMenuAsteriskIcon;
	[SerializeField] private GameObject CommonSoulIcon;
	[SerializeField] private Sprite BlankWeaponIcon;
	[SerializeField] private Sprite BlankArmorIcon;
	[SerializeField] private Sprite BlankAccessoryEarIcon;
	[SerializeField] private Sprite BlankAccessoryNeckIcon;
	[SerializeField] private Sprite BlankAccessoryArmIcon;
	[SerializeField] private Sprite BlankAccessoryFingerIcon;
	[SerializeField] private Sprite[] WeaponIcon;
	[SerializeField] private Sprite[] ArmorIcon;
	[SerializeField] private Sprite[] AccessoryIconEar;
	[SerializeField] private Sprite[] AccessoryIconNeck;
	[SerializeField] private Sprite[] AccessoryIconWrist;
	[SerializeField] private Sprite[] AccessoryIconFinger;

	/// <summary>
	/// Thresholds searched by GetMysteryNo; each value's position is the sprite array slot it
	/// selects.
	/// </summary>
	private static readonly int[] MysteryNos = new int[] { 0, 1, 2, 3, 4 };

	/// <summary>
	/// Guards Update until Start has run once; Update has no other work.
	/// </summary>
	private bool isInitialized	= false;

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		//既に存在しているならば

		if (_instance != null) {
			// The error is only logged; execution continues and the newer instance replaces the
			// registered one.
			Debug.LogError("シングルトンのスクリプト「MenuIconManager」が複数存在するようです。");
		}

		//なければ
		_instance = this;
		isInitialized = false;
	}


	/// <summary>
	/// Start
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		isInitialized = false;

		//終了
		isInitialized = true;
		yield break;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if (!isInitialized)	{ return; }
	}

	/// <summary>
	/// 全クリア処理
	/// </summary>
	private void OnDestroy()
	{
		// Only the currently registered instance destroys its object and clears the static
		// reference. An older, unregistered instance leaves both untouched.
		if (_instance == this)
		{
			Destroy(_instance.gameObject);
			_instance = null;
		}
	}
	/// <summary>
	/// ギルアイコン
	/// </summary>
	public static Sprite GetGil()
	{
		return	_instance.GilIcon;
	}
	/// <summary>
	/// 魔晶石アイコン
	/// </summary>
	public static Sprite GetMana()
	{
		return	_instance.ManaIcon;
	}
	public static Sprite GetGem()
	{
		return _instance.GemIcon;
	}
	public static Sprite GetExp()
	{
		return _instance.ExpIcon;
	}
	public static Sprite GetLevelMax()
	{
		return _instance.LevelMaxSprite;
	}
	public static Sprite GetCurrentequip()
	{
		return _instance.CurrentEquipSprite;
	}
	public static Sprite GetEquipmentNot()
	{
		return _instance.EquipmentNotSprite;
	}


	public static Sprite GetAttributeIcon(string _Id)
	{
		// List.Find returns the first entry whose Id equals the key exactly, or null when none
		// does, and that null is passed on.
		IconData icon = _instance.AttributeIconList.Find(data => _Id == data.Id);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetEnemyIcon(int _Id)
	{
		IconData icon = _instance.EnemyIconList.Find
		(
			delegate(IconData data)
			{
				// Keys compare as strings, so an entry with Id "01" never matches 1.
				return _Id.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetEnemyRaceIcon(int _Id)
	{
		IconData icon = _instance.EnemyRaceIconList.Find
		(
			delegate(IconData data)
			{
				return _Id.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetEquipmentIcon(int _Id)
	{
		IconData icon = _instance.EquipmentIconList.Find
		(
			delegate(IconData data)
			{
				return _Id.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetJobIcon(int _Id)
	{
		IconData icon = _instance.JobIconList.Find
		(
			delegate(IconData data)
			{
				return _Id.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetRarityBorder(int _Rarity)
	{
		IconData icon = _instance.RarityBorderList.Find
		(
			delegate(IconData data)
			{
				return _Rarity.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetRarityBG(int _Rarity)
	{
		IconData icon = _instance.RarityBGList.Find
		(
			delegate(IconData data)
			{
				return _Rarity.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetRarityWeaponArmorBorder(int _mystery)
	{
		IconData icon = _instance.RarityWeaponArmorBorderList.Find
		(
			delegate(IconData data)
			{
				// Unlike the string-keyed lookups, this parses each entry's Id, so "01" matches 1
				// but a non-numeric Id throws FormatException.
				return int.Parse(data.Id) == _mystery;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetRarityWeaponArmorBG(int _mystery)
	{
		// Reads RarityBGList by position rather than by Id, so the list order in the Inspector
		// decides the sprite; values outside 0–4 return null.
		switch (_mystery)
		{
			case 0: return _instance.RarityBGList[0].Icon;
			case 1: return _instance.RarityBGList[1].Icon;
			case 2: return _instance.RarityBGList[2].Icon;
			case 3: return _instance.RarityBGList[3].Icon;
			case 4: return _instance.RarityBGList[4].Icon;
		}
		return null;
	}
	public static Sprite GetRarityNumberIcon(int _rarityNumber)
	{
		IconData icon = _instance.RarityNumberList.Find
		(
			delegate(IconData data)
			{
				return _rarityNumber.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetMysteriousPointIcon(int _mysteriousPoint)
	{
		IconData icon = _instance.MysteriousIconList.Find
		(
			delegate(IconData data)
			{
				return _mysteriousPoint.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetSoulItemIcon(int _Item)
	{
		IconData icon = _instance.SoulItemIconList.Find
		(
			delegate(IconData data)
			{
				return _Item.ToString() == data.Id;
			}
		);
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetGenderIcon(string _gender)
	{
		// Case-sensitive match; any other code, including null, gives null.
		if (_gender == "M") return _instance.ManIcon;
		if (_gender == "F") return _instance.WomanIcon;
		return null;
	}
	public static Sprite GetAbilityIcon(int _id)
	{
		var icon = _instance.AbilityIconList.Find((_r) => _r.Id == _id.ToString());
		if (icon != null) return icon.Icon;
		return null;
	}
	public static Sprite GetLimitOverIcon(int _value)
	{
		int rank = GetLimitOverRank(_value);
		// Values below one full step give rank 0, which has no icon.
		if (rank == 0) return null;
		var icon = _instance.LimitOverIconList.Find((_r) => _r.Id == rank.ToString());
		if (icon != null) return icon.Icon;
		return null;
	}
	public static int GetLimitOverRank(int _value)
	{
		// The value is capped at the master-data limit before the integer division. For example,
		// with a cap of 100, an input of 120 is cut to 100, and 100 / 50 gives rank 2, while 49
		// gives rank 0.
		return Mathf.Min(_value, LocalMasterDataManager.GetLimitoverMax().point) / LIMIT_OVER_BASIS_VALE;
	}

	/// <summary>
	/// ユニット用アイコンを取得する
	/// </summary>
	public static GameObject GetUnit() 
	{
		return _instance.CommonMenuUnitIcon;
	}
	/// <summary>
	/// 武器用アイコンを取得する
	/// </summary>
	/// <returns>The weapon.</returns>
	public static GameObject GetWeapon() 
	{
		return _instance.CommonMenuWeaponIcon;
	}
	
	/// <summary>
	/// 防具用アイコンを取得する
	/// </summary>
	public static GameObject GetArmor() 
	{
		return _instance.CommonMenuArmorIcon;
	}

	/// <summary>
	/// アクセサリー用アイコンを取得する
	/// </summary>
	public static GameObject GetAccessory() 
	{
		return _instance.CommonMenuAccessoryIcon;
	}

	/// <summary>
	/// 召喚獣用アイコンを取得する
	/// </summary>
	public static GameObject GetSummon() 
	{
		return _instance.CommonMenuSummonIcon;
	}
	/// <summary>
	/// スキル用アイコンを取得する
	/// </summary>
	public static GameObject GetAbility() 
	{
		return _instance.CommonMenuAbilityIcon;
	}
	/// <summary>
	/// 星型アイコンを取得する
	/// </summary>
	public static GameObject GetAsterisk() 
	{
		return _instance.CommonMenuAsteriskIcon;
	}
	/// <summary>
	/// ソウル用アイコンを取得する
	/// </summary>
	public static GameObject GetCommonSoulIcon() 
	{
		return _instance.CommonSoulIcon;
	}

	/// <summary>
	/// ミステリー値から配列要素番号を取得する
	/// </summary>
	private static int GetMysteryNo(int _mystery)
	{
		// Picks the first threshold not below the value. For example, 2 gives slot 2 and -3 gives
		// slot 0; 7 matches nothing, and the fallback below also gives slot 0.
		int index = System.Array.FindIndex(MysteryNos, _ret => _mystery <= _ret);
		if (index != -1) { return index; }
		//見つからなかったら
		return 0;
	}
	//--------------------------------------------------------------------------------------
	// 武器
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 武器アイコン
	/// </summary>
	public static Sprite GetWeaponIcon(FFOAPI.Weapon _weapon)
	{
		// Goes from the API object's id to the master record and then to its mystery value; the
		// master lookup must return a record, because its mystery field is read next.
		FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(_weapon.id);
		return	GetWeaponIcon(weapon);
	}
	public static Sprite GetWeaponIcon(FFO_LocalMaster.weaponsWeapon _weapon)
	{
		return	GetWeaponIcon(_weapon.mystery);
	}
	public static Sprite GetWeaponIcon(int _mystery)
	{
		// The returned slot must exist in the array, so WeaponIcon needs at least five entries to
		// cover every slot GetMysteryNo can return.
		return	_instance.WeaponIcon[GetMysteryNo(_mystery)];
	}
	public static Sprite GetBlankWeaponIcon()
	{
		return	_instance.BlankWeaponIcon;
	}


	//--------------------------------------------------------------------------------------
	// 防具
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 防具アイコン
	/// </summary>
	public static Sprite GetArmorIcon(FFOAPI.Armor _armor)
	{
		FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(_armor.id);
		return GetArmorIcon(armor);
	}
	public static Sprite GetArmorIcon(FFO_LocalMaster.armorsArmor _armor)
	{
		return	GetArmorIcon(_armor.mystery);
	}
	public static Sprite GetArmorIcon(int _mystery)
	{
		// ArmorIcon needs one sprite per MysteryNos slot, the same as WeaponIcon.
		return	_instance.ArmorIcon[GetMysteryNo(_mystery)];
	}
	public static Sprite GetBlankArmorIcon()
	{
		return	_instance.BlankArmorIcon;
	}

	// アクセサリー
	public static Sprite GetAccessoryIcon(FFOAPI.Accessory _accessory)
	{
		FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory(_accessory.id);
		return GetAccessoryIcon(accessory);
	}
	public static Sprite GetAccessoryIcon(FFO_LocalMaster.accessoriesAccessory _accessory)
	{
		MenuEnums.EQUIPMENT_CATEGORY equipmentType;
		// Only equipment type ids present in the mapping produce an icon; an unmapped id returns
		// null.
		if (MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM.TryGetValue(_accessory.equipment_type_id, out equipmentType))
		{
			// Mystery is fixed at 0 here, so an accessory always takes the first sprite of its
			// category array.
			return GetAccessoryIcon(0, equipmentType);
		}
		return null;
	}

	public static Sprite GetAccessoryIcon(int _mystery, MenuEnums.EQUIPMENT_CATEGORY _category)
	{
		// Only the four accessory categories map to arrays; every other category returns null.
		switch (_category)
		{
			case	MenuEnums.EQUIPMENT_CATEGORY.ARM_ACCESSORY:		return _instance.AccessoryIconWrist[GetMysteryNo(_mystery)];
			case	MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY:		return _instance.AccessoryIconEar[GetMysteryNo(_mystery)];
			case	MenuEnums.EQUIPMENT_CATEGORY.FINGER_ACCESSORY:	return _instance.AccessoryIconFinger[GetMysteryNo(_mystery)];
			case	MenuEnums.EQUIPMENT_CATEGORY.NECK_ACCESSORY:	return _instance.AccessoryIconNeck[GetMysteryNo(_mystery)];
		}
		return	null;
	}
	
	public static Sprite GetBlankAccessoryArmIcon()
	{
		return	_instance.BlankAccessoryArmIcon;
	}
	public static Sprite GetBlankAccessoryEarIcon()
	{
		return	_instance.BlankAccessoryEarIcon;
	}
	public static Sprite GetBlankAccessoryFingerIcon()
	{
		return	_instance.BlankAccessoryFingerIcon;
	}
	public static Sprite GetBlankAccessoryNeckIcon()
	{
		return	_instance.BlankAccessoryNeckIcon;
	}

	/// <summary>
	/// パッシブ用アイコンを取得する
	/// </summary>
	public static Sprite GetPassiveAbilityIcon(int _id) 
	{
		// Parses every Id it checks, so a non-numeric Id in the list throws before a later match
		// is reached.
		var item = _instance.PassiveIconList.Find((_r) => int.Parse(_r.Id) == _id);
		if(item == null)
		{
			Debug.LogWarning("パッシブIconIdが正しくありません::" + _id);
			return null;
		}
		return item.Icon;
	}
}
