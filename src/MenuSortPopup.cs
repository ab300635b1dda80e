/*
 * Shows a popup where the player picks a sort key, ascending or descending order and filter icons
 * for one kind of menu list, and provides static helpers that apply saved settings to lists of
 * entries. Show finds the configuration for a SortType, copies the caller's saved SortInfo into
 * the static EditSortData working copy, builds the sort and filter buttons and resizes the dialog.
 * Taps change only EditSortData and FilterEnableList. The confirming OnTapSort writes them back
 * into the caller's object, saves UserData and runs the callback. UpdateSort and its typed
 * wrappers compute sort keys, put filtered-out entries last and reorder the transforms, passing
 * the order to the comparer through the static SelectSortData.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// メニュー系ページの並び替えポップアップ
/// </summary>
public class MenuSortPopup : PopUpBase
{
	/// <summary>
	/// 並び替えの種類
	/// </summary>
	public enum SortType
	{
		/// <summary>
		/// Show, SetSortButton and SetNextSortNo use Array.Find on SortScriptable.SortStates to
		/// pick the entry whose SortType equals one of these values.
		/// </summary>
		Partner,		// パートナー一覧
		Friend,			// FL一覧
		Unit,			// ユニット所持一覧
		Weapon,			// 武器所持一覧
		Armor,			// 防具所持一覧
		Accessory,		// アクセサリ所持一覧
		Equipment,		// 装備所持一覧（ソート対象：武器、防具、アクセサリ）
		SendRequest,	// 協力依頼送信リスト
		ReceRequest,	// 協力依頼受信リスト
		SaleWeapon,		// 売却装備所持一覧（武器）
		SaleArmor,		// 売却装備所持一覧（防具）
		SaleAccessory,	// 売却装備所持一覧（アクセサリー）
	}

	/// <summary>
	/// 絞りこみの項目名
	/// </summary>
	public enum FilterName
	{
		/// <summary>
		/// Values are grouped in blocks of a hundred per category, such as rarity from 100 and
		/// attribute from 200, so a category is visible from the number alone. FilterButtonInfo and
		/// the saved FilterInfo.Names carry these values.
		/// </summary>
		None				= 0,

		// 絞り込み（レア度）
		Rare1				= 100,
		Rare2				= 101,
		Rare3				= 102,
		Rare4				= 103,
		Rare5				= 104,
		Rare6				= 105,
		Rare7				= 106,
		Rare8				= 107,
		Rare9				= 108,
		Rare10				= 109,

		// 絞り込み（属性）
		AtNone				= 200,		//無
		AtFire				= 201,		//炎
		AtIce				= 202,		//氷
		AtThunder			= 203,		//雷
		AtWind				= 204,		//風
		AtEarth				= 205,		//土
		AtWater				= 206,		//水
		AtLight				= 207,		//光
		AtDarkness			= 208,		//闇
		AtWeaponDependent	= 209,		//武器依存

		// 絞り込み（ジョブ）
		JobDragonKnight		= 300,		//竜騎士
		JobSamurai			= 301,		//侍
		JobBushi			= 302,		//武士
		JobHunter			= 303,		//狩人
		JobMonk				= 304,		//武闘家
		JobThief			= 305,		//盗賊
		JobNinja			= 306,		//忍
		JobBlackMage		= 307,		//黒魔道士
		JobWhiteMage		= 308,		//白魔道士
		JobRedMage			= 309,		//赤魔道士
		JobEngineer			= 310,		//機工師
		JobTakumi			= 311,		//匠
		JobOnmyoji			= 312,		//陰陽師
		JobTheStranger		= 313,		//よそ者
		JobLivingGod		= 314,		//生ける神
		JobHalfLivingGod	= 315,		//生ける神（上級）

		// 絞り込み（種族）
		RaceGhost			= 400,		//ゴースト
		RaceSpirit			= 401,		//精霊
		RaceOgre			= 402,		//鬼
		RaceBeast			= 403,		//獣
		RaceDragon			= 404,		//竜
		RaceMaterial		= 405,		//アニマ系
		RaceAmorph			= 406,		//アモルフ系
		RaceAvatar			= 407,		//アバター

		// 絞り込み（難易度）
		DifficultNormal		= 500,		//ノーマル
		DifficultHard		= 501,		//ハード
		DifficultExtra		= 502,		//エクストラ

		// 絞り込み（クエストタイプ）
		QuestTpyeNormal		= 600,		//ノーマルクエスト
		QuestTpyeMap		= 601,		//マップクエスト
		QuestTpyeEvent		= 602,		//イベントクエスト

		// 絞り込み（アクティブ）
		AAAll				= 700,		//すべて
		AAAttack			= 701,		//攻撃
		AAMagic				= 702,		//魔法
		AAAuxiliary			= 703,		//補助
		AASpecial			= 704,		//特別

		// 絞り込み（パッシブ）
		PAAll				= 800,		//すべて
		PAAbilityRise		= 801,		//能力値上昇
		PASlayer			= 802,		//特攻
		PAResistance		= 803,		//耐性
		PASpecial			= 804,		//特別
	}

	/// <summary>
	/// 絞りこみの種類（項目タイプ）
	/// </summary>
	public enum FilterType
	{
		/// <summary>
		/// A filter area is built for each of these that the chosen SortStateInfo lists in
		/// FilterState. The same value tags each FilterButtonInfo and each saved FilterInfo, and
		/// OnTapSort uses it to regroup the selected names.
		/// </summary>
		None				= 0,
		UnitRare,			// ユニットのレア度
		EquipmentRare,		// 装備のレア度
		EquipmentAttribute,	// 装備の属性
		Job,				// ジョブ
		RaceAttack,			// 種族・武器攻撃タイプ
		Difficult,			// 難易度
		QuestType,			// クエストタイプ
		AAbility,			// アクティブスキル
		PAbility,			// パッシブスキル
		AbilityAttribute,	// スキルの属性
	}

	/// <summary>
	/// 並び順
	/// </summary>
	public enum SortName
	{
		/// <summary>
		/// CreateButton uses each value's number directly as an index into
		/// SortScriptable.SortNames, so the entries of that array must follow this order. None (0)
		/// also tells SetSortButton that no key is stored yet.
		/// </summary>
		None				= 0,
		CanSale,		/// 売却可
		GetOrder,		/// 入手順
		Party,		/// パーティ
		Favorite,		/// お気に入り
		LastPlay,		/// 最終プレイ日時
		HP,		//Hp
		MP,		//Mp
		STR,		//強さ
		DEF,		//頑丈さ
		MSTR,		//MSTR
		MDEF,		//MDEF
		Rare,	/// レアリティ
		Level,		// レベル
		Rank,	/// ランク
		Entry,	/// 入手順
		Mystery,	/// ミステリー（？の数学広場）
		Limit,	/// Limit（？の数学広場）
		New,		/// New（？の数学広場）
	}

	/// <summary>
	/// Maps integer keys to job filter names. Keys 14, 15 and 16 all map to JobTheStranger, so a
	/// lookup here can lead several keys to the same filter.
	/// </summary>
	public static readonly Dictionary<int, FilterName> JobData = new Dictionary<int, FilterName>
		{
			{ 1,	FilterName.JobBushi			},
			{ 2,	FilterName.JobThief			},
			{ 3,	FilterName.JobMonk			},
			{ 4,	FilterName.JobBlackMage		},
			{ 5,	FilterName.JobWhiteMage		},
			{ 6,	FilterName.JobDragonKnight	},
			{ 7,	FilterName.JobHunter		},
			{ 8,	FilterName.JobEngineer		},
			{ 9,	FilterName.JobTakumi		},
			{ 10,	FilterName.JobRedMage		},
			{ 11,	FilterName.JobSamurai		},
			{ 12,	FilterName.JobOnmyoji		},
			{ 13,	FilterName.JobNinja			},
			{ 14,	FilterName.JobTheStranger	},
			{ 15,	FilterName.JobTheStranger	},
			{ 16,	FilterName.JobTheStranger	},
		};

	/// <summary>
	/// Maps integer keys 1 to 8 to race filter names, one key per name.
	/// </summary>
	public static readonly Dictionary<int, FilterName> RaceData = new Dictionary<int, FilterName>
		{
			{ 1,	FilterName.RaceOgre			},
			{ 2,	FilterName.RaceSpirit		},
			{ 3,	FilterName.RaceAmorph		},
			{ 4,	FilterName.RaceMaterial		},
			{ 5,	FilterName.RaceGhost		},
			{ 6,	FilterName.RaceBeast		},
			{ 7,	FilterName.RaceDragon		},
			{ 8,	FilterName.RaceAvatar		},
		};

	/// <summary>
	/// アイコン情報
	/// </summary>
	private class SortButtonInfo
	{
		/// <summary>
		/// Obj identifies the button in OnTapSort(GameObject). Select is the child marker shown
		/// while this key is chosen.
		/// </summary>
		public GameObject Obj;
		public GameObject Select;
		public Text Text;
		public SortName SortNo;
		public CommonButton Button;
	}

	/// <summary>
	/// ソートフィルタボタンクラス
	/// </summary>
	private class FilterButtonInfo
	{
		public GameObject Obj;
		public GameObject Select;
		/// <summary>
		/// FilterType groups the button into its area and into the saved FilterInfo that OnTapSort
		/// builds. FilterName is the value written into that FilterInfo's Names.
		/// </summary>
		public FilterType FilterType;//絞込みの種類
		public FilterName FilterName;//絞込みの種類（レア度4、武器攻撃タイプ炎など）
		public Image Image;
		public Image SelectImage;

		/// <summary>
		/// Selection is stored only in which of the two images is enabled. When selected, Image
		/// shows and SelectImage is hidden; otherwise the reverse. The getter reads SelectImage, so
		/// both images must be assigned before this is used.
		/// </summary>
		public bool IsSelect
		{
			set
			{
				Image.enabled = value;
				SelectImage.enabled = !value;
			}
			get
			{
				return !SelectImage.enabled;
			}
		}
	}

	/// <summary>
	/// フィルター用のアイコン情報クラス
	/// </summary>
	[Serializable]
	private class FilterIconInfo
	{
		/// <summary>
		/// CreateButton matches these entries to filter buttons by FilterName. When SelectSprite is
		/// null, the icon sprite is reused and tinted grey for the unselected state.
		/// </summary>
		public FilterName FilterName;
		public Sprite IconSprite;
		public Sprite SelectSprite;
	}

	/// <summary>
	/// 設定情報
	/// </summary>
	[SerializeField]
	private MenuSortScriptable _SortScriptable;
	/// <summary>
	/// Static callers reach the configuration through the current instance, so this throws until
	/// some MenuSortPopup has run Awake.
	/// </summary>
	public static MenuSortScriptable SortScriptable { get { return _instance._SortScriptable; } }

	/// <summary>
	/// FilterOffset is padding above the first filter area and below the last one. FilterSpace is
	/// the gap between areas. FilterAreaSpace is extra height added to each area beyond its button
	/// grid.
	/// </summary>
	[SerializeField]
	private int FilterOffset;
	[SerializeField]
	private int FilterSpace;
	[SerializeField]
	private int FilterAreaSpace = 10;
	[SerializeField]
	private RectTransform ViewTrans;
	[SerializeField]
	private GameObject BaseSortButton;
	[SerializeField]
	private GameObject BaseFilterButton;
	[SerializeField]
	private GameObject BaseFilterArea;
	[SerializeField]
	private RectTransform SortView;
	[SerializeField]
	private SortList SortList;
	[SerializeField]
	private RectTransform FilterView;
	/// <summary>
	/// Extra height added to the dialog when the sort section is visible, on top of the section's
	/// own height. FilterSize does the same for the filter section.
	/// </summary>
	[SerializeField]
	private float SortSize = 100;
	[SerializeField]
	private float FilterSize = 100;

	/// <summary>
	/// SetButtonImage uses these four sprites to show, on the caller's sort button, whether any
	/// filter is active.
	/// </summary>
	[SerializeField]
	private Sprite FilterButtonSprite;
	[SerializeField]
	private Sprite FilterButtonSpritePush;
	[SerializeField]
	private Sprite NoFilterButtonSprite;
	[SerializeField]
	private Sprite NoFilterButtonSpritePush;

	/// <summary>
	/// The caller's button, which is relabelled and restyled when the choice is confirmed, then
	/// cleared.
	/// </summary>
	private CommonButton SortButton;

	/// <summary>
	/// コールバック
	/// </summary>
	public System.Action SortCallBack;
	[SerializeField]
	private CommonButton AscButton;
	[SerializeField]
	private GameObject SelectAsc;
	[SerializeField]
	private CommonButton DesButton;
	[SerializeField]
	private GameObject SelectDes;

	/// <summary>
	/// フィルタリストアイコン情報
	/// </summary>
	[SerializeField]
	private FilterIconInfo[] FilterIcons;

	/// <summary>
	/// SortButtonList and FilterButtonList hold every button built by the last CreateButton.
	/// FilterAreaList holds the area objects so they can be destroyed on the next build.
	/// </summary>
	private List<SortButtonInfo> SortButtonList = new List<SortButtonInfo>();
	private List<FilterButtonInfo> FilterButtonList = new List<FilterButtonInfo>();

	/// <summary>
	/// The currently selected filter buttons, in the order they were selected. OnTapSort turns this
	/// list into the saved Names arrays, so that order is kept in the saved data.
	/// </summary>
	private List<FilterButtonInfo> FilterEnableList = new List<FilterButtonInfo>();
	private List<GameObject> FilterAreaList = new List<GameObject>();

	/// <summary>
	/// Working copy edited while the popup is open. Nothing reaches the caller's data until
	/// OnTapSort copies it back, so closing with OnTapClose discards the edits.
	/// </summary>
	private static UserData.SortSaveData.SortInfo EditSortData = new UserData.SortSaveData.SortInfo();

	/// <summary>
	/// Points at the caller's own SortInfo object, not a copy. The popup and the static sort
	/// helpers share it; UpdateSort sets it for CompareSort and nulls it afterwards.
	/// </summary>
	private static UserData.SortSaveData.SortInfo SelectSortData { get; set; }
	private static MenuSortScriptable.SortStateInfo SelectSortInfo { get; set; }
	private Vector2 WindowSize;
	private SortButtonInfo SelectSort;
	private bool isInitialized;
	private static MenuSortPopup _instance;

	/// <summary>
	/// If a second instance wakes, the error is logged but the newer one still replaces _instance.
	/// </summary>
	private void Awake()
	{
		if (null != _instance)
		{
			Debug.LogError("シングルトンのスクリプト「MenuSortPopup」が複数存在するようです。");
		}

		_instance = this;
	}

	private void OnDestory()
	{
		_instance = null;
		EditSortData = null;
		SelectSortData = null;
		SelectSortInfo = null;
	}

	// Use this for initialization
	IEnumerator Start()
	{
		// The dialog's size is cached as the base height; CreateButton adds the sort and filter
		// sections to this value on each build.
		this.isInitialized = false;

		var trans = Dialog.GetComponent<RectTransform>();		
		WindowSize = trans.sizeDelta;

		this.isInitialized = true;
		yield break;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (false == this.isInitialized)
		{
			return;
		}
	}

	void OnDestroy()
	{
		// Only the registered instance tears down its GameObject and clears the static reference,
		// so destroying an older duplicate leaves the current singleton in place.
		if (_instance == this)
		{
			UnityEngine.Object.Destroy(_instance.gameObject);
			_instance = null;
		}
	}

	/// <summary>
	/// Returns silently when no SortStateInfo matches _type. Otherwise the order matters:
	/// SelectSortInfo and SelectSortData must be set before CreateButton reads them, and
	/// SelectSortData must be set before SetAscButton, which returns early without it. Close is
	/// passed as the dialog's close callback.
	/// </summary>
	public void Show(SortType _type , UserData.SortSaveData.SortInfo _sortData , CommonButton _button , System.Action _sortCallback)
	{
		var sortState = Array.Find(SortScriptable.SortStates, delegate(MenuSortScriptable.SortStateInfo _ret) { return _ret.SortType == _type; });
		if (sortState == null)
		{
			return;
		}

		SelectSortInfo = sortState;
		SelectSortData = _sortData;
		this.CopySortData(EditSortData, SelectSortData);
		this.SortButton = _button;
		this.SortCallBack = _sortCallback;

		//ボタン生成
		this.CreateButton();
		//昇降ボタンのセット
		this.SetAscButton(SelectSortData.IsAsc);

		DispGenericDialog_OK(true, ShowStyle.Scale, this.Close);
	}

	/// <summary>
	/// ボタン生成
	/// </summary>
	private void CreateButton()
	{
		//ボタン削除
		foreach (var _button in this.SortButtonList)
		{
			// The object is deactivated as well as destroyed because Destroy only takes effect at
			// the end of the frame, and the new buttons are laid out in the same frame.
			_button.Obj.SetActive(false);
			Destroy(_button.Obj);
		}
		//ボタン削除
		foreach (var filterArea in this.FilterAreaList)
		{
			Destroy(filterArea);
		}

		this.SortButtonList.Clear();
		this.FilterButtonList.Clear();
		this.FilterEnableList.Clear();
		this.FilterAreaList.Clear();

		//ソート項目
		foreach (var sortInfo in SelectSortInfo.SortName)
		{
			// Each sort button is reparented with worldPositionStays false and its position,
			// rotation and scale reset, so the prefab's own transform does not offset the layout
			// that SortList.Reposition applies.
			var buttonObj = Instantiate(this.BaseSortButton);
			var buttonTrans = buttonObj.GetComponent<RectTransform>();
			buttonTrans.SetParent(SortList.GetScrollRect.content, false);
			buttonTrans.anchoredPosition = Vector2.zero;
			buttonTrans.localRotation = Quaternion.identity;
			buttonTrans.localScale = Vector3.one;

			var buttonInfo = new SortButtonInfo();
			buttonInfo.Obj = buttonObj;
			buttonInfo.Select = buttonObj.transform.Find("Select").gameObject; //本当は使いたくないコンポーネント名での検索。。
			buttonInfo.Button = buttonObj.GetComponent<CommonButton>();
			buttonInfo.Text = buttonObj.transform.Find("Text").GetComponent<Text>();
			buttonInfo.Text.text = SortScriptable.SortNames[(int)sortInfo].Text;
			buttonInfo.SortNo = sortInfo;

			this.SortButtonList.Add(buttonInfo);
		}

		// The saved key is highlighted. When it is not among this list's keys, for example
		// SortName.None on first use, the first button is highlighted instead. EditSortData.SortNo
		// is not changed here.
		this.SelectSort = this.SortButtonList.Find(delegate(SortButtonInfo _ret) { return _ret.SortNo == SelectSortData.SortNo; });
		if (SelectSort == null)
		{
			SelectSort = this.SortButtonList[0];
		}
		SelectSort.Select.SetActive(true);

		this.SortList.UpdateScrollSize();
		this.SortList.Reposition();

		//ソートのサイズ
		var sortViewSize = SortView.sizeDelta;
		// The sort section is made exactly as tall as the scroll content after repositioning, so
		// the view does not scroll.
		sortViewSize.y = this.SortList.GetScrollRect.content.sizeDelta.y;
		SortView.sizeDelta = sortViewSize;

		//ソート項目
		SortView.gameObject.SetActive(SelectSortInfo.SortName.Length > 0);

		//フィルタ項目
		Vector2 filterAreaPos = Vector2.zero;
		// Filter areas are stacked downward from y = -FilterOffset, and filterViewSize.y starts at
		// FilterOffset for the top padding.
		filterAreaPos.y -= this.FilterOffset;
		var filterViewSize = this.FilterView.sizeDelta;
		filterViewSize.y = this.FilterOffset;

		foreach (var filterType in SelectSortInfo.FilterState)
		{
			if (filterType == MenuSortPopup.FilterType.UnitRare)
			{
				Debug.Log("絞込みレアメニュー");
			}

			//１エリアを生成
			var fileterInfo = Array.Find(SortScriptable.FilterStates , delegate (MenuSortScriptable.FilterStateInfo _ret) { return _ret.FilterType == filterType; });
			var areaObj = Instantiate(BaseFilterArea);
			var areaTrans = areaObj.GetComponent<RectTransform>();
			areaTrans.SetParent(FilterView, false);
			areaTrans.anchoredPosition = filterAreaPos;
			areaTrans.localRotation = Quaternion.identity;
			areaTrans.localScale = Vector3.one;

			//絞り込みエリアのテキストを設定
			var areaTitle = areaTrans.Find("Text").GetComponent<Text>();
			var filterList = Array.Find(this._SortScriptable.FilterTypes, delegate (MenuSortScriptable.FilterTypeInfo _ret) { return _ret.Type == filterType; });
			if (filterList != null)
			{
				areaTitle.text = filterList.Text;
			}

			this.FilterAreaList.Add(areaObj);

			var filterList2 = areaTrans.Find("Area").GetComponent<SortList>();

			//何がチェックしてあるか。
			var filterInfo = Array.Find(SelectSortData.Filter, delegate (UserData.SortSaveData.SortInfo.FilterInfo _ret) { return _ret.Type == filterType; });

			//フィルタ項目
			foreach (var filterNam in fileterInfo.FilterName)
			{
				//フィルタボタン生成
				var fileterButton = Instantiate(BaseFilterButton);
				var fileterTrans = fileterButton.GetComponent<RectTransform>();
				fileterTrans.SetParent(filterList2.GetScrollRect.content, false);
				fileterTrans.anchoredPosition = Vector2.zero;
				fileterTrans.localRotation = Quaternion.identity;
				fileterTrans.localScale = Vector3.one;
				
				var buttonInfo2 = new FilterButtonInfo();
				buttonInfo2.Obj = fileterButton;
				buttonInfo2.Select = fileterButton.transform.Find("Select").gameObject; //本当は使いたくないコンポーネント名での検索。。
				buttonInfo2.SelectImage = buttonInfo2.Select.GetComponent<Image>();
				buttonInfo2.Image = fileterButton.GetComponent<Image>();
				buttonInfo2.FilterType = filterType;
				buttonInfo2.FilterName = filterNam;

				var filterIcon = Array.Find(this.FilterIcons, delegate (FilterIconInfo _ret) { return _ret.FilterName == filterNam; });
				if (filterIcon != null)
				{
					buttonInfo2.Image.sprite = filterIcon.IconSprite;
					if (filterIcon.SelectSprite != null)
					{
						buttonInfo2.SelectImage.sprite = filterIcon.SelectSprite;
						buttonInfo2.SelectImage.color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						buttonInfo2.SelectImage.sprite = filterIcon.IconSprite;
						buttonInfo2.SelectImage.color = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1f);
					}
					
					buttonInfo2.Image.SetNativeSize();
				}
				this.FilterButtonList.Add(buttonInfo2);

				// Every button starts unselected so both images are set consistently, then is
				// selected if its name appears in the saved Names for this FilterType.
				buttonInfo2.IsSelect = false;

				//初期値
				if (filterInfo != null && Array.Exists(filterInfo.Names, delegate (FilterName _ret) { return _ret == filterNam; }))
				{
						this.FilterEnableList.Add(buttonInfo2);
					buttonInfo2.IsSelect = true;
				}
			}

			filterList2.Width = fileterInfo.FilterWight;
			filterList2.Heigth = fileterInfo.FilterHeight;
			filterList2.Space = fileterInfo.FilterSpace;
			filterList2.Line = fileterInfo.FilterLine;			

			filterList2.UpdateScrollSize();
			filterList2.Reposition();

			//フィルタのエリアサイズ		
			var fliterAreaSize = areaTrans.sizeDelta;
			// Each area is its grid's content height plus FilterAreaSpace. The next area starts
			// below it by that height plus FilterSpace.
			fliterAreaSize.y = filterList2.GetScrollRect.content.sizeDelta.y + this.FilterAreaSpace;
			areaTrans.sizeDelta = fliterAreaSize;

			filterAreaPos.y -= areaTrans.sizeDelta.y + this.FilterSpace;
			filterViewSize.y += fliterAreaSize.y + FilterSpace;
		}

		// Removes the gap added after the last area, then adds bottom padding. Example:
		// FilterOffset 20, FilterSpace 10, areas 100 and 60 give 20 + 110 + 70 - 10 + 20 = 210.
		if (SelectSortInfo.FilterState.Length > 0)
		{
			filterViewSize.y -= FilterSpace;
		}

		filterViewSize.y += this.FilterOffset;
		this.FilterView.sizeDelta = filterViewSize;

		this.FilterView.gameObject.SetActive(SelectSortInfo.FilterState.Length > 0);
		//ウィンドウエリアのサイズ
		var dialogTrans = Dialog.GetComponent<RectTransform>();
		var viewSize = WindowSize;
		if (this.SortView.gameObject.activeSelf)
		{
			viewSize.y += SortView.sizeDelta.y + SortSize;
		}
		if (this.FilterView.gameObject.activeSelf)
		{
			viewSize.y += FilterView.sizeDelta.y + FilterSize;
		}
		dialogTrans.sizeDelta = viewSize;
	}

	/// <summary>
	/// Clearing the shared state makes a later SetAscButton a no-op until the next Show.
	/// </summary>
	private void Close()
	{
		SelectSortData = null;
		SelectSortInfo = null;
	}

	/// <summary>
	/// コピー
	/// </summary>
	/// <param name="_from"></param>
	/// <param name="_to"></param>
	private void CopySortData(UserData.SortSaveData.SortInfo _from , UserData.SortSaveData.SortInfo _to)
	{
		// Despite the names, this copies from _to into _from. New arrays are allocated at every
		// level, so later edits to the target do not change the source's arrays.
		_from.Filter = new UserData.SortSaveData.SortInfo.FilterInfo[_to.Filter.Length];

		for (int i = 0; i < _from.Filter.Length; i++)
		{
			_from.Filter[i] = new UserData.SortSaveData.SortInfo.FilterInfo();
			_from.Filter[i].Type = _to.Filter[i].Type;

			_from.Filter[i].Names = new FilterName[_to.Filter[i].Names.Length];

			for (int j = 0; j < _from.Filter[i].Names.Length; j++)
			{
				_from.Filter[i].Names[j] = _to.Filter[i].Names[j];
			}
		}
		_from.SortNo = _to.SortNo;
		_from.IsAsc = _to.IsAsc;
	}

	/// <summary>
	/// ソートボタンの設定
	/// </summary>
	/// <param name="_button"></param>
	/// <param name="_sortData"></param>
	public static void SetSortButton(SortType _type , UserData.SortSaveData.SortInfo _sortData, CommonButton _button)
	{
		if (_button == null)
		{
			return;
		}

		var data = _sortData;
		if (data.SortNo == SortName.None)
		{
			var findInfo = Array.Find(SortScriptable.SortStates, delegate (MenuSortScriptable.SortStateInfo _ret) { return _ret.SortType == _type; });
			if (findInfo != null)
			{
				data.SortNo = findInfo.SortName[0];
			}
		}

		var sortInfo = Array.Find(SortScriptable.SortNames , delegate(MenuSortScriptable.SortNameInfo _ret) { return _ret.Name == data.SortNo; });

		bool isFilter = false;
		foreach(var filterInfo in data.Filter)
		{
			// The loop stops at the first non-empty Names array, so isFilter ends true if any
			// filter type has a selection.
			isFilter = filterInfo.Names.Length > 0;
			if (isFilter)
			{
				break;
			}
		}

		//フィルタイメージとノーフィルタイメージを切り替える。
		SetButtonImage(_button, isFilter);

		if (sortInfo != null)
		{
			_button.Text = sortInfo.Text;
		}
	}

	/// <summary>
	/// ソートボタンの設定（テキストのみ変更）
	/// </summary>
	/// <param name="_button"></param>
	/// <param name="_sortData"></param>
	public static void SetSortButton(SortType _type, UserData.SortSaveData.SortInfo _sortData , Text _buttonText)
	{
		var data = _sortData;
		if (data.SortNo == SortName.None)
		{
			var findInfo = Array.Find(SortScriptable.SortStates, delegate (MenuSortScriptable.SortStateInfo _ret) { return _ret.SortType == _type; });
			if (findInfo != null)
			{
				data.SortNo = findInfo.SortName[0];
			}
		}

		var sortInfo = Array.Find(SortScriptable.SortNames, delegate (MenuSortScriptable.SortNameInfo _ret) { return _ret.Name == data.SortNo; });
		if (sortInfo != null)
		{
			_buttonText.text = sortInfo.Text;
		}
	}

	/// <summary>
	/// Only EditSortData changes. The newly chosen button is made inactive and the previous one is
	/// reactivated, so the current key cannot be tapped again.
	/// </summary>
	public void OnTapSort(GameObject _obj)
	{
		var data = SortButtonList.Find(delegate(SortButtonInfo _ret) { return _ret.Obj == _obj; });
		EditSortData.SortNo = data.SortNo;

		if (SelectSort != null)
		{
			SelectSort.Select.SetActive(false);
			SelectSort.Button.IsActive = true;
		}
		SelectSort = data;
		SelectSort.Select.SetActive(true);
		SelectSort.Button.IsActive = false;
	}

	public void OnTapFilter(GameObject _obj)
	{
		var data = FilterButtonList.Find(delegate(FilterButtonInfo _ret) { return _ret.Obj == _obj; });
		//　フィルター開放
		if (FilterEnableList.Exists(delegate(FilterButtonInfo _ret) { return _ret.Obj == _obj; }) == true)
		{
			FilterEnableList.Remove(data);
			data.IsSelect = false;
		}
		else
		{
			FilterEnableList.Add(data);
			data.IsSelect = true;
		}
	}

	/// <summary>
	/// SpriteState is a struct, so the copy is edited and then assigned back to the button. The
	/// sprites come from _instance, so a popup instance must exist.
	/// </summary>
	private static void SetButtonImage(CommonButton _button , bool _isFilter)
	{
		var state = _button.Button.spriteState;
		if (_isFilter)
		{
			state.disabledSprite = _instance.FilterButtonSprite;
			state.highlightedSprite = _instance.FilterButtonSprite;
			state.pressedSprite = _instance.FilterButtonSpritePush;
			_button.Button.image.sprite = _instance.FilterButtonSprite;
		}
		else
		{
			state.disabledSprite = _instance.NoFilterButtonSprite;
			state.highlightedSprite = _instance.NoFilterButtonSprite;
			state.pressedSprite = _instance.NoFilterButtonSpritePush;
			_button.Button.image.sprite = _instance.NoFilterButtonSprite;
		}
		_button.Button.spriteState = state;
	}

	public void OnTapSort()
	{
		//並び順の設定
		EditSortData.Filter = new UserData.SortSaveData.SortInfo.FilterInfo[SelectSortInfo.FilterState.Length];
		for (int i = 0; i < SelectSortInfo.FilterState.Length; i++)
		{
			EditSortData.Filter[i] = new UserData.SortSaveData.SortInfo.FilterInfo();
			EditSortData.Filter[i].Type = SelectSortInfo.FilterState[i];
		}

		foreach (var data in EditSortData.Filter)
		{
			var filterTypeions = FilterEnableList.Where(_r => _r.FilterType == data.Type);

			var names = new List<FilterName>();
			foreach (var filter in filterTypeions)
			{
				names.Add(filter.FilterName);
			}
			data.Names = names.ToArray();
		}

		// This writes into the caller's SortInfo object before saving, so the caller sees the new
		// settings on that same object when the callback runs.
		this.CopySortData(SelectSortData, EditSortData);
		UserData.SaveSortData();

		//フィルタイメージとノーフィルタイメージを切り替える。
		var sortName = Array.Find(SortScriptable.SortNames, delegate(MenuSortScriptable.SortNameInfo data) { return data.Name == SelectSortData.SortNo; });

		if (SortButton != null)
		{
			SortButton.Text = sortName.Text;
			// The button shows the filter sprites exactly when at least one icon is selected.
			// SortButton and SortCallBack are nulled so a later close cannot use them again.
			SetButtonImage(SortButton, FilterEnableList.Count > 0);
			SortButton = null;
		}

		if (SortCallBack != null)
		{
			SortCallBack();
			SortCallBack = null;
		}

		OnTapGenericDialogCloseButton();
	}

	public void OnTapClose()
	{
		// The callback is dropped and EditSortData is never copied back, so leaving this way keeps
		// the saved settings unchanged.
		SortCallBack = null;
		OnTapGenericDialogCloseButton();
	}

	/// <summary>
	/// すべて選択
	/// </summary>
	public void OnTapAll()
	{
		// Acts as a toggle: when every filter button is already selected, it clears them all
		// instead. Otherwise only the unselected buttons are added, which avoids duplicates in
		// FilterEnableList.
		if(FilterEnableList.Count == FilterButtonList.Count)
		{
			OnTapReset();
			return;
		}

		foreach(var data in FilterButtonList)
		{
			if (data.IsSelect == false)
			{
				FilterEnableList.Add(data);
				data.IsSelect = true;
			}
		}
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void OnTapReset()
	{
		// Each button's images are reset before the list is cleared, so the display matches the
		// empty selection.
		foreach (var data in FilterEnableList)
		{
			data.IsSelect = false;
		}

		FilterEnableList.Clear();
	}

	/// <summary>
	/// アセンション
	/// </summary>
	public void OnTapAsc()
	{
		this.SetAscButton(true);
	}

	/// <summary>
	/// ディソンション
	/// </summary>
	public void OnTapDes()
	{
		this.SetAscButton(false);
	}

	/// <summary>
	/// 昇順降順ボタン設定
	/// </summary>
	/// <param name="_asc"></param>
	private void SetAscButton(bool _asc)
	{
		// SelectSortData is null outside an open popup, after Close or after UpdateSort, so this
		// returns without touching the buttons. The button for the current direction is made
		// inactive and its marker is shown.
		if (SelectSortData == null)
		{
			return;
		}

		EditSortData.IsAsc = _asc;
		this.AscButton.IsActive = !_asc;
		this.SelectAsc.SetActive(_asc);
		this.DesButton.IsActive = _asc;
		this.SelectDes.SetActive(!_asc);
	}

	/// <summary>
	/// ユニットリストのソート
	/// </summary>
	/// <param name="_List"></param>
	/// <param name="_sortData"></param>
	/// <returns></returns>
	public static System.Collections.Generic.List<CommonMenuUnit> UpdateSortUnit(List<CommonMenuUnit> _List, UserData.SortSaveData.SortInfo _sortData , bool _filter = false)
	{
		// Each typed wrapper below sorts the list and then moves each item to the end of its
		// parent in result order, so the on-screen order of the sibling transforms follows the
		// sorted list.
		SelectSortData = _sortData;

		List<CommonMenuUnit> ret = UpdateSort(_List , SelectSortData , _filter);

		foreach (var item in ret)
		{
			item.transform.SetAsLastSibling();
		}

		return ret;
	}

	/// <summary>
	/// 武器リストのソート
	/// </summary>
	/// <param name="_List"></param>
	/// <param name="_sortData"></param>
	/// <returns></returns>
	public static System.Collections.Generic.List<CommonMenuWeapon> UpdateSortWeapon(List<CommonMenuWeapon> _List, UserData.SortSaveData.SortInfo _sortData, bool _filter = false)
	{
		SelectSortData = _sortData;

		List<CommonMenuWeapon> ret = UpdateSort(_List, SelectSortData, _filter);

		foreach (var item in ret)
		{
			item.transform.SetAsLastSibling();
		}

		return ret;
	}

	/// <summary>
	/// 防具リストのソート
	/// </summary>
	/// <param name="_List"></param>
	/// <param name="_sortData"></param>
	/// <returns></returns>
	public static System.Collections.Generic.List<CommonMenuArmor> UpdateSortArmor(List<CommonMenuArmor> _List, UserData.SortSaveData.SortInfo _sortData, bool _filter = false)
	{
		SelectSortData = _sortData;

		List<CommonMenuArmor> ret = UpdateSort(_List, SelectSortData, _filter);

		foreach(var item in ret)
		{
			item.transform.SetAsLastSibling();
		}

		return ret;
	}

	/// <summary>
	/// アクセサリリストのソート
	/// </summary>
	/// <param name="_List"></param>
	/// <param name="_sortData"></param>
	/// <returns></returns>
	public static System.Collections.Generic.List<CommonMenuAccessory> UpdateSortAccessory(List<CommonMenuAccessory> _List, UserData.SortSaveData.SortInfo _sortData, bool _filter = false)
	{
		SelectSortData = _sortData;

		List<CommonMenuAccessory> ret = UpdateSort(_List, SelectSortData, _filter);

		foreach (var item in ret)
		{
			item.transform.SetAsLastSibling();
		}

		return ret;
	}

	/// <summary>
	/// パートナーリストのソート
	/// </summary>
	/// <param name="_List"></param>
	/// <param name="_sortData"></param>
	/// <returns></returns>
	public static System.Collections.Generic.List<PartnersScrollItem> UpdateSortPartners(List<PartnersScrollItem> _List, UserData.SortSaveData.SortInfo _sortData, bool _filter = false)
	{
		SelectSortData = _sortData;

		List<PartnersScrollItem> ret = UpdateSort(_List, SelectSortData, _filter);

		foreach (var item in ret)
		{
			item.transform.SetAsLastSibling();
		}

		return ret;
	}

	/// <summary>
	/// 協力遠征依頼送信リストのソート
	/// </summary>
	/// <param name="_List"></param>
	/// <param name="_sortData"></param>
	/// <returns></returns>
	public static System.Collections.Generic.List<SendCoopRequestScrollItem> UpdateSortSendCoopRequest(List<SendCoopRequestScrollItem> _List, UserData.SortSaveData.SortInfo _sortData, bool _filter = false)
	{
		SelectSortData = _sortData;

		List<SendCoopRequestScrollItem> ret = UpdateSort(_List, SelectSortData, _filter);

		foreach (var item in ret)
		{
			item.transform.SetAsLastSibling();
		}

		return ret;
	}

	/// <summary>
	/// 協力遠征ルーム検索リストのソート
	/// </summary>
	/// <param name="_List"></param>
	/// <param name="_sortData"></param>
	/// <returns></returns>
	public static System.Collections.Generic.List<CoopRoomSearchScrollItem> UpdateSortSendCoopRequest(List<CoopRoomSearchScrollItem> _List, UserData.SortSaveData.SortInfo _sortData, bool _filter = false)
	{
		SelectSortData = _sortData;

		List<CoopRoomSearchScrollItem> ret = UpdateSort(_List, SelectSortData, _filter);

		foreach (var item in ret)
		{
			item.transform.SetAsLastSibling();
		}

		return ret;
	}

	/// <summary>
	/// 装備リストのソート
	/// </summary>
	/// <param name="_List"></param>
	/// <param name="_sortData"></param>
	/// <returns></returns>
	public static List<CommonMenuBase> UpdateSortEquipment(List<CommonMenuBase> _List, UserData.SortSaveData.SortInfo _sortData, bool _filter = false)
	{
		SelectSortData = _sortData;

		List<CommonMenuBase> ret = UpdateSort(_List, SelectSortData, _filter);

		foreach (var item in ret)
		{
			item.transform.SetAsLastSibling();
		}

		return ret;
	}

	/// <summary>
	/// ソート処理
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="_List">ソートしたい一覧リスト</param>
	/// <param name="_sortData">ソートタイプ</param>
	/// <returns></returns>
	public static List<T> UpdateSort<T>(List<T> _List, UserData.SortSaveData.SortInfo _sortData , bool _filter) where T : IMenuSortEntryBase
	{
		// CompareSort reads the direction from SelectSortData, so it must be set before the Sort
		// calls. It is nulled at the end, which also ends any open popup's use of it.
		SelectSortData = _sortData;

		List<T> retList = new List<T>();
		List<T> filterList = new List<T>();

		// ソート値をセット
		foreach (var item in _List)
		{
			// With _filter set, items that fail the filter are marked with SetFilter(true) but
			// kept. They are sorted separately and appended after the items that pass, so they
			// show last instead of being removed.
			if (_filter)
			{
				//フィルターにかかるか。
				bool isFilter = IsFilter(item , SelectSortData);
				item.SetFilter(isFilter);

				item.MainSortResult = item.GetSort(SelectSortData.SortNo);
				item.SubSortResult = item.GetSubSort();

				if (isFilter)
				{
					//フィルタリング対象
					filterList.Add(item);
				}
				else
				{
					//絞り込み
					retList.Add(item);
				}
			}
			else
			{
				item.MainSortResult = item.GetSort(SelectSortData.SortNo);
				item.SubSortResult = item.GetSubSort();
				retList.Add(item);
			}
		}

		//ソート
		retList.Sort(CompareSort);
		filterList.Sort(CompareSort);

		foreach (var item in filterList)
		{
			retList.Add(item);
		}

		//ソート情報破棄
		SelectSortData = null;
		return retList;
	}

	/// <summary>
	/// Returns true, meaning the item is filtered out, when some filter type has a non-empty
	/// selection and the item matches none of its names. An empty Names array never filters.
	/// Example: rarities {Rare3, Rare4} and an item that matches only Rare5 returns true.
	/// </summary>
	private static bool IsFilter(IMenuSortEntryBase _item , UserData.SortSaveData.SortInfo _sortInfo)
	{
		//絞りこみ
		foreach (var filter in _sortInfo.Filter)
		{
			//絞り込み設定を調べる
			bool isFilter = filter.Names.Length > 0;
			foreach (var filterName in filter.Names)
			{
				//ひとつでも項目にあたいがあったら絞り込み
				if (_item.IsFilter(filter.Type, filterName))
				{
					//絞り込み解除
					isFilter = false;
				}
			}

			//何にもひっかりませんでした。
			if (isFilter)
			{
				return true;
			}
		}

		return false;
	}

	private static int CompareSort<T>(T a, T b) where T : IMenuSortEntryBase
	{
		// Compares the main key first and uses the sub key only on a tie. The result is negated
		// for descending order. Example: main results 5 and 3 give 2, so a sorts after b when
		// ascending and before b when descending.
		int result = (int)(a.MainSortResult - b.MainSortResult);
		if (result == 0)
		{
			result = (a.SubSortResult - b.SubSortResult);
		}

		if (SelectSortData.IsAsc == true)
		{
			return result;
		}

		return -result;
	}

	/// <summary>
	/// 並び順変更
	/// </summary>
	/// <param name="_sortType"></param>
	/// <param name="_sortData"></param>
	public static void SetNextSortNo(SortType _sortType , UserData.SortSaveData.SortInfo _sortData)
	{
		// Steps to the next key configured for _sortType and wraps around. Example with three
		// keys: index 2 gives (2 + 1) % 3 = 0. A key not in the list gives IndexOf -1, so the
		// result is 0, the first key.
		UserData.SortSaveData.SortInfo data = _sortData;
		if (data == null)
		{
			return;
		}

		var index = 0;

		//入れ替え対象
		var sortState = Array.Find(SortScriptable.SortStates , delegate(MenuSortScriptable.SortStateInfo _ret) { return _ret.SortType == _sortType; });

		//何番目か。
		index = (Array.IndexOf(sortState.SortName, data.SortNo) + 1) % sortState.SortName.Length;

		data.SortNo = sortState.SortName[index];
	}
}
