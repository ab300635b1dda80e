/*
 * Shows a unit's six equipment icons. SetUnit first destroys the icons from the previous call. It
 * then creates the weapon, armor and four accessory icons under their slot transforms, each at
 * medium size and set up by SetMainMenuDetail. Every icon is kept in EquipIcons so that the next
 * SetUnit or DestyroyAllEquipIcon can remove it.
 */
using System.Collections.Generic;
using UnityEngine;
using FFOAPI;

/// <summary>
/// ユニット詳細の装備面：武器、防具、アクセサリ4つのアイコン（長押しで詳細）
/// </summary>
public class UnitDetailEquipmentViewManager : MonoBehaviour
{
	[SerializeField] private Transform WeaponPosition;
	[SerializeField] private Transform ArmorPosition;
	[SerializeField] private Transform EarAccessoryPosition;
	[SerializeField] private Transform NeckAccessoryPosition;
	[SerializeField] private Transform ArmAccessoryPosition;
	[SerializeField] private Transform FingerAccessoryPosition;

	/// <summary>
	/// Icons made by SetUnit; they are owned here and destroyed only through DestyroyAllEquipIcon.
	/// </summary>
	private List<CommonMenuBase> EquipIcons = new List<CommonMenuBase>();

	public void SetUnit(Unit _unit)
	{
		DestyroyAllEquipIcon();

		CommonMenuWeapon weapon = CommonMenuWeapon.Create(WeaponPosition, _unit.weapon, null, CommonMenuBase.IconSize.Medium);
		weapon.SetMainMenuDetail();
		EquipIcons.Add(weapon);

		CommonMenuArmor armor = CommonMenuArmor.Create(ArmorPosition, _unit.armor, null, CommonMenuBase.IconSize.Medium);
		armor.SetMainMenuDetail();
		EquipIcons.Add(armor);

		// A unit with no accessory set still gets four accessory icons, built from an empty
		// Accessoryset's slots.
		Accessoryset accessories = _unit.accessories ?? new Accessoryset();
		AddAccessory(EarAccessoryPosition, MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY, accessories.ear);
		AddAccessory(NeckAccessoryPosition, MenuEnums.EQUIPMENT_CATEGORY.NECK_ACCESSORY, accessories.neck);
		// The arm slot shows the set's wrist accessory.
		AddAccessory(ArmAccessoryPosition, MenuEnums.EQUIPMENT_CATEGORY.ARM_ACCESSORY, accessories.wrist);
		AddAccessory(FingerAccessoryPosition, MenuEnums.EQUIPMENT_CATEGORY.FINGER_ACCESSORY, accessories.finger);
	}

	private void AddAccessory(Transform _parent, MenuEnums.EQUIPMENT_CATEGORY _category, Accessory _accessory)
	{
		CommonMenuAccessory icon = CommonMenuAccessory.Create(_parent, _category, _accessory, null, CommonMenuBase.IconSize.Medium);
		icon.SetMainMenuDetail();
		EquipIcons.Add(icon);
	}

	public void DestyroyAllEquipIcon()
	{
		foreach (CommonMenuBase icon in EquipIcons)
		{
			// In Unity, an icon destroyed elsewhere compares equal to null, so it is skipped
			// rather than destroyed again.
			if (icon != null)
			{
				Destroy(icon.gameObject);
			}
		}
		// Clearing drops the references, so a later call doesn't walk destroyed icons.
		EquipIcons.Clear();
	}
}
