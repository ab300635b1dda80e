/*
 * Scene singleton that owns seven static object pools of drop items, one per drop kind, built from
 * inspector-set parents, prefabs and a shared initial count in Start and rebuilt by ClearAllItems.
 * A caller passes Treasureitem definitions to ActivateDropItem or ActivateDropItems. The item's
 * kind and item_id pick a pool, master data and the two serialized lookup structs set the pooled
 * object's look or heal action, a drop sound plays, the HUD option dialog is told, and the object
 * is activated at a position. Every static accessor reads through _instance, so Awake must have
 * run first, and static calls after OnDestroy would dereference a null instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;


/// <summary>
/// ドロップアイテム管理のシングルトン
/// </summary>
public class IngameItemManager : MonoBehaviour {
	#region Fields

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; all static properties below depend on it.
	/// </summary>
	private static IngameItemManager _instance;

	/// <summary>
	/// Filled lazily by Trans on first read.
	/// </summary>
	private static Transform __Trans;      //マネージャーのインスタンスのTransform情報

	[SerializeField]
	private Transform _DropEquipParent;    //ドロップアイテム（装備品）のプールの親

	[SerializeField]
	private GameObject _DropEquipObj;      //ドロップアイテム（装備品）のプレハブの元となるGameObject

	[SerializeField]
	private Transform _DropMapParent;      //ドロップアイテム（マップ）のプールの親

	[SerializeField]
	private GameObject _DropMapObj;        //ドロップアイテム（マップ）のプレハブの元となるGameObject

	[SerializeField]
	private Transform _DropGilParent;      //ドロップアイテム（ギル）のプールの親

	[SerializeField]
	private GameObject _DropGilObj;        //ドロップアイテム（ギル）のプレハブの元となるGameObject

	[SerializeField]
	private Transform _DropManaParent;     //ドロップアイテム（マナ）のプールの親

	[SerializeField]
	private GameObject _DropManaObj;       //ドロップアイテム（マナ）のプレハブの元となるGameObject

	[SerializeField]
	private Transform _DropSoulParent;     //ドロップアイテム（ソウル）のプールの親

	[SerializeField]
	private GameObject _DropSoulObj;       //ドロップアイテム（ソウル）のプレハブの元となるGameObject

	[SerializeField]
	private Transform _DropHPCrystalParent; //ドロップアイテム（HP回復）のプールの親

	[SerializeField]
	private GameObject _DropHPCrystalObj;  //ドロップアイテム（HP回復）のプレハブの元となるGameObject

	[SerializeField]
	private Transform _DropMPCrystalParent; //ドロップアイテム（MP回復）のプールの親

	[SerializeField]
	private GameObject _DropMPCrystalObj;  //ドロップアイテム（MP回復）のプレハブの元となるGameObject

	/// <summary>
	/// One count shared by all seven pools.
	/// </summary>
	[SerializeField]
	private int _DropItemPoolInitNum;      //ドロップアイテムのプールの初期個数


	/// <summary>
	/// Static pools are created by InitDropItems and nulled in OnDestroy, so they live only while a
	/// manager exists.
	/// </summary>
	private static NORVIRIX.ObjectPool<ActorDropItem> DropEquipPool;

	private static NORVIRIX.ObjectPool<ActorDropItem> DropMapPool;

	private static NORVIRIX.ObjectPool<ActorDropItem> DropGilPool;

	private static NORVIRIX.ObjectPool<ActorDropItem> DropManaPool;

	private static NORVIRIX.ObjectPool<ActorDropItem> DropSoulPool;

	private static NORVIRIX.ObjectPool<ActorDropItem> DropHPCrystalPool;   //ドロップアイテム（HP回復）のプール

	private static NORVIRIX.ObjectPool<ActorDropItem> DropMPCrystalPool;   //ドロップアイテム（MP回復）のプール


	[SerializeField]
	private SoulColorsDefine _SoulColors;

	[SerializeField]
	private DropEquipSettings _DropEquipSetting;

	#endregion


	#region Methods

	/// <summary>
	/// マネージャーのインスタンスのTransform
	/// </summary>
	private static Transform Trans {
		get{
			// Caching needs _instance to be set already, so Trans is only valid after Awake.
			if (__Trans == null) {
				__Trans = _instance.transform;
			}
			return __Trans;
		}
	}


	void Awake () {
		// A duplicate logs an error but still replaces the earlier instance, so the last Awake
		// wins.
		if (_instance != null) {
			Debug.LogError ("シングルトンのスクリプト「" + typeof(IngameItemManager).Name + "」が複数存在するようです。");
		}
		_instance = this;
	}


	/// <summary>
	/// The drops' pools are built when the quest's scene starts.
	/// </summary>
	void Start () {
		// By Start, Awake has set _instance, which every getter used by InitDropItems reads.
		InitDropItems ();
	}


	void OnDestroy () {
		// Destroys whichever object _instance points to, which after a duplicate Awake may not be
		// this one.
		if (_instance != null) {
			Destroy (_instance.gameObject);
		}

		_instance = null;

		// With the pools nulled, AllocItemObject would throw until InitDropItems runs again.
		DropEquipPool = null;
		DropMapPool = null;
		DropGilPool = null;
		DropManaPool = null;
		DropSoulPool = null;
		DropHPCrystalPool = null;
		DropMPCrystalPool = null;
	}



	/// <summary>
	/// Replaces every pool reference with a newly built pool; objects taken from the old pools are
	/// not touched here.
	/// </summary>
	public static void ClearAllItems(){
		InitDropItems ();
	}


	//----

	/// <summary>
	/// ドロップアイテム（装備品）のプールの親
	/// </summary>
	public static Transform DropEquipParent {
		get{ return _instance._DropEquipParent; }
	}

	/// <summary>
	/// ドロップアイテム（装備品）のプレハブの元となるGameObject
	/// </summary>
	public static GameObject DropEquipObj {
		get{ return _instance._DropEquipObj; }
	}

	/// <summary>
	/// ドロップアイテム（マップ）のプールの親
	/// </summary>
	public static Transform DropMapParent {
		get{ return _instance._DropMapParent; }
	}

	/// <summary>
	/// ドロップアイテム（マップ）のプレハブの元となるGameObject
	/// </summary>
	public static GameObject DropMapObj {
		get{ return _instance._DropMapObj; }
	}

	/// <summary>
	/// ドロップアイテム（ギル）のプールの親
	/// </summary>
	public static Transform DropGilParent {
		get{ return _instance._DropGilParent; }
	}

	/// <summary>
	/// ドロップアイテム（ギル）のプレハブの元となるGameObject
	/// </summary>
	public static GameObject DropGilObj {
		get{ return _instance._DropGilObj; }
	}

	/// <summary>
	/// ドロップアイテム（マナ）のプールの親
	/// </summary>
	public static Transform DropManaParent {
		get{ return _instance._DropManaParent; }
	}

	/// <summary>
	/// ドロップアイテム（マナ）のプレハブの元となるGameObject
	/// </summary>
	public static GameObject DropManaObj {
		get{ return _instance._DropManaObj; }
	}

	/// <summary>
	/// ドロップアイテム（ソウル）のプールの親
	/// </summary>
	public static Transform DropSoulParent {
		get{ return _instance._DropSoulParent; }
	}

	/// <summary>
	/// ドロップアイテム（ソウル）のプレハブの元となるGameObject
	/// </summary>
	public static GameObject DropSoulObj {
		get{ return _instance._DropSoulObj; }
	}

	/// <summary>
	/// ドロップアイテム（HP回復）のプールの親
	/// </summary>
	public static Transform DropHPCrystalParent {
		get{ return _instance._DropHPCrystalParent; }
	}

	/// <summary>
	/// ドロップアイテム（HP回復）のプレハブの元となるGameObject
	/// </summary>
	public static GameObject DropHPCrystalObj {
		get{ return _instance._DropHPCrystalObj; }
	}

	/// <summary>
	/// ドロップアイテム（MP回復）のプールの親
	/// </summary>
	public static Transform DropMPCrystalParent {
		get{ return _instance._DropMPCrystalParent; }
	}

	/// <summary>
	/// ドロップアイテム（MP回復）のプレハブの元となるGameObject
	/// </summary>
	public static GameObject DropMPCrystalObj {
		get{ return _instance._DropMPCrystalObj; }
	}

	/// <summary>
	/// ドロップアイテムのプールの初期個数
	/// </summary>
	public static int DropItemPoolInitNum {
		get{ return _instance._DropItemPoolInitNum; }
	}


	/// <summary>
	/// ソウル用カラー設定
	/// </summary>
	public static SoulColorsDefine SoulColors {
		get{ return _instance._SoulColors; }
	}


	/// <summary>
	/// ドロップ装備品の表示設定
	/// </summary>
	public static DropEquipSettings DropEquipSetting {
		get{ return _instance._DropEquipSetting; }
	}


	//----

	/// <summary>
	/// 各種ドロップアイテムのプールを作成
	/// </summary>
	public static void InitDropItems () {
		DropEquipPool = InitPool<ActorDropItem> (DropEquipParent, DropEquipObj, DropItemPoolInitNum);
		DropMapPool = InitPool<ActorDropItem> (DropMapParent, DropMapObj, DropItemPoolInitNum);
		DropGilPool = InitPool<ActorDropItem> (DropGilParent, DropGilObj, DropItemPoolInitNum);
		DropManaPool = InitPool<ActorDropItem> (DropManaParent, DropManaObj, DropItemPoolInitNum);
		DropSoulPool = InitPool<ActorDropItem> (DropSoulParent, DropSoulObj, DropItemPoolInitNum);
		DropHPCrystalPool = InitPool<ActorDropItem> (DropHPCrystalParent, DropHPCrystalObj, DropItemPoolInitNum);
		DropMPCrystalPool = InitPool<ActorDropItem> (DropMPCrystalParent, DropMPCrystalObj, DropItemPoolInitNum);
	}


	/// <summary>
	/// 個数1つ分のドロップアイテムを取得し、起動する
	/// </summary>
	public static ActorDropItem ActivateDropItem (Vector3 _position, Treasureitem _itemDefine, int _offsetIndex = 0) {
		// A null result means the kind or id was not recognised or the equipment was missing from
		// master data; no sound, HUD update or activation happens then.
		ActorDropItem item = AllocItemObject (_itemDefine);
		if (item == null) {
			return null;
		}

		PlaySeItemDropped (_itemDefine);

		//picup表用情報
		InGameHUD.OptionDialog.UpDatadropItem (_itemDefine.kind, _itemDefine.item_id, _itemDefine.count, _offsetIndex);

		// Activation comes last, after the object has been set up by AllocItemObject.
		item.Activate (_position, _itemDefine);

		return item;
	}

	/// <summary>
	/// ドロップアイテムを複数同時に起動させる
	/// </summary>
	public static void ActivateDropItems (Vector3 _originPosition, List<Treasureitem> _items) {
		// The coroutine runs on the coroutine manager because a static method has no MonoBehaviour
		// of its own; this call returns at once while drops keep spawning over time.
		NORVIRIX.CoroutineManager.StartCR (ActivateDropItemsCR (_originPosition, _items));

		return;
	}

	private static IEnumerator ActivateDropItemsCR (Vector3 _originPosition, List<Treasureitem> _items) {
		// An empty list spawns nothing.
		if (_items.Count < 1) {
			yield break;
		}

		bool offsetFlag = false;
		// Scatter only when more than one object may spawn: a single item with count 1 lands
		// exactly at the origin, while two items, or one with count 3, are scattered.
		if (_items.Count > 1 || _items [0].count > 1) {
			offsetFlag = true;
		}

		for (int i = 0; i < _items.Count; i++) {
			Treasureitem item = _items [i];

			// One pooled object per unit of count, and each one receives the whole definition.
			for (int j = 0; j < item.count; j++) {

				//アイテム毎の制限
				if (item.kind == "PARAMETER") {
					if (item.item_id == 3) {
						if (item.count / 5 < j) {
							break;
						} 
					} else {
						if (item.count / 50 < j) {
							break;
						}
					}
					if (j > 5) {
						break;
					}
				}


				//ドロップ処理
				Vector3 offset = Vector3.zero;
				if (offsetFlag) {
					// Random point within radius 1.5 on the ground plane; the height stays at the
					// origin's.
					Vector2 rand = Random.insideUnitCircle * 1.5f;
					offset = new Vector3 (rand.x, 0f, rand.y);
				}

				// j doubles as the HUD offset index, so units of one item are numbered 0, 1, 2 and
				// so on.
				ActivateDropItem (_originPosition + offset, item, j);

				// 0.2 s wait after every spawned object, so three objects take 0.6 s in all.
				yield return new WaitForSeconds (0.2f);
			}
		}

		yield break;
	}


	//----

	private static ActorDropItem AllocItemObject (Treasureitem _itemDefine) {
		switch (_itemDefine.kind) {
		case "SOUL":
			// The soul's color id is mapped through SoulColors and its level is passed along, so a
			// soul looks different by color and level.
			ActorDropItem obj1 = DropSoulPool.GetObject ();
			FFO_LocalMaster.soulsSoul soul = LocalMasterDataManager.GetSoul (_itemDefine.item_id);
			obj1.TweakSouls (SoulColors.GetColors (soul.color), soul.lv);
            obj1.SoulName = soul.name;
			return obj1;
		case "WEAPON":
		case "ARMOR":
		case "ACCESSORY":
			// All three equipment kinds share one pool and differ only by textures and colors.
			return GetAndTweakEquip (_itemDefine);
		case "PARAMETER":
			// Gil and mana objects are returned with no further setup.
			if (_itemDefine.item_id == 2) {
				return DropGilPool.GetObject();
			} else if (_itemDefine.item_id == 3) {
				return DropManaPool.GetObject();
			} else {
				Debug.LogWarning ("不明なアイテム種別です:" + _itemDefine.kind + ":" + _itemDefine.item_id);
				return null;
			}
		case "STATUS":
			if (_itemDefine.item_id == 1) {
				ActorDropItem obj2 = DropHPCrystalPool.GetObject ();
				// The heal action is reassigned each time a crystal is taken from the pool. It
				// restores 10% of max HP, for example 50 when MaxHitPoint is 500.
				obj2.HealAction = (ActorPlayer _ply) => {
					_ply.OnLifeControl(_ply.MaxHitPoint * 0.1f, true, false);
					AudioController.Play ("Battle_AA_Cure");
				};
				return obj2;
			} else if (_itemDefine.item_id == 2) {
				ActorDropItem obj3 = DropMPCrystalPool.GetObject ();
				// Same pattern for MP: 10% of MaxMagicPoint, with the same cure sound.
				obj3.HealAction = (ActorPlayer _ply) => {
					_ply.OnMagicControl(_ply.MaxMagicPoint * 0.1f, true, false, true);
					AudioController.Play ("Battle_AA_Cure");
				};
				return obj3;
			} else {
				Debug.LogWarning ("不明なアイテム種別です:" + _itemDefine.kind + ":" + _itemDefine.item_id);
				return null;
			}
		case "MAP":
			return DropMapPool.GetObject();
		case "POINT":
		// POINT and NONE reach the default case: a warning is logged, null is returned and no
		// pooled object is taken.
		case "NONE":
		default:
			Debug.LogWarning ("不明なアイテム種別です:" + _itemDefine.kind + ":" + _itemDefine.item_id);
			return null;
		}
	}

	/// <summary>
	/// Weapons and armor play the rare sound when mystery is non-zero and the normal sound when it
	/// is 0, accessories always play the normal sound, and other kinds or missing master data play
	/// nothing.
	/// </summary>
	private static void PlaySeItemDropped (Treasureitem _itemDefine) {
		switch (_itemDefine.kind) {
		case "WEAPON":
			FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon (_itemDefine.item_id);
			if (weapon == null) {
				break;
			} else if (weapon.mystery == 0) {
				AudioController.Play ("Item_Drop_Normal");
			} else {
				AudioController.Play ("Item_Drop_Rare");
			}
			break;
		case "ARMOR":
			FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor (_itemDefine.item_id);
			if (armor == null) {
				break;
			} else if (armor.mystery == 0) {
				AudioController.Play ("Item_Drop_Normal");
			} else {
				AudioController.Play ("Item_Drop_Rare");
			}
			break;
		case "ACCESSORY":
			FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory (_itemDefine.item_id);
			if (accessory == null) {
				break;
			} else {
				AudioController.Play ("Item_Drop_Normal");
			}
			break;
		case "SOUL":
		case "PARAMETER":
		case "STATUS":
		case "MAP":
		case "POINT":
		case "NONE":
		default:
			break;
		}
	}


	private static ActorDropItem GetAndTweakEquip (Treasureitem _itemDefine) {
		ActorDropItem obj = DropEquipPool.GetObject ();

		int rarity;
		int mystery;
		int category;
		// Category codes are weapon 0, armor 1 and accessory 2; the default case shares the armor
		// branch, so any other kind is treated as armor.
		switch (_itemDefine.kind) {
		case "WEAPON":
			FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon (_itemDefine.item_id);
			if (weapon == null) {
				return null;
			}
			rarity = weapon.rarity;
			mystery = weapon.mystery;
			category = 0;
			break;
		case "ARMOR":
		default:
			FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor (_itemDefine.item_id);
			if (armor == null) {
				return null;
			}
			rarity = armor.rarity;
			mystery = armor.mystery;
			category = 1;
			break;
		case "ACCESSORY":
			FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory (_itemDefine.item_id);
			if (accessory == null) {
				return null;
			}
			rarity = accessory.rarity;
			// Accessories always use mystery 0 and category 2, which DropEquipSettings maps to
			// texture 5 and the green rarity colors.
			mystery = 0;
			MenuEnums.EQUIPMENT_CATEGORY type = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM [accessory.equipment_type_id];
			category = 2;
			break;
		}

		// Mystery drives the texture, rarity colors, glow colors and trail curve, while rarity is
		// passed through as a number.
		obj.TweakEquips (DropEquipSetting.GetCategoryTexture (category),
			DropEquipSetting.GetMysticityTexture (mystery, category),
			rarity,
			DropEquipSetting.GetRarityColors (mystery, category),
			mystery,
			DropEquipSetting.GetMysticityColors (mystery),
			DropEquipSetting.GetMysticityTrailCurve (mystery),
			category);

		return obj;
	}


	private static NORVIRIX.ObjectPool<T> InitPool<T> (Transform _parent, GameObject _prefabObj, int _initNum)
		where T : NORVIRIX.PoolableObject
	{
		// The initial count is set on the pool before InitPool is called.
		NORVIRIX.ObjectPool<T> pool = new NORVIRIX.ObjectPool<T> (_parent, _prefabObj);
		pool.InitPoolNum = _initNum;
		pool.InitPool ();

		return pool;
	}


	#endregion

}


[System.Serializable]
public struct SoulColorsDefine {
	public Color32[] ColorSet_Red;

	public Color32[] ColorSet_Blue;

	public Color32[] ColorSet_Purple;

	public Color32[] ColorSet_Orange;

	public Color32[] ColorSet_Yellow;

	public Color32[] ColorSet_Green;

	public Color32[] ColorSet_Other;


	public Color32[] GetColors (int _soulColorID) {
		// Ids 1 to 6 map to green, yellow, red, orange, blue and purple; any other id, including
		// 0, returns ColorSet_Other.
		switch (_soulColorID) {
		case 1:
			return ColorSet_Green;
		case 2:
			return ColorSet_Yellow;
		case 3:
			return ColorSet_Red;
		case 4:
			return ColorSet_Orange;
		case 5:
			return ColorSet_Blue;
		case 6:
			return ColorSet_Purple;
		default:
			return ColorSet_Other;
		}
	}
}


[System.Serializable]
public struct DropEquipSettings {
	public Texture2D[] EquipRarityTextures;

	public Texture2D[] EquipCategoryTextures;


	public Color32[] RarityColorSet_Green;

	public Color32[] RarityColorSet_Gray;

	public Color32[] RarityColorSet_Bronze;

	public Color32[] RarityColorSet_Silver;

	public Color32[] RarityColorSet_Gold;

	public Color32[] RarityColorSet_Rainbow;


	public Color32[] MysticityColorSet_1;

	public Color32[] MysticityColorSet_23;

	public Color32[] MysticityColorSet_4;


	public AnimationCurve[] MysticityTrailCurves;


	public Texture2D GetRarityTexture (int _rarity) {
		// Bands are 0–3 to index 0, 4–6 to index 1, 7–9 to index 2 and 10 or more to index 3; for
		// example, rarity 5 gives index 1.
		if (_rarity > 9) {
			return EquipRarityTextures [3];
		} else if (_rarity > 6) {
			return EquipRarityTextures [2];
		} else if (_rarity > 3) {
			return EquipRarityTextures [1];
		} else {
			return EquipRarityTextures [0];
		}
	}


	public Texture2D GetMysticityTexture (int _mysticity, int _category) {
		// For non-accessories, mysticity indexes the same texture array, capped at its last
		// element; for example, 7 with six textures gives index 5.
		if (_category == 2) {
			return EquipRarityTextures [5];
		} else {
			if (_mysticity >= EquipRarityTextures.Length) {
				_mysticity = EquipRarityTextures.Length - 1;
			}
			return EquipRarityTextures [_mysticity];
		}
	}


	public Texture2D GetCategoryTexture (int _category) {
		// A category outside the array falls back to index 0.
		if (_category >= EquipCategoryTextures.Length || _category < 0) {
			_category = 0;
		}
		return EquipCategoryTextures [_category];
	}


	public Color32[] GetRarityColors (int _mysticity, int _category) {
		// Accessories always get green; otherwise mystery 1 to 4 gives bronze, silver, gold and
		// rainbow, and 0 or anything else gives gray.
		if (_category == 2) {
			return RarityColorSet_Green;
		} else {
			switch (_mysticity) {
			case 4:
				return RarityColorSet_Rainbow;
			case 3:
				return RarityColorSet_Gold;
			case 2:
				return RarityColorSet_Silver;
			case 1:
				return RarityColorSet_Bronze;
			case 0:
			default:
				return RarityColorSet_Gray;
			}
		}
	}


	public Color32[] GetMysticityColors (int _mysticity) {
		// Mystery above 3 uses set 4, 2 or 3 use set 23, and 1 or below (including 0) use set 1.
		if (_mysticity > 3) {
			return MysticityColorSet_4;
		} else if (_mysticity > 1) {
			return MysticityColorSet_23;
		} else {
			return MysticityColorSet_1;
		}
	}


	public AnimationCurve GetMysticityTrailCurve (int _mysticity) {
		// Same bands as GetMysticityColors, mapped to curve indices 2, 1 and 0, so the array needs
		// at least three curves.
		if (_mysticity > 3) {
			return MysticityTrailCurves [2];
		} else if (_mysticity > 1) {
			return MysticityTrailCurves [1];
		} else {
			return MysticityTrailCurves [0];
		}
	}
}
