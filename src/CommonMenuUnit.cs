/*
 * Shows one unit as a menu icon, either a server unit record, a local master record, or an empty
 * placeholder when given null, and passes taps and long presses to callbacks. The static Create
 * overloads instantiate the prefab from MenuIconManager and hand off to one of two private Init
 * methods, which parent the icon, store the unit and fill sprites, size and labels from local
 * master data. The overlay properties show child markers and scale them to the icon's width.
 * GetSort and IsFilter answer the base class's sort and filter queries, and GetSort also writes
 * the label shown under the icon. Only the server-record path stores UnitData, so sorting,
 * filtering, favorites and the tap callback depend on it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CommonMenuUnit : CommonMenuBase
{
	/// <summary>
	/// Sprite id that SetSprite gets when the unit is null, for an empty slot.
	/// </summary>
	private static readonly string THUM_BLA_ID = "THUM_UNI_00000";
	/// <summary>
	/// Hold time in seconds for the detail popup; SetMainMenuDetail writes the same 0.7 as a
	/// literal.
	/// </summary>
	private static readonly float UNIT_DETAIL_CALLBACK_TIME = 0.7f;
	/// <summary>
	/// Shorter hold time set by SetOnTapLongPressCallBack, so the extra long-press callback fires
	/// after 0.1 s.
	/// </summary>
	private static readonly float OTHER_LONG_TOUCH_CALLBACK_TIME = 0.1f;
	[SerializeField]
	private GameObject PartyIcon;
	[SerializeField]
	private GameObject ImportantIcon;
	[SerializeField]
	private GameObject NotMasterAbilityIcon;
	[SerializeField]
	private Image LimitOverIcon;
	private FFOAPI.Unit _UnitData;
	private FFO_LocalMaster.unitsUnit _LocalUnitData;
	/// <summary>
	/// Set only by the server-record Init; it stays null for the Create overloads that take no
	/// callback and for the local-record path.
	/// </summary>
	private Action<FFOAPI.Unit> TapCbk;
	/// <summary>
	/// Public so callers can assign it directly; SetMainMenuDetail replaces whatever is here.
	/// </summary>
	public Action<FFOAPI.Unit> LongTapCbk;
	/// <summary>
	/// Runs after LongTapCbk, and only while IsEnable is true.
	/// </summary>
	private Action<FFOAPI.Unit> OtherLongTapCbk;
	private bool isInitialized;

	/// <summary>
	/// Toggles the GameObject, while Init sets the Image's enabled flag from whether a sprite
	/// exists, so both must be on for the marker to show.
	/// </summary>
	public bool ShowLimitOverIcon
	{
		get
		{
			return LimitOverIcon.gameObject.activeSelf;
		}
		set
		{
			LimitOverIcon.gameObject.SetActive(value);
		}
	}

	public bool IsParty
	{
		get
		{
			return PartyIcon.activeSelf;
		}
		set
		{
			if (value)
			{
				// Ratio of icon width to marker width; e.g. icon 120 and marker 60 give 2, so a
				// 60x40 marker becomes 120x80. Repeated true sets are stable because the widths
				// then match and the ratio is 1.
				float num = Icon.rectTransform.sizeDelta.x / PartyIcon.GetComponent<RectTransform>().sizeDelta.x;
				PartyIcon.GetComponent<RectTransform>().sizeDelta *= num;
			}
			PartyIcon.gameObject.SetActive(value);
		}
	}

	public bool IsImportant
	{
		get
		{
			return ImportantIcon.activeSelf;
		}
		set
		{
			if (value)
			{
				float num = Icon.rectTransform.sizeDelta.x / ImportantIcon.GetComponent<RectTransform>().sizeDelta.x;
				ImportantIcon.GetComponent<RectTransform>().sizeDelta *= num;
				// An important unit blocks OnTapIcon and the extra long-press callback, but
				// LongTapCbk still fires.
				IsEnable = false;
				IsTouchPermit = false;
			}
			else
			{
				// Clearing the flag turns both permissions back on, even if something else had
				// turned them off.
				IsEnable = true;
				IsTouchPermit = true;
			}
			ImportantIcon.SetActive(value);
		}
	}

	public bool IsAbilityMaster
	{
		get
		{
			// The getter returns whether the not-mastered marker is hidden, which matches the
			// setter's argument.
			return !NotMasterAbilityIcon.activeSelf;
		}
		set
		{
			if (!value)
			{
				// Scaling happens only when the marker is about to be shown, which is when value
				// is false.
				float num = Icon.rectTransform.sizeDelta.x / NotMasterAbilityIcon.GetComponent<RectTransform>().sizeDelta.x;
				NotMasterAbilityIcon.GetComponent<RectTransform>().sizeDelta *= num;
			}
			NotMasterAbilityIcon.SetActive(!value);
		}
	}

	public FFOAPI.Unit UnitData
	{
		get
		{
			return _UnitData;
		}
	}

	public FFO_LocalMaster.unitsUnit LocalUnitData
	{
		get
		{
			return _LocalUnitData;
		}
	}

	private System.Collections.IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized)
		{
		}
	}

	/// <summary>
	/// Each Create overload returns null and skips Init when the prefab has no CommonMenuUnit
	/// component.
	/// </summary>
	public static CommonMenuUnit Create(Transform _parent, FFOAPI.Unit _unit, Action<FFOAPI.Unit> _cbk, CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		GameObject obj = FFO.Instantiate(MenuIconManager.GetUnit());
		CommonMenuUnit component = obj.GetComponent<CommonMenuUnit>();
		if (component != null)
		{
			component.Init(_parent, _unit, _size, _cbk);
		}
		return component;
	}

	public static CommonMenuUnit Create(Transform _parent, Vector2 _pos, FFOAPI.Unit _unit, Action<FFOAPI.Unit> _cbk, CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		// Init parents with worldPositionStays false, so _pos ends up as the local position under
		// _parent.
		GameObject gameObject = FFO.Instantiate(MenuIconManager.GetUnit(), _pos, Quaternion.identity) as GameObject;
		CommonMenuUnit component = gameObject.GetComponent<CommonMenuUnit>();
		if (component != null)
		{
			component.Init(_parent, _unit, _size, _cbk);
		}
		return component;
	}

	/// <summary>
	/// No tap callback is stored, so OnTapIcon does nothing for icons made this way.
	/// </summary>
	public static CommonMenuUnit Create(Transform _parent, Vector2 _pos, FFOAPI.Unit _unit, CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		GameObject gameObject = FFO.Instantiate(MenuIconManager.GetUnit(), _pos, Quaternion.identity) as GameObject;
		CommonMenuUnit component = gameObject.GetComponent<CommonMenuUnit>();
		if (component != null)
		{
			component.Init(_parent, _unit, _size, null);
		}
		return component;
	}

	/// <summary>
	/// UnitData stays null on this path, so GetSort returns 0 and IsFilter returns false for these
	/// icons.
	/// </summary>
	public static CommonMenuUnit Create(Transform _parent, FFO_LocalMaster.unitsUnit _unit, CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		GameObject gameObject = FFO.Instantiate(MenuIconManager.GetUnit(), Vector3.zero, Quaternion.identity) as GameObject;
		CommonMenuUnit component = gameObject.GetComponent<CommonMenuUnit>();
		if (component != null)
		{
			component.Init(_parent, _unit, _size);
		}
		return component;
	}

	private void Init(Transform _parent, FFOAPI.Unit _unit, CommonMenuBase.IconSize _size, Action<FFOAPI.Unit> _cbk)
	{
		// The master record is looked up only for a real unit; the empty branch below never reads
		// it.
		FFO_LocalMaster.unitsUnit unit = (_unit != null) ? LocalMasterDataManager.GetUnit(_unit.id) : null;
		base.transform.SetParent(_parent, false);
		TapCbk = _cbk;
		_UnitData = _unit;
		_LocalUnitData = unit;
		if (_unit == null)
		{
			// Empty slot: type, sort and rarity displays are hidden and the size uses rarity 0.
			ShowTypeIcon = false;
			ShowSortResult = false;
			ShowRarity = false;
			SetSize(_size, 0);
			SetSprite(THUM_BLA_ID);
		}
		else
		{
			// The limit-over sprite is chosen by the unit's limitover count; if no sprite is
			// returned, the Image is disabled instead of showing a blank.
			LimitOverIcon.sprite = MenuIconManager.GetLimitOverIcon(_unit.limitover);
			LimitOverIcon.enabled = LimitOverIcon.sprite != null;
			SetSize(_size, unit.rarity);
			TypeIcon.sprite = MenuIconManager.GetJobIcon(unit.job_id);
			Frame.sprite = MenuIconManager.GetRarityBorder(unit.rarity);
			BackImage.sprite = MenuIconManager.GetRarityBG(unit.rarity);
			ShowRarity = true;
			ShowTypeIcon = true;
			// Initial label is the level label text followed by the level number, the same text
			// GetSort writes before choosing a key.
			SortResultText.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + MainMenuUtility.GetUnitLevel(_unit).ToString();
			IsFavorite = FavoriteManager.CheckUnitFavorite(_unit.user_unit_id);
			SetSprite(unit.thumbnail_id);
		}
	}

	/// <summary>
	/// Neither _UnitData nor _LocalUnitData is set here, so both properties stay null. Size and
	/// thumbnail come from a fresh lookup by id, while job and rarity sprites come from the record
	/// passed in.
	/// </summary>
	private void Init(Transform _parent, FFO_LocalMaster.unitsUnit _unit, CommonMenuBase.IconSize _size)
	{
		base.transform.SetParent(_parent, false);
		if (_unit == null)
		{
			ShowTypeIcon = false;
			ShowSortResult = false;
			ShowRarity = false;
			SetSize(_size, 0);
			SetSprite(THUM_BLA_ID);
		}
		else
		{
			FFO_LocalMaster.unitsUnit unit = LocalMasterDataManager.GetUnit(_unit.id);
			SetSize(_size, unit.rarity);
			TypeIcon.sprite = MenuIconManager.GetJobIcon(_unit.job_id);
			Frame.sprite = MenuIconManager.GetRarityBorder(_unit.rarity);
			BackImage.sprite = MenuIconManager.GetRarityBG(_unit.rarity);
			ShowRarity = false;
			ShowTypeIcon = true;
			SetSprite(unit.thumbnail_id);
		}
	}

	public void SetMainMenuDetail(bool _isMenu, Action _closeCallBack = null)
	{
		// Requires an OnTouchLongPress component on the same object.
		GetComponent<OnTouchLongPress>().SetCallBackTime = 0.7f;
		// The popup gets this icon rather than the callback's argument, which is ignored.
		LongTapCbk = delegate(FFOAPI.Unit data)
		{
			MenuPopupManager.ShowUnitDetailPopup(this, _isMenu, _closeCallBack, null);
		};
	}

	/// <summary>
	/// Passing null clears the extra callback but still shortens the hold time.
	/// </summary>
	public void SetOnTapLongPressCallBack(Action<FFOAPI.Unit> _pressCallBack = null)
	{
		OtherLongTapCbk = _pressCallBack;
		GetComponent<OnTouchLongPress>().SetCallBackTime = OTHER_LONG_TOUCH_CALLBACK_TIME;
	}

	protected override void SetFavorite(bool _enable)
	{
		// RevisionsUnitFavorite is called only when the stored state differs from _enable, so
		// asking for the current state changes nothing.
		if (FavoriteManager.CheckUnitFavorite(UnitData.user_unit_id) != _enable)
		{
			FavoriteManager.RevisionsUnitFavorite(UnitData.user_unit_id);
		}
	}

	public void OnTapIcon()
	{
		if (IsEnable && IsTouchPermit && TapCbk != null)
		{
			TapCbk.Invoke(UnitData);
		}
	}

	/// <summary>
	/// Both callbacks can run on one press; LongTapCbk fires first and regardless of IsEnable.
	/// </summary>
	public void OnTapLongPress()
	{
		if (LongTapCbk != null)
		{
			LongTapCbk.Invoke(UnitData);
		}
		if (OtherLongTapCbk != null && IsEnable)
		{
			OtherLongTapCbk.Invoke(UnitData);
		}
	}

	/// <summary>
	/// Secondary sort key is the job id, and 0 for an empty slot.
	/// </summary>
	public override int GetSubSort()
	{
		if (UnitData == null)
		{
			return 0;
		}
		FFO_LocalMaster.unitsUnit unit = LocalMasterDataManager.GetUnit(UnitData.id);
		return unit.job_id;
	}

	public override long GetSort(MenuSortPopup.SortName _sortNo)
	{
		if (UnitData == null)
		{
			return 0L;
		}
		// Default label is the level, and the stat and rarity cases below overwrite it. The full
		// stat calculation runs even for keys that don't need it.
		SetSortText(TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + MainMenuUtility.GetUnitLevel(UnitData));
		FFO_LocalMaster.unitsUnit unit = LocalMasterDataManager.GetUnit(UnitData.id);
		UnitParameterCalculation.ParameterData parameterData = UnitParameterCalculation.CalculateUnitALLParameterByInGame(UnitData);
		UnitParameterCalculation.ParameterRatio ratio = new UnitParameterCalculation.ParameterRatio();
		System.Collections.Generic.List<FFO_LocalMaster.unit_abilitiesUnit_ability> unitAbilityList = LocalMasterDataManager.GetUnitAbilityList(UnitData.id);
		// Only abilities that pass CheckUnitAbility, and only passive ones, add a ratio.
		foreach (FFO_LocalMaster.unit_abilitiesUnit_ability item in unitAbilityList)
		{
			if (!MainMenuUtility.CheckUnitAbility(item, UnitData, false))
			{
				continue;
			}
			// A list entry with ability_id 0 is resolved through the unit's own ability_id, and
			// nothing is added when that is also 0.
			if (item.ability_id == 0)
			{
				if (UnitData.ability_id == 0)
				{
					continue;
				}
				FFO_LocalMaster.abilitiesAbility abilityById = LocalMasterDataManager.GetAbilityById(UnitData.ability_id);
				if (abilityById.is_passive == 1)
				{
					StatusAilmentDB.Data data = MainMenuUtility.GetSuppoutAbilityDataById(abilityById.id);
					ratio.Add(UnitParameterCalculation.PassiveAbilityRatioCalculate(data));
				}
			}
			else
			{
				FFO_LocalMaster.abilitiesAbility abilityById2 = LocalMasterDataManager.GetAbilityById(item.ability_id);
				if (MainMenuUtility.CheckUnitAbility(item, UnitData, false) && abilityById2.is_passive == 1)
				{
					StatusAilmentDB.Data data2 = MainMenuUtility.GetSuppoutAbilityDataById(abilityById2.id);
					ratio.Add(UnitParameterCalculation.PassiveAbilityRatioCalculate(data2));
				}
			}
		}
		// Every label on the weapon and on the armor adds one ratio.
		if (UnitData.weapon != null)
		{
			string[] labels = UnitData.weapon.labels;
			foreach (string label in labels)
			{
				StatusAilmentDB.Data data3 = MainMenuUtility.GetSuppoutAbilityDataByLabel(label);
				ratio.Add(UnitParameterCalculation.PassiveAbilityRatioCalculate(data3));
			}
		}
		if (UnitData.armor != null)
		{
			string[] labels2 = UnitData.armor.labels;
			foreach (string label2 in labels2)
			{
				StatusAilmentDB.Data data4 = MainMenuUtility.GetSuppoutAbilityDataByLabel(label2);
				ratio.Add(UnitParameterCalculation.PassiveAbilityRatioCalculate(data4));
			}
		}
		// Each equipped accessory slot adds the ratio of its first label only.
		if (UnitData.accessories.ear != null)
		{
			FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory(UnitData.accessories.ear.id);
			StatusAilmentDB.Data data5 = MainMenuUtility.GetSuppoutAbilityDataByLabel(accessory.labels[0].Value);
			ratio.Add(UnitParameterCalculation.PassiveAbilityRatioCalculate(data5));
		}
		if (UnitData.accessories.wrist != null)
		{
			FFO_LocalMaster.accessoriesAccessory accessory2 = LocalMasterDataManager.GetAccessory(UnitData.accessories.wrist.id);
			StatusAilmentDB.Data data6 = MainMenuUtility.GetSuppoutAbilityDataByLabel(accessory2.labels[0].Value);
			ratio.Add(UnitParameterCalculation.PassiveAbilityRatioCalculate(data6));
		}
		if (UnitData.accessories.neck != null)
		{
			FFO_LocalMaster.accessoriesAccessory accessory3 = LocalMasterDataManager.GetAccessory(UnitData.accessories.neck.id);
			StatusAilmentDB.Data data7 = MainMenuUtility.GetSuppoutAbilityDataByLabel(accessory3.labels[0].Value);
			ratio.Add(UnitParameterCalculation.PassiveAbilityRatioCalculate(data7));
		}
		if (UnitData.accessories.finger != null)
		{
			FFO_LocalMaster.accessoriesAccessory accessory4 = LocalMasterDataManager.GetAccessory(UnitData.accessories.finger.id);
			StatusAilmentDB.Data data8 = MainMenuUtility.GetSuppoutAbilityDataByLabel(accessory4.labels[0].Value);
			ratio.Add(UnitParameterCalculation.PassiveAbilityRatioCalculate(data8));
		}
		// Ratios gathered above are turned into flat parameter bonuses by one call, then added
		// onto the in-game base stats.
		UnitParameterCalculation.ParameterData parameterData2 = UnitParameterCalculation.PassiveAbilityCalculateByRatio(UnitData, ratio);
		parameterData.Add(parameterData2);
		switch (_sortNo)
		{
		// Both orderings use the creation timestamp.
		case MenuSortPopup.SortName.GetOrder:
		case MenuSortPopup.SortName.New:
			return UnitData.create_ts;
		case MenuSortPopup.SortName.Favorite:
			// Favorites give 1 and others 0.
			return FavoriteManager.CheckUnitFavorite(UnitData.user_unit_id) ? 1 : 0;
		case MenuSortPopup.SortName.HP:
			SetSortText(parameterData.HP.ToString());
			return parameterData.HP;
		case MenuSortPopup.SortName.MP:
			SetSortText(parameterData.MP.ToString());
			return parameterData.MP;
		case MenuSortPopup.SortName.STR:
			SetSortText(parameterData.STR.ToString());
			return parameterData.STR;
		case MenuSortPopup.SortName.DEF:
			SetSortText(parameterData.DEF.ToString());
			return parameterData.DEF;
		case MenuSortPopup.SortName.MSTR:
			SetSortText(parameterData.MSTR.ToString());
			return parameterData.MSTR;
		case MenuSortPopup.SortName.MDEF:
			SetSortText(parameterData.MDEF.ToString());
			return parameterData.MDEF;
		case MenuSortPopup.SortName.Rare:
			SetSortText(unit.rarity.ToString());
			return unit.rarity;
		// Level and Limit keep the level label set at the top.
		case MenuSortPopup.SortName.Level:
			return MainMenuUtility.GetUnitLevel(UnitData);
		case MenuSortPopup.SortName.Limit:
			return UnitData.limitover;
		default:
			return 0L;
		}
	}

	/// <summary>
	/// _filterType is not read; only _filterName decides. Rarity filters need an exact match, so
	/// Rare3 matches rarity 3 only.
	/// </summary>
	public override bool IsFilter(MenuSortPopup.FilterType _filterType, MenuSortPopup.FilterName _filterName)
	{
		if (UnitData == null)
		{
			return false;
		}
		FFO_LocalMaster.unitsUnit unit = LocalMasterDataManager.GetUnit(UnitData.id);
		switch (_filterName)
		{
		case MenuSortPopup.FilterName.Rare1:
			return unit.rarity == 1;
		case MenuSortPopup.FilterName.Rare2:
			return unit.rarity == 2;
		case MenuSortPopup.FilterName.Rare3:
			return unit.rarity == 3;
		case MenuSortPopup.FilterName.Rare4:
			return unit.rarity == 4;
		case MenuSortPopup.FilterName.Rare5:
			return unit.rarity == 5;
		case MenuSortPopup.FilterName.JobDragonKnight:
		case MenuSortPopup.FilterName.JobSamurai:
		case MenuSortPopup.FilterName.JobBushi:
		case MenuSortPopup.FilterName.JobHunter:
		case MenuSortPopup.FilterName.JobMonk:
		case MenuSortPopup.FilterName.JobThief:
		case MenuSortPopup.FilterName.JobNinja:
		case MenuSortPopup.FilterName.JobBlackMage:
		case MenuSortPopup.FilterName.JobWhiteMage:
		case MenuSortPopup.FilterName.JobRedMage:
		case MenuSortPopup.FilterName.JobEngineer:
		case MenuSortPopup.FilterName.JobTakumi:
		case MenuSortPopup.FilterName.JobOnmyoji:
		case MenuSortPopup.FilterName.JobTheStranger:
		case MenuSortPopup.FilterName.JobLivingGod:
		case MenuSortPopup.FilterName.JobHalfLivingGod:
		{
			MenuSortPopup.FilterName value;
			// A job_id missing from JobData matches no job filter.
			if (MenuSortPopup.JobData.TryGetValue(unit.job_id, out value))
			{
				return value == _filterName;
			}
			return false;
		}
		case MenuSortPopup.FilterName.RaceGhost:
		case MenuSortPopup.FilterName.RaceSpirit:
		case MenuSortPopup.FilterName.RaceOgre:
		case MenuSortPopup.FilterName.RaceBeast:
		case MenuSortPopup.FilterName.RaceDragon:
		case MenuSortPopup.FilterName.RaceMaterial:
		case MenuSortPopup.FilterName.RaceAmorph:
		case MenuSortPopup.FilterName.RaceAvatar:
		{
			// The unit matches a race filter if any of its tribe-attack ids maps to that filter in
			// RaceData.
			System.Collections.Generic.List<int> tribeAttackForUnitId = MainMenuUtility.GetTribeAttackForUnitId(unit.id);
			foreach (int item in tribeAttackForUnitId)
			{
				MenuSortPopup.FilterName value2;
				if (MenuSortPopup.RaceData.TryGetValue(item, out value2) && value2 == _filterName)
				{
					return true;
				}
			}
			return false;
		}
		default:
			return false;
		}
	}
}
