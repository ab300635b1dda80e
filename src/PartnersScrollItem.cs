/*
 * Fills one entry of the partner list from a Rental. Init sets the name, rank, level, friend mark
 * and unit icon, and keeps the callback to run when the entry is chosen. The equipment, parameter
 * and ability panels are each built only the first time StatusChange shows them, with one flag per
 * panel. StatusChange hides all three panels before it shows the chosen one. Tapping the entry
 * runs the callback and plays a menu voice, and the sort and filter members mostly pass their work
 * to the unit icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using FFOAPI;
using FFO_LocalMaster;

public class PartnersScrollItem : MonoBehaviour , IMenuSortEntryBase
{
	[SerializeField]
	Text UserName;

	[SerializeField]
	Text Rank;

	[SerializeField]
	Transform		UnitPosition;

	[SerializeField]
	GameObject		FriendIcon;

	/// <summary>説明画面、レベル項目</summary> 
	[SerializeField]
	private Text							Level;

	[SerializeField]
	private GameObject						EquipmentStatus;
	/// <summary>説明画面、ユニット名項目。</summary> 
	[SerializeField]
	private Text							UnitName;
	/// <summary>説明画面、武器アイコン群。</summary> 
	[SerializeField]
	private Image[]							EquipmentIcon;
	///// <summary>説明画面、リミットオーバー アイコン。</summary> 
	[SerializeField]
	private Image							_LimitOverLevel;
	/// <summary>説明画面、属性アイコン</summary> 
	[SerializeField]
	private Image[]							AttackIconList;
	/// <summary>説明画面、なしアイコン</summary> 
	[SerializeField]
	private GameObject						NoAttackIcon;
	
	[SerializeField]
	private GameObject						ParameterStatus;
	/// <summary>説明画面、HP項目。</summary> 
	[SerializeField]
	private Text							HP;
	/// <summary>説明画面、MP項目。</summary> 
	[SerializeField]
	private Text							MP;
	/// <summary>説明画面、STR項目。</summary> 
	[SerializeField]
	private Text							STR;
	/// <summary>説明画面、DEF項目。</summary> 
	[SerializeField]
	private Text							DEF;
	/// <summary>説明画面、MSTR項目。</summary> 
	[SerializeField]
	private Text							MSTR;
	/// <summary>説明画面、MDEF項目。</summary> 
	[SerializeField]
	private Text							MDEF;

	[SerializeField]
	private GameObject						MainAbilityStatus;
	[SerializeField]
	private Transform[]						ActionAbilitys;
	[SerializeField]
	private Transform[]						SupportAbilitys;
	[SerializeField]
	private Transform						AsteriskAbility;

	[System.Serializable]
	public class AbilityView
	{
		public GameObject	_Base;
		public Image		_Icon;
		public Image		_Element;
		public Image		_Font;
		public Image		_Mask;
		public Image		_Lock;
		public Text			_Name;
	}

	/// <summary> 説明画面、説明情報が表示されているかフラグ</summary>
	private bool							isInformation;
	/// <summary> 説明画面、ステータスが表示されているかフラグ</summary>
	private bool							isStatus;
	/// <summary> 説明画面、アビリティ表示されているかフラグ</summary>
	private bool							isAbility;

	private Rental _Rental;
	public Rental Rental
	{
		get
		{
			return _Rental;
		}
	}

	private CommonMenuUnit _CommonUnit;
	public CommonMenuUnit CommonUnit
	{
		get
		{
			return _CommonUnit;
		}
	}

	/// <summary>
	/// Looked up on first use and then cached; the setter replaces the cached transform.
	/// </summary>
	private RectTransform _RectTrans;
	public RectTransform RectTrans
	{
		get
		{
			if (_RectTrans == null)
			{
				_RectTrans = GetComponent<RectTransform>();
			}

			return _RectTrans;
		}
		set
		{
			_RectTrans = value;
		}
	}

	private System.Action<Rental> QuestReadyCbk;

	[SerializeField]
	CommonButton _Button;
	public CommonButton Button
	{
		get
		{
			return _Button;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_parent">ユニット</param>
	/// <param name="_rental">パートナー情報</param>
	/// <param name="_cbk">このパートナーを選択したときに呼び出されるコールバック</param>
	public void Init(Transform _parent, Rental _rental, System.Action<Rental> _cbk)
	{
		_Rental = _rental;
		// Clearing the three flags lets the detail panels be rebuilt for the new rental the next
		// time they are shown.
		isInformation = false;
		isStatus	= false;
		isAbility	= false;

		// Passing false keeps the item's local layout values when it joins the list parent.
		this.transform.SetParent(_parent, false);
		UserName.text = _rental.name;;
		Rank.text = TextManager.InsertValue(TextManager.GetOutGameTextByLabel("wrd_p_Rank3"), _rental.rank.ToString());

		_CommonUnit = CommonMenuUnit.Create(UnitPosition, _Rental.unit, null, CommonMenuBase.IconSize.Large);

		// Turns off the icon's own button sound; choosing this entry plays a voice in
		// OnTapReadyQuestButton.
		_CommonUnit.GetButton.IsSound = false;

		_CommonUnit.ShowSortResult = false;

		_CommonUnit.SetMainMenuDetail(true, null);

		Level.text = TextManager.InsertValue(TextManager.GetOutGameTextByLabel("wrd_p_Lv3"), MainMenuUtility.GetUnitLevel(_rental.unit).ToString());

		QuestReadyCbk = _cbk;
		FriendIcon.gameObject.SetActive(_rental.friend);
	}


	/// <summary>
	/// 説明情報、初期化処理
	/// </summary>
	public void InitInformationUnit()
	{
		if (isInformation)
		{
			return;
		}
		isInformation = true;

		// マスターデータ作成
		unitsUnit Master = LocalMasterDataManager.GetUnit(_Rental.unit.id);

		UnitName.text = Master.name;
		SetAttack(_Rental.unit);
		SetWeaponUnit(Master);
		SetLimitOverUnit();
	}

	/// <summary>
	/// 説明情報、属性アイコン設定
	/// </summary>
	private void SetAttack(Unit _unit)
	{
		List<int> AttackList = MainMenuUtility.GetTribeAttackForUnit(_unit);

		// With an empty list, only the none icon shows. Take three icons: five attack types fill
		// all three, one type fills icon 0 and the loop below hides icons 1 and 2, and zero types
		// leave all three hidden.
		NoAttackIcon.gameObject.SetActive(AttackList.Count <= 0);

		int cnt = 0;
		// Attack types past the icon count are dropped.
		foreach (int tribeID in AttackList)
		{
			if (AttackIconList.Length <= cnt)
			{
				break;
			}
			AttackIconList[cnt].gameObject.SetActive(true);
			AttackIconList[cnt].sprite = MenuIconManager.GetEnemyIcon(tribeID);
			++cnt;
		}

		// 使わない属性は非表示
		for (; cnt < AttackIconList.Length; ++cnt)
		{
			AttackIconList[cnt].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 説明情報、武器アイコン設定
	/// </summary>
	/// <param name="_unit"></param>
	private void SetWeaponUnit(unitsUnit _unit)
	{
		// ジョブの装備武器リスト取得
		List<equipment_typesEquipment_type_data> JobWeaponList = MainMenuUtility.GetJobWeaponEquipmentList(_unit.job_id);

		// Icons up to the job's weapon count get a sprite and later ones are hidden. With four
		// icons and two weapons, for example, icons 0 and 1 are set and icons 2 and 3 are hidden.
		for (int cnt = 0; cnt < EquipmentIcon.Length; ++cnt)
		{
			if (cnt < JobWeaponList.Count)
			{
				EquipmentIcon[cnt].sprite = MenuIconManager.GetEquipmentIcon(JobWeaponList[cnt].equipment_type_id);
			}
			else
			{
				EquipmentIcon[cnt].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 説明情報、リミットオーバー設定
	/// </summary>
	private void SetLimitOverUnit()
	{
		Sprite Icon = MenuIconManager.GetLimitOverIcon(_Rental.unit.limitover);

		if (Icon != null)
		{
			_LimitOverLevel.sprite = Icon;
			_LimitOverLevel.enabled = true;
		}
		else
		{
			// With no icon for this limit-over value, the image is hidden and its width set to 0
			// with its height kept, so it takes no horizontal space.
			_LimitOverLevel.enabled = false;
			if (_LimitOverLevel.GetComponent<RectTransform>() != null)
			{
				_LimitOverLevel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _LimitOverLevel.GetComponent<RectTransform>().rect.height);
			}
		}
	}

	/// <summary>
	/// ステータス情報、初期化処理
	/// </summary>
	public void InitStatusUnit()
	{
		if (isStatus)
		{
			return;
		}
		isStatus = true;
		// Uses the same in-game calculation as GetSort, so the shown values match the sort keys.
		UnitParameterCalculation.ParameterData calc = UnitParameterCalculation.CalculateUnitALLParameterByInGame(_Rental.unit);

		HP.text = string.Format("{0}", calc.HP);
		MP.text = string.Format("{0}", calc.MP);
		STR.text = string.Format("{0}", calc.STR);
		DEF.text = string.Format("{0}", calc.DEF);
		MSTR.text = string.Format("{0}", calc.MSTR);
		MDEF.text = string.Format("{0}", calc.MDEF);
	}

	/// <summary>
	/// アビリティ情報、初期化処理
	/// </summary>
	public void InitAbilityUnit()
	{
		if (isAbility)
		{
			return;
		}
		isAbility = true;

		List<CommonMenuAbility> AbilityView = new List<CommonMenuAbility>();

		AbilityView.Clear();

		// Entries are read in master-data order. Passive abilities fill SupportAbilitys and the
		// others fill ActionAbilitys, each from slot 0 upward, so each array needs a slot for
		// every ability of its kind that comes before the asterisk entry.
		List<FFO_LocalMaster.unit_abilitiesUnit_ability> AbilitysList = global::LocalMasterDataManager.GetUnitAbilityList(_Rental.unit.id);

		int ActiveIndex = 0;
		int PassiveIndex = 0;
		foreach (FFO_LocalMaster.unit_abilitiesUnit_ability data in AbilitysList)
		{
			// An entry with ability_id 0 marks the asterisk slot. That slot is filled from the
			// rental unit's own ability_id, or left empty when that id is 0, and the loop then
			// ends, so no entry after it is shown.
			if (data.ability_id == 0)
			{
				// アスタリスクアビリティ
				if (_Rental.unit.ability_id != 0)
				{
					CommonMenuAbility.Create(AsteriskAbility, _Rental.unit.ability_id, global::LocalMasterDataManager.GetAbilityById(_Rental.unit.ability_id).is_passive == 1, CommonMenuAbility.ICON_SIZE.SMALL, null);
				}
				break;
			}

			FFO_LocalMaster.abilitiesAbility abilitie = global::LocalMasterDataManager.GetAbilityById(data.ability_id);

			// パッシブアビリティはサポート枠に表示
			if (abilitie.is_passive == 1)
			{
				CommonMenuAbility.Create(SupportAbilitys[PassiveIndex], data.ability_id, abilitie.is_passive == 1, CommonMenuAbility.ICON_SIZE.SMALL, null);
				PassiveIndex++;
			}
			else
			{
				CommonMenuAbility.Create(ActionAbilitys[ActiveIndex], data.ability_id, abilitie.is_passive == 1, CommonMenuAbility.ICON_SIZE.SMALL, null);
				ActiveIndex++;
			}
		}
	}

	/// <summary>
	/// 説明情報画面切り替え
	/// </summary>
	/// <param name="_state">情報タグの状態</param>
	public void StatusChange(PartnersScrollManager.PartnersStatusState _state)
	{
		// All three panels are hidden first, so None leaves the detail area empty.
		StatusInactive();
		switch (_state)
		{
			case PartnersScrollManager.PartnersStatusState.Equipment:
				EquipmentStatus.SetActive(true);
				InitInformationUnit();
				break;
			case PartnersScrollManager.PartnersStatusState.Parameter:
				ParameterStatus.SetActive(true);
				InitStatusUnit();
				break;
			case PartnersScrollManager.PartnersStatusState.MainAbility:
				MainAbilityStatus.SetActive(true);
				InitAbilityUnit();
				break;
			case PartnersScrollManager.PartnersStatusState.None:
				break;
		}
	}

	private void StatusInactive()
	{
		EquipmentStatus.SetActive(false);
		ParameterStatus.SetActive(false);
		MainAbilityStatus.SetActive(false);
	}

	/// <summary>
	/// The callback may be null; the voice plays either way, using the unit id from the icon's
	/// data.
	/// </summary>
	public void OnTapReadyQuestButton()
	{
		if (QuestReadyCbk != null)
		{
			QuestReadyCbk(Rental);
		}

		FFOAudio.PlayVoice(FFOAudio.VoicePattern.Menu_003, CommonUnit.UnitData.id, 100);
	}

	public void OnTapUnitIcon(FFOAPI.Unit _unit)
	{
		// The unit passed in is not used, so tapping the icon acts the same as tapping the entry.
		OnTapReadyQuestButton();
	}

	/// <summary>並び替え結果の値</summary>
	public long MainSortResult { get; set; }

	/// <summary>並び替え結果値の後ろに並べる値</summary>
	public int SubSortResult { get; set; }

	/// <summary>
	/// 並び替えの値を戻す
	/// </summary>
	public int GetSubSort()
	{
		unitsUnit _unit = global::LocalMasterDataManager.GetUnit(Rental.unit.id);

		// The sub sort key is the unit's job id from master data.
		return _unit.job_id;
	}

	/// <summary>
	/// 並び替えの値を戻す
	/// </summary>
	public long GetSort(MenuSortPopup.SortName _sortNo)
	{
		// The sort text defaults to the level label. The stat, rarity and rank cases replace it,
		// while GetOrder, New, Level and Limit keep it.
		CommonUnit.SetSortText(TextManager.InsertValue(TextManager.GetOutGameTextByLabel("wrd_p_Lv3"), MainMenuUtility.GetUnitLevel(CommonUnit.UnitData).ToString()));

		UnitParameterCalculation.ParameterData calc = UnitParameterCalculation.CalculateUnitALLParameterByInGame(CommonUnit.UnitData);
		unitsUnit master = global::LocalMasterDataManager.GetUnit(CommonUnit.UnitData.id);

		// GetOrder and New both sort by creation time. Any other sort name returns 0, so those
		// entries tie.
		switch (_sortNo)
		{
			case MenuSortPopup.SortName.GetOrder:
			case MenuSortPopup.SortName.New: return CommonUnit.UnitData.create_ts;
			case MenuSortPopup.SortName.HP: CommonUnit.SetSortText(calc.HP.ToString()); return calc.HP;
			case MenuSortPopup.SortName.MP: CommonUnit.SetSortText(calc.MP.ToString()); return calc.MP;
			case MenuSortPopup.SortName.STR: CommonUnit.SetSortText(calc.STR.ToString()); return calc.STR;
			case MenuSortPopup.SortName.DEF: CommonUnit.SetSortText(calc.DEF.ToString()); return calc.DEF;
			case MenuSortPopup.SortName.MSTR: CommonUnit.SetSortText(calc.MSTR.ToString()); return calc.MSTR;
			case MenuSortPopup.SortName.MDEF: CommonUnit.SetSortText(calc.MDEF.ToString()); return calc.MDEF;
			case MenuSortPopup.SortName.Rare: CommonUnit.SetSortText(master.rarity.ToString()); return master.rarity;
			case MenuSortPopup.SortName.Level: return MainMenuUtility.GetUnitLevel(CommonUnit.UnitData);
			case MenuSortPopup.SortName.Rank: CommonUnit.SetSortText(Rental.rank.ToString()); return Rental.rank;
			case MenuSortPopup.SortName.Limit: return CommonUnit.UnitData.limitover;
		}
		return 0;
	}

	/// <summary>
	/// フィルター条件に一致するかを戻す
	/// </summary>
	public bool IsFilter(MenuSortPopup.FilterType _filterType, MenuSortPopup.FilterName _filterName)
	{
		// The unit icon decides the filter match and shows the result.
		return CommonUnit.IsFilter(_filterType, _filterName);
	}

	/// <summary>
	/// 並び替えのフィルター結果を設定する
	/// </summary>
	public void SetFilter(bool _enable)
	{
		CommonUnit.SetFilter(_enable);
	}


	public bool GetFilter()
	{
		return false;
	}
}
