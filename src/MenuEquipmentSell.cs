/*
 * Lists the player's weapons, armor and accessories whose user_unit_id is 0 as tappable icons.
 * Taps toggle icons into a selection, the summed sale price is shown, and after confirmation one
 * sale request is sent and the list is rebuilt. GetAPI fetches the three lists one after another
 * and runs again after every sale, so IconList and SelectList are cleared together before new
 * icons are added. Each item sells for its rarity times SELL_GIL_PER_RARITY: two rarity-3 items
 * and one rarity-5 item give 300 + 300 + 500 = 1100. The menu state moves from INIT to FADE only
 * after the first load finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

/// <summary>
/// 装備の売却：装備していない武器、防具、アクセサリを選び、確認してギルに替える
/// 売値はレア度 × SELL_GIL_PER_RARITY（サーバーと同じ）
/// </summary>
public class MenuEquipmentSell : MainSubMenuBase
{
	/// <summary> レア度1あたりの売値 </summary>
	public const int SELL_GIL_PER_RARITY = 100;

	[SerializeField] private ScrollRect ScrollRect;
	[SerializeField] private SortList SortList;
	[SerializeField] private Text CostText;
	[SerializeField] private CommonButton SellButton;
	[SerializeField] private EquipSellConfirmationDialog ConfirmationDialog;
	[SerializeField] private EquipmentSellResultDailog ResultDialog;

	/// <summary>
	/// IconList owns every icon created under the scroll content, and SelectList is a subset of it
	/// holding the tapped icons. Both must be emptied whenever the icons are destroyed.
	/// </summary>
	private List<CommonMenuBase> IconList = new List<CommonMenuBase>();
	private List<CommonMenuBase> SelectList = new List<CommonMenuBase>();

	IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;
		isInitialized = true;
		yield break;
	}

	protected override void Init()
	{
		StartCoroutine(GetAPI());
	}

	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}

	/// <summary>
	/// 売れるもの（装備していないもの）を並べる
	/// </summary>
	private IEnumerator GetAPI()
	{
		// Destroying the old icons and clearing the selection first keeps SelectList from pointing
		// at destroyed objects. It also resets the price text to 0 and disables the sell button
		// during the reload.
		foreach (CommonMenuBase icon in IconList)
		{
			Destroy(icon.gameObject);
		}
		IconList.Clear();
		SelectList.Clear();
		UpdateCost();
		LoadingAnimetion.Start();
		// Each tap callback captures the list item's own user id and looks the icon up again in
		// OnTapIcon, instead of acting on the object passed to the callback.
		yield return HttpLitJsonRequest.EquipWeaponList(0, (_r) =>
		{
			foreach (Weapon weapon in _r.equipments)
			{
				if (weapon.user_unit_id == 0)
				{
					IconList.Add(CommonMenuWeapon.Create(ScrollRect.content, weapon, (_w) => OnTapIcon(weapon.user_weapon_id), CommonMenuBase.IconSize.Medium));
				}
			}
		});
		yield return HttpLitJsonRequest.EquipArmorList(0, (_r) =>
		{
			foreach (Armor armor in _r.equipments)
			{
				if (armor.user_unit_id == 0)
				{
					IconList.Add(CommonMenuArmor.Create(ScrollRect.content, armor, (_a) => OnTapIcon(armor.user_armor_id), CommonMenuBase.IconSize.Medium));
				}
			}
		});
		yield return HttpLitJsonRequest.EquipAccessoryList(0, (_r) =>
		{
			foreach (Accessory accessory in _r.equipments)
			{
				if (accessory.user_unit_id == 0)
				{
					// An accessory icon also needs a category, which comes from the master
					// record's equipment_type_id through the id-to-category table.
					MenuEnums.EQUIPMENT_CATEGORY category = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[LocalMasterDataManager.GetAccessory(accessory.id).equipment_type_id];
					IconList.Add(CommonMenuAccessory.Create(ScrollRect.content, category, accessory, (_a) => OnTapIcon(accessory.user_accessory_id), CommonMenuBase.IconSize.Medium));
				}
			}
		});
		// This runs only after all three requests have finished, so the sort list positions every
		// icon at once.
		SortList.UpdatePosition();
		LoadingAnimetion.End();
		// Only the first load advances the state to FADE; a reload after a sale leaves the state
		// unchanged.
		if (_Status == MENUSTATUS.INIT)
		{
			_Status = MENUSTATUS.FADE;
		}
	}

	/// <summary>
	/// タップで選ぶ、もう一度で外す（所持品の番号で探す）
	/// </summary>
	public void OnTapIcon(int _userEquipmentId)
	{
		// The icon is found by comparing GetUserId of each icon with the tapped id, and an id no
		// longer in IconList is ignored. A second tap on the same icon removes it again, and the
		// price and button are refreshed either way.
		CommonMenuBase icon = IconList.Find(_i => GetUserId(_i) == _userEquipmentId);
		if (icon == null)
		{
			return;
		}
		if (SelectList.Contains(icon))
		{
			SelectList.Remove(icon);
			icon.IsSelect = false;
		}
		else
		{
			SelectList.Add(icon);
			icon.IsSelect = true;
		}
		UpdateCost();
	}

	public void OnTapSell()
	{
		if (SelectList.Count == 0)
		{
			return;
		}
		// The dialog receives the live SelectList and the price computed now. The cancel action
		// does nothing, so the selection survives a cancel.
		ConfirmationDialog.Show(Sell, () => { }, SelectList, GetCost());
	}

	private void Sell()
	{
		// Icons are split by their icon class; any icon that is neither a weapon nor an armor icon
		// is sent in the accessory array.
		List<int> weapons = new List<int>(), armors = new List<int>(), accessories = new List<int>();
		foreach (CommonMenuBase icon in SelectList)
		{
			if (icon is CommonMenuWeapon)
			{
				weapons.Add(GetUserId(icon));
			}
			else if (icon is CommonMenuArmor)
			{
				armors.Add(GetUserId(icon));
			}
			else
			{
				accessories.Add(GetUserId(icon));
			}
		}
		// The gil held before the sale is kept so the result dialog can show before and after,
		// where the after value comes from the response header.
		int before = MainMenu.Header.gil;
		LoadingAnimetion.Start();
		HttpLitJsonRequest.EquipmentSale(weapons.ToArray(), armors.ToArray(), accessories.ToArray(), (_r) =>
		{
			LoadingAnimetion.End();
			// The shared header is updated from the response before the dialog and before the list
			// reload, which clears the sold icons and the selection.
			MainMenuCommonManager.AceessHeader(_r.header);
			ResultDialog.Show(before, _r.header.gil);
			StartCoroutine(GetAPI());
		});
	}

	private int GetCost()
	{
		int cost = 0;
		foreach (CommonMenuBase icon in SelectList)
		{
			// A rarity-4 item adds 4 × 100 = 400, and an empty selection gives 0.
			cost += GetRarity(icon) * SELL_GIL_PER_RARITY;
		}
		return cost;
	}

	private void UpdateCost()
	{
		// The total is formatted through ParameterCountLimit, and the sell button is active only
		// while at least one icon is selected.
		CostText.text = MainMenuUtility.ParameterCountLimit(GetCost());
		SellButton.IsActive = SelectList.Count > 0;
	}

	private static int GetUserId(CommonMenuBase _icon)
	{
		if (_icon is CommonMenuWeapon)
		{
			return ((CommonMenuWeapon)_icon).WeaponData.user_weapon_id;
		}
		if (_icon is CommonMenuArmor)
		{
			return ((CommonMenuArmor)_icon).ArmorData.user_armor_id;
		}
		// Any icon that is neither a weapon nor an armor icon is cast to CommonMenuAccessory;
		// GetRarity uses the same order of checks.
		return ((CommonMenuAccessory)_icon).AccessoryData.user_accessory_id;
	}

	private static int GetRarity(CommonMenuBase _icon)
	{
		if (_icon is CommonMenuWeapon)
		{
			return LocalMasterDataManager.GetWeapon(((CommonMenuWeapon)_icon).WeaponData.id).rarity;
		}
		if (_icon is CommonMenuArmor)
		{
			return LocalMasterDataManager.GetArmor(((CommonMenuArmor)_icon).ArmorData.id).rarity;
		}
		return LocalMasterDataManager.GetAccessory(((CommonMenuAccessory)_icon).AccessoryData.id).rarity;
	}
}
