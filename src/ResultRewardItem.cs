/*
 * Fills one reward row with a name label and an icon for a single reward kind. Most kinds have
 * overloads for a server object, a local master record and a numeric id, and the id overloads look
 * up the master record and forward to it. Init picks an overload from a kind string. Unit, weapon,
 * armor and accessory rows build a menu icon under IconPosition with its button sound off. Soul,
 * gil, mana and gem rows put a sprite on IconImage. Supplement, gacha ticket, dice and map rows
 * load a texture asynchronously into IconRawImage.
 */
using UnityEngine;
using System.Collections.Generic;
using FFOAPI;
using UnityEngine.UI;

public class ResultRewardItem : MonoBehaviour
{
	/// <summary>
	/// Parent transform for the menu icons built by the unit, weapon, armor and accessory
	/// initialisers.
	/// </summary>
	[SerializeField]
	private Transform IconPosition;
	/// <summary>
	/// Icon container that is shown only by the initialisers that fill IconImage or IconRawImage
	/// themselves.
	/// </summary>
	[SerializeField]
	private GameObject IconObj;
	[SerializeField]
	private RawImage IconRawImage;
	[SerializeField]
	private Image IconImage;
	[SerializeField]
	private Text ItemName;

	private bool isInitialized;


	private System.Collections.IEnumerator Start ()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	private void Update ()
	{
		if (!isInitialized) return;

	}

	/// <summary>
	/// For a server unit, the name comes from the master record found by id, while the icon is
	/// built from the server object itself. The label value is the name and count joined by ×, for
	/// example name×3.
	/// </summary>
	public void InitUnit(FFOAPI.Unit _unit,int _count,CommonMenuBase.IconSize _size)
	{
		var master = LocalMasterDataManager.GetUnit(_unit.id);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardUnit",master.name + "×" + _count);
		var item = CommonMenuUnit.Create(IconPosition,_unit,null,_size);
		// Turns off the click sound of the created icon's button. The same is done for every menu
		// icon built in this class.
		item.GetButton.IsSound = false;

	}

	/// <summary>
	/// For a master record, no lookup is needed, and the icon is created from master data without
	/// the extra null argument that the server overload passes.
	/// </summary>
	public void InitUnit(FFO_LocalMaster.unitsUnit _unit,int _count,CommonMenuBase.IconSize _size)
	{
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardUnit",_unit.name + "×" + _count);
		var  item = CommonMenuUnit.Create(IconPosition,_unit,_size);
		item.GetButton.IsSound = false;
	}

	/// <summary>
	/// Reuses the master-record overload, so the icon is built from master data rather than a
	/// server object.
	/// </summary>
	public void InitUnit(int _unitId,int _count, CommonMenuBase.IconSize _size)
	{
		var master = LocalMasterDataManager.GetUnit(_unitId);
		InitUnit(master,_count,_size);
	}

	/// <summary>
	/// The weapon, armor and accessory overloads follow the same three-way pattern as the unit
	/// ones, each with its own text label.
	/// </summary>
	public void InitWeapon(FFOAPI.Weapon _weapon,int _count,CommonMenuBase.IconSize _size)
	{
		var master = LocalMasterDataManager.GetWeapon(_weapon.id);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardWeapon",master.name + "×" + _count);
		var item = CommonMenuWeapon.Create(IconPosition,_weapon,null,_size);
		item.GetButton.IsSound = false;
	}

	public void InitWeapon(FFO_LocalMaster.weaponsWeapon _weapon,int _count,CommonMenuBase.IconSize _size)
	{
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardWeapon",_weapon.name + "×" + _count);

		var item = CommonMenuWeapon.Create(IconPosition,_weapon,_size);
		item.GetButton.IsSound = false;

	}

	public void InitWeapon(int _weaponId,int _count,CommonMenuBase.IconSize _size)
	{
		var master = LocalMasterDataManager.GetWeapon(_weaponId);
		InitWeapon(master,_count,_size);
	}


	public void InitArmor(FFOAPI.Armor _armor,int _count,CommonMenuBase.IconSize _size)
	{
		var master = LocalMasterDataManager.GetArmor(_armor.id);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardArmor",master.name + "×" + _count);
		var item =CommonMenuArmor.Create(IconPosition,_armor,null,_size);
		item.GetButton.IsSound = false;
	}

	public void InitArmor(FFO_LocalMaster.armorsArmor _armor,int _count,CommonMenuBase.IconSize _size)
	{
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardArmor",_armor.name + "×" + _count);

		var item = CommonMenuArmor.Create(IconPosition,_armor,_size);
		item.GetButton.IsSound = false;
	}

	public void InitArmor(int _armorId,int _count,CommonMenuBase.IconSize _size)
	{
		var master = LocalMasterDataManager.GetArmor(_armorId);
		InitArmor(master,_count,_size);
	}


	public void InitAccessory(FFOAPI.Accessory _accessory,int _count,CommonMenuBase.IconSize _size)
	{
		var master = LocalMasterDataManager.GetAccessory(_accessory.id);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardAccessory",master.name + "×" + _count);
		// The accessory icon also needs a category, which is mapped from equipment_type_id through
		// the constant table.
		var category = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[master.equipment_type_id];
		var item = CommonMenuAccessory.Create(IconPosition,category,_accessory,null,_size);
		item.GetButton.IsSound = false;
	}

	public void InitAccessory(FFO_LocalMaster.accessoriesAccessory _accessory,int _count,CommonMenuBase.IconSize _size)
	{
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardAccessory",_accessory.name + "×" + _count);
		var category = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[_accessory.equipment_type_id];
		var item =CommonMenuAccessory.Create(IconPosition,category,_accessory,_size);
		item.GetButton.IsSound = false;
	}

	public void InitAccessory(int _accessoryId,int _count,CommonMenuBase.IconSize _size)
	{
		var master = LocalMasterDataManager.GetAccessory(_accessoryId);
		InitAccessory(master,_count,_size);
	}



	public void InitSoul(Questitem.Questsoul _soul)
	{
		InitSoul(_soul.soul_id,_soul.count);
	}

	/// <summary>
	/// Unlike the ×-joined equipment labels, the count is passed as a separate label value. The
	/// sprite is resolved synchronously from the soul id.
	/// </summary>
	public void InitSoul(int _soulId,int _count)
	{
		var master = LocalMasterDataManager.GetSoul(_soulId);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardItem",master.name,_count);

		IconImage.sprite = MenuIconManager.GetSoulItemIcon(_soulId);
		IconImage.gameObject.SetActive(true);
		IconObj.SetActive(true);
	}

	public void InitItem(Questitem.Questnormalitem _item)
	{
		InitItem(_item.item_id,_item.count);
	}

	/// <summary>
	/// The texture arrives through a callback, so IconRawImage is activated only when loading
	/// finishes. The container is shown at once and stays empty until then.
	/// </summary>
	public void InitItem(int _id,int _count)
	{
		var master = LocalMasterDataManager.GetSupplements(_id);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardItem",master.name,_count);

		AssetBundleManager.LoadBoostItemSprite(_id,
			(_ret)=>{
				IconRawImage.texture = _ret;
				IconRawImage.gameObject.SetActive(true);
			});
		IconObj.SetActive(true);
	}

	public void InitGachaTicket(Questitem.Questgachaticket _item)
	{
		InitGachaTicket(_item.gacha_ticket_id,_item.count);
	}

	public void InitGachaTicket(int _id,int _count)
	{
		var master = LocalMasterDataManager.GetGachaTicket(_id);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardItem",master.name,_count);

		// Gacha tickets load their icon by the master record's image name, not by id as
		// supplements and dice do.
		AssetBundleManager.LoadGachaTicketSprite(master.image_name,
			(_ret)=>{
			IconRawImage.texture = _ret;
				IconRawImage.gameObject.SetActive(true);
			});

		IconObj.SetActive(true);
	}


	public void InitDice(Questitem.Questdice _dice)
	{
		InitDice(_dice.die_id,_dice.count);
	}

	public void InitDice(int _id,int _count)
	{
		var master = LocalMasterDataManager.GetDice(_id);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardItem",master.name,_count);


		AssetBundleManager.LoadDiceItemSprite(_id,
			(_ret)=>{
				IconRawImage.texture = _ret;
				IconRawImage.gameObject.SetActive(true);
			});
		IconObj.SetActive(true);
	}

	public void InitPoint(Questitem.Questpoint _point)
	{
	}

	public void InitKey(Questitem.Questkey _key)
	{
	}


	/// <summary>
	/// Both map overloads do the same work. This one reads the id and count from a quest-result map
	/// entry.
	/// </summary>
	public void InitMap(Questitem.Questmap _map)
	{
		var master = LocalMasterDataManager.GetMap(_map.map_id);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardItem",master.name,_map.count);


		AssetBundleManager.LoadMapQuestIcon(master.image_name,
			(_ret)=>{
				IconRawImage.texture = _ret;
				IconRawImage.gameObject.SetActive(true);
			});

		IconObj.SetActive(true);
	}

	public void InitMap(int _mapId,int _count)
	{
		var master = LocalMasterDataManager.GetMap(_mapId);
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardItem",master.name,_count);


		AssetBundleManager.LoadMapQuestIcon(master.image_name,
			(_ret)=>{
				IconRawImage.texture = _ret;
				IconRawImage.gameObject.SetActive(true);
			});

		IconObj.SetActive(true);
	}

	/// <summary>
	/// Currency rows pass the amount as the label value and use a sprite from MenuIconManager. Gil,
	/// mana and gem differ only in text label and sprite.
	/// </summary>
	public void InitGil(int _gil)
	{
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardGil",_gil);
		IconImage.sprite = MenuIconManager.GetGil();
		IconImage.gameObject.SetActive(true);
		IconObj.SetActive(true);
	}

	public void InitMana(int _mana)
	{
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardOrb",_mana);
		IconImage.sprite = MenuIconManager.GetMana();
		IconImage.gameObject.SetActive(true);
		IconObj.SetActive(true);
	}

	public void InitGem(int _gem)
	{
		TextManager.InsertValueOutLabel(ItemName,"txt_w_GetRewardGem",_gem);
		IconImage.sprite = MenuIconManager.GetGem();
		IconImage.gameObject.SetActive(true);
		IconObj.SetActive(true);
	}

	public void InitExp(int _exp)
	{
	}

	/// <summary>
	/// For PARAMETER, the id is cast to a parameter type and the count becomes the amount, so
	/// PARAMETER with the GIL type and count 500 ends in InitGil(500). An unknown kind only logs
	/// "kind:id", and an unmatched parameter type does nothing.
	/// </summary>
	public void Init(string _kind,int _id,int _count,CommonMenuBase.IconSize _size)
	{
		switch(_kind)
		{
			case "UNIT":InitUnit(_id,_count,_size);break;
			case "WEAPON":InitWeapon(_id,_count,_size);break;
			case "ARMOR":InitArmor(_id,_count,_size);break;
			case "ACCESSORY":InitAccessory(_id,_count,_size);break;
			case "PARAMETER":
				switch((MasterDataDefineLabel.PARAMETER_TYPE)_id)
				{
					case MasterDataDefineLabel.PARAMETER_TYPE.GEM:InitGem(_count);break;
					case MasterDataDefineLabel.PARAMETER_TYPE.GIL:InitGil(_count);break;
					case MasterDataDefineLabel.PARAMETER_TYPE.MANA:InitMana(_count);break;
					case MasterDataDefineLabel.PARAMETER_TYPE.EXP:InitExp(_count);break;
				}break;
			case "SOUL":InitSoul(_id,_count);break;
			case "MAP":InitMap(_id,_count);break;
			case "DIE":InitDice(_id,_count);break;
			case "SUPPLEMENT":InitItem(_id,_count);break;
			// ITEM rows are gacha tickets, while SUPPLEMENT rows go to InitItem.
			case "ITEM":InitGachaTicket(_id,_count);break;
			default:Debug.LogError(_kind + ":" + _id);break;
		}
	}

}
