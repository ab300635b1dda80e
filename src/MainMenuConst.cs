/*
 * Gathers fixed values and lookup tables used across the main menu. These cover party size limits,
 * home-screen parameter codes and gacha types. Dictionaries turn difficulty strings, statuses,
 * equipment IDs and submenu IDs into enum values or text labels, and further tables give
 * day-of-week names and mission definitions. The dictionaries are static readonly, so their
 * references are fixed, but any caller can still change their entries. GetSoulSizeKind turns a
 * soul's level into display text by reading the soul record and asking TextManager for the
 * matching label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-----------------------------------------
//定数クラス
//-----------------------------------------
public class MainMenuConst
{
	/// <summary>
	/// Together with PARTY_UNIT_MAX this allows at most 5 × 3 = 15 unit slots across all parties.
	/// </summary>
	public const int PARTY_MAX = 5;	//パーティー上限数
	public const int PARTY_UNIT_MAX = 3;	//パーティーに参加できるユニット数

    /// <summary>
    /// A mutable static rather than a const like its neighbours, so it can be changed at run time
    /// and every reader sees the new value.
    /// </summary>
    public static int OnceCreateLimit = 50;

    // home画面
    public const int ParameterGem = 1;                         // 代行貨幣(ダイヤ)
    /// <summary>
    /// The four parameter codes 1 to 4 are distinct, so they can serve as switch cases or lookup
    /// keys without collision.
    /// </summary>
    public const int ParameterGil = 2;                         // Gil
    public const int ParameterMana = 3;                        // Mana(マナ)
    public const int ParameterExp = 4;                         // プレイヤー経験値
    /// <summary>
    /// Pairs a text label with a flag; in the Mission table only CLEARCOUNT and ITEM set
    /// IsAccumulation to true. Its fields are public and writable, so an entry's text or flag can
    /// be changed after construction.
    /// </summary>
    public class MissionInfo
    {
        public string Text;
        public bool IsAccumulation;
        public MissionInfo(string _text, bool _isAccumulation)
        {
            this.Text = _text;
            this.IsAccumulation = _isAccumulation;
        }
    }
    /// <summary>
    /// Explicit values pin each member's integer, so reordering the members still keeps Single at 0
    /// and Ticket at 4.
    /// </summary>
    public enum GachaType
    {
        Single = 0,
        Sequential = 1,
        Pay = 2,
        Free = 3,
        Ticket = 4,
    }

    // 難易度
    public static readonly Dictionary<String, MenuEnums.QUEST_DIFFICULTY> DIFFICULTY_STRING_TO_ENUM = new Dictionary<String, MenuEnums.QUEST_DIFFICULTY>
    {
        {"normal",MenuEnums.QUEST_DIFFICULTY.NORMAL},
        {"Normal",MenuEnums.QUEST_DIFFICULTY.NORMAL},
        {"NORMAL",MenuEnums.QUEST_DIFFICULTY.NORMAL},
        {"hard",MenuEnums.QUEST_DIFFICULTY.HARD},
        {"Hard",MenuEnums.QUEST_DIFFICULTY.HARD},
        {"HARD",MenuEnums.QUEST_DIFFICULTY.HARD},
        {"extra",MenuEnums.QUEST_DIFFICULTY.EXTRA},
        {"Extra",MenuEnums.QUEST_DIFFICULTY.EXTRA},
        {"EXTRA",MenuEnums.QUEST_DIFFICULTY.EXTRA},
    };

    // ステータス 
    public static readonly Dictionary<MenuEnums.STATUS, string> STATUS_TO_NAME = new Dictionary<MenuEnums.STATUS, string>
    {
        {MenuEnums.STATUS.hp,"wrd_p_HP"},
        {MenuEnums.STATUS.mp,"wrd_p_MP"},
        {MenuEnums.STATUS.str,"wrd_p_ATK"},
        {MenuEnums.STATUS.def,"wrd_p_DEF"},
        {MenuEnums.STATUS.mstr,"wrd_p_MATK"},
        {MenuEnums.STATUS.mdef,"wrd_p_MDEF"}
    };

    //アクセサリ 
    public static readonly Dictionary<int, MenuEnums.EQUIPMENT_CATEGORY> EQUIPMENT_ID_TO_CATEGORY_ENUM = new Dictionary<int, MenuEnums.EQUIPMENT_CATEGORY>
    {
        {301,MenuEnums.EQUIPMENT_CATEGORY.NECK_ACCESSORY},
        {302,MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY},
        {303,MenuEnums.EQUIPMENT_CATEGORY.ARM_ACCESSORY},
        {304,MenuEnums.EQUIPMENT_CATEGORY.FINGER_ACCESSORY}
    };

    // メニュー名称
    public static readonly Dictionary<MenuEnums.SUB_MENUID,string> MENU_ID_TO_NAME = new Dictionary<MenuEnums.SUB_MENUID, string>
    {
        {MenuEnums.SUB_MENUID.WORLD_SELECT,string.Empty},
        {MenuEnums.SUB_MENUID.QUEST_SELECT,"custom"},
        {MenuEnums.SUB_MENUID.PARTNERS_SELECT,"custom"},
        {MenuEnums.SUB_MENUID.QUEST_READY,"custom"},
        {MenuEnums.SUB_MENUID.UNIT_MENU,string.Empty},
        {MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT,"装備変更"},
        {MenuEnums.SUB_MENUID.EQUIPMENT_SELECT,string.Empty},
        {MenuEnums.SUB_MENUID.PARTY_LIST,string.Empty},
        {MenuEnums.SUB_MENUID.POWERUP_UNIT,"ユニット強化"},
        {MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_LIST,"イベントクエスト"},
        {MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_DETAIL,"イベントクエスト"},
        {MenuEnums.SUB_MENUID.COOP_QUEST_READY,string.Empty},
        {MenuEnums.SUB_MENUID.COOP_ROOM,string.Empty},
        {MenuEnums.SUB_MENUID.GACHA_LIST,string.Empty},
        {MenuEnums.SUB_MENUID.GACHA_DETAIL,"エリアガチャ"},
        {MenuEnums.SUB_MENUID.GACHA_RESULT,string.Empty},
        {MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT_SELECT,"装備強化選択"},
        {MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT,"装備強化"},
        {MenuEnums.SUB_MENUID.EQUIPMENT_SELL,"装備売却"},
        {MenuEnums.SUB_MENUID.HOME,string.Empty},
        {MenuEnums.SUB_MENUID.MENU,"メニュー"},
        {MenuEnums.SUB_MENUID.UNIT_ABILITY_TOP,"アビリティ"},
        {MenuEnums.SUB_MENUID.SELECT_ASTERISK_ABILITY,"継承アビリティ選択"},
        {MenuEnums.SUB_MENUID.SELECT_ASTERISK_UNIT,"ユニット選択"},
        {MenuEnums.SUB_MENUID.SUGOROKU,string.Empty},
        {MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT,"覚醒"},
        {MenuEnums.SUB_MENUID.UNIT_RELEASE,"仲間と別れる"},
        {MenuEnums.SUB_MENUID.MAP_QUEST_LIST,"地図リスト"},
        {MenuEnums.SUB_MENUID.PROFILE, "プロフィール" },
    };

    // メニュー話しかけコマンド
    public static readonly Dictionary<MenuEnums.SUB_MENUID, string> MENU_ID_TO_TIKKER = new Dictionary<MenuEnums.SUB_MENUID, string>
    {
        {MenuEnums.SUB_MENUID.WORLD_SELECT,"out_ticker_area"},
        {MenuEnums.SUB_MENUID.QUEST_SELECT,"out_ticker_quest"},
        {MenuEnums.SUB_MENUID.PARTNERS_SELECT,"out_ticker_choosecompanion"},
        {MenuEnums.SUB_MENUID.QUEST_READY,"out_ticker_departure"},
        {MenuEnums.SUB_MENUID.UNIT_MENU,"out_ticker_preparation"},
        {MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT, string.Empty},
        {MenuEnums.SUB_MENUID.EQUIPMENT_SELECT,string.Empty},
        {MenuEnums.SUB_MENUID.PARTY_LIST,"out_ticker_organization"},
        {MenuEnums.SUB_MENUID.POWERUP_UNIT, string.Empty},
        {MenuEnums.SUB_MENUID.COOP_QUEST_READY,string.Empty},
        {MenuEnums.SUB_MENUID.COOP_ROOM,string.Empty},
        {MenuEnums.SUB_MENUID.GACHA_LIST,"out_ticker_gachamain"},
        {MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT_SELECT,"out_ticker_synthesis"},
        {MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT,"out_ticker_materialselection"},
        {MenuEnums.SUB_MENUID.EQUIPMENT_SELL,"out_ticker_sale"},
        {MenuEnums.SUB_MENUID.HOME,"out_ticker_mypage"},
        {MenuEnums.SUB_MENUID.MENU,"out_ticker_config"},
        {MenuEnums.SUB_MENUID.UNIT_ABILITY_TOP,string.Empty},
        {MenuEnums.SUB_MENUID.SELECT_ASTERISK_ABILITY,string.Empty},
        {MenuEnums.SUB_MENUID.SELECT_ASTERISK_UNIT, string.Empty},
        {MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT,string.Empty},
        {MenuEnums.SUB_MENUID.UNIT_RELEASE,"out_ticker_released"},
        {MenuEnums.SUB_MENUID.PROFILE, "out_ticker_profile" },
        {MenuEnums.SUB_MENUID.MAP_QUEST_LIST,"out_ticker_maplist"},
        {MenuEnums.SUB_MENUID.MAP_QUEST_DETAIL, "out_ticker_mapquest" },
        {MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_LIST, "out_ticker_eventlist" },
        {MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_DETAIL, string.Empty},
    };

    // 日付表示用 UNIX EPOCH定数
    public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Has an entry for all seven DayOfWeek values, so indexing with any DateTime's DayOfWeek never
    /// misses.
    /// </summary>
    public static readonly Dictionary<DayOfWeek, string> DayOfWeekName = new Dictionary<DayOfWeek, string>() {
        {DayOfWeek.Sunday, "日"},
        {DayOfWeek.Monday, "月"},
        {DayOfWeek.Tuesday, "火"},
        {DayOfWeek.Wednesday, "水"},
        {DayOfWeek.Thursday, "木"},
        {DayOfWeek.Friday, "金"},
        {DayOfWeek.Saturday, "土"}
    };


    /// <summary>
    /// Keys use the default case-sensitive string comparer, so "ALIVE" matches but "alive" makes
    /// the indexer throw KeyNotFoundException; the difficulty map instead lists three casings of
    /// each word. Each value holds a text label and an accumulation flag.
    /// </summary>
    public static readonly Dictionary<string, MissionInfo> Mission = new Dictionary<string, MissionInfo>
    {
        {"ALIVE",       new MissionInfo("txt_w_WithoutDyingClear",false)},      //死ぬなクリア
        {"NODAMAGE",    new MissionInfo("wrd_w_NoDamegeClear",false)},          //ノーダメージクリア
        {"CLEARTIME",   new MissionInfo("wrd_w_ClaerTime",false)},              //クリアタイム
        {"JUSTGUARD",   new MissionInfo("wrd_w_DoJustGuard",false)},            //ジャストガードする
        {"CHAIN",       new MissionInfo("wrd_w_DoChain",false)},                //連鎖する
        {"HITCOUNT",    new MissionInfo("wrd_w_DoUnderHitCount",false)},        //以下の被ダメージで戦闘終了する
        {"CLEARCOUNT",  new MissionInfo("txt_w_NQuestClear",true)},            //ｎ回クリア
        {"ITEM",        new MissionInfo("wrd_w_DoGetItem",true)},               //アイテム取得する
        {"ALL",         new MissionInfo("txt_w_AllMissionClear",false)}        //ミッション全てクリア
    };

    //ソウルの大きさを取得
    public static string GetSoulSizeKind( int _soulID ){
        // Looks the record up by ID and hands it to the record overload, so both entry points
        // share one level switch and return the same text for the same soul.
        var _soul = LocalMasterDataManager.GetSoul( _soulID );
        return GetSoulSizeKind( _soul );
    }
    /// <summary>
    /// Only the record's lv field affects the result. Levels 1 to 4 each return the text for their
    /// own label, and any other level, such as 0 or 5, falls through to string.Empty. For example,
    /// lv 3 returns TextManager's text for txt_w_SoulBig.
    /// </summary>
    public static string GetSoulSizeKind( FFO_LocalMaster.soulsSoul _soul ){

        switch( _soul.lv ){
        case 1: //小
            return TextManager.GetOutGameTextByLabel("txt_w_SoulSmall");
        case 2: //中
            return TextManager.GetOutGameTextByLabel("txt_w_SoulMiddle");
        case 3: //大
            return TextManager.GetOutGameTextByLabel("txt_w_SoulBig");
        case 4: //特大
            return TextManager.GetOutGameTextByLabel("txt_w_SoulOverSize");
        }
        // Reached for levels outside 1 to 4, so callers get an empty string rather than an error
        // and must check for it if they need a size word.
        return string.Empty;
    }
}
