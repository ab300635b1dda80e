/*
 * Screen for choosing new equipment for MainMenu.UnitData in the slot given by
 * MainMenu.EquipmentCategory. Init fills the current-equipment view, requests the owned items of
 * that kind and adds an icon for each item not already in the slot. Weapons must also fit the
 * job's equipment types, and accessories must belong to this slot. Tapping an icon shows the item
 * beside the current one and enables the change button; after confirmation EquipReplace is sent,
 * and the returned unit is written back to MainMenu before the screen returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using LitJson;

/// <summary>
/// 変更先の装備を選ぶ画面：MainMenu.EquipmentCategory の所持品（ユニットが装備できるもの）の一覧
/// 選ぶと今の装備と並べて表示し、変更ボタンで確認してから装備を替える（EquipReplace）
/// </summary>
public class MenuEquipmentSelect : MainSubMenuBase
{
	[SerializeField] private ScrollRect ScrollRect;
	[SerializeField] private SortList SortList;
	[SerializeField] private EquipmentDetailView NowView;
	[SerializeField] private EquipmentDetailView SelectView;
	[SerializeField] private CommonButton ChangeButton;
	[SerializeField] private EquipmentConfirmationPopup ConfirmationPopup;

	private List<CommonMenuBase> IconList = new List<CommonMenuBase>();
	private Weapon SelectWeapon;
	private Armor SelectArmor;
	private Accessory SelectAccessory;

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		ChangeButton.IsActive = false;
		isInitialized = true;
		yield break;
	}

	protected override void Init()
	{
		MenuEnums.EQUIPMENT_CATEGORY category = MainMenu.EquipmentCategory;
		if (category == MenuEnums.EQUIPMENT_CATEGORY.WEAPON)
		{
			// SetNow opens the loading indicator, and EndList closes it once the list arrives.
			SetNow(MainMenu.WeaponData == null, () => NowView.SetWeapon(MainMenu.WeaponData));
			HttpLitJsonRequest.EquipWeaponList(0, (_r) =>
			{
				// The allowed weapon types come from the job on the unit's master row.
				List<int> types = MainMenuUtility.GetJobWeaponEquipmentList(LocalMasterDataManager.GetUnit(MainMenu.UnitData.id).job_id).Select(_t => _t.equipment_type_id).ToList();
				foreach (Weapon weapon in _r.equipments.Where(_w => !IsNow(_w.user_weapon_id) && types.Contains(LocalMasterDataManager.GetWeapon(_w.id).equipment_type_id)))
				{
					AddIcon(CommonMenuWeapon.Create(ScrollRect.content, weapon, OnTapWeapon, CommonMenuBase.IconSize.Medium));
				}
				EndList();
			});
		}
		else if (category == MenuEnums.EQUIPMENT_CATEGORY.ARMOR)
		{
			SetNow(MainMenu.ArmorData == null, () => NowView.SetArmor(MainMenu.ArmorData));
			HttpLitJsonRequest.EquipArmorList(0, (_r) =>
			{
				// Armor is filtered only against the current slot, not by job.
				foreach (Armor armor in _r.equipments.Where(_a => !IsNow(_a.user_armor_id)))
				{
					AddIcon(CommonMenuArmor.Create(ScrollRect.content, armor, OnTapArmor, CommonMenuBase.IconSize.Medium));
				}
				EndList();
			});
		}
		else
		{
			SetNow(MainMenu.AccessoryData == null, () => NowView.SetAccessory(MainMenu.AccessoryData));
			HttpLitJsonRequest.EquipAccessoryList(0, (_r) =>
			{
				// The accessory's master equipment type is mapped to a category, so only
				// accessories for this slot are listed.
				foreach (Accessory accessory in _r.equipments.Where(_a => !IsNow(_a.user_accessory_id) && MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[LocalMasterDataManager.GetAccessory(_a.id).equipment_type_id] == category))
				{
					AddIcon(CommonMenuAccessory.Create(ScrollRect.content, category, accessory, OnTapAccessory, CommonMenuBase.IconSize.Medium));
				}
				EndList();
			});
		}
		// The selected view stays blank until an icon is tapped.
		SelectView.SetBlank(category);
	}

	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}

	private void SetNow(bool _isBlank, System.Action _set)
	{
		LoadingAnimetion.Start();
		if (_isBlank)
		{
			NowView.SetBlank(MainMenu.EquipmentCategory);
		}
		else
		{
			_set();
		}
	}

	/// <summary>
	/// 今の枠に入っているもの（一覧に出さない）
	/// </summary>
	private bool IsNow(int _userEquipmentId)
	{
		switch (MainMenu.EquipmentCategory)
		{
			case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:	return MainMenu.WeaponData != null && MainMenu.WeaponData.user_weapon_id == _userEquipmentId;
			case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:	return MainMenu.ArmorData != null && MainMenu.ArmorData.user_armor_id == _userEquipmentId;
			default:									return MainMenu.AccessoryData != null && MainMenu.AccessoryData.user_accessory_id == _userEquipmentId;
		}
	}

	private void AddIcon(CommonMenuBase _icon)
	{
		// Every listed icon shows its favorite mark.
		_icon.ShowFavorite = true;
		IconList.Add(_icon);
	}

	private void EndList()
	{
		SortList.UpdatePosition();
		LoadingAnimetion.End();
		// FADE is reached only after the list response has arrived.
		_Status = MENUSTATUS.FADE;
	}

	public void OnTapWeapon(Weapon _weapon)
	{
		SelectWeapon = _weapon;
		SelectView.SetWeapon(_weapon);
		ChangeButton.IsActive = true;
	}

	public void OnTapArmor(Armor _armor)
	{
		SelectArmor = _armor;
		SelectView.SetArmor(_armor);
		ChangeButton.IsActive = true;
	}

	public void OnTapAccessory(Accessory _accessory)
	{
		SelectAccessory = _accessory;
		SelectView.SetAccessory(_accessory);
		ChangeButton.IsActive = true;
	}

	/// <summary>
	/// 変更ボタン：確認してから装備を替える
	/// </summary>
	public void OnTapChange()
	{
		// Nothing happens until an item has been tapped.
		if (SelectWeapon == null && SelectArmor == null && SelectAccessory == null)
		{
			return;
		}
		ConfirmationPopup.Show(ChangeEquipment);
	}

	private void ChangeEquipment()
	{
		Dictionary<string, string> body = new Dictionary<string, string>();
		switch (MainMenu.EquipmentCategory)
		{
			case MenuEnums.EQUIPMENT_CATEGORY.WEAPON:
				body.Add("user_weapon_id", SelectWeapon.user_weapon_id.ToString());
				break;
			case MenuEnums.EQUIPMENT_CATEGORY.ARMOR:
				body.Add("user_armor_id", SelectArmor.user_armor_id.ToString());
				break;
			default:
				// For accessories, all four slot ids are sent as JSON, using an empty set when the
				// unit has no accessories.
				body.Add("user_accessory_ids", JsonMapper.ToJson(GetAccessoryIds(MainMenu.UnitData.accessories ?? new Accessoryset())));
				break;
		}
		LoadingAnimetion.Start();
		HttpLitJsonRequest.EquipReplace(MainMenu.UnitData.user_unit_id, body, (_r) =>
		{
			LoadingAnimetion.End();
			// The returned unit replaces the old one in the parties, the owned list and UnitData
			// before MainMenu.AccessReturn is called.
			MainMenuUtility.UpdatePartyUnit(_r.unit);
			MainMenu.UnitData = _r.unit;
			MainMenu.AccessReturn();
		});
	}

	/// <summary>
	/// 4つのアクセサリ枠：選んだ枠だけ選んだものに替える
	/// </summary>
	private Accessoryid GetAccessoryIds(Accessoryset _now)
	{
		// The slots start from the current accessories, with 0 for an empty slot; for example,
		// with a ring equipped and the neck slot chosen, only neck changes and finger keeps the
		// ring's id.
		Accessoryid ids = new Accessoryid
		{
			neck = _now.neck == null ? 0 : _now.neck.user_accessory_id,
			finger = _now.finger == null ? 0 : _now.finger.user_accessory_id,
			wrist = _now.wrist == null ? 0 : _now.wrist.user_accessory_id,
			ear = _now.ear == null ? 0 : _now.ear.user_accessory_id,
		};
		// A category outside the four accessory slots leaves all ids unchanged.
		switch (MainMenu.EquipmentCategory)
		{
			case MenuEnums.EQUIPMENT_CATEGORY.NECK_ACCESSORY:	ids.neck = SelectAccessory.user_accessory_id;	break;
			case MenuEnums.EQUIPMENT_CATEGORY.FINGER_ACCESSORY:	ids.finger = SelectAccessory.user_accessory_id;	break;
			case MenuEnums.EQUIPMENT_CATEGORY.ARM_ACCESSORY:	ids.wrist = SelectAccessory.user_accessory_id;	break;
			case MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY:	ids.ear = SelectAccessory.user_accessory_id;	break;
		}
		return ids;
	}
}
