/*
 * Runs the out-of-game main menu as a single scene-level instance. Shared menu state lives in
 * static properties, and one sub-menu prefab at a time is swapped under a parent transform. Each
 * OnTap navigation coroutine takes the IsMenuMove lock, waits for the current sub-menu to confirm
 * leaving, picks the next screen-route id and calls StartNextMenu. StartNextMenu's
 * MenuExecCoroutine fades, waits for _MenuSubID to be cleared, loads and parents the new prefab,
 * then releases the lock. Start loads parties and login data and sets isInitialized; Update's INIT
 * step then opens the first menu, and each frame Update polls the sub-menu and handles Escape.
 * Static Access wrappers let other code start these coroutines, and AccessBanner maps banner kinds
 * to server fetches and screens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;
using NORVIRIX;

/// <summary> MainUIManager </summary>
public class MainMenu : MonoBehaviour {

	// ※定数は増やさない(増やす時は別ファイルを利用)
	private const float MENU_CHANGE_STAY_TIME = 0.3f;   // メニュー切替 待ち時間(Sec)
	/// <summary>
	/// Preference key under which SaveSelectPlayerNumber stores PartyNumber and from which Update's
	/// INIT step reads it back. Renaming it makes previously saved selections unreachable, so the
	/// first entry falls back to party 0.
	/// </summary>
	private const string PrefsKey_SelectPlayerKey = "124sffrDFRsdD34sdf";

	/// <summary> Start メニュー </summary>
	public static MenuEnums.SUB_MENUID StartMenuID = MenuEnums.SUB_MENUID.CNT;
	/// <summary >クエストデータ</summary>
	static private QuestData _QuestData = new QuestData();
	/// <summary> 所持ユニット数 </summary>
	public static int HaveUnitNumber = 0;
	/// <summary> 装備カテゴリ </summary>
	public static MenuEnums.EQUIPMENT_CATEGORY EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.CNT;
	/// <summary> 詳細の装備カテゴリ </summary>
	public static MenuEnums.EQUIPMENT_CATEGORY DetailEquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.CNT;
	/// <summary>
	/// Instance-backed, unlike most menu data here, and reached through the static PartiesEditData
	/// property. Because the field initializer runs per MainMenu object, a freshly loaded menu
	/// starts with a new empty edit set, while purely static properties such as Header or Partys
	/// keep their values across menu instances.
	/// </summary>
	private PartiesEditData _PartiesEditData = new PartiesEditData();
	/// <summary>
	/// Backs the static SoulList property; the getter recreates the list if it has been set to
	/// null, so readers never receive null from SoulList.
	/// </summary>
	private List<Soul> _SoulList = new List<Soul>();
	public AbilityData _AbilityData = new AbilityData();
	public Asterisk _AsteriskData = new Asterisk();

	private static MainMenu _instance = null;		/// <summary> インスタンス </summary>
	private MENUSTATUS _MainStatus;					/// <summary> メニューステータス </summary>
    private MenuEnums.SUB_MENUID _MenuSubID;		/// <summary> メニューID </summary>
	/// <summary>
	/// One-slot queue for the next menu. NONE means the slot is free; StartNextMenu fills it and
	/// MenuExecCoroutine copies it into _MenuSubID and empties it, so only one switch can be
	/// pending at a time.
	/// </summary>
	private MenuEnums.SUB_MENUID _MenuSubIDReq;		/// <summary> メニューリクエストID </summary>
    /// <summary>
    /// Current node in the screen-route graph kept by MenuScreenIDManager. Forward lookups
    /// (GetNextScene), back lookups (SearchMenuPreviousID) and the fade type all key off it. Zero
    /// means no route yet, which makes Update's INIT step open HOME.
    /// </summary>
    private int _ScreenWayId;                       /// <summary> 現在のメニューの画面ID</summary>
	private bool _MenuQuitF = false;				/// <summary> メニュー終了フラグ </summary>
	private bool _isFade = false;					/// <summary> フェードさせるかのフラグ </summary>
	/// <summary>
	/// Stored by MenuExecCoroutine so the static MenuSwiting can later finish the same kind of
	/// switch, e.g. fade back in, and then reset it to NONE.
	/// </summary>
	private MenuEnums.MENU_SWITCHING MenuSwitingType = MenuEnums.MENU_SWITCHING.NONE;

	/// <summary>
	/// Callbacks run in insertion order by OnTapReturnCR each time a back transition passes both
	/// the sub-menu's MenuReturn check and the leave confirmation; null entries are skipped.
	/// </summary>
	private List<Action>		_ReturnButtonListenerList = new List<Action>();
	private UnityEvent 			_AndroidReturnEvent	= new UnityEvent();
	[SerializeField] private CommonButton		_ReturnButton;
	[SerializeField] private RectTransform 		_MenuParent;
	[SerializeField] private RectTransform 		_BackMenuParent;
	[SerializeField] private Transform 			_ThreeDViewParent;
	[SerializeField] private BackGroundManager 	_BackgroundManager;		/// <summary> バックグランド </summary>
	private bool _IsReturnButtonActive = true;

	/// <summary>
	/// Each entry is "SUB_MENUID name|asset name". GetAssetNameByUIType matches the part before the
	/// bar against the enum's ToString, so an entry's prefix must spell the enum member exactly, or
	/// that menu loads with an empty asset name.
	/// </summary>
	private string[] mainMenuPrefabInfos = new string[]{ "WORLD_SELECT|WorldSelect",		/// <summary> ワールド選択 </summary>
														"QUEST_SELECT|QuestSelect",			/// <summary> クエスト選択 </summary>
														"PARTNERS_SELECT|PartnersSelect",	/// <summary> パートナー選択 </summary>
														"QUEST_READY|QuestReady",			/// <summary> クエスト出撃確認 </summary>
														"UNIT_MENU|UnitMenu",				/// <summary> ユニットメニュー </summary>
														"PARTY_LIST|PartyList",				/// <summary> ユニット編成 </summary>
														"EQUIPMENT_CHANGE_UNIT|EquipmentChangeUnit",	/// <summary> 変更するユニットの装備一覧 </summary>
														"EQUIPMENT_SELECT|EquipmentSelect",				/// <summary> 変更先装備選択 </summary>
														"POWERUP_UNIT|PowerUPUnit",							/// <summary> ユニット強化 </summary>
														"CAMPAIGN_QUEST_LIST|CampaignQuestList",			/// <summary> キャンペーン選択 </summary>
														"CAMPAIGN_QUEST_DETAIL|CampaignQuestDetail",		/// <summary> キャンペーン選択 </summary>
														"COOP_QUEST_READY|CoopQuestReady",	/// <summary> クエスト出撃確認 </summary>
														"COOP_ROOM|CoopRoomView",	/// <summary> COOP ROOM </summary>
														"GACHA_LIST|GachaListView",	/// <summary> ガチャリスト </summary>
														"GACHA_DETAIL|GachaDetailView",	/// <summary> ガチャ詳細 </summary>
														"GACHA_RESULT|GachaResultView",	/// <summary> ガチャ結果 </summary>
														"POWERUP_EQUIPMENT_SELECT|PowerUPEquipmentSelect",	/// <summary> ユニット強化素材選択 </summary>
														"POWERUP_EQUIPMENT|PowerUPEquipment",	/// <summary> ユニット強化素材 </summary>
														"EQUIPMENT_SELL|EquipmentSell",	/// <summary> 装備品売却 </summary>
														"HOME|Home",				/// <summary> ホーム </summary>
														"MENU|MenuTopMenu",				/// <summary> メニュー </summary>
														"UNIT_ABILITY_TOP|UnitAbilityTop",		/// <summary> ユニットアビリティトップ </summary>
														"SELECT_ASTERISK_ABILITY|SelectAsteriskAbility",		/// <summary> アビリティ継承 </summary>
														"SELECT_ASTERISK_UNIT|SelectAsteriskUnit",		/// <summary> 継承ユニット選択 </summary>
														"SUGOROKU|Sugoroku",		/// <summary> すごろく </summary>
														"LIMIT_OVER_UNIT|LimitOverUnit",	/// <summary> 限界突破 </summary>
														"UNIT_RELEASE|UnitRelease",	/// <summary> ユニット放流 </summary>
														"FRIEND_LIST|FriendList",	/// <summary> フレンド </summary>
														"MAP_QUEST_LIST|MapQuestList",	/// <summary> マップクエストリスト </summary>
														"MAP_QUEST_DETAIL|MapQuestDetail",	/// <summary> マップクエストリスト </summary>
														"PROFILE|ProfilePopup",	/// <summary> プロフィール </summary>
													   };
    [SerializeField] private CanvasGroup _ParentCanvasGroup = null;   /// <summary> 画面全体のUI有効化</summary>
	[SerializeField] private Camera _MainCamera;		/// <summary> メインカメラ </summary>
	private MainSubMenuBase _UseScene;					/// <summary> 現在使用しているメニュー画面 </summary>
    [SerializeField] private RectTransform _ScreenSize; /// <summary> 現在の画面サイズ </summary>
    /// <summary>
    /// Set only by the MenuModelManager.Init callback in Start. Until then Update returns
    /// immediately, so no menu opens, and MenuInitCallback still accepts a callback.
    /// </summary>
    private bool isInitialized = false;
    /// <summary>
    /// Navigation lock. CheckMoveMenu sets it, and every early exit of an OnTap coroutine clears
    /// it, as does the end of MenuExecCoroutine. If a path leaves it set, all later taps and Escape
    /// are refused.
    /// </summary>
    private bool IsMenuMove = false;	//通信中などで、メニュー遷移できない場合フラグを立てる
	/// <summary>
	/// Single slot: a later MenuInitCallback call before initialization replaces an earlier one. It
	/// runs once, inside the MenuModelManager.Init completion callback.
	/// </summary>
	private Action initCallback;

	/// <summary>
	/// Nulls the selection, detail, gacha, rental and sugoroku statics when the menu object is
	/// destroyed. Header, Partys, QuestArchetypes, UnitList, PassPhrase, QuestMapList and the flags
	/// are not touched here and survive into the next menu visit.
	/// </summary>
	static void OnDestroyMaiMenuData() {
		Rentals = null;
		UnitData = null;
		WeaponData = null;
		ArmorData = null;
		AccessoryData = null;
		GachaData = null;
		GachaListData = null;
		DetailUnitData = null;
		DetailWeaponData = null;
		DetailArmorData = null;
		DetailAccessoryData = null;
		SugorokuData = null;
		SugorokuFacility = null;
	}
	/// <summary> ユーザヘッダ情報 </summary>
	static public FFOAPI.Header Header { get; set; }
	/// <summary>パーティ情報</summary>
	static public FFOAPI.Party[] Partys { get; set; }
	/// <summary> クエスト情報 </summary>
	static public FFOAPI.QuestListReturn.QuestArchetypes[] QuestArchetypes { get; set; }
    /// <summary> クエスト情報(LOCALMASTER) </summary>
    static public MenuQuestMapLocalMaster QuestLocalData{ get; set; }
	/// <summary> クエスト情報 </summary>
	static public string PassPhrase { get; set; }
	/// <summary> レンタル情報 </summary>
	static public FFOAPI.Rental[] Rentals { get; set; }
	/// <summary >クエストデータ</summary>
	static public QuestData QuestData {
		get{
			return _QuestData;
		}
		set{
			_QuestData = value;
		}
    }
	/// <summary>キャンペーンクエスト選択エリア</summary>
	static public int CampaignAreaId { get; set;}
    /// <summary>キャンペーンクエスト選択エリア</summary>
    static public int NextAreaId { get; set;}
	/// <summary> パートナーデータ </summary>
	static public FFOAPI.Rental PartnerData { get; set; }
	/// <summary> 選択したユニット </summary>
	static public FFOAPI.Unit UnitData { get; set; }
	/// <summary> 所持ユニット </summary>
	static public List<FFOAPI.Unit> UnitList { get; set; }
	/// <summary> どのカスタマイズ画面から来たか </summary>
	static public UnitCustmizeManager.Phase CustmizePhase { get; set; }
	/// <summary> 選択した武器 </summary>
	static public FFOAPI.Weapon WeaponData { get; set; }
	/// <summary> 選択した防具 </summary>
	static public FFOAPI.Armor ArmorData { get; set; }
	/// <summary> 選択したアクセサリ </summary>
	static public FFOAPI.Accessory AccessoryData { get; set; }
	/// <summary> 編成情報 </summary>
	static public PartiesEditData PartiesEditData {
		get{
			// Reads through _instance, so it needs a live MainMenu; before Awake or after
			// RemoveInstance this throws.
			return _instance._PartiesEditData;
		}
		set{
			_instance._PartiesEditData = value;
		}
	}
	/// <summary> 詳細にセットするユニットデータ </summary>
	static public FFOAPI.Unit DetailUnitData { get; set; }
	/// <summary> 詳細にセットする武器データ </summary>
	static public FFOAPI.Weapon DetailWeaponData { get; set; }
	/// <summary> 詳細にセットする防具データ </summary>
	static public FFOAPI.Armor DetailArmorData { get; set; }
	/// <summary> 詳細にセットするアクセサリデータ </summary>
	static public FFOAPI.Accessory DetailAccessoryData { get; set; }
	/// <summary> ガチャリストデータ </summary>
	static public FFOAPI.GachaListReturn GachaListData { get; set; }
	/// <summary> ガチャ </summary>
	static public FFOAPI.Gacha GachaData { get; set; }
	/// <summary> 無料チケットでまわしているガチャID </summary>
	static public int TicketGachaID { get; set; }
	/// <summary> クエスト選択が直前がコープ出会ったか </summary>
	static public bool CoopPassRoom { get; set; }
	/// <summary> エリア選択アニメーション  </summary>
	static public bool IsAreaAnime { get; set; }
	/// <summary> クエストアニメーション </summary>
	static public bool IsQuestAnime { get; set; }
	/// <summary> フレンド申請中から来たフラグ </summary>
	static public bool IsFrinedRequestView { get; set; }
	/// <summary> アビリティ用魂 </summary>
	static public List<Soul> SoulList {
		get {
		    // Lazily replaces a null list so callers can always Add to the result; the other
		    // instance-backed properties below follow the same pattern.
		    if (_instance._SoulList == null)
			{
				_instance._SoulList = new List<Soul>();
			}
			return _instance._SoulList;
		}
		set {
			_instance._SoulList = value;
		    
		}
	}

	/// <summary> アビリティ </summary>
	static public AbilityData AbilityData {
		get {
		    if (_instance._AbilityData == null)
		    {
		        _instance._AbilityData = new AbilityData();
		    }

		    return _instance._AbilityData;
		}
		set {
			_instance._AbilityData = value;
		    
		}
	}

	/// <summary> 継承アビリティ </summary>
	static public Asterisk AsteriskData {
		get {
		    if (_instance._AsteriskData == null)
		    {
		        _instance._AsteriskData = new Asterisk();
		    }

		    return _instance._AsteriskData;
		}
		set {
			_instance._AsteriskData = value;
		    
		}
	}

	/// <summary> すごろくデータ </summary>
	static public SugorokuDataReturn SugorokuData{ get; set; }
	/// <summary> すごろくの施設データ </summary>
	static public SugorokuFacilityReturn SugorokuFacility{ get; set; }
	
	/// <summary> 選択中のプレイヤー数値 </summary>
	static public int PartyNumber
	{
		get
		{
			return _PartyNumber;
		}
		set
		{
			// Every assignment is written to preferences at once through SaveSelectPlayerNumber,
			// so setting this before Awake fails on the null _instance.
			_PartyNumber = value;
			_instance.SaveSelectPlayerNumber();
		}
	}
	static private int _PartyNumber = 0;

	/// <summary> 選択中のプレイヤーデータ </summary>
	static public Party SelectedParty
	{
		get
		{
			// Guards only the upper bound. With three parties, PartyNumber 3 yields null while 0
			// to 2 return that party; Partys itself must already be loaded.
			if( Partys.Length <= PartyNumber )
			{
				return null;
			}
			return Partys[ PartyNumber ];
		}
	}
	/// <summary>
	/// Static and not reset by OnDestroyMaiMenuData, so its contents outlive a destroyed menu.
	/// </summary>
	public static List<FFOAPI.MapQuest> QuestMapList = new List<FFOAPI.MapQuest>();
	/// <summary>
	/// 外部からの強制実行メニューモードクリア
	/// </summary>
	/// <param name="_callobj"> 呼び出し元 </param>
	static public void ExitMenuMode( GameObject _callobj ) {
		Debug.Log( "<< 現在の実行メニューモードクリア >> : " + _callobj.name );
		// Clearing _MenuSubID to NONE is what ends the wait loop in MenuExecCoroutine, letting a
		// queued menu switch go ahead; _callobj is only used for the log and must not be null.
		_instance._MenuSubID = MenuEnums.SUB_MENUID.NONE;
	}

    /// <summary>
    ///  外部アクセス(ホーム画面)
    /// </summary>
    static public void AccessHome()
    {
        Debug.Log("==>>　外部参照ホーム移行");
        // Like the other Access wrappers below, this returns at once and runs the matching OnTap
        // coroutine on the instance. The transition can still be refused there by the IsMenuMove
        // lock, by the current sub-menu, or by a missing route.
        _instance.StartCoroutine(_instance.OnTapHome());
    }

    /// <summary>
    ///  外部アクセス(ワールド選択)
    /// </summary>
    static public void AccessWorldSelect() {
		Debug.Log( "==>> 外部参照ワールド選択移行" );
		_instance.StartCoroutine( _instance.OnTapWorldSelect() );
    }
    
    /// <summary>
    ///  外部アクセス(クエスト選択)
    /// </summary>
    static public void AccessQuestSelect()
 	{
		Debug.Log( "==>> 外部参照クエスト選択移行" );
		_instance.StartCoroutine( _instance.OnTapQuestSelect() );
    }
    
    /// <summary>
    ///  外部アクセス(パートナー選択)
    /// </summary>
    static public void AccessPartnersSelect()
    {
		Debug.Log( "==>> 外部参照パートナー選択移行" );
		_instance.StartCoroutine( _instance.OnTapPartnersSelect() );
    }
    
    /// <summary>
    ///  外部アクセス(クエスト出撃)
    /// </summary>
    static public void AccessQuestReady()
    {
		Debug.Log( "==>> 外部参照クエスト準備画面" );
		_instance.StartCoroutine( _instance.OnTapQuestReady() );
    }

	/// <summary>
	/// スペシャルクエストリスト
	/// </summary>
    static public void AccessCampaignQuestList()
    {
		Debug.Log("外部参照スペシャルクエスト移行");
		_instance.StartCoroutine(_instance.OnTapCampaignQuestList());
    }
    /// <summary>
    /// スペシャルクエスト詳細へ.
    /// </summary>
    static public void AccessCampaignQuestDetail()
    {
		Debug.Log("外部参照スペシャルクエスト移行");
		_instance.StartCoroutine(_instance.OnTapCampaignQuestDetail());
    }

	/// <summary>
	/// ユニットメニュー
	/// </summary>
    static public void AccessUnitMenu() {
		Debug.Log( "外部参照ユニットメニュー" );
		_instance.StartCoroutine( _instance.OnTapUnitMenu() );
    }
    
    /// <summary>
    ///  外部アクセスガチャリストボタン
    /// </summary>
    static public void AccessGachaView()
    {
		Debug.Log( "外部参照ガチャ" );
		_instance.StartCoroutine( _instance.OnTapGachaView() );
    }
    /// <summary>
    /// ガチャ詳細
    /// </summary>
    static public void AccessGachaDetail()
    {
		Debug.Log( "外部参照ガチャ" );
		_instance.StartCoroutine( _instance.OnTapGachaDetail() );
    }
    static public void AccessGachaResult()
    {
		Debug.Log( "外部参照ガチャ" );
		_instance.StartCoroutine( _instance.OnTapGachaResult() );
    }
	/// <summary> パーティ一覧 </summary>
    static public void AccessPartyList()
    {
		Debug.Log("外部参照パーティ一覧");
		_instance.StartCoroutine(_instance.OnTapPartyList());
    }

	static public void AccessEquipmentChangeUnit() {
		Debug.Log(" 外部参照装備を変更するユニットの装備一覧" );
		_instance.StartCoroutine(_instance.OnTapEquipmentChangeUnit());
	}

	static public void AccessEquipmentSelect() {
		Debug.Log("変更先の装備を選択する");
		_instance.StartCoroutine(_instance.OnTapEquipmentSelect());
	}
    
	/// <summary>
	/// ユニット強化画面
	/// </summary>
    static public void AccessPowerUpUnit()
    {
		Debug.Log("外部参照ユニット強化画面");
		_instance.StartCoroutine(_instance.OnTapPowerUpUnit());
    }

    /// <summary> クエスト選択 </summary>
    static public void AccessCoopQuestReady()
    {
		Debug.Log("外部参照コープクエスト準備");
        _instance.StartCoroutine(_instance.OnTapCoopQuestReady());
    }

    /// <summary>
    ///  COOP ROM画面を移行
    /// </summary>
    static public void AccessCoopRoom()
    {
		Debug.Log("外部参照コープルーム");
		_instance.StartCoroutine(_instance.OnTapCoopRoom());
    }

	/// <summary>
	/// 戻るボタン
	/// </summary>
    static public void AccessReturn()
    {
		Debug.Log("外部参照戻るボタン");
		// Unlike the other wrappers, this calls OnTapReturnButton, which starts OnTapReturnCR, so
		// Escape in Update and header back buttons share one back path.
		_instance.OnTapReturnButton();
    }

	/// <summary>
	/// 強化装備選択
	/// </summary>
	static public void AccessPowerUpEquipmentSelect()
	{
		Debug.Log("強化装備選択");
		_instance.StartCoroutine(_instance.OnTapPowerUPEquipmentSelect());
	}

	/// <summary>
	/// 強化装備
	/// </summary>
	static public void AccessPowerUpEquipment()
	{
		Debug.Log("強化装備");
		_instance.StartCoroutine(_instance.OnTapPowerUPEquipment());
	}

	/// <summary>
	/// 外部参照装備売却
	/// </summary>
	static public void AccessEquipmentSell()
	{
		Debug.Log("外部参照装備売却");
		_instance.StartCoroutine(_instance.OnTapEquipmentSell());
	}

	/// <summary>
	/// メニュー
	/// </summary>
	static public void AccessMenuTopMenu()
    {
        Debug.Log("メニュー");
        _instance.StartCoroutine(_instance.OnTapMenuTopMenu());
    }

	/// <summary>
	/// ユニットアビリティトップ
	/// </summary>
	static public void AccessUnitAbilityTop()
	{
		Debug.Log("ユニットのアビリティトップ");
		_instance.StartCoroutine(_instance.OnTapUnitAbilityTop());
	}

	/// <summary>
	/// アビリティ継承
	/// </summary>
	static public void AccessSelectAsteriskAbility() {
		Debug.Log("継承アビリティの選択");
		_instance.StartCoroutine(_instance.OnTapSelectAstriskAbility());
	}

	/// <summary>
	/// 継承ユニット選択
	/// </summary>
	static public void AccessSelectAsteriskUnit()
	{
		Debug.Log("継承ユニットの選択");
		_instance.StartCoroutine(_instance.OnTapSelectAstriskUnit());
	}

	/// <summary>
	/// すごろく
	/// </summary>
	static public void AccessSugoroku()
	{
		Debug.Log("すごろく");
		_instance.StartCoroutine(_instance.OnTapSugoroku());
	}
	/// <summary>
	/// 限界突破
	/// </summary>
	static public void AccessLimitOverUnit() {
		Debug.Log("限界突破");
		_instance.StartCoroutine(_instance.OnTapLimitOverUnit());
	}
	/// <summary>
	/// ユニット放流
	/// </summary>
	static public void AccessUnitRelease() {
		Debug.Log("ユニット放流");
		_instance.StartCoroutine(_instance.OnTapUnitRelease());
	}
	
	/// <summary>
	/// フレンド
	/// </summary>
	static public void AccessFriendList() {
		Debug.Log("フレンド");
		_instance.StartCoroutine(_instance.OnTapFriendList());
	}
	
	/// <summary>
	/// プロフィール
	/// </summary>
	static public void AccessProfile(){
		Debug.Log("プロフィール");
		_instance.StartCoroutine(_instance.OnTapProfile());
	}
	
	/// <summary>
	/// マップクエスト
	/// </summary>
	static public void AccessMapQuestList(){
		Debug.Log("マップクエストリスト");
		_instance.StartCoroutine(_instance.OnTapMapQuestList());
	}
	
	/// <summary>
	/// マップクエスト
	/// </summary>
	static public void AccessMapQuestDetail(){
		Debug.Log("マップクエスト詳細");
		_instance.StartCoroutine(_instance.OnTapMapQuestDetail());
	}

	/// <summary>
	/// Opens whatever a banner points at. _kind picks the branch, _id is a gacha, sugoroku, area or
	/// news id depending on the branch, and _variable1 and _variable2 carry a URL or quest id and a
	/// difficulty key. An unknown _kind matches no case and does nothing. _callback is only used as
	/// the OK action of the EVENT branch's error dialog.
	/// </summary>
	static public void AccessBanner(string _kind, Action _callback, int _id = 0, string _variable1 = "", string _variable2 = "") 
	{
		switch( _kind )
		{
		// ガチャ
		case "GACHA":

			// データがない
			if (_id == 0)
			{
				Debug.LogWarning("ガチャIDが０です:::" + _id) ;
				AccessGachaView();
				break;
			}

			LoadingAnimetion.Start(string.Empty, false);

			// The list response refreshes the header first; the loading overlay is closed before
			// the search, so both outcomes below start from a closed overlay.
			HttpLitJsonRequest.GachaList((_ret) => 
			                             {
				MainMenuCommonManager.AceessHeader(_ret.header);
				LoadingAnimetion.End();
				// Area gachas are searched first and event gachas only if no area gacha has that
				// id; for id 12 present in both, the area entry wins.
				Gacha _res = Array.Find(_ret.gachas.area_gacha, (_gacha) => { return _gacha.id == _id; });
				if (_res == null)
					_res = Array.Find(_ret.gachas.event_gacha, (_gacha) => { return _gacha.id == _id; });

				if (_res != null)
				{
					// The unit count and the whole list response are stored before opening the
					// detail, which reads GachaData and GachaListData from these statics.
					HaveUnitNumber = _ret.units.Length;
					GachaListData = _ret;
					GachaData = _res;
					AccessGachaDetail();
				}
				else
				{
					AccessGachaView();
				}
			});
			break;
		
		// すごろく
		case "SUGOROKU":


			// The local master lookup runs before the id test. Either a zero id or a missing
			// sugoroku entry sends the player to the plain sugoroku screen.
			sugorokusItem sugoroku = LocalMasterDataManager.GetSugorokus(_id);
			// データがない
			if (_id == 0 || sugoroku == null)
			{
				Debug.LogWarning("すごろくデータがありません or IDが０です:::" + _id) ;
				AccessSugoroku();
				break;
			}
			
			LoadingAnimetion.Start(string.Empty, false);
			// 日付が変わっていたら戻る
			CoroutineManager.StartCR( CheckLogin( ( _r ) => {
				
				// ログインしています
				if( ! _r )
				{
					// The screen is opened only after the server confirms the shift, and loading
					// is closed after the Access call has queued the transition.
					HttpLitJsonRequest.SugorokuShift(_id, (_ret) => 
					                                 {
						AccessSugoroku();
						LoadingAnimetion.End();
					});
				}
				else
				{
					LoadingAnimetion.End();		// 再度通信エラーが返ってくる為ローディングを閉じる
				}
			} ) );
			break;
			
		// イベントクエスト
		case "EVENT":

			if (_id == 0)
			{
				Debug.LogWarning("クエストIDが０です:::" + _id) ;
				AccessCampaignQuestList();
				break;
			}

			LoadingAnimetion.Start(string.Empty, false);
			HttpLitJsonRequest.QuestList(_id, (_ret) =>
			                             {
				// A null response returns to the event list. A present but empty archetype array
				// means the event has ended and shows the OK dialog instead. A null archetype
				// array skips both and falls through to the success branch.
				if( _ret == null)
				{
					LoadingAnimetion.End();
					AccessCampaignQuestList();
				}
				else if(_ret.quest_archetypes != null && _ret.quest_archetypes.Length == 0)
				{
					LoadingAnimetion.End();
					GlobalDialog.DispGenericDialog_OK( TextManager.GetOutGameTextByLabel("txt_t_EventError"), TextManager.GetOutGameTextByLabel("txt_w_EventTimeOver"), false, _callback);
				}
				else
				{
					// All quest-related statics are filled before AccessCampaignQuestDetail so the
					// detail screen reads this event's data; CampaignAreaId keeps the banner id
					// for later screens.
					CampaignAreaId = _id;
					QuestArchetypes = _ret.quest_archetypes;
					Partys = _ret.parties;
					PassPhrase = _ret.pass_phrase;
					Rentals = _ret.rentals;
					MainMenuCommonManager.AceessHeader(_ret.header);
					AccessCampaignQuestDetail();
					LoadingAnimetion.End();
				}
			});
			break;
		
		// イベントクエストリスト
		case "EVENTLIST":
			AccessCampaignQuestList();
			break;
		
		// ガチャリスト
		case "GACHALIST":
			AccessGachaView();
			break;
			
			// アイテムポップアップ
		case "ITEM":
			MenuPopupManager.ShowItemPopup(MenuItemPopup.ViewItemType.All);
			break;
			
			// マップ
		case "MAP":
			AccessMapQuestList();
			break;
			
			// ニュースポップアップ　ポスト型
		case "NEWS":
			MenuPopupManager.ShowNewsPopup(_id, null); 
			break;
			
			// WEBビューポップアップ
		case "WEBVIEW":
			MenuPopupManager.ShowWebViewPopup(_variable1);
			break;
			
			// WEBビューポップアップ(POST接続)
		case "WEBVIEW_POSTSID":
			// The current session id is posted under the "sid" form key, so the web page opens in
			// the same logged-in session.
			Dictionary<string, string> _PostSID_Param = new Dictionary<string, string>();
            _PostSID_Param.Add("sid", HttpLitJsonRequest.SessionID);
			MenuPopupManager.ShowWebViewPopup(_variable1, false, _PostSID_Param ); 
			break;
			
			// ブラウザ
		case "BROWSER":
			// BROWSER and AREA are accepted kinds with no action here, so such banners do nothing
			// when tapped.
			break;
			
			// エリア
		case "AREA":
			break;
			
			// クエストを直接指定
		case "QUEST":
			// Area and quest ids go to UserData.QuestData, while difficulty goes to
			// MainMenu.QuestData. A non-numeric _variable1 leaves the previous QuestId in place.
			// _variable2 must be a key of DIFFICULTY_STRING_TO_ENUM, or the dictionary indexer
			// throws before AccessQuestSelect runs.
			UserData.QuestData.AreaId = _id;
			int myId;
            if(int.TryParse(_variable1, out myId))
                UserData.QuestData.QuestId = myId;
			QuestData.Defficulty = MainMenuConst.DIFFICULTY_STRING_TO_ENUM[_variable2];
			AccessQuestSelect();
			break;
		}

    }
    
    /// <summary>
    /// チュートリアルへ誘う.
    /// </summary>
    static public Coroutine AccessTutorial(TutorialSequence.MustTutorialStates _tutorial, bool _isShow = true)
    {
        // Runs on CoroutineManager rather than on this object, so the sequence keeps going even
        // while no MainMenu exists yet.
        return CoroutineManager.StartCR(AccessTutorialCR(_tutorial, _isShow));
    }

    static public IEnumerator AccessTutorialCR(TutorialSequence.MustTutorialStates _tutorial, bool _isShow)
    {
        // Without a menu instance it fades out and loads the tutorial main menu, then falls
        // through to wait for that new menu's first sub-menu.
        if (_instance == null)
        {
            yield return GlobalFade.FadeOut( 0.5f ); 
            FFO.GoToTutorialMainMenu();
        }

        bool isEnd = false;
        // The tutorial needs a live sub-menu to receive steps, so nothing starts until the first
        // prefab has been loaded and assigned.
        while (UseScene == null)
        {
            yield return null;
        }
        // Each step from the tutorial manager goes to the current sub-menu; a null step both tells
        // the sub-menu the sequence is over and sets isEnd, which ends the final wait below.
        OutgameTutorialManager.StartMust(_tutorial, (_ret) =>
        {
            UseScene.NextTutorialView(_ret);
            if (_ret == null)
            {
                isEnd = true;
            }
        });

        // Waits until the sub-menu has left its INIT status, then optionally shows the tutorial
        // and kicks the sub-menu once with null before waiting for the end signal.
        while (!IsInitEnd())
        {
            yield return null;
        }

        if (_isShow)
        {
            OutgameTutorialManager.Show();
        }

        UseScene.NextTutorialView(null);

        while (!isEnd)
        {
            yield return null;
        }

        yield return null;
    }

	/// <summary>
	/// ログインチェック.
	/// </summary>
	static public IEnumerator CheckLogin(Action<bool> _callback)
	{
		// 日付チェック
		yield return HttpLitJsonRequest.DateCheck( (_r) => 
		                                    {
			// 日付が変わっている
			if( _r.is_change_date ) 
			{
				// On a date change the loading overlay is closed before the date-change dialog is
				// shown. The callback then always receives the flag, so callers must treat true as
				// "stop here".
				LoadingAnimetion.End();
				GlobalDialog.DateChangeDialog();
			}
			_callback( _r.is_change_date );
		} );
	}

	/// <summary>
    /// ホーム
	/// </summary>
    public IEnumerator OnTapHome()
    {
        // Shared shape of every OnTap coroutine: take the lock or quit, wait for the current
        // sub-menu's leave confirmation, and release the lock if leaving is not permitted. This
        // one then pins a fixed route id and starts the switch. UseScene must be non-null here
        // because GetIsPermitMenuChange is read without a check.
        if (!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>> ホーム");
        // Home is entered at one fixed route id whatever screen it is left from, so no
        // GetNextScene lookup is needed and the request can never be refused for lack of a route.
        _ScreenWayId = 52;
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
        StartNextMenu(MenuEnums.SUB_MENUID.HOME, type);
    }

	/// <summary>
	/// ワールド選択
	/// </summary>
	public IEnumerator OnTapWorldSelect()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>> ワールド選択ボタン");
        
        _ScreenWayId = 1;
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.WORLD_SELECT, type);
    }
    
    /// <summary>
    /// クエスト選択
    /// </summary>
    public IEnumerator OnTapQuestSelect()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>> クエスト選択ボタン");
        
        _ScreenWayId = 2;
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.QUEST_SELECT, type);
    }
    
    /// <summary>
    /// パートナー選択
    /// </summary>
    public IEnumerator OnTapPartnersSelect()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>>パートナーセレクト");
        // The next route id is derived from the current one. When the route table has no edge to
        // PARTNERS_SELECT from here, the tap is cancelled and the lock released rather than
        // opening the screen out of route.
        MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.PARTNERS_SELECT);
        if(_scene != null)
            _ScreenWayId = _scene.ID;
        else
        {
            IsMenuMove = false;
            yield break;
        }
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.PARTNERS_SELECT, type);
    }
    
    /// <summary>
    /// クエスト出撃
    /// </summary>
    public IEnumerator OnTapQuestReady()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>>クエスト出撃");
        MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.QUEST_READY);
        if(_scene != null)
            _ScreenWayId = _scene.ID;
        else
        {
            IsMenuMove = false;
            yield break;
        }
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.QUEST_READY, type );
    }

	/// <summary> キャンペーンクエストリスト </summary>
	public IEnumerator OnTapCampaignQuestList()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("=>> スペシャルクエストボタン");
		// Campaign list, campaign detail and the coop room fall back to a fixed route id instead
		// of cancelling, so a banner can open them from any screen.
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_LIST);
        if(_scene != null)
            _ScreenWayId = _scene.ID;
        else
        {
            _ScreenWayId = 87;
        }
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_LIST, type ); 
    }

    /// <summary> スペシャルクエスト詳細 </summary>
	public IEnumerator OnTapCampaignQuestDetail()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("=>> スペシャルクエストボタン");
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_DETAIL);
        if(_scene != null)
            _ScreenWayId = _scene.ID;
        else
        {
            _ScreenWayId = 75;
        }
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_DETAIL, type );
    }
    
	/// <summary>
	/// ユニットメニュー
	/// </summary>
    public IEnumerator OnTapUnitMenu()
    {
        if (!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>> ユニットメニューボタン");
        
        _ScreenWayId = 9;
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.UNIT_MENU, type );
    }
    
    /// <summary>
    ///  ガチャリストボタン
    /// </summary>
    public IEnumerator OnTapGachaView()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>> ガチャリストボタン");
        _ScreenWayId = 33;
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.GACHA_LIST, type);
    }
    
    /// <summary>
    ///  ガチャ詳細
    /// </summary>
    public IEnumerator OnTapGachaDetail()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>> ガチャ詳細ボタン");
        _ScreenWayId = 36;
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.GACHA_DETAIL, type );
    }
    
    /// <summary>
    ///  ガチャリザルトボタン
    /// </summary>
    public IEnumerator OnTapGachaResult()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>> ガチャリザルトボタン");
        _ScreenWayId = 37;
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.GACHA_RESULT, type );
    }
    
	/// <summary>
	/// パーティ一覧
	/// </summary>
    public IEnumerator OnTapPartyList()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("==>> ユニット編成");
        // Only route 9 or 17 moves to route 10. From any other origin the current id is kept, the
        // log notes the unusual origin, and the list still opens with that id's switch type.
        switch (_ScreenWayId)
        {
            case 9:     _ScreenWayId = 10;
                break;
            case 17:    _ScreenWayId = 10;
                break;
            default:    Debug.Log("そこからの遷移は適正ではありません");
                break;
        }
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.PARTY_LIST, type );
    }

	/// <summary>
	/// 変更するユニットの装備一覧
	/// </summary>
	public IEnumerator OnTapEquipmentChangeUnit()
	{
		if(!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		// Passes true as the extra GetNextScene argument, like the power-up, coop, limit-over,
		// release, friend and map-detail paths; the profile and partner paths omit it.
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT, true);
		if(_scene != null)
			_ScreenWayId = _scene.ID;
		else
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("ユニットの装備を変更する");
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT, type );
	}
	
	/// <summary>
	/// 変更先の装備を選択する
	/// </summary>
	public IEnumerator OnTapEquipmentSelect()
	{
		if(!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("変更先の装備を選択する");
		switch (_ScreenWayId)
		{
		// Route 12 maps to 13 and route 55 to 56; other origins keep their id and only log.
		case 12:     _ScreenWayId = 13;
			break;
		case 55:    _ScreenWayId = 56;
			break;
		default:    Debug.Log("そこからの遷移は適正ではありません");
			break;
		}
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.EQUIPMENT_SELECT, type );
	}
	
	/// <summary>
	///  ユニット強化
	/// </summary>
    public IEnumerator OnTapPowerUpUnit()
    {
        if(!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.POWERUP_UNIT, true);
        if(_scene != null)
            _ScreenWayId = _scene.ID;
        else
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("ユニット強化");
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.POWERUP_UNIT, type );
    }
	
	/// <summary>
	/// クエスト出撃
	/// </summary>
    public IEnumerator OnTapCoopQuestReady()
    {
        if (!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("COOP クエスト準備画面");
        MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.COOP_QUEST_READY, true);
        if (_scene != null)
            _ScreenWayId = _scene.ID;
        else
        {
            IsMenuMove = false;
            yield break;
        }
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.COOP_QUEST_READY, type );
    }

    /// <summary>
    /// COOP ROOM
    /// </summary>
    public IEnumerator OnTapCoopRoom()
    {
        if (!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("COOP ROOM画面");
        MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.COOP_ROOM, true);
        if (_scene != null)
            _ScreenWayId = _scene.ID;
        else
        {
            _ScreenWayId = 94;
        }
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
        StartNextMenu(MenuEnums.SUB_MENUID.COOP_ROOM, type);
    }

	/// <summary>
	/// 外部参照強化装備選択
	/// </summary>
	public IEnumerator OnTapPowerUPEquipmentSelect()
	{
		if(!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("強化装備選択");
		switch (_ScreenWayId)
		{
		// Only route 9 reaches this screen's route 40; POWERUP_EQUIPMENT below in turn only remaps
		// from 40 to 41.
		case 9:    
			_ScreenWayId = 40;
			break;
		default:    
			Debug.Log("そこからの遷移は適正ではありません");
			break;
		}
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT_SELECT, type);
	}
	
	/// <summary>
	/// 外部参照強化装備
	/// </summary>
	public IEnumerator OnTapPowerUPEquipment()
	{
		if(!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		switch (_ScreenWayId)
		{
		case 40:    
			_ScreenWayId = 41;
			break;
		default:    
			Debug.Log("そこからの遷移は適正ではありません");
			break;
		}
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT, type);
	}
	
	/// <summary>
	/// 外部参照装備売却
	/// </summary>
	public IEnumerator OnTapEquipmentSell()
	{
		if(!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("装備売却");
		switch (_ScreenWayId)
		{
		case 9:    
			_ScreenWayId = 45;
			break;
		default:    
			Debug.Log("そこからの遷移は適正ではありません");
			break;
		}
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.EQUIPMENT_SELL,type);
	}
	
	/// <summary>
    /// 外部参照メニュー
    /// </summary>
    public IEnumerator OnTapMenuTopMenu()
    {
        if (!CheckMoveMenu())
            yield break;
        yield return MoveCheckConfimation();
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }
        Debug.Log("メニュー画面");
        _ScreenWayId = 58;
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.MENU, type);
    }

	/// <summary>
	/// ユニットのアビリティトップ
	/// </summary>
	public IEnumerator OnTapUnitAbilityTop()
	{
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
	    // Origins fold into two ability-top routes. For example, 9, 12, 54, 68 or 71 give 64,
	    // while 10, 53, 55, 69 or 72 give 65. The inheritance screens then move 64 to 66 and 65 to
	    // 67, and the unit picker moves 66 to 68 and 67 to 69.
	    switch (_ScreenWayId)
	    {
            case 9:     _ScreenWayId = 64;
                break;
            case 54:    _ScreenWayId = 64;
                break;
            case 71:    _ScreenWayId = 64;
                break;
            case 12:    _ScreenWayId = 64;
                break;
            case 10:    _ScreenWayId = 65;
                break;
            case 53:    _ScreenWayId = 65;
                break;
            case 72:    _ScreenWayId = 65;
                break;
            case 55:    _ScreenWayId = 65;
                break;
            case 68:    _ScreenWayId = 64;
                break;
            case 69:    _ScreenWayId = 65;
                break;
            default:    Debug.Log("そこからの遷移は適正ではありません");
                break;
	    }
		Debug.Log("ユニットのアビリティトップ");
	    MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
        StartNextMenu(MenuEnums.SUB_MENUID.UNIT_ABILITY_TOP, type);
	}

	/// <summary>
	/// 継承アビリティ
	/// </summary>
	public IEnumerator OnTapSelectAstriskAbility()
	{
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
	    
	    switch (_ScreenWayId)
	    {
            case 64:     _ScreenWayId = 66;
            break;
            case 65:    _ScreenWayId = 67;
            break;
            default:   Debug.Log("そこからの遷移は適正ではありません");
                break;
	    }
		Debug.Log("ユニットのアビリティトップ");
	    MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu( MenuEnums.SUB_MENUID.SELECT_ASTERISK_ABILITY, type );
	}

	/// <summary>
	/// 継承ユニット
	/// </summary>
	public IEnumerator OnTapSelectAstriskUnit()
	{
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
	    
	    switch (_ScreenWayId)
	    {
            case 66:     _ScreenWayId = 68;
            break;
            case 67:    _ScreenWayId = 69;
            break;
            default:   Debug.Log("そこからの遷移は適正ではありません");
                break;
	    }
		Debug.Log("ユニットのアビリティトップ");
	    MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.SELECT_ASTERISK_UNIT, type);
	}

	/// <summary>
	/// すごろく
	/// </summary>
	public IEnumerator OnTapSugoroku()
	{
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		// The only OnTap coroutine that tolerates having no current sub-menu: it treats a missing
		// scene like a refusal and releases the lock.
		if ( UseScene == null || !UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}

		_ScreenWayId = 70;
		Debug.Log("ユニットのアビリティトップ");
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.SUGOROKU, type);
	}

	/// <summary>
	/// 限界突破
	/// </summary>
	public IEnumerator OnTapLimitOverUnit()
	{
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT, true);
		if(_scene != null)
			_ScreenWayId = _scene.ID;
		else
		{
			IsMenuMove = false;
			yield break;
		}

		Debug.Log("限界突破");
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT, type);
	}

	/// <summary>
	/// ユニット放流
	/// </summary>
	public IEnumerator OnTapUnitRelease()
	{
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.UNIT_RELEASE, true);
		if(_scene != null)
			_ScreenWayId = _scene.ID;
		else
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("ユニット放流");
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.UNIT_RELEASE, type);
	}
	
	public IEnumerator OnTapFriendList(){
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.FRIEND_LIST, true);
		if(_scene != null)
			_ScreenWayId = _scene.ID;
		else
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("フレンド");
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.FRIEND_LIST, type);
	}
	
	public IEnumerator OnTapProfile(){
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.PROFILE);
		if(_scene != null)
			_ScreenWayId = _scene.ID;
		else
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("プロフィ－ル");
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.PROFILE, type);
	}
	
	public IEnumerator OnTapMapQuestList(){
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		
		// Passes false and then true as the extra GetNextScene arguments, the only call here that
		// supplies a fourth argument.
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.MAP_QUEST_LIST, false, true);
		if(_scene != null)
			_ScreenWayId = _scene.ID;
		else
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("マップクエストリスト");
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.MAP_QUEST_LIST, type);
	}
	
		public IEnumerator OnTapMapQuestDetail(){
		if (!CheckMoveMenu())
			yield break;
		yield return MoveCheckConfimation();
		if (!UseScene.GetIsPermitMenuChange)
		{
			IsMenuMove = false;
			yield break;
		}
		MenuScreenIDInfo _scene = MenuScreenIDManager.GetNextScene(_ScreenWayId, MenuEnums.SUB_MENUID.MAP_QUEST_DETAIL, true);
		if(_scene != null)
			_ScreenWayId = _scene.ID;
		else
		{
			IsMenuMove = false;
			yield break;
		}
		Debug.Log("マップクエスト詳細");
		MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
		StartNextMenu(MenuEnums.SUB_MENUID.MAP_QUEST_DETAIL, type);
	}
	
	/// <summary> 戻るボタン </summary>
	public void OnTapReturnButton()
	{
		// Wrapped in a coroutine so the caller returns immediately; the lock in OnTapReturnCR
		// ignores repeated presses while a back transition runs.
		StartCoroutine( OnTapReturnCR() );
	}
    /// <summary>
	/// 戻るボタン
	/// </summary>
    private IEnumerator OnTapReturnCR()
    {
        if (!CheckMoveMenu())
            yield break;

        // The sub-menu is asked before any leave confirmation. A false answer cancels the back
        // step and releases the lock, so a sub-menu can consume the back press itself.
        if( ! _UseScene.MenuReturn() )
        {
			IsMenuMove = false;
        	yield break;
		}
        yield return MoveCheckConfimation();	
        if (!UseScene.GetIsPermitMenuChange)
        {
            IsMenuMove = false;
            yield break;
        }


		// Listeners fire after confirmation but before the previous-route lookup, so they also run
		// when the lookup below then cancels the move.
		foreach( Action cbk in _ReturnButtonListenerList )
		{
			if( cbk != null )
			{
				cbk();
			}
		}
		
        MenuEnums.SUB_MENUID ID = MenuEnums.SUB_MENUID.NONE;
        int WayID = 0;
        // Zero from SearchMenuPreviousID means the current route has no parent, so the back press
        // is dropped with the lock released.
        WayID = MenuScreenIDManager.SearchMenuPreviousID(_ScreenWayId);
		if( WayID == 0 )
		{
			Debug.LogError( "戻り先がありません" ) ;
			IsMenuMove = false;
			yield break;
		}
        ID = MenuScreenIDManager.SearchMenuName(WayID);
        Debug.Log("ReturnScreenId[" + ID + "]");
        // Backing into the menu already shown would be a no-op switch, so it is cancelled here
        // instead of being handed to StartNextMenu.
        if (ID == _MenuSubID)
        {
            Debug.Log("同じメニューへの遷移です");
            IsMenuMove = false;
            yield break;
        }
        // The switch type is taken from the screen being left, before _ScreenWayId is replaced by
        // the parent id; swapping these two lines would use the destination's fade setting.
        MenuEnums.MENU_SWITCHING type = MenuScreenIDManager.GetMenuSwitcingType(_ScreenWayId);
        _ScreenWayId = WayID;
        StartNextMenu(ID, type);
    }
       
	Coroutine MoveCheckConfimation()
	{
		return StartCoroutine( MoveCheckConfimationCR() );
	}
	/// <summary>
	/// With no current sub-menu this finishes at once. Otherwise it asks the sub-menu to confirm,
	/// for example with a dialog, and polls each frame until it reports the confirmation has ended.
	/// </summary>
	IEnumerator MoveCheckConfimationCR()
	{
		if (UseScene != null)
		{
			UseScene.CheckMenuChange();
			while (!UseScene.GetIsMenuChangeConrimetionEnd)
			{
				yield return null;
			}
		}
	}

    /// <summary>
	/// メニュー移行リクエストチェック(メニュー遷移できる場合はフラグを立てる)
    /// </summary>
	/// <returns>メニュー移行できる場合はtrue</returns>
    public bool CheckMoveMenu()
    {
        // Test-and-set on IsMenuMove. The first caller gets true and holds the lock until the
        // transition finishes or is cancelled; any caller in between gets false and does nothing.
        if (IsMenuMove)
            return false;
        IsMenuMove = true;
        return true;
    }

    /// <summary>
    /// 次のメニューへ移行
    /// </summary>
	public bool StartNextMenu(MenuEnums.SUB_MENUID _tmpmenu, MenuEnums.MENU_SWITCHING _type = MenuEnums.MENU_SWITCHING.NONE )
	{
        // Asking for the menu already shown releases the lock and reports success without any
        // switch. Callers have already overwritten _ScreenWayId by then.
        if (GetNowMenuID == _tmpmenu)
        {
            Debug.Log("同じシーンに遷移しようとしています");
            IsMenuMove = false;
            return true;
        }
		bool tmpret = false;
		
		// コリジョン無しに
		_ParentCanvasGroup.blocksRaycasts = false;
        
		// Only one request can be queued. A second call while _MenuSubIDReq is still set logs an
		// error and returns false, and the first request proceeds untouched.
		if (_MenuSubIDReq == MenuEnums.SUB_MENUID.NONE) 
		{
			_MenuSubIDReq = _tmpmenu;
			_MainStatus = MENUSTATUS.FADE;
			StartCoroutine( MenuExecCoroutine(_type) );

			tmpret = true;
		}
		else
		{
			Debug.LogError( "!!!! StartNextMenu REQ FULL !!!! : " + _MenuSubIDReq ) ;
		}
		
		return tmpret;
	}


    private IEnumerator MenuExecCoroutine( MenuEnums.MENU_SWITCHING _type )
    {
        string loadedMainMenuUI_Name = this.GetAssetNameByUIType(_MenuSubID);

		MenuSwitingType = _type;
        EventSystemUtil.UIEventEnabled = false;
        // With no menu open, a FADE request only marks _isFade without fading out. With a menu
        // open, a FADE switch fades the screen out over 0.2 seconds unless it is already faded.
        // Other switch types skip fading.
        switch (_MenuSubID)
        {
            case MenuEnums.SUB_MENUID.NONE:
			switch( _type )
			{
			case MenuEnums.MENU_SWITCHING.FADE:
				_isFade = true;
				break;
			}
                break;
            default:

				switch (_type)
				{
				case MenuEnums.MENU_SWITCHING.FADE:
					if (!GlobalFade.IsFadeOuted)
					{
						yield return GlobalFade.FadeOut( 0.2f );
					}
					_isFade = true;
					break;
				}
			
		        break;
		}
		
        // While a menu is open, _MenuQuitF is raised so MenuQuitFlag readers see that a switch is
        // waiting. The loop ends only once _MenuSubID has been set to NONE, which ExitMenuMode
        // does.
        if( _MenuSubID != MenuEnums.SUB_MENUID.NONE )		// 何もメニューを持っていなければ待つ
        {
            _MenuQuitF = true;
            
            while (_MenuSubID != MenuEnums.SUB_MENUID.NONE )
			{
				yield return null;
			}

			_MenuQuitF = false;
        }

		// Waits MENU_CHANGE_STAY_TIME of unscaled time, so it is not affected by Time.timeScale;
		// at 60 frames per second the 0.3 seconds take about 18 frames.
		float cnt = 0f;
		while( cnt < MENU_CHANGE_STAY_TIME )
		{
			cnt += Time.unscaledDeltaTime;
			yield return null;
		}


		// メニュー切り替え
		_MenuSubID = _MenuSubIDReq;
        // Emptying the request slot here frees StartNextMenu for the next request, even though the
        // new prefab is not loaded yet; the IsMenuMove lock still blocks new taps until the end.
        _MenuSubIDReq = MenuEnums.SUB_MENUID.NONE;

        GameObject tmpobj  = null;

		//メインメニューBGMの切り替え
		MainMenuBgmManager.SetBGM (_MenuSubID);

        // The asset name comes from mainMenuPrefabInfos through the enum name. The callback
        // instantiates the prefab under _MenuParent on this object's layer and makes it the new
        // _UseScene.
        string loadMainMenuUI_Name = this.GetAssetNameByUIType(_MenuSubID);
        yield return AssetBundleManager.LoadMainMenuUI(loadMainMenuUI_Name,
                    delegate(GameObject _b)
                    {

                        // prefabの複製

                        if (_b != null)
                        {
                            tmpobj = FFO.Instantiate<GameObject>(_b);
                        }

                        if (tmpobj == null)
                        {
                            Debug.LogError("遷移先のprefabがありません ");
                        }

                        tmpobj.transform.SetParent(_MenuParent, false);
                        tmpobj.layer = gameObject.layer;

                        // Moves the new screen to the first sibling slot, so it draws behind later
                        // siblings under _MenuParent.
                        tmpobj.GetComponent<RectTransform>().SetAsFirstSibling();

                        _UseScene = tmpobj.GetComponent<MainSubMenuBase>();

                        tmpobj = null;
                        // The header and footer are updated as soon as the new sub-menu is
                        // assigned, and the header back button is re-enabled for every new screen.
                        ChangeMenu();
						MainMenuCommonManager.GetHeader.ReturnButtonActive(true, 0);

						// During the tutorial every CommonButton under the menu and background is
						// disabled again after each switch, because the new prefab brings its own
						// enabled buttons.
						if (TutorialSequence.IsTutorial)
							SetButtonActive(false);
                    }
                );
        // One extra frame passes after loading before the background image is changed, the lock is
        // released, raycasts are restored and the status becomes EXEC.
        yield return null;       
        BackGroundManager.ChangeBackImage();
        IsMenuMove = false;
		// コリジョン復帰
		_ParentCanvasGroup.blocksRaycasts = true;
		_MainStatus = MENUSTATUS.EXEC;
    }

    /// <summary>
    /// Linear scan for the entry whose text starts with the enum name plus a bar. The bar stops
    /// "POWERUP_EQUIPMENT" from matching the "POWERUP_EQUIPMENT_SELECT|..." entry, so HOME resolves
    /// to "Home". An id with no entry yields an empty string.
    /// </summary>
    private string GetAssetNameByUIType(MenuEnums.SUB_MENUID pMenuType)
    {
        string returnVal = string.Empty;
        for (int i = 0; i < mainMenuPrefabInfos.Length; i++)
        {
            if (mainMenuPrefabInfos[i].StartsWith(pMenuType.ToString() + "|"))
            {
                returnVal = mainMenuPrefabInfos[i].Replace( pMenuType.ToString() + "|", string.Empty);
                break;
            }
        }
        return returnVal;
    }

	/// <summary>
	/// Completes the switch type remembered by MenuExecCoroutine: for FADE it fades in over 0.2
	/// seconds if the screen is faded out and resets both the type and _isFade. Other types are
	/// left as they are.
	/// </summary>
	public static void MenuSwiting()
	{
		switch (_instance.MenuSwitingType)
		{
		case MenuEnums.MENU_SWITCHING.FADE:
			
			if(GlobalFade.IsFadeOuted)
			{
				GlobalFade.FadeIn( 0.2f );
			}
			_instance.MenuSwitingType = MenuEnums.MENU_SWITCHING.NONE;
			_instance._isFade = false;
			break;
		}
	}
	
    /// <summary>
    /// Clears the static reference without destroying anything; afterwards every static property
    /// that reads _instance without a null check throws.
    /// </summary>
    public static void RemoveInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// Reports the committed menu only. During a switch it still names the old menu until
    /// MenuExecCoroutine copies the request over after the stay time.
    /// </summary>
    public static MenuEnums.SUB_MENUID GetNowMenuID
    {
        get
        {
            return _instance._MenuSubID;
        }
    }

    public static int ScreenWayId
    {
        get
        {
            return _instance._ScreenWayId;
        }
        set
        {
            _instance._ScreenWayId = value;
        }
    }

    /// <summary>
    /// Safe to poll when no menu exists, since it reports false then; true only while
    /// MenuExecCoroutine is waiting for _MenuSubID to reach NONE.
    /// </summary>
    public static bool MenuQuitFlag
    {
        get
        {
            if (_instance == null)
                return false;
            else
                return _instance._MenuQuitF;
        }
    }

	public static bool IsFade
	{
		get
		{
			return _instance._isFade;
		}
	}

	public static UnityEvent AndroidReturnEvent
	{
		get
		{
			return _instance._AndroidReturnEvent;
		}
	}
	
	/// <summary> 戻るボタン </summary>
	public static CommonButton ReturnButton
	{
		get
		{
			return _instance._ReturnButton;
		}
	}

	
	public static RectTransform MenuParent
	{
		get
		{
			return _instance._MenuParent;
		}
	}
	
	public static RectTransform BackMenuParent
	{
		get
		{
			return _instance._BackMenuParent;
		}
	}

	public static Transform ThreeDViewParent
	{
		get
		{
			return _instance._ThreeDViewParent;
		}
	}

	/// <summary> バックグランド </summary>
	public static BackGroundManager BackGroundManager
	{
		get
		{
			return _instance._BackgroundManager;
		}
	}
	
	/// <summary>
	/// The value is only stored here; this class does not read it itself.
	/// </summary>
	public static bool IsReturnButtonActive 
	{ 
		get
		{
			return _instance._IsReturnButtonActive;
		}
		set
		{
			_instance._IsReturnButtonActive = value;
		}
	}

    public static CanvasGroup ParentCanvasGrop
    {
        get
        {
            return _instance._ParentCanvasGroup;
        }
    }

	/// <summary> メインカメラ </summary>
	public static Camera GetMainCamera
	{
		get
		{
			if (_instance != null)
				return _instance._MainCamera;
			else
				return null;
		}
	}

	/// <summary> 現在使用しているメニューシグリトン </summary>
	public static MainSubMenuBase UseScene
	{
		// Null both when no MainMenu exists and before the first prefab has loaded, which
		// AccessTutorialCR and MoveCheckConfimationCR rely on.
		get
		{
			if (_instance != null)
				return _instance._UseScene;
			else
				return null;
		}
	}

    /// <summary> 現在の画面サイズ </summary>
    public static Vector2 ScreenSize
    {
        get
        {
            // Size of the serialized rect, read live each call, so it follows layout changes.
            return _instance._ScreenSize.sizeDelta;
        }
    }

    void Awake()
    {
        if (_instance != null)
        {
			Debug.LogError("シングルトンのスクリプト「MainMenu」が複数存在するようです。");
        }
		// The newest instance always takes over the static slot, even after the duplicate warning,
		// and initialization is reset so Update stays idle until Start finishes.
		_instance = this;
		isInitialized = false;
    }

    /// <summary>
    /// Saves the selected party number on quit, in addition to the save made by each PartyNumber
    /// assignment.
    /// </summary>
    void OnApplicationQuit()
    {
        SaveSelectPlayerNumber();
    }

	// Use this for initialization
	IEnumerator Start () {

		isInitialized = false;

		Debug.Log("Main Menu Init.");

		// The player preview is stopped before any menu exists, so a preview from the previous
		// scene cannot show behind the menu.
		PlayerPreviewDisp.EndPreview();

		//インスペクターで設定している初期値の設定.
		_MenuSubID = MenuEnums.SUB_MENUID.NONE;
		_MenuSubIDReq = MenuEnums.SUB_MENUID.NONE;
		_MenuQuitF = false;
		_MainStatus = MENUSTATUS.INIT;

		// The tutorial uses a fixed party and header and skips the date check, login bonus and
		// news requests.
		if (TutorialSequence.IsTutorial)
		{
                Partys = TutorialSequence.GetParty(false);

                Header = TutorialSequence.GetHeader();
		}
		else
		{
			UserDateCheckReturn	_IsCgangeDate = null;
			// 日付チェック
			yield return HttpLitJsonRequest.DateCheck( (_r) => 
			                                    {
				_IsCgangeDate = _r;
			} );

			// A failed date check ends Start early. isInitialized then stays false, so Update
			// never opens a menu.
			if (_IsCgangeDate == null)
				yield break;


			// 日付が変わっている
			if(_IsCgangeDate.is_change_date)
			{
				// A date change collects the login bonus and prefetches home news, ending Start if
				// the bonus request fails. The popups are queued through MenuInitCallback so they
				// only appear after the menu is initialized, login bonus first and news when it
				// closes.
				UserLoginBonusReturn	_LoginBonus = null;

				// ログインボーナス受取
				yield return HttpLitJsonRequest.LoginBonus( (_ret) =>
				                                     {
					_LoginBonus = _ret;
				});

				if( _LoginBonus == null)
					yield break;

				List<UtilityInformationsReturn.Information> NewsList = new List<UtilityInformationsReturn.Information>();
				// ニュースは表示されたら呼ぶ
				yield return MenuNewsPopup.GetInfomation(MenuNewsPopup.NEWS_TYPE.HOME_NEWS, NewsList);


				
				MenuInitCallback(() => 
				                 {
					MenuPopupManager.ShowLoginBonusPopup( _LoginBonus, 
					                                  () => 
					                                  {
						MenuPopupManager.ShowNewsPopup(MenuNewsPopup.NEWS_TYPE.HOME_NEWS, NewsList, MenuHome.IsNewsCheck);
					});
				} );
			}
		}

		// Parties are fetched only when no earlier screen left them in the static. Either way
		// MenuModelManager.Init's completion callback runs the queued init callback and sets
		// isInitialized.
		if (Partys == null)
		{
			// パーティ一覧取得
			yield return HttpLitJsonRequest.PartyList( (_ret) =>
			{	
                Partys = _ret.parties;
                
				MenuModelManager.Init( _ret.parties, () =>
				                                     {
					if (initCallback != null )
						initCallback();
					
					isInitialized = true;
				});
			} );
			// If the party request produced no parties, Start ends and the menu stays
			// uninitialized.
			if (Partys == null)
				yield break;
		}
		else
		{
			MenuModelManager.Init( Partys, () =>
			{
				if (initCallback != null )
					initCallback();
				
				isInitialized = true;
			});

		}

		yield return null;
	}

	// Update is called once per frame
	void Update ()
	{
		if (!isInitialized)
			return;

		switch (_MainStatus) {
		// Runs once: StartNextMenu switches _MainStatus to FADE. A zero route id opens HOME at
		// route 52; otherwise the menu for the remembered route id is restored, e.g. when coming
		// back from another scene.
		case MENUSTATUS.INIT:
			
			MainMenuBgmManager.Reset();
			if (_ScreenWayId == 0)
			{
				_ScreenWayId = 52;
				StartNextMenu( MenuEnums.SUB_MENUID.HOME , MenuEnums.MENU_SWITCHING.FADE);
			}
			else
			{
				MenuScreenIDInfo tmpscene = MenuScreenIDManager.GetMenuScene(_ScreenWayId);
				StartNextMenu( tmpscene.MenuId , MenuEnums.MENU_SWITCHING.FADE);
			}

            // Restores the saved party index, or 0 if none was saved. Because this goes through
            // the PartyNumber setter, the value is saved again at once.
            if (FFOPlayerPrefs.HasKey(PrefsKey_SelectPlayerKey))
			{
                PartyNumber = FFOPlayerPrefs.GetInt(PrefsKey_SelectPlayerKey);
			}
			else
			{
				PartyNumber = 0;
			}

			MainMenuCommonManager.AceessHeader(Header);
	    
			break;
		case MENUSTATUS.FADE:
            break;
		case MENUSTATUS.EXEC:
			break;
		case MENUSTATUS.EXIT:
			break;
		}

		//コリジョンチェック
		if( _UseScene != null )
		{
			// The current sub-menu's status check runs every frame after initialization, whatever
			// _MainStatus is.
			_UseScene.CheckStatus();
		}

		// Escape counts as a back press only when nothing else owns input: no popup, tutorial
		// screen, exclusive button other than the return button, running transition, dialog,
		// disabled UI events, pending request, loading fade, disabled header back button or
		// tutorial.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (PopUpBase.ShowPopupCount > 0) return;
			if (OutgameTutorialManager.ShowScreenView != null) return;
			if (CommonButton.OnlyButton != null && CommonButton.OnlyButton != _ReturnButton) return;
			if (IsMenuMove) return;
			if (GlobalDialog.NowDisplayingGenericDialog) return;
			if (!EventSystemUtil.UIEventEnabled) return;
			if (HttpLitJsonRequest.ConnectWaiting) return;
			if (LoadingAnimetion.IsFade) return;
			if (!MainMenuCommonManager.GetHeader.IsReturnButtonEnable) return;
            if (TutorialSequence.IsTutorial) return;

            // On HOME there is no previous screen, so Escape asks whether to return to the title
            // instead. The header back button stays disabled while the dialog is open and is
            // re-enabled only by the No choice.
            if (GetNowMenuID == MenuEnums.SUB_MENUID.HOME)
			{
				MainMenuCommonManager.GetHeader.IsReturnButtonEnable = false;
				GlobalDialog.DispGenericDialog_YesNo(
					string.Empty,
					"タイトルへ戻ります。よろしいですか？",
					false,
					() => FFO.GotoTitle(),
					() => MainMenuCommonManager.GetHeader.IsReturnButtonEnable = true
				);
			} 

            else if (GetNowMenuID != MenuEnums.SUB_MENUID.HOME)
                AccessReturn();
		}
	}

	/// <summary>
	/// Destroys this object if it is the one held in _instance, then clears every static menu selection so stale data
	/// does not reach the next visit.
	/// </summary>
	void OnDestroy()
	{
		// Only the instance held in the static slot clears it, so destroying a duplicate leaves
		// the live menu reachable; the menu data statics are cleared in either case.
		if(_instance == this)
		{
			Destroy( _instance.gameObject );
			_instance = null;
		}
		
        OnDestroyMaiMenuData();
    }

	/// <summary>
	/// Stores the callback only while initialization is pending. After isInitialized is true the
	/// call is ignored and the callback never runs.
	/// </summary>
	static public void MenuInitCallback(Action _callback)
	{
		if (!_instance.isInitialized) {
			_instance.initCallback = _callback;
		}
	}

	/// <summary>
	/// Requires a live instance. The same delegate can be added twice and then runs twice, and
	/// Remove takes out one occurrence per call.
	/// </summary>
	static public void AddReturnButtonListener( Action cbk )
	{
		_instance._ReturnButtonListenerList.Add (cbk);
	}

	static public void RemoveReturnButtonListener(Action cbk )
	{
		_instance._ReturnButtonListenerList.Remove( cbk );
	}

	/// <summary>
	/// ヘッダー、フッターの切り替え処理
	/// </summary>
	private void ChangeMenu()
	{
		MainMenuCommonManager.GetHeader.MenuChange();
		MainMenuCommonManager.GetFooter.MenuChange();
	}

    /// <summary>
    /// Writes the static PartyNumber under the fixed key; it is called from the PartyNumber setter
    /// and on application quit.
    /// </summary>
    public void SaveSelectPlayerNumber()
	{
        FFOPlayerPrefs.SetInt(PrefsKey_SelectPlayerKey, PartyNumber);
	}

	public static void SetButtonActive(bool _enable)
	{
        if (_instance == null)
            return;
        // Passing true also collects buttons on inactive children, so buttons hidden now still get
        // the new state when shown. Buttons under the background manager are toggled the same way.
        CommonButton[] buttons = _instance.GetComponentsInChildren<CommonButton>(true);
        foreach(CommonButton button in buttons)
        {
            button.IsActive = _enable;
        }

        buttons = _instance._BackgroundManager.GetComponentsInChildren<CommonButton>(true);
        foreach (CommonButton button in buttons)
        {
            button.IsActive = _enable;
        }
        
	}

    /// <summary>
    /// True only once a MainMenu exists, a sub-menu is loaded, and that sub-menu has left
    /// MENUSTATUS.INIT.
    /// </summary>
    public static bool IsInitEnd()
    {
        if (_instance == null)
            return false;
        if (_instance._UseScene == null)
            return false;
        if (_instance._UseScene.Status == MENUSTATUS.INIT)
            return false;

        return true; 
    }

}
