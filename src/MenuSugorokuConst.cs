/*
 * Scene singleton that supplies the sugoroku board's square-type names, lookup tables,
 * inspector-set sprites and numbers, and shared board state such as the square count, angle per
 * square, zoom and current map. Awake registers the first instance, and almost every static
 * property and helper reads or writes that instance's fields, so they work only while it is
 * registered. Helpers turn square names and ids into sprites through the tables, wrap square
 * indices around the board, and judge from the menu header's rank, gil and gem whether a facility
 * can be upgraded. Others pick a sound or voice for the type of square landed on.
 */
using UnityEngine;
using System.Collections.Generic;
using FFO_LocalMaster;
using FFOAPI;

/// <summary>
/// マスの判定定数
/// </summary>
public class MenuSugorokuConst : MonoBehaviour
{
    /// <summary>
    /// マスの種類
    /// </summary>
    public const string RoundSquareName = "START/GOAL";
    public const string GilSquareName = "GIL";
    public const string ManaSquareName = "MANA";
    public const string ParameterSquareName = "PARAMETER";
    public const string SoulSquareName = "SOUL";
    public const string MapSquareName = "MAP";
    public const string WeaponSquareName = "WEAPON";
    public const string ArmorSquareName = "ARMOR";
    public const string UnitSquareName = "UNIT";
    public const string AccessorySquareName = "ACCESSORY";
    public const string ItemSquareName = "ITEM";
    public const string FacilitySquareName = "FACILITY";
    public const string BlankSquareName = "BLANK";
    public const string DieSquareName = "DIE";
    
    /// <summary>
    /// Result of CheckUpGrade, in the order its checks run: LEVEL_MAX first, then NOT_UNLOCK for
    /// rank, then NOT_ENOUGH for cost, else POSSIBLE.
    /// </summary>
    public enum FacilityUpgradeState
    {
        POSSIBLE = 0,
        LEVEL_MAX = 1,
        NOT_UNLOCK = 2,
        NOT_ENOUGH = 3
    }
    public enum ZoomList
    {
        DEFAULT,
        OUT,
        IN,
        RET
    }
    /// <summary>
    /// Only the first instance to run Awake is kept; every static accessor reads through it, so
    /// touching them before Awake or after the kept instance's OnDestroy throws
    /// NullReferenceException. A duplicate's OnDestroy leaves it set.
    /// </summary>
    private static MenuSugorokuConst _instance;
    /// <summary>
    /// Set in the inspector and readable only through CrystalConsumption; no setter exists.
    /// </summary>
    [SerializeField] private int _CrystalConsumption;
    public static int CrystalConsumption
    {
        get{ return _instance._CrystalConsumption; }
    }
    /// <summary>
    /// Plain static field, not routed through _instance, so it keeps its value with no registered
    /// instance and across a change of instance.
    /// </summary>
    public static sugorokusItemSugoroku_square StoppedSquare;
    
    [SerializeField] private float _Radius;
    [SerializeField] private List<Sprite> _FacilitySpriteList;
    [SerializeField] private List<Sprite> _SpriteList;
    [SerializeField] private List<Sprite> _ItemIconList;
    [SerializeField] private int _SquareStandard;
    [SerializeField] private float _SquareMoveSpeed;
    [SerializeField] private string _FacilityIconImageName = "Facility_icon_";

    /// <summary>
    /// ミニマップの切り替え用マス名再設定用Dic
    /// </summary>
    private Dictionary<string, string> _MiniMapFileNameDic = new Dictionary<string, string>{
        { RoundSquareName,      "start"},
        { "SOUL_RED",           "soul_a"},
        { "SOUL_ORANGE",        "soul_b"},
        { "SOUL_BLUE",          "soul_c"},
        { "SOUL_PURPLE",        "soul_d"},
        { "SOUL_GREEN",         "soul_e"},
        { "SOUL_YELLOW",        "soul_f"},
        { "FACILITY9",          "facility_a"},
        { "FACILITY10",         "facility_b"},
        { "FACILITY11",         "facility_c"},
        { "FACILITY12",         "facility_d"},
        { "FACILITY13",         "facility_e"},
        { "FACILITY14",         "facility_f"},
        { "FACILITY15",         "facility_g"},
        { "FACILITY16",         "facility_h"},
        { "FACILITY17",         "facility_i"},
        { "FACILITY18",         "facility_j"},
        { GilSquareName,        "guil"},
        { MapSquareName,        "item"},
        { WeaponSquareName,     "weapon"},
        { ArmorSquareName,      "armor"},
        { AccessorySquareName,  "acc"},
        { UnitSquareName,       "unit"},
        { ManaSquareName,       "mana"},
        { BlankSquareName,      "none"},
        { DieSquareName,        "diced"}
    };
    /// <summary>
    /// Hands out the instance's dictionary itself, so an edit by any caller changes what every
    /// later GetMiniMapSprite lookup sees.
    /// </summary>
    public static Dictionary<string, string> MiniMapFileNameDic
    {
        get{ return _instance._MiniMapFileNameDic; }
    }
    /// <summary>
    /// readonly only stops the field being reassigned; the dictionary stays editable through
    /// ItemDic. Keys are dice item ids, and values are sprite names that GetDiceItemIcon looks for
    /// in ItemIconList.
    /// </summary>
    private readonly Dictionary<int, string> _ItemDic = new Dictionary<int, string> {
        {1, "ikasama_1"},
        {2, "ikasama_2"},
        {3, "ikasama_3"},
        {4, "ikasama_4"},
        {5, "ikasama_5"},
        {6, "ikasama_6"},
        {7, "ikasama_2dice"},
        {8, "ikasama_3dice"}
    };
    public static Dictionary<int, string> ItemDic
    {
        get{ return _instance._ItemDic; }
    }
    private readonly Dictionary<int, string> _FacilityDic = new Dictionary <int, string>{
        {1, "茶の間"},
        {2, "宿屋"},
        {3, "武器庫"},
        {4, "防具庫"},
        {5, "装飾庫"}
    };
    public static Dictionary<int, string> FacilityDic
    {
        get{ return _instance._FacilityDic; }
    }
    private readonly Dictionary<string, string> _SquareNameDic = new Dictionary <string, string>{
        {ParameterSquareName,   "パラメータ"},
        {GilSquareName,         "ギル"},
        {ManaSquareName,        "オーブ"},
        {SoulSquareName,        "御魂"},
        {UnitSquareName,        "ユニット"},
        {WeaponSquareName,      "武器"},
        {ArmorSquareName,       "防具"},
        {AccessorySquareName,   "装飾品"},
        {MapSquareName,         "地図"},
        {DieSquareName,         "サイコロ"},
        {RoundSquareName,       "周回"}
    };
    public static Dictionary<string, string> SquareNameDic
    {
        get{ return _instance._SquareNameDic; }
    }
    /// <summary>
    /// Static like StoppedSquare, so it does not depend on the instance.
    /// </summary>
    public static string SquareStr = "Square";
    public static float Radius
    {
        // Read by GetUnitsPositionFormats to place a unit half a unit outside this distance.
        get{ return _instance._Radius; }
        set{ _instance._Radius = value; }
    }
    /// <summary>
    /// This and the other non-serialized fields start at false or 0 on each instance and hold only
    /// what callers assign through the static setters, so registering a new instance resets them.
    /// </summary>
    private bool _IsMapChange;
    public static bool IsMapChange
    {
        get{ return _instance._IsMapChange; }
        set{ _instance._IsMapChange = value; }
    }
    private readonly Dictionary<int, string> _UpgreadItemListDic = new Dictionary<int, string> {
        {1, "クリスタル"},
        {2, "ギル"}
    };
    public static Dictionary<int, string> UpgreadItemListDic
    {
        get{ return _instance._UpgreadItemListDic; }
    }

    public static List<Sprite> FacilitySpriteList
    {
        get{ return _instance._FacilitySpriteList; }
    }
    public static List<Sprite> SpriteList
    {
        get{ return _instance._SpriteList; }
    }
    public static string FacilityIconImageName
    {
        get{ return _instance._FacilityIconImageName; }
    }
    public static List<Sprite> ItemIconList
    {
        get{ return _instance._ItemIconList; }
    }
    /// <summary>
    /// Stays 0 until set through SquareMax; GetSquareNumber wraps by this value, so it has to hold
    /// the board's square count before indices are wrapped.
    /// </summary>
    private int _SquareMax;
    public static int SquareStandard
    {
        get{ return _instance._SquareStandard; }
    }
    public static int SquareMax
    {
        get{ return _instance._SquareMax; }
        set{ _instance._SquareMax = value; }
    }
    private float _SquareOneAngle;
    public static float SquareOneAngle
    {
        get{ return _instance._SquareOneAngle; }
        set{ _instance._SquareOneAngle = value;}
    }
    private bool _IsFacilityScrollShow;
    public static bool IsFacilityScrollShow
    {
        get{ return _instance._IsFacilityScrollShow; }
        set{ _instance._IsFacilityScrollShow = value; }
    }
    public static float SquareMoveSpeed
    {
        get{ return _instance._SquareMoveSpeed;}
        set{ _instance._SquareMoveSpeed = value;}
    }
    private bool _LapCountFlag;
    public static bool LapCountFlag
    {
        get{ return _instance._LapCountFlag;}
        set{ _instance._LapCountFlag = value;}
    }
    private int _ZoomState;
    public static int ZoomState
    {
        get{ return _instance._ZoomState; }
        set{ _instance._ZoomState = value; }
    }

    /// <summary>
    /// A later instance's Awake leaves _instance as it is, so that object's serialized values are
    /// never read by the static accessors.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public static int GetItemNum(int _itemId)
    {
        // Maps an item id to the player's current amount from the menu header: 1 gem, 2 gil, 3
        // mana, 4 exp. Any other id yields 0, which callers cannot tell apart from an empty
        // balance.
        int _num = 0;
        switch(_itemId)
        {
            case 1:
                _num = MainMenu.Header.gem;
                break;
            case 2:
                _num = MainMenu.Header.gil;
                break;
            case 3:
                _num = MainMenu.Header.mana;
                break;
            case 4:
                _num = MainMenu.Header.exp;
                break;
            default:break;
        }
        return _num;
    }
    public static int NowMapNumber
    {
        get { return _instance._NowMapNumber; }
        set { _instance._NowMapNumber = value; }
    }
    // 使ったサイコロ
    public static int UseDiceItemId
    {
        get { return _instance._UseDiceItemId; }
        set { _instance._UseDiceItemId = value; }
    }
    /// <summary>
    /// ユニットの方向
    /// </summary>
    public static Quaternion GetUnitsRotateFormats()
    {
        // Euler (0, 2, 0) is a 2-degree turn about the Y axis; a new Quaternion is built on each
        // call.
        Vector3 _posture = new Vector3 (0.0f, 2.0f, 0.0f); 
        return Quaternion.Euler (_posture);
    }
    /// <summary>
    /// 離した場所の位置
    /// </summary>
    /// <returns>The units position formats.</returns>
    public static Vector3 GetUnitsPositionFormats()
    {
        // Offset from Radius, e.g. Radius 10 gives (10.5, 0, -2). It reads _instance directly, so
        // it needs the registered instance like the properties do.
        Vector3 _RetSet = new Vector3(_instance._Radius+0.5f, 0, -2f);
        return _RetSet;
    }
    /// <summary>
    /// マスナンバー 抜き取り値がマイナスだったら最大値を加える
    /// 
    /// 抜き取り値が最大値を超えていたら抜き取り値から最大値を引く
    /// </summary>
    /// <returns>The square number.</returns>
    public static int GetSquareNumber(int _squareNumber)
    {
        // Corrects by one lap only, so the result lands in 0..SquareMax-1 only for input from
        // -SquareMax to 2*SquareMax-1. With SquareMax 20: -3 gives 17, 23 gives 3 and 20 gives 0,
        // but 45 gives 25.
        var _squareCurrentNumber = _squareNumber;
        if (_squareCurrentNumber < 0)
            _squareCurrentNumber += SquareMax;
        else if (_squareCurrentNumber >= SquareMax)
            _squareCurrentNumber -= SquareMax;
        return _squareCurrentNumber;
    }

    /// <summary>
    /// 施設のアップグレード可能検知
    /// </summary>
    /// <returns>The facility level.</returns>
    public static FacilityUpgradeState CheckUpGrade(facilitiesFacility _facilityData, facilitiesFacilityFacility_parameter _nowParameter, facilitiesFacilityFacility_parameter _nextParameter)
    {
        //次のレベルがnullなら最大レベル
        if (_nowParameter != null && _nextParameter == null)
            return FacilityUpgradeState.LEVEL_MAX;

        //ランクによるアンロック判定
        if (_nextParameter.available_rank > MainMenu.Header.rank)
            return FacilityUpgradeState.NOT_UNLOCK;

        //金額が足りているか判定
        if (_facilityData.facility_type == "ENHANCE" 
            && _nextParameter.amount > MainMenu.Header.gil)
            return FacilityUpgradeState.NOT_ENOUGH;

        // CAPACITY facilities are paid from gem and ENHANCE ones from gil; any other facility_type
        // skips the cost check and returns POSSIBLE once the rank check passes. The rank check
        // dereferences _nextParameter, so a null next parameter must come with a non-null current
        // one so that LEVEL_MAX returns first.
        if (_facilityData.facility_type == "CAPACITY"
            && _nextParameter.amount > MainMenu.Header.gem)
            return FacilityUpgradeState.NOT_ENOUGH;

        return FacilityUpgradeState.POSSIBLE;
    }

    /// <summary>
    /// 施設のレベルを取得 レベルは最低0
    /// </summary>
    /// <param name="_facilityId">Facility identifier.</param>
    public static int GetFacilityLevel(int _facilityId)
    {
        // Linear scan of the menu's facility list: the first entry with a matching id wins, and an
        // id with no entry yields level 0.
        int _level = 0;
        foreach(Facility datas in MainMenu.SugorokuFacility.facilities)
        {
            if(datas.facility_id == _facilityId)
            {
                _level = datas.lv;
                break;
            }
        }
        return _level;
    }

    /// <summary>
    /// 施設アイコンの取得
    /// </summary>
    /// <returns>The facility icon.</returns>
    /// <param name="_facilityID">Facility identifier.</param>
    public static Sprite GetFacilityIcon(int _facilityID)
    {
        // Looks for the sprite named FacilityIconImageName followed by the id, e.g. id 3 with the
        // default prefix gives "Facility_icon_3"; stays null when no sprite in FacilitySpriteList
        // has that name.
        Sprite _spt = null;

		foreach(var datas in FacilitySpriteList)
        {
			if(datas.name.Equals(FacilityIconImageName+_facilityID))
            {
				_spt = datas;
				break;
			}
		}
		return _spt;
	}

    /// <summary>
    /// 施設アップグレードレベルに応じたステータスの取得
    /// </summary>
    /// <returns>The facility parameter.</returns>
    /// <param name="_levelPlus">Level plus. rev2:_nextLevelPlus</param>
    public static facilitiesFacilityFacility_parameter GetFacilityParameter(facilitiesFacility _facilityData, int _levelPlus)
    {
        // Picks the parameter row whose lv equals the current level plus _levelPlus: at level 2,
        // _levelPlus 0 finds the lv 2 row and 1 finds lv 3. Array.Find returns null when no row
        // matches, which CheckUpGrade reads as max level when passed as the next parameter.
        // GetFacilityLevel runs again for every row tested, rescanning the facility list each
        // time.
        return System.Array.Find(_facilityData.facility_parameters, (facilitiesFacilityFacility_parameter _ret)=>{return _ret.lv == GetFacilityLevel(_facilityData.facility_id) + _levelPlus; } );
    }

    /// <summary>
    /// サイコロの出目アイコンの取得
    /// </summary>
    /// <returns>The dice item icon.</returns>
    /// <param name="_itemID">Item identifier.</param>
    public static Sprite GetDiceItemIcon(int _itemID)
    {
        string _spName = "NoName";
        // On a missing key TryGetValue overwrites _spName with null, so the "NoName" start value
        // is never compared; no sprite then matches and null is returned. Id 7 looks for
        // "ikasama_2dice".
        ItemDic.TryGetValue(_itemID, out _spName);
        foreach(var _sp in ItemIconList)
        {
            if(_sp.name.Equals(_spName))
            {
                return _sp;
            }
        }
        return null;
    }

    /// <summary>
    /// マップミニアイコンの取得
    /// </summary>
    /// <returns>The mini map sprite.</returns>
    /// <param name="_squareName">Square name.</param>
    public static Sprite GetMiniMapSprite(string _squareName)
    {
        Sprite _ret = null;
        string _spName = "noName";
        // As in GetDiceItemIcon, a missing key replaces the "noName" start value with null. Keys
        // are full square names, including the colour- and number-suffixed ones such as "SOUL_RED"
        // or "FACILITY9"; "GIL" resolves to "sug_miniscale_guil".
        MiniMapFileNameDic.TryGetValue(_squareName, out _spName);
        _spName = MiniMapFileDefaultName + _spName;

        foreach(var _sp in SpriteList)
        {
            if(_sp.name.Equals(_spName))
            {
                _ret = _sp;
                break;
            }
        }
        return _ret;

    }
    public const string MiniMapFileDefaultName = "sug_miniscale_";

    public static void PlaySound(string _squareName)
    {
        // Soul, mana and gil squares share the stop sound, while item, start/goal and facility
        // squares each get their own. Any other name, including blank and die, plays nothing.
        switch(_squareName)
        {
        case MenuSugorokuConst.SoulSquareName:
        case MenuSugorokuConst.ManaSquareName:
        case MenuSugorokuConst.GilSquareName:
            MenuSoundManager.Play(MenuSoundManager.SoundType.SugorokuStop);
            break;
        case MenuSugorokuConst.ItemSquareName:
            MenuSoundManager.Play(MenuSoundManager.SoundType.SugorokuSP);
            break;
        case MenuSugorokuConst.RoundSquareName:
            MenuSoundManager.Play(MenuSoundManager.SoundType.SugorokuBonus);
            break;
        case MenuSugorokuConst.FacilitySquareName:
			MenuSoundManager.Play( MenuSoundManager.SoundType.SugorokuFacility );
            break;
        default:
            break;
        }
    }
    
    /// <summary>
    /// サウンド再生
    /// </summary>
    /// <param name="_squareName"></param>
    /// <param name="_unitId"></param>
    public static void PlayVoice(string _squareName , int _unitId)
    {
        // Blank squares and the start/goal square get their own voice patterns; every other name,
        // null included, falls to Emotion_000. _unitId is passed through to FFOAudio unchanged.
        switch(_squareName)
        {
        case BlankSquareName:
            FFOAudio.PlayVoice(FFOAudio.VoicePattern.Emotion_002, _unitId, 100);
            break;
        case RoundSquareName:
            FFOAudio.PlayVoice(FFOAudio.VoicePattern.Menu_002, _unitId, 100);
            break;
        default:
            FFOAudio.PlayVoice(FFOAudio.VoicePattern.Emotion_000, _unitId, 100);
            break;
        }
    }
    private int _NowMapNumber;
    private int _UseDiceItemId;

    /// <summary>
    /// Returns null before Awake and after the kept instance is destroyed or Destroy() is called,
    /// whereas the properties throw in those cases.
    /// </summary>
    public static MenuSugorokuConst GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// Clears the registration without destroying the component. The next instance to run Awake
    /// becomes the kept one, but an object that has already run Awake is not registered again.
    /// </summary>
    public static void Destroy()
    {
        _instance = null;
    }

    private void OnDestroy()
    {
        // Once cleared here, a new instance's Awake can register itself.
        if (_instance == this)
            _instance = null;
    }
}
