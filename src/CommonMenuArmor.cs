/*
 * Builds and drives an armor icon for menu lists. The static Create overloads instantiate the
 * prefab from MenuIconManager and call one of three Init overloads, which fill rarity, element,
 * frame, background, type icon and thumbnail from local master data. The instance keeps the
 * player's Armor record, which feeds the tap and long-press callbacks, the favorite toggle, and
 * the sort keys and filter tests the sort popup requests through the base-class overrides.
 * ShowEquipment, NotShowEquipment and LevelMax share the single TextImage badge, so each setter
 * hides it only when the other two states are off.
 */
using System.Collections;
using System.Runtime.InteropServices;
using FFOAPI;
using UnityEngine;
using UnityEngine.UI;



public class CommonMenuArmor : CommonMenuBase
{


	/// <summary>
	/// Read-only view of the player's armor record. It is set by the Armor Init and replaced only
	/// by UppdateIcon, and it stays null for icons built from master data or an ID.
	/// </summary>
	public Armor ArmorData { get { return _ArmorData; } }

	private Armor _ArmorData;
	/// <summary>
	/// Set only through the Create overloads that take _cbk. It receives ArmorData, which is null
	/// for a blank icon.
	/// </summary>
	private System.Action<Armor> ArmorTapCbk;
	/// <summary>
	/// Assigned by SetMainMenuDetail or by callers. OnTapLongPress invokes it only when ArmorData
	/// is not null.
	/// </summary>
	public System.Action<Armor> LongTapCbk;
	/// <summary>
	/// Parameterless long-press callback that fires regardless of ArmorData. If both long-press
	/// callbacks are set, both run on the same press.
	/// </summary>
	public System.Action LongTapArmorDetailCbk;

	[SerializeField]
	private Image TextImage;

	/// <summary>
	/// Acts only for a player armor attached to a unit (user_unit_id nonzero). A null ArmorData
	/// hides the badge whatever the value, and the flag is stored in every case.
	/// </summary>
	public bool ShowEquipment
	{
		get
		{
			return _ShowEquipment;
		}
		set
		{
			if (ArmorData != null)
			{
				if (ArmorData.user_unit_id != 0)
				{
					if (value)
					{
						// Scales the badge uniformly so its width matches the icon's. For example,
						// an icon 100 wide and a badge of 50x20 give a factor of 2, so the badge
						// becomes 100x40.
						float size = this.Icon.rectTransform.sizeDelta.x / this.TextImage.rectTransform.sizeDelta.x;
						this.TextImage.rectTransform.sizeDelta *= size;

						TextImage.sprite = MenuIconManager.GetCurrentequip();
						TextImage.gameObject.SetActive(value);
					}
					else
					{
						// Hides the badge only if neither of the other two states still needs it
						// visible.
						if (!NotShowEquipment && !LevelMax) TextImage.gameObject.SetActive(false);
					}
				}
			}
			else TextImage.gameObject.SetActive(false);
			_ShowEquipment = value;
		}
	}
	private bool _ShowEquipment;

	/// <summary>
	/// Shows the not-equipped badge. Unlike ShowEquipment, this does not check ArmorData.
	/// </summary>
	public bool NotShowEquipment
	{
		get
		{
			return _NotEquipment;
		}
		set
		{
			if (value)
			{
				float size = this.Icon.rectTransform.sizeDelta.x / this.TextImage.rectTransform.sizeDelta.x;
				this.TextImage.rectTransform.sizeDelta *= size;

				TextImage.sprite = MenuIconManager.GetEquipmentNot();
				TextImage.gameObject.SetActive(value);
			}
			else
			{
				// Checks the base IsEquipment rather than ShowEquipment, so an equipped armor
				// keeps its badge.
				if (!IsEquipment && !LevelMax) TextImage.gameObject.SetActive(false);
			}
			_NotEquipment = value;
		}
	}
	private bool _NotEquipment;

	[SerializeField]
	private Image ElementIcon;

	/// <summary>
	/// Same badge pattern as the other two states. Whichever setter last receives true decides the
	/// sprite.
	/// </summary>
	public bool LevelMax
	{
		get
		{
			return _LevelMax;
		}
		set
		{
			if (value)
			{
				float size = this.Icon.rectTransform.sizeDelta.x / this.TextImage.rectTransform.sizeDelta.x;
				this.TextImage.rectTransform.sizeDelta *= size;

				TextImage.sprite = MenuIconManager.GetLevelMax();
				TextImage.gameObject.SetActive(value);
			}
			else
			{
				if (!IsEquipment && !NotShowEquipment) TextImage.gameObject.SetActive(false);
			}
			_LevelMax = value;
		}
	}
	private bool _LevelMax;

	private		bool		isInitialized = false;

	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;

		yield break;
	}

	void Update()
	{
		// Initialize処理終了待ち
		if(!isInitialized)		return;
	}

	/// <summary>
	/// If the prefab lacks this component, the result is null and Init is skipped, but the
	/// instantiated object still exists.
	/// </summary>
	public static CommonMenuArmor Create(Transform _parent, Armor _armor, System.Action<Armor> _cbk, [Optional, DefaultParameterValue( IconSize.Medium )]IconSize _size)
	{
		GameObject obj = Instantiate(MenuIconManager.GetArmor());
		CommonMenuArmor menu = obj.GetComponent<CommonMenuArmor>();
		
		if (menu != null)
		{
			menu.Init(_parent, _armor, _size, _cbk);
		}
		
		return menu;
	}

	public static CommonMenuArmor Create(Transform _parent, Vector2 _pos, Armor _armor, System.Action<Armor> _cbk, [Optional, DefaultParameterValue( IconSize.Medium )]IconSize _size )
	{
		// The object is created at world position _pos, and SetParent with false keeps that local
		// position, so _pos ends up as the position relative to _parent.
		GameObject obj = Instantiate(MenuIconManager.GetArmor(), _pos, Quaternion.identity) as GameObject;
		CommonMenuArmor menu = obj.GetComponent<CommonMenuArmor>();

		if (menu != null)
		{
			menu.Init(_parent, _armor, _size, _cbk);
		}

		return menu;
	}

	/// <summary>
	/// Positioned variant with no tap callback, so OnTapIcon does nothing.
	/// </summary>
	public static CommonMenuArmor Create(Transform _parent, Vector2 _pos, Armor _armor, [Optional, DefaultParameterValue( IconSize.Medium )]IconSize _size )
	{
		GameObject obj = Instantiate(MenuIconManager.GetArmor(), _pos, Quaternion.identity) as GameObject;
		CommonMenuArmor menu = obj.GetComponent<CommonMenuArmor>();

		if (menu != null)
		{
			menu.Init(_parent, _armor, _size, null);
		}

		return menu;
	}

	/// <summary>
	/// Shows a catalog armor from master data with no player record, so ArmorData stays null.
	/// </summary>
	public static CommonMenuArmor Create(Transform _parent, FFO_LocalMaster.armorsArmor _armor, [Optional, DefaultParameterValue( IconSize.Medium )]IconSize _size)
	{
		GameObject obj = Instantiate(MenuIconManager.GetArmor(), Vector2.zero, Quaternion.identity) as GameObject;
		CommonMenuArmor menu = obj.GetComponent<CommonMenuArmor>();

		if (menu != null)
		{
			menu.Init(_parent, _armor, _size);
		}

		return menu;
	}

	/// <summary>
	/// Looks up the master record inside Init, which is the only path that logs when the ID is
	/// unknown.
	/// </summary>
	public static CommonMenuArmor CreateByArmorID(Transform _parent, int _armorID,  [Optional, DefaultParameterValue( IconSize.Medium )]IconSize _size)
	{
		GameObject obj = Instantiate(MenuIconManager.GetArmor());
		CommonMenuArmor menu = obj.GetComponent<CommonMenuArmor>();
		
		if (menu != null)
		{
			menu.Init(_parent, _armorID, _size);
		}
		
		return menu;
	}

	/// <summary>
	/// If the master lookup fails, the icon is parented but otherwise left in its prefab state. The
	/// rarity badge is moved for Small and Medium sizes only, and other sizes keep the prefab
	/// layout.
	/// </summary>
	private void Init(Transform _parent, int _armorID, IconSize _size)
	{
		this.transform.SetParent(_parent, false);

		FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(_armorID);
		if (armor == null)
		{
			Debug.LogWarning("防具ID" + _armorID + "番の防具情報取得ができませんでした");
			return;
		}

		SetSize(_size);

		RarityNum.sprite = MenuIconManager.GetRarityNumberIcon(armor.rarity);
		// The element icon is shown only when the attribute string differs from the name of
		// AttributeType.NONE.
		if (armor.attribute != AttributeType.NONE.ToString())
		{
			ElementIcon.sprite = SkillIconManager.GetElementIcon(armor.attribute);
			ElementIcon.gameObject.SetActive(true);
		}
		ShowRarity = true;
		ShowRarityNum = true; ;
		ShowTypeIcon = true;

		// The frame and background are chosen by the mystery value, not by rarity.
		Frame.sprite = MenuIconManager.GetRarityWeaponArmorBorder(armor.mystery);
		BackImage.sprite = MenuIconManager.GetRarityWeaponArmorBG(armor.mystery);

		TypeIcon.sprite = MenuIconManager.GetEquipmentIcon(armor.equipment_type_id);

		SortResult.SetActive(false);

		IsEquipment = false;

		SetSprite(armor.thumbnail_id);

		// アイコンサイズにより稀少度の大きさも変更
		if ( _size == IconSize.Small )
		{
			RarityNum.rectTransform.anchoredPosition = RARITY_NUM_S_OFFSETED_POS;
			RarityNum.rectTransform.sizeDelta = RARITY_NUM_S_OFFSETED_SIZE;
		}
		else if ( _size == IconSize.Medium )
		{
			RarityNum.rectTransform.anchoredPosition = RARITY_NUM_M_OFFSETED_POS;
			RarityNum.rectTransform.sizeDelta = RARITY_NUM_M_OFFSETED_SIZE;
		}
	}

	/// <summary>
	/// A null armor produces a blank icon without rarity or type, yet the callback is still stored,
	/// so a tap passes null.
	/// </summary>
	private void Init(Transform _parent, Armor _armor, IconSize _size, System.Action<Armor> _cbk)
	{
		this.transform.SetParent(_parent, false);
		_ArmorData = _armor;
		ArmorTapCbk = _cbk;

		if (ArmorData == null)
		{
			SortResult.gameObject.SetActive(false);
			ShowRarity = false;
			ShowTypeIcon = false;
			SetSize(_size);
			TypeIcon.gameObject.SetActive(false);
			SetSprite(MenuIconManager.GetBlankArmorIcon());
			return;
		}

		// Unlike the ID-based Init, this path does not null-check the master lookup.
		FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(_armor.id);

		SetSize(_size);

		RarityNum.sprite = MenuIconManager.GetRarityNumberIcon(armor.rarity);
		// The mystery point icon and level are set only for mystery values of 1 or more.
		if (armor.mystery >= 1)
		{
			MysteriousCountIcon.sprite = MenuIconManager.GetMysteriousPointIcon(armor.mystery);
			MysteriousLevel = armor.mystery;
		}

		if (armor.attribute != AttributeType.NONE.ToString())
		{
			ElementIcon.sprite = SkillIconManager.GetElementIcon(armor.attribute);
			ElementIcon.gameObject.SetActive(true);
		}
		ShowRarity = true;
		ShowRarityNum = true;
		ShowTypeIcon = true;

		Frame.sprite = MenuIconManager.GetRarityWeaponArmorBorder(armor.mystery);
		BackImage.sprite = MenuIconManager.GetRarityWeaponArmorBG(armor.mystery);

		// The level is derived from the armor ID and accumulated exp. It is shown as the sort text
		// after the localized label.
		int lv = UnitParameterCalculation.ArmorLevelCalculate(_armor.id, _armor.exp);

		TypeIcon.sprite = MenuIconManager.GetEquipmentIcon(armor.equipment_type_id);
		SortResultText.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + lv.ToString();

		IsFavorite = FavoriteManager.CheckArmorFavorite( _armor.user_armor_id );
		// Counts as equipped whenever the armor is attached to any unit.
		IsEquipment = (_armor.user_unit_id == 0) ? false : true;


		SetSprite(armor.thumbnail_id);

	}

	/// <summary>
	/// Catalog variant. It sets no favorite, level text or equipment state because there is no
	/// player record.
	/// </summary>
	private void Init(Transform _parent, FFO_LocalMaster.armorsArmor _armor, IconSize _size)
	{
		this.transform.SetParent(_parent, false);

		if (_armor == null)
		{
			SortResult.gameObject.SetActive(false);
			ShowRarity = false;
			ShowTypeIcon = false;
			SetSize(_size);
			TypeIcon.gameObject.SetActive(false);
			SetSprite(MenuIconManager.GetBlankArmorIcon());
			return;
		}

		SetSize(_size);
		RarityNum.sprite = MenuIconManager.GetRarityNumberIcon(_armor.rarity);

		if (_armor.attribute != AttributeType.NONE.ToString())
		{
			ElementIcon.sprite = SkillIconManager.GetElementIcon(_armor.attribute);
			ElementIcon.gameObject.SetActive(true);
		}

		if (_armor.mystery >= 1)
		{
			MysteriousCountIcon.sprite = MenuIconManager.GetMysteriousPointIcon(_armor.mystery);
			MysteriousLevel = _armor.mystery;
		}

		// アイコンサイズにより稀少度の大きさも変更
		if ( _size == IconSize.Small )
		{
			RarityNum.rectTransform.anchoredPosition = RARITY_NUM_S_OFFSETED_POS;
			RarityNum.rectTransform.sizeDelta = RARITY_NUM_S_OFFSETED_SIZE;
		}
		else if ( _size == IconSize.Medium )
		{
			RarityNum.rectTransform.anchoredPosition = RARITY_NUM_M_OFFSETED_POS;
			RarityNum.rectTransform.sizeDelta = RARITY_NUM_M_OFFSETED_SIZE;
		}


		ShowRarity = true;
		ShowRarityNum = true;
		ShowTypeIcon = true;

		Frame.sprite = MenuIconManager.GetRarityWeaponArmorBorder(_armor.mystery);

		TypeIcon.sprite = MenuIconManager.GetEquipmentIcon(_armor.equipment_type_id);

		Frame.sprite = MenuIconManager.GetRarityWeaponArmorBorder(_armor.mystery);
		BackImage.sprite = MenuIconManager.GetRarityWeaponArmorBG(_armor.mystery);

		SetSprite(_armor.thumbnail_id);
	}


	/// <summary>
	/// Long press opens the detail popup for this icon, which reads its data from the component.
	/// </summary>
	public void SetMainMenuDetail(System.Action _CloseCallBack = null)
	{
		LongTapCbk = (data) =>
		{
			MenuPopupManager.ShowArmorDetailPopup(this, _CloseCallBack);
		};
	}
	/// <summary>
	/// ID-based detail popup, usable when the icon has no ArmorData.
	/// </summary>
	public void SetMainMenuDetail(int _id, System.Action _CloseCallBack = null)
	{
		LongTapArmorDetailCbk = () =>
		{
			MenuPopupManager.ShowArmorDetailPopup(_id, _CloseCallBack);
		};
	}



	/// <summary>
	/// Calls RevisionsArmorFavorite only when the stored favorite state differs from _enable, so
	/// setting the current value again makes no call.
	/// </summary>
	protected override void SetFavorite(bool _enable)
	{
		if (FavoriteManager.CheckArmorFavorite(ArmorData.user_armor_id) != _enable)
		{
			FavoriteManager.RevisionsArmorFavorite(ArmorData.user_armor_id);
		}
	}


	/// <summary>
	/// Replaces the stored record only when it is the same owned armor (matching user_armor_id).
	/// The visuals are not refreshed here.
	/// </summary>
	public void UppdateIcon(Armor _armor)
	{
		if( ArmorData == null || _armor == null)		return;

		if( ArmorData.user_armor_id == _armor.user_armor_id)
		{
			_ArmorData = _armor;
		}
	}


	public void OnTapIcon()
	{
		if (ArmorTapCbk != null)
		{
			ArmorTapCbk(ArmorData);
		}

	}
	public void OnTapLongPress()
	{
		if (LongTapCbk != null)
		{
			if (ArmorData != null)
			{
				LongTapCbk(ArmorData);
			}
		}

		if (LongTapArmorDetailCbk != null)
		{
			LongTapArmorDetailCbk();
		}
	}

	public override int GetSubSort()
	{
		FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(ArmorData.id);
		return armor.id;
	}

	#region ソート周りの処理
	/// <summary>
	/// Each call first sets the sort text to the level. Stat, rarity and mystery cases then
	/// overwrite it, while CanSale, GetOrder, New, Favorite and Level keep the level text. The
	/// returned value is the sort key.
	/// </summary>
	public override long GetSort(MenuSortPopup.SortName _sortNo)
	{
		FFO_LocalMaster.armorsArmor armor = LocalMasterDataManager.GetArmor(ArmorData.id);
		FFO_LocalMaster.armor_parametersArmor_parameter armorParameter = LocalMasterDataManager.GetArmorParameter(armor.armor_archetype_id);

		int level = UnitParameterCalculation.ArmorLevelCalculate(ArmorData.id, _ArmorData.exp);
		SetSortText(TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + level);

		switch (_sortNo)
		{
			case MenuSortPopup.SortName.CanSale:
				{
					// Unequipped armor (user_unit_id 0) yields 1 and equipped armor yields 0.
					float canSale = (ArmorData.user_unit_id == 0) ? 1 : 0;
					return (long)canSale;
				}

			case MenuSortPopup.SortName.GetOrder:
			case MenuSortPopup.SortName.New:
				{
					return ArmorData.create_ts;
				}

			case MenuSortPopup.SortName.Favorite:
				{
					long isFavorite = FavoriteManager.CheckArmorFavorite(ArmorData.user_armor_id) ? 1 : 0;
					return isFavorite;
				}

			// These stats yield 0 and show "0".
			case MenuSortPopup.SortName.HP:
			case MenuSortPopup.SortName.MP:
			case MenuSortPopup.SortName.STR:
			case MenuSortPopup.SortName.MSTR:
				{
					SetSortText("0");
					return 0;
				}

			case MenuSortPopup.SortName.DEF:
				{
					// The parameter table is indexed from 0 while levels start at 1, so level 5
					// reads parameters[4].
					SetSortText(armorParameter.parameters[level - 1].def.ToString());
					return armorParameter.parameters[level - 1].def;
				}
			case MenuSortPopup.SortName.MDEF:
				{
					SetSortText(armorParameter.parameters[level - 1].mdef.ToString());
					return armorParameter.parameters[level - 1].mdef;
				}

			case MenuSortPopup.SortName.Rare:
				{
					SetSortText(armor.rarity.ToString());
					return armor.rarity;
				}
			case MenuSortPopup.SortName.Level:
				{
					return level;
				}
			case MenuSortPopup.SortName.Mystery:
				{
					SetSortText(armor.mystery.ToString());
					return armor.mystery;
				}
			default:
				{
					return 0;
				}
		}
	}
	#endregion

	#region フィルター周りの処理
	/// <summary>
	/// Only _filterName decides the result; _filterType is not read. Rarity must match exactly,
	/// attributes are compared with enum names as strings, and unlisted filters return false.
	/// </summary>
	public override bool IsFilter(MenuSortPopup.FilterType _filterType,MenuSortPopup.FilterName _filterName)
	{
		FFO_LocalMaster.armorsArmor armor =  LocalMasterDataManager.GetArmor(ArmorData.id);

		switch (_filterName)
		{
			case MenuSortPopup.FilterName.Rare1:
			{
				return armor.rarity == 1;
			}

			case MenuSortPopup.FilterName.Rare2:
			{
				return armor.rarity == 2;
			}

			case MenuSortPopup.FilterName.Rare3:
			{
				return armor.rarity == 3;
			}

			case MenuSortPopup.FilterName.Rare4:
			{
				return armor.rarity == 4;
			}

			case MenuSortPopup.FilterName.Rare5:
			{
				return armor.rarity == 5;
			}

			case MenuSortPopup.FilterName.Rare6:
			{
				return armor.rarity == 6;
			}

			case MenuSortPopup.FilterName.Rare7:
			{
				return armor.rarity == 7;
			}

			case MenuSortPopup.FilterName.Rare8:
			{
					return armor.rarity == 8;
			}

			case MenuSortPopup.FilterName.Rare9:
				{
					return armor.rarity == 9;
				}

			case MenuSortPopup.FilterName.Rare10:
			{
					return armor.rarity == 10;
			}

			case MenuSortPopup.FilterName.AtNone:
			{
					return armor.attribute == AttributeType.NONE.ToString();
			}

			case MenuSortPopup.FilterName.AtFire:
			{
				return armor.attribute == AttributeType.FIRE.ToString();
			}

			case MenuSortPopup.FilterName.AtIce:
			{
					return armor.attribute == AttributeType.ICE.ToString();
			}

			case MenuSortPopup.FilterName.AtThunder:
			{
					return armor.attribute == AttributeType.THUNDER.ToString();
			}

			case MenuSortPopup.FilterName.AtWind:
			{
					return armor.attribute == AttributeType.WIND.ToString();
			}

			case MenuSortPopup.FilterName.AtEarth:
			{
					return armor.attribute == AttributeType.EARTH.ToString();
			}

			case MenuSortPopup.FilterName.AtWater:
			{
					return armor.attribute == AttributeType.WATER.ToString();
			}

			case MenuSortPopup.FilterName.AtLight:
			{
					return armor.attribute == AttributeType.LIGHT.ToString();
			}

			case MenuSortPopup.FilterName.AtDarkness:
			{
					return armor.attribute == AttributeType.DARKNESS.ToString();
			}

			// The weapon-dependent filter matches armors whose attribute is REFERENCE.
			case MenuSortPopup.FilterName.AtWeaponDependent:
				{
					return armor.attribute == AttributeType.REFERENCE.ToString();
				}

			default:
			{
				return false;
			}
		}
	}
	#endregion


}
