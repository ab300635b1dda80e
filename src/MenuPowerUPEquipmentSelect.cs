/*
 * Lists the player's owned weapons or armor as medium icons in the scroll view, choosing between
 * them by the shared equipment category, and sends the tapped item to the power-up screen. The
 * base menu's status cycle runs Init, which fetches the list, then moves to FADE when the list
 * arrives, passes straight on to EXEC, and Exec closes the menu. The weapon and armor tabs change
 * the category and fetch again at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

/// <summary>
/// 強化する装備を選ぶ画面：武器か防具（MainMenu.EquipmentCategory）の所持品を並べ、選んだものの強化へ
/// </summary>
public class MenuPowerUPEquipmentSelect : MainSubMenuBase
{
	[SerializeField] private ScrollRect ScrollRect;
	[SerializeField] private SortList SortList;

	/// <summary>
	/// Holds the icons from the current fetch so that the next fetch can remove them.
	/// </summary>
	private List<GameObject> IconList = new List<GameObject>();

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		isInitialized = true;
		yield break;
	}

	protected override void Init()
	{
		GetAPI();
	}

	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}

	private void GetAPI()
	{
		// Icons from an earlier fetch are destroyed first, so a tab switch replaces the list
		// instead of adding to it.
		foreach (GameObject icon in IconList)
		{
			Destroy(icon);
		}
		IconList.Clear();
		LoadingAnimetion.Start();
		if (MainMenu.EquipmentCategory == MenuEnums.EQUIPMENT_CATEGORY.ARMOR)
		{
			HttpLitJsonRequest.EquipArmorList(0, (_r) =>
			{
				foreach (Armor armor in _r.equipments)
				{
					IconList.Add(CommonMenuArmor.Create(ScrollRect.content, armor, OnTapArmor, CommonMenuBase.IconSize.Medium).gameObject);
				}
				EndList();
			});
		}
		else
		{
			HttpLitJsonRequest.EquipWeaponList(0, (_r) =>
			{
				foreach (Weapon weapon in _r.equipments)
				{
					IconList.Add(CommonMenuWeapon.Create(ScrollRect.content, weapon, OnTapWeapon, CommonMenuBase.IconSize.Medium).gameObject);
				}
				EndList();
			});
		}
	}

	private void EndList()
	{
		SortList.UpdatePosition();
		LoadingAnimetion.End();
		// Only the first fetch moves the menu from INIT to FADE. A refetch from a tab tap returns
		// in a later state and leaves the status alone.
		if (_Status == MENUSTATUS.INIT)
		{
			_Status = MENUSTATUS.FADE;
		}
	}

	public void OnTapWeaponTab()
	{
		MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.WEAPON;
		GetAPI();
	}

	public void OnTapArmorTab()
	{
		MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.ARMOR;
		GetAPI();
	}

	public void OnTapWeapon(Weapon _weapon)
	{
		MainMenu.WeaponData = _weapon;
		MainMenu.AccessPowerUpEquipment();
	}

	public void OnTapArmor(Armor _armor)
	{
		MainMenu.ArmorData = _armor;
		MainMenu.AccessPowerUpEquipment();
	}
}
