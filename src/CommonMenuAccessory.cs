/*
 * A menu icon component for one accessory: each static Create overload instantiates the shared
 * accessory prefab, takes its CommonMenuAccessory component and calls the matching private Init.
 * The Init variants accept a user-owned accessory record, a local master record or a bare
 * accessory ID, and draw rarity, type icon and thumbnail from master data. Taps and long presses
 * are forwarded to callbacks set at creation or through SetMainMenuDetail. The sort and filter
 * overrides look up master data through AccessoryData.id, which only the user-record Init path
 * assigns.
 */
using UnityEngine;
using System.Collections;

public class CommonMenuAccessory : CommonMenuBase
{
	// 外部制御
	private FFOAPI.Accessory _AccessoryData; 			//! アクセサリ情報
	/// <summary>
	/// Set by every Init; when no record is given it chooses which empty-slot sprite GetBlankName
	/// returns.
	/// </summary>
	private MenuEnums.EQUIPMENT_CATEGORY _AccessoryCategory;// アクセサリのカテゴリ
	/// <summary>
	/// Assigned only through the Create overloads that take a callback; OnTapIcon passes it
	/// AccessoryData, which is null for an empty slot.
	/// </summary>
	private System.Action<FFOAPI.Accessory> AccessoryTapCbk; 	//! アクセサリ 選択時callback
	/// <summary>
	/// Public so callers can assign it directly; SetMainMenuDetail(System.Action) replaces whatever
	/// was assigned before.
	/// </summary>
	public System.Action<FFOAPI.Accessory> LongTapCbk; 			//! アクセサリ長押し callback
	public System.Action LongTapAccessoryDetailCbk; 			//! アクセサリ長押し callback メインメニュー用

	[SerializeField] GameObject EquipmentIcon; 			//! 装備可能 

	// 内部データ
	private bool isInitialized;
	
	public FFOAPI.Accessory AccessoryData{ get{ return _AccessoryData; } set{ _AccessoryData = value; } }
	public MenuEnums.EQUIPMENT_CATEGORY AccessoryCategory{ get{ return _AccessoryCategory; } set{ _AccessoryCategory = value; } }
	/// <summary>
	/// The getter reports the icon's active state. The setter does nothing while AccessoryData is
	/// null, and always hides the icon when user_unit_id is 0, whatever value is passed.
	/// </summary>
	public bool ShowEquipment{
		get {return EquipmentIcon.activeSelf;}
		set { 
			if(AccessoryData != null)
			{
				if(AccessoryData.user_unit_id != 0)
				{
					if(value)
					{
						// Scales the marker to the icon's width. For example, an Icon 120 wide and
						// a marker 60 wide give a factor of 2, so the marker doubles to 120. Once
						// the widths match, later true sets give a factor of 1.
						float ScalingSize = Icon.rectTransform.sizeDelta.x / EquipmentIcon.GetComponent<RectTransform>().sizeDelta.x;
						EquipmentIcon.GetComponent<RectTransform>().sizeDelta *= ScalingSize;
					}

					EquipmentIcon.SetActive(value);
				}
				else
				{
					EquipmentIcon.SetActive(false);
				}
			}
		}
	}
	
	IEnumerator Start()
	{
		this.isInitialized = false;
		
		this.isInitialized = true;
		
		yield break;
	}
	
	void Update()
	{
		if( !this.isInitialized ) return;
	}

	// 外部への窓
	public static CommonMenuAccessory Create(Transform _parent, MenuEnums.EQUIPMENT_CATEGORY _category, FFOAPI.Accessory _accessory, System.Action<FFOAPI.Accessory> _cbk, 
	                                         CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		// If the prefab lacks this component, the instance stays unconfigured and null is
		// returned.
		GameObject prefab = FFO.Instantiate(MenuIconManager.GetAccessory()) as GameObject;
		CommonMenuAccessory icon = prefab.GetComponent<CommonMenuAccessory>();
		if(icon != null){
			icon.Init(_parent, _category, _accessory, _size, _cbk);
		}
		return icon;
	}
	/// <summary>
	/// Instantiate places the object at _Pos in world space, then Init's SetParent(_parent, false)
	/// keeps that value as the local position, so _Pos acts as an offset from the parent.
	/// </summary>
	public static CommonMenuAccessory Create(Transform _parent, MenuEnums.EQUIPMENT_CATEGORY _category, Vector2 _Pos, FFOAPI.Accessory _accessory, System.Action<FFOAPI.Accessory> _cbk, 
	                                         CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		GameObject prefab = FFO.Instantiate(MenuIconManager.GetAccessory(), _Pos, Quaternion.identity) as GameObject;
		CommonMenuAccessory icon = prefab.GetComponent<CommonMenuAccessory>();
		if(icon != null){
			icon.Init(_parent, _category, _accessory, _size, _cbk);
		}
		return icon;
	}
	/// <summary>
	/// Passes a null callback, so OnTapIcon on this icon has no effect.
	/// </summary>
	public static CommonMenuAccessory Create(Transform _parent, MenuEnums.EQUIPMENT_CATEGORY _category, Vector2 _Pos, FFOAPI.Accessory _accessory, 
	                                         CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		GameObject prefab = FFO.Instantiate(MenuIconManager.GetAccessory(), _Pos, Quaternion.identity) as GameObject;
		CommonMenuAccessory icon = prefab.GetComponent<CommonMenuAccessory>();
		if(icon != null){
			icon.Init(_parent, _category, _accessory, _size, null);
		}
		return icon;
	}
	/// <summary>
	/// Takes a master record rather than a user record, so AccessoryData is not assigned and no
	/// favorite state is shown.
	/// </summary>
	public static CommonMenuAccessory Create(Transform _parent, MenuEnums.EQUIPMENT_CATEGORY _category, FFO_LocalMaster.accessoriesAccessory _accessory, 
	                                      CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		GameObject prefab = FFO.Instantiate(MenuIconManager.GetAccessory(), Vector3.zero, Quaternion.identity) as GameObject;
		CommonMenuAccessory icon = prefab.GetComponent<CommonMenuAccessory>();
		if(icon != null){
			icon.Init(_parent, _category, _accessory, _size);
		}
		return icon;
	}
	public static CommonMenuAccessory CreateByAccessoryID(Transform _parent, int _accessoryID, 
	                                         CommonMenuBase.IconSize _size = CommonMenuBase.IconSize.Medium)
	{
		GameObject prefab = FFO.Instantiate(MenuIconManager.GetAccessory(), Vector3.zero, Quaternion.identity) as GameObject;
		CommonMenuAccessory icon = prefab.GetComponent<CommonMenuAccessory>();
		if(icon != null){
			icon.Init(_parent, _accessoryID, _size);
		}
		return icon;
	}
	/// <summary>
	/// NECK, EAR and ARM have their own blank sprites; every other category, finger included, falls
	/// back to the finger blank.
	/// </summary>
	private static Sprite GetBlankName(MenuEnums.EQUIPMENT_CATEGORY _category)
	{
		switch(_category)
		{
		case MenuEnums.EQUIPMENT_CATEGORY.NECK_ACCESSORY:
			return MenuIconManager.GetBlankAccessoryNeckIcon();
		case MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY:
			return MenuIconManager.GetBlankAccessoryEarIcon();
		case MenuEnums.EQUIPMENT_CATEGORY.ARM_ACCESSORY:
			return MenuIconManager.GetBlankAccessoryArmIcon();
		default:
			return MenuIconManager.GetBlankAccessoryFingerIcon();
		}
	}

	// 個別の初期化
	/*直打ち用*/
	private void Init(Transform _parent, int _accessoryID, CommonMenuBase.IconSize _size)
	{
		// If the ID is not found, a warning is logged and the method returns before the icon is
		// parented, sized or given a sprite.
		FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory(_accessoryID);
		if (accessory == null) { Debug.LogWarning("アクセサリID" + _accessoryID + "番のアクセサリ情報取得ができませんでした"); return; }

		// The category is derived from the master equipment_type_id through a lookup table.
		// AccessoryData, the tap callback and the favorite flag stay unset on this path.
		AccessoryCategory = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[accessory.equipment_type_id];
		
		// With worldPositionStays set to false the local transform values are kept, so the icon
		// lays out relative to its new parent.
		this.transform.SetParent(_parent, false);
		SetSize(_size);

		this.RarityNum.sprite = MenuIconManager.GetRarityNumberIcon(accessory.rarity);
		this.TypeIcon.sprite = MenuIconManager.GetEquipmentIcon(accessory.equipment_type_id);

		ShowRarity = true;
		ShowRarityNum = true;
		ShowTypeIcon = true;

		this.SortResultText.gameObject.SetActive(false);

		Debug.LogWarning(accessory.id + ":" + accessory.thumbnail_id);
		SetSprite(accessory.thumbnail_id);
	}
	private void Init(Transform _parent, MenuEnums.EQUIPMENT_CATEGORY _category, FFOAPI.Accessory _accessory, CommonMenuBase.IconSize _size, System.Action<FFOAPI.Accessory> _cbk)
	{
		this.transform.SetParent(_parent, false);
		AccessoryData = _accessory;
		AccessoryTapCbk = _cbk;
		AccessoryCategory = _category;

		// An empty slot gets the category's blank sprite, with rarity and sort text hidden, and no
		// master lookup is done.
		if(AccessoryData == null)
		{
			ShowSortResult = false;
			ShowRarity = false;
			SetSize(_size);
			SetSprite(GetBlankName(_category));
			return;
		}

		// Master data supplies rarity, type and thumbnail. The user record supplies equip state
		// and the favorite key.
		FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory(_accessory.id);
		SetSize(_size);
		
		this.RarityNum.sprite = MenuIconManager.GetRarityNumberIcon(accessory.rarity);
		// A nonzero user_unit_id means the accessory is equipped on a unit.
		this.IsEquipment = (_accessory.user_unit_id == 0) ? false : true;
		this.TypeIcon.sprite = MenuIconManager.GetEquipmentIcon(accessory.equipment_type_id);

		ShowRarity = true;
		ShowRarityNum = true;
		ShowTypeIcon = true;
		// Favorites are keyed by user_accessory_id, the per-copy ID, not by the master id.
		IsFavorite = FavoriteManager.CheckAccessoryFavorite(_accessory.user_accessory_id);

		this.SortResultText.gameObject.SetActive(false);

		Debug.LogWarning(accessory.id + ":" + accessory.thumbnail_id);
		SetSprite(accessory.thumbnail_id);
	}
	private void Init(Transform _parent, MenuEnums.EQUIPMENT_CATEGORY _category, FFO_LocalMaster.accessoriesAccessory _accessory, 
	                  CommonMenuBase.IconSize _size)
	{
		this.transform.SetParent(_parent, false);
		AccessoryCategory = _category;

		if(_accessory == null)
		{
			ShowSortResult = false;
			ShowRarity = false;
			SetSize(_size);
			SetSprite(GetBlankName(_category));
			return;
		}

		SetSize(_size);
		
		this.RarityNum.sprite = MenuIconManager.GetRarityNumberIcon(_accessory.rarity);
		this.TypeIcon.sprite = MenuIconManager.GetEquipmentIcon(_accessory.equipment_type_id);
		
		ShowRarityNum = true;
		ShowRarity = true;
		ShowTypeIcon = true;

		this.SortResultText.gameObject.SetActive(false);
		
		Debug.LogWarning(_accessory.id + ":" + _accessory.thumbnail_id);
		SetSprite(_accessory.thumbnail_id);
	}
	
	// MainMenuと同じ挙動をさせる場合(長押しでアクセサリ詳細画面へ)
	public void SetMainMenuDetail(System.Action _CloseCallBack = null)
	{
		// The closure captures this icon, so the popup is built from the icon as it stands at
		// long-press time, not at setup.
		LongTapCbk = (data)=>{
			MenuPopupManager.ShowAccessoryDetailPopup(this, _CloseCallBack);
		};
	}
	public void SetMainMenuDetail(int _id, System.Action _CloseCallBack = null)
	{
		// This overload stores its action in a separate callback that OnTapLongPress runs only
		// while IsTouchPermit is true.
		LongTapAccessoryDetailCbk = ()=>{
			MenuPopupManager.ShowAccessoryDetailPopup(_id, _CloseCallBack);
		};
	}
	protected override void SetFavorite(bool _enable)
	{
		// RevisionsAccessoryFavorite is given no target value, so it is called only when the
		// stored state differs from _enable. Repeating the same value makes no call.
		if(FavoriteManager.CheckAccessoryFavorite(AccessoryData.user_accessory_id) != _enable)
		{
			FavoriteManager.RevisionsAccessoryFavorite (AccessoryData.user_accessory_id);
		}
	}

	// 外部制御
	public void OnTapIcon()
	{
		if(AccessoryTapCbk != null){
			AccessoryTapCbk (AccessoryData);
		}
	}

	public void OnTapLongPress()
	{
		// Both callbacks are checked separately, so a single long press can run both.
		if(AccessoryData != null && LongTapCbk != null){
			LongTapCbk(AccessoryData);
		}
		if(IsTouchPermit && LongTapAccessoryDetailCbk != null){
			LongTapAccessoryDetailCbk();
		}
	}
	
	public override int GetSubSort()
	{
		// The secondary sort key is the master accessory id.
		FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory(AccessoryData.id);
		return accessory.id;
	}
	public override long GetSort(MenuSortPopup.SortName _sortNo)
	{
		FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory(AccessoryData.id);
		// The text is cleared first, so only the stat and Rare cases leave a visible value.
		SetSortText(string.Empty);
		
		switch(_sortNo)
		{
		case MenuSortPopup.SortName.CanSale:
			// Unequipped copies score 1 and equipped copies score 0.
			return (AccessoryData.user_unit_id == 0) ? 1 : 0;
			
		case MenuSortPopup.SortName.GetOrder:
		case MenuSortPopup.SortName.New:
			// Acquisition order and newest-first both sort by create_ts.
			return AccessoryData.create_ts;
			
		case MenuSortPopup.SortName.Favorite:
			return FavoriteManager.CheckAccessoryFavorite(AccessoryData.user_accessory_id) ? 1 : 0;

		case MenuSortPopup.SortName.HP:
		case MenuSortPopup.SortName.MP:
		case MenuSortPopup.SortName.STR:
		case MenuSortPopup.SortName.DEF:
		case MenuSortPopup.SortName.MSTR:
		case MenuSortPopup.SortName.MDEF:
			// Accessories contribute no stat value here: every stat sort ties at 0 and shows "0".
			SetSortText ("0");
			return 0;

		case MenuSortPopup.SortName.Rare:
			SetSortText (accessory.rarity.ToString ());
			return accessory.rarity;
		}
		// Any sort name not listed above gives 0, with the sort text left empty.
		return 0;
	}

	public override bool IsFilter(MenuSortPopup.FilterType _filterType, MenuSortPopup.FilterName _filterName)
	{
		// _filterType is not consulted. Only Rare1 to Rare10 can match, each by exact rarity
		// equality, and any other filter name returns false.
		FFO_LocalMaster.accessoriesAccessory accessory = LocalMasterDataManager.GetAccessory(AccessoryData.id);
		switch(_filterName){
		case MenuSortPopup.FilterName.Rare1:
			return (accessory.rarity == 1);
		case MenuSortPopup.FilterName.Rare2:
			return (accessory.rarity == 2);
		case MenuSortPopup.FilterName.Rare3:
			return (accessory.rarity == 3);
		case MenuSortPopup.FilterName.Rare4:
			return (accessory.rarity == 4);
		case MenuSortPopup.FilterName.Rare5:
			return (accessory.rarity == 5);
		case MenuSortPopup.FilterName.Rare6:
			return (accessory.rarity == 6);
		case MenuSortPopup.FilterName.Rare7:
			return (accessory.rarity == 7);
		case MenuSortPopup.FilterName.Rare8:
			return (accessory.rarity == 8);
		case MenuSortPopup.FilterName.Rare9:
			return (accessory.rarity == 9);
		case MenuSortPopup.FilterName.Rare10:
			return (accessory.rarity == 10);
		}
		return false;
	}
}
