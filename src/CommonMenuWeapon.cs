/*
 * Builds and drives one weapon icon on a menu grid. The Create overloads instantiate the prefab
 * from MenuIconManager and pass an owned Weapon, a master weaponsWeapon or a weapon ID to one of
 * two Init methods. A null weapon gives a blank frame; otherwise SetMaster draws rarity, mystery,
 * element, type and sprite. An owned weapon also gets its level text, favorite and equipped flags
 * and a tap callback, while a master weapon gets none of these. Sort and filter code later calls
 * GetSort, GetSubSort and IsFilter, which read WeaponData and look its master row up again by id.
 */
using System.Collections;
using System.Runtime.InteropServices;
using FFOAPI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 武器一つのメニューアイコン（CommonMenuArmor の武器版）：所持している Weapon か、マスターか ID から作る
/// タップ、長押し、お気に入り、ソート、絞り込みは WeaponData を見る
/// </summary>
public class CommonMenuWeapon : CommonMenuBase
{
	public Weapon WeaponData { get { return _WeaponData; } }

	private Weapon _WeaponData;
	private System.Action<Weapon> WeaponTapCbk;
	/// <summary>
	/// Public, so callers can set it directly or through SetMainMenuDetail; OnTapLongPress runs it
	/// only when WeaponData is not null.
	/// </summary>
	public System.Action<Weapon> LongTapCbk;
	public System.Action LongTapWeaponDetailCbk;

	[SerializeField]
	private Image TextImage;

	[SerializeField]
	private Image ElementIcon;

	/// <summary>
	/// 装備中の印：ユニットが装備している武器だけ
	/// </summary>
	public bool ShowEquipment
	{
		get
		{
			return _ShowEquipment;
		}
		set
		{
			// The mark needs an owned weapon that sits on a unit, and a user_unit_id of 0 means
			// unequipped. The requested value is stored even when the mark stays hidden.
			bool show = value && WeaponData != null && WeaponData.user_unit_id != 0;
			if (show)
			{
				TextImage.sprite = MenuIconManager.GetCurrentequip();
			}
			TextImage.gameObject.SetActive(show);
			_ShowEquipment = value;
		}
	}
	private bool _ShowEquipment;

	private bool isInitialized = false;

	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;

		yield break;
	}

	void Update()
	{
		// Initialize処理終了待ち
		if (!isInitialized) return;
	}

	/// <summary>
	/// If the prefab has no CommonMenuWeapon component, the instantiated object stays unparented
	/// and null is returned.
	/// </summary>
	public static CommonMenuWeapon Create(Transform _parent, Weapon _weapon, System.Action<Weapon> _cbk, [Optional, DefaultParameterValue(IconSize.Medium)] IconSize _size)
	{
		GameObject obj = Instantiate(MenuIconManager.GetWeapon());
		CommonMenuWeapon menu = obj.GetComponent<CommonMenuWeapon>();

		if (menu != null)
		{
			menu.Init(_parent, _weapon, _size, _cbk);
		}

		return menu;
	}

	/// <summary>
	/// The object is instantiated at world _pos with no parent, and Init then calls
	/// SetParent(_parent, false), so _pos ends up as its local position under _parent. This
	/// overload sets no tap callback.
	/// </summary>
	public static CommonMenuWeapon Create(Transform _parent, Vector2 _pos, Weapon _weapon, [Optional, DefaultParameterValue(IconSize.Medium)] IconSize _size)
	{
		GameObject obj = Instantiate(MenuIconManager.GetWeapon(), _pos, Quaternion.identity) as GameObject;
		CommonMenuWeapon menu = obj.GetComponent<CommonMenuWeapon>();

		if (menu != null)
		{
			menu.Init(_parent, _weapon, _size, null);
		}

		return menu;
	}

	public static CommonMenuWeapon Create(Transform _parent, FFO_LocalMaster.weaponsWeapon _weapon, [Optional, DefaultParameterValue(IconSize.Medium)] IconSize _size)
	{
		GameObject obj = Instantiate(MenuIconManager.GetWeapon());
		CommonMenuWeapon menu = obj.GetComponent<CommonMenuWeapon>();

		if (menu != null)
		{
			menu.Init(_parent, _weapon, _size);
		}

		return menu;
	}

	/// <summary>
	/// An unknown ID is only logged; Create then receives null and Init draws the blank icon.
	/// </summary>
	public static CommonMenuWeapon CreateByWeaponID(Transform _parent, int _weaponID, [Optional, DefaultParameterValue(IconSize.Medium)] IconSize _size)
	{
		FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(_weaponID);
		if (weapon == null)
		{
			Debug.LogWarning("武器ID" + _weaponID + "番の武器情報取得ができませんでした");
		}
		return Create(_parent, weapon, _size);
	}

	/// <summary>
	/// 所持している武器：null なら空の枠（タップのコールバックは null で呼ぶ）
	/// </summary>
	private void Init(Transform _parent, Weapon _weapon, IconSize _size, System.Action<Weapon> _cbk)
	{
		this.transform.SetParent(_parent, false);
		_WeaponData = _weapon;
		WeaponTapCbk = _cbk;

		if (WeaponData == null)
		{
			SetBlank(_size);
			return;
		}

		// The icon is drawn from the master row for the owned weapon's id, and the level is worked
		// out from its exp.
		SetMaster(LocalMasterDataManager.GetWeapon(_weapon.id), _size);

		int lv = UnitParameterCalculation.WeaponLevelCalculate(_weapon.id, _weapon.exp);
		SortResultText.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + lv.ToString();

		IsFavorite = FavoriteManager.CheckWeaponFavorite(_weapon.user_weapon_id);
		IsEquipment = (_weapon.user_unit_id != 0);
	}

	/// <summary>
	/// マスターの武器：レベル、お気に入り、タップは無し
	/// </summary>
	private void Init(Transform _parent, FFO_LocalMaster.weaponsWeapon _weapon, IconSize _size)
	{
		this.transform.SetParent(_parent, false);

		if (_weapon == null)
		{
			SetBlank(_size);
			return;
		}

		SetMaster(_weapon, _size);
		// A master icon shows no level, so the sort result is hidden.
		SortResult.SetActive(false);
		IsEquipment = false;
	}

	private void SetBlank(IconSize _size)
	{
		SortResult.gameObject.SetActive(false);
		ShowRarity = false;
		ShowTypeIcon = false;
		SetSize(_size);
		TypeIcon.gameObject.SetActive(false);
		SetSprite(MenuIconManager.GetBlankWeaponIcon());
	}

	private void SetMaster(FFO_LocalMaster.weaponsWeapon _weapon, IconSize _size)
	{
		SetSize(_size);

		RarityNum.sprite = MenuIconManager.GetRarityNumberIcon(_weapon.rarity);
		// The mystery icon and level are set only for a mystery of 1 or more; below that the
		// prefab's defaults stay.
		if (_weapon.mystery >= 1)
		{
			MysteriousCountIcon.sprite = MenuIconManager.GetMysteriousPointIcon(_weapon.mystery);
			MysteriousLevel = _weapon.mystery;
		}
		// The element icon is switched on only for an attribute other than NONE, and nothing here
		// switches it off again.
		if (_weapon.attribute != AttributeType.NONE.ToString())
		{
			ElementIcon.sprite = SkillIconManager.GetElementIcon(_weapon.attribute);
			ElementIcon.gameObject.SetActive(true);
		}
		ShowRarity = true;
		ShowRarityNum = true;
		ShowTypeIcon = true;

		// Frame and background are picked by mystery, not by rarity.
		Frame.sprite = MenuIconManager.GetRarityWeaponArmorBorder(_weapon.mystery);
		BackImage.sprite = MenuIconManager.GetRarityWeaponArmorBG(_weapon.mystery);
		TypeIcon.sprite = MenuIconManager.GetEquipmentIcon(_weapon.equipment_type_id);

		// アイコンサイズにより稀少度の大きさも変更
		if (_size == IconSize.Small)
		{
			RarityNum.rectTransform.anchoredPosition = RARITY_NUM_S_OFFSETED_POS;
			RarityNum.rectTransform.sizeDelta = RARITY_NUM_S_OFFSETED_SIZE;
		}
		else if (_size == IconSize.Medium)
		{
			RarityNum.rectTransform.anchoredPosition = RARITY_NUM_M_OFFSETED_POS;
			RarityNum.rectTransform.sizeDelta = RARITY_NUM_M_OFFSETED_SIZE;
		}

		SetSprite(MenuIconManager.GetWeaponIcon(_weapon));
	}

	/// <summary>
	/// 長押しでこのアイコンの詳細、または ID の詳細
	/// </summary>
	public void SetMainMenuDetail(System.Action _CloseCallBack = null)
	{
		// The lambda reads WeaponData when the long press happens, so data swapped in by
		// UppdateIcon before then is what the popup shows.
		LongTapCbk = (data) =>
		{
			MenuPopupManager.ShowWeaponDetailPopup(WeaponData, _CloseCallBack);
		};
	}
	public void SetMainMenuDetail(int _id, System.Action _CloseCallBack = null)
	{
		// This variant opens the popup for a fixed ID and does not need WeaponData. If both
		// callbacks are set, one long press runs both.
		LongTapWeaponDetailCbk = () =>
		{
			MenuPopupManager.ShowWeaponDetailPopup(_id, _CloseCallBack);
		};
	}

	/// <summary>
	/// お気に入りは切り替えで保存されるので、違うときだけ切り替える
	/// </summary>
	protected override void SetFavorite(bool _enable)
	{
		// Expects an owned icon, since it reads WeaponData.user_weapon_id.
		if (FavoriteManager.CheckWeaponFavorite(WeaponData.user_weapon_id) != _enable)
		{
			FavoriteManager.RevisionsWeaponFavorite(WeaponData.user_weapon_id);
		}
	}

	/// <summary>
	/// 同じ所持武器ならデータだけ差し替える
	/// </summary>
	public void UppdateIcon(Weapon _weapon)
	{
		// Only the data is swapped, and only for the same user_weapon_id; the sprites, level text
		// and marks drawn by Init stay as they were. A different weapon, or a null on either side,
		// is ignored.
		if (WeaponData == null || _weapon == null) return;

		if (WeaponData.user_weapon_id == _weapon.user_weapon_id)
		{
			_WeaponData = _weapon;
		}
	}

	public void OnTapIcon()
	{
		// A master-built icon has no callback, so tapping it does nothing.
		if (WeaponTapCbk != null)
		{
			WeaponTapCbk(WeaponData);
		}
	}

	public void OnTapLongPress()
	{
		if (LongTapCbk != null && WeaponData != null)
		{
			LongTapCbk(WeaponData);
		}
		if (LongTapWeaponDetailCbk != null)
		{
			LongTapWeaponDetailCbk();
		}
	}

	/// <summary>
	/// Secondary key: the master weapon id of the owned weapon.
	/// </summary>
	public override int GetSubSort()
	{
		return WeaponData.id;
	}

	#region ソート周りの処理
	public override long GetSort(MenuSortPopup.SortName _sortNo)
	{
		FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(WeaponData.id);
		int level = UnitParameterCalculation.WeaponLevelCalculate(WeaponData.id, WeaponData.exp);
		UnitParameterCalculation.ParameterData param = UnitParameterCalculation.WeaponParameterCalculate(WeaponData);
		// The text is first set to the level, and only the cases that call SetSortText again
		// replace it. CanSale, GetOrder, New, Favorite, Level and default leave "Lv" plus the
		// level on screen.
		SetSortText(TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + level);

		switch (_sortNo)
		{
			case MenuSortPopup.SortName.CanSale:
				// Unequipped weapons return 1 and equipped ones return 0, so the sellable ones
				// sort together.
				return (WeaponData.user_unit_id == 0) ? 1 : 0;

			case MenuSortPopup.SortName.GetOrder:
			case MenuSortPopup.SortName.New:
				// Both keys return create_ts, so GetOrder and New give the same order.
				return WeaponData.create_ts;

			case MenuSortPopup.SortName.Favorite:
				return FavoriteManager.CheckWeaponFavorite(WeaponData.user_weapon_id) ? 1 : 0;

			// 武器は HP、MP、防御を持たない
			case MenuSortPopup.SortName.HP:
			case MenuSortPopup.SortName.MP:
			case MenuSortPopup.SortName.DEF:
			case MenuSortPopup.SortName.MDEF:
				SetSortText("0");
				return 0;

			case MenuSortPopup.SortName.STR:
				SetSortText(param.STR.ToString());
				return param.STR;

			case MenuSortPopup.SortName.MSTR:
				SetSortText(param.MSTR.ToString());
				return param.MSTR;

			case MenuSortPopup.SortName.Rare:
				SetSortText(weapon.rarity.ToString());
				return weapon.rarity;

			case MenuSortPopup.SortName.Level:
				return level;

			case MenuSortPopup.SortName.Mystery:
				SetSortText(weapon.mystery.ToString());
				return weapon.mystery;

			default:
				return 0;
		}
	}
	#endregion

	#region フィルター周りの処理
	/// <summary>
	/// レア度と属性で絞る（CommonMenuArmor と同じ）
	/// </summary>
	public override bool IsFilter(MenuSortPopup.FilterType _filterType, MenuSortPopup.FilterName _filterName)
	{
		FFO_LocalMaster.weaponsWeapon weapon = LocalMasterDataManager.GetWeapon(WeaponData.id);

		if (_filterName >= MenuSortPopup.FilterName.Rare1 && _filterName <= MenuSortPopup.FilterName.Rare10)
		{
			// The rarity compared is the filter's distance from Rare1 plus one. Rare1 matches
			// rarity 1, and a filter whose underlying value is three above Rare1 matches rarity 4.
			return weapon.rarity == (_filterName - MenuSortPopup.FilterName.Rare1 + 1);
		}
		// Attribute filters compare the master's attribute string with the AttributeType name; any
		// other filter name matches no weapon.
		switch (_filterName)
		{
			case MenuSortPopup.FilterName.AtNone:				return weapon.attribute == AttributeType.NONE.ToString();
			case MenuSortPopup.FilterName.AtFire:				return weapon.attribute == AttributeType.FIRE.ToString();
			case MenuSortPopup.FilterName.AtIce:				return weapon.attribute == AttributeType.ICE.ToString();
			case MenuSortPopup.FilterName.AtThunder:			return weapon.attribute == AttributeType.THUNDER.ToString();
			case MenuSortPopup.FilterName.AtWind:				return weapon.attribute == AttributeType.WIND.ToString();
			case MenuSortPopup.FilterName.AtEarth:				return weapon.attribute == AttributeType.EARTH.ToString();
			case MenuSortPopup.FilterName.AtWater:				return weapon.attribute == AttributeType.WATER.ToString();
			case MenuSortPopup.FilterName.AtLight:				return weapon.attribute == AttributeType.LIGHT.ToString();
			case MenuSortPopup.FilterName.AtDarkness:			return weapon.attribute == AttributeType.DARKNESS.ToString();
			case MenuSortPopup.FilterName.AtWeaponDependent:	return weapon.attribute == AttributeType.REFERENCE.ToString();
			default:											return false;
		}
	}
	#endregion
}
