/*
 * Fills one row of a friend list used when sending a co-op request: the friend's name, rank, unit
 * name, level, favoured attack icons, a unit icon and how long ago they logged in. Init has
 * InitUnit build the view, then stores the friend and a callback. Taps on the row button and on
 * the unit icon both call that callback with the friend, then OnTapCbk with this row. InitUnit
 * reads MainMenu.QuestData to grey the row out when the chosen quest's rank is above the friend's
 * rank, and the sort members let a sort popup order rows by login time, unit stats, rarity, level,
 * rank or limitover.
 */
using FFOAPI;
using FFO_LocalMaster;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 友達一覧のスクロールアイテム周りをコンパイルエラーを防ぐ為に急遽コピペしたクラス
/// </summary>
public class SendCoopRequestScrollItem : MonoBehaviour, IMenuSortEntryBase
{
    #region Inspector

    [SerializeField]
    private Text UserName;

    [SerializeField]
    private Text Rank;

    [SerializeField]
    private Text UnitName;

    [SerializeField]
    private Text Level;

    [SerializeField]
    private Text LastLogin;

    [SerializeField]
    private Image[] AttackIconList;

    [SerializeField]
    private GameObject UnitPosition;

    [SerializeField]
    private GameObject _SelectFrame;
    #endregion

    #region private vars
    /// <summary>
    /// 友達データ
    /// </summary>
    private Friend _Friend;

    /// <summary>
    /// ユニット本体
    /// </summary>
    private CommonMenuUnit _CommonUnit;

    private RectTransform _RectTrans;

    /// <summary>
    /// user_id
    /// </summary>
    private int _UserID;

    /// <summary>
    /// 直接Questに飛ばす検証用コールバック
    /// </summary>
    private Action<Friend> QuestReadyCbk;
    #endregion

    public Action<SendCoopRequestScrollItem> OnTapCbk;

    /// <summary>
    /// Selection state is the active flag of the frame object itself, so there is no separate field
    /// to keep in sync.
    /// </summary>
    public bool Select
    {
        get { return _SelectFrame.activeSelf; }
        set { _SelectFrame.SetActive(value);}
    }

    public Friend Friend
    {
        get { return _Friend; }
    }

    public CommonMenuUnit CommonUnit
    {
        get { return _CommonUnit; }
    }

    public RectTransform RectTrans
    {
        set { _RectTrans = value; }
        // The RectTransform is fetched on first read and cached. A value assigned through the
        // setter is returned instead.
        get
        {
            if (_RectTrans == null)
            {
                _RectTrans = this.GetComponent<RectTransform>();
            }
            return _RectTrans;
        }
    }

    public int UserID
    {
        get { return _UserID; }
    }

    /// <summary>
    /// 装備アビリティ表示クラス
    /// </summary>
    [Serializable]
    public class AbilityView
    {
        /// <summary>
        /// 表示切替対象オブジェクト
        /// </summary>
        public GameObject _Base;

        /// <summary>
        /// 表示アビリティアイコン格納先
        /// </summary>
        public Image _Icon;

        /// <summary>
        /// 属性アイコン格納先
        /// </summary>
        public Image _Element;

        /// <summary>
        /// フォントアイコン格納先
        /// </summary>
        public Image _Font;

        /// <summary>
        /// アビリティ未獲得時のマスク
        /// </summary>
        public Image _Mask;

        /// <summary>
        /// ロック中アイコン
        /// </summary>
        public Image _Lock;

        /// <summary>
        /// アビリティ名
        /// </summary>
        public Text _Name;
    }

    [SerializeField]
    private CommonButton _Button;

    public CommonButton Button
    {
        get { return _Button; }
    }

    [SerializeField]
    private GameObject _Deactive;

    public void Init(Transform _parent, Friend _friend, Action<Friend> _cbk)
    {
        // InitUnit works from the _friend argument, and _Friend is only assigned afterwards, so
        // the Friend property is null until this line.
        this.InitUnit(_parent, _friend, _friend.name);
        _Friend = _friend;

        QuestReadyCbk = _cbk;
    }

    public void InitUnit(Transform _parent, Friend _friend, string _userName)
    {
        FFOAPI.Unit _unit = _friend.unit;

        // Passing false keeps the row's local layout values relative to the new parent rather than
        // preserving its world position.
        this.transform.SetParent(_parent, false);

        UserName.text = _userName;

        // ランクの文字列を変更
        Rank.text = string.Format("{0}", _friend.rank);

        _UserID = _friend.uid;

        unitsUnit unitD = LocalMasterDataManager.GetUnit(_unit.id);
        UnitName.text = unitD.name;
        Level.text = MainMenuUtility.GetUnitLevel(_unit).ToString();

        List<int> TribeAttacks = MainMenuUtility.GetTribeAttackForUnitId((int)_unit.id);
        // 得意属性を非表示に
        foreach (var _icon in AttackIconList)
        {
            _icon.gameObject.SetActive(false);
        }

        // 保有得意属性分表示
        int i = 0;
        // Each entry takes the next icon slot in order, so TribeAttacks must hold no more entries
        // than AttackIconList has images. Slots past the count stay hidden by the loop above.
        foreach (var _atk in TribeAttacks)
        {
            AttackIconList[i].gameObject.SetActive(true);
            AttackIconList[i].sprite = MenuIconManager.GetEnemyIcon(_atk);

            i++;
        }

        // ユニットアイコン生成
        _CommonUnit = CommonMenuUnit.Create(UnitPosition.transform, Vector3.zero, _unit, OnTapUnitIcon, CommonMenuBase.IconSize.Large);
        _CommonUnit.ShowSortResult = false;

        // ログイン日時表示
        TimeSpan ts;

        // The two time helpers receive last_login in different forms: the server-sync one gets it
        // multiplied by 1000, the other gets the raw value.
        if (ServerSyncTimeUtil.UseServerSyncTime)
        {
            ts = ServerSyncTimeUtil.ElapsedTimeForDataTime(_friend.last_login * 1000);
        }
        else
        {
            ts = MainMenuUtility.ElapsedTimeForDataTime(_friend.last_login);
        }


        // Only the largest non-zero unit is shown. For example, 1 day 5 hours shows 1 day, 3 hours
        // 20 minutes shows 3 hours, 45 minutes shows 45, and under a minute shows 0 minutes.
        if (ts.Days > 0)
        {
            this.LastLogin.text = TextManager.InsertValueOutLabel("txt_p_ValueTimeDay", ts.Days);
        }
        else if (ts.Hours > 0)
        {
            this.LastLogin.text = TextManager.InsertValueOutLabel("txt_p_ValueTimeHours", ts.Hours);
        }
        else
        {
            this.LastLogin.text = TextManager.InsertValueOutLabel("txt_p_ValueTimeMinutes", ts.Minutes);
        }

        // 選ばれた出撃クエストのランクより相手のランクが上回っている場合押せないようにGreyOutする
        questsQuest quest = FFO_LocalMaster.LocalMasterDataManager.GetQuest(MainMenu.QuestData.Quest.id);

        // The row is greyed and its button disabled only when the quest rank is strictly higher.
        // For example, quest rank 30 against friend rank 25 greys it, while equal ranks leave it
        // usable.
        if (quest.rank > _friend.rank)
        {
            _Deactive.SetActive(true);
            this.Button.IsActive = false;
        }
    }

    /// <summary>
    /// タップでユニット編成画面の表示要求（テスト用）
    /// </summary>
    public void OnTapReadyQuestButton()
    {
        // Both callbacks are optional. QuestReadyCbk runs first with the friend, then OnTapCbk
        // runs with this row.
        if (QuestReadyCbk != null)
        {
            QuestReadyCbk(Friend);
        }
        if (OnTapCbk != null)
        {
            OnTapCbk(this);
        }
    }

    /// <summary>
    /// ユニットアイコンタップのコールバック
    /// </summary>
    /// <param name="_unit"></param>
    public void OnTapUnitIcon(Unit _unit)
    {

        // The tapped unit argument is not used. The stored friend is passed instead, so this
        // behaves exactly like OnTapReadyQuestButton.
        if (QuestReadyCbk != null)
        {
            QuestReadyCbk(Friend);
        }
        if (OnTapCbk != null)
        {
            OnTapCbk(this);
        }
    }


    #region IMenuSortEntryBase member

    public long MainSortResult
    {
        get;
        set;
    }
    public int SubSortResult
    {
        get;
        set;
    }

    /// <summary>
    /// The secondary sort key is the job_id of the friend's unit, read from local master data.
    /// </summary>
    public int GetSubSort()
    {
        unitsUnit unitD =
            LocalMasterDataManager.GetUnit(Friend.unit.id);
        return unitD.job_id;
    }
    public long GetSort(MenuSortPopup.SortName _sortNo)
    {
        // The sort text defaults to a level label. The stat, rarity and rank cases overwrite it,
        // while the login-time, Level and Limit cases keep the level text.
        CommonUnit.SetSortText(TextManager.GetOutGameTextByLabel("wrd_p_Lv1")
                                + MainMenuUtility.GetUnitLevel(CommonUnit.UnitData));

        UnitParameterCalculation.ParameterData parameterD
           = UnitParameterCalculation.CalculateUnitALLParameterByInGame(CommonUnit.UnitData);

        unitsUnit unitD
            = LocalMasterDataManager.GetUnit(CommonUnit.UnitData.id);

        switch (_sortNo)
        {
            case MenuSortPopup.SortName.GetOrder:
            case MenuSortPopup.SortName.LastPlay:
            case MenuSortPopup.SortName.New:
                // These three options share one key, the friend's last_login value cast to long.
                return (long)Friend.last_login;
            case MenuSortPopup.SortName.HP:
                CommonUnit.SetSortText(parameterD.HP.ToString());
                return parameterD.HP;
            case MenuSortPopup.SortName.MP:
                CommonUnit.SetSortText(parameterD.MP.ToString());
                return parameterD.MP;
            case MenuSortPopup.SortName.STR:
                CommonUnit.SetSortText(parameterD.STR.ToString());
                return parameterD.STR;
            case MenuSortPopup.SortName.DEF:
                CommonUnit.SetSortText(parameterD.DEF.ToString());
                return parameterD.DEF;
            case MenuSortPopup.SortName.MSTR:
                CommonUnit.SetSortText(parameterD.MSTR.ToString());
                return parameterD.MSTR;
            case MenuSortPopup.SortName.MDEF:
                CommonUnit.SetSortText(parameterD.MDEF.ToString());
                return parameterD.MDEF;
            case MenuSortPopup.SortName.Rare:
                CommonUnit.SetSortText(unitD.rarity.ToString());
                return unitD.rarity;
            case MenuSortPopup.SortName.Level:
                return MainMenuUtility.GetUnitLevel(CommonUnit.UnitData);
            case MenuSortPopup.SortName.Rank:
                CommonUnit.SetSortText(Friend.rank.ToString());
                return Friend.rank;
            case MenuSortPopup.SortName.Limit:
                return (long)(CommonUnit.UnitData.limitover);
        }
        // 基本取れる余地がないはず
        return 0;
    }

    /// <summary>
    /// IsFilter never reports a match, SetFilter ignores its argument, and GetFilter always returns
    /// false.
    /// </summary>
    public bool IsFilter(MenuSortPopup.FilterType _filterType, MenuSortPopup.FilterName _filterName)
    {
        return false;
    }

    public void SetFilter(bool _enable)
    {
    }

    public bool GetFilter()
    {
        return false;
    }


    #endregion
}
