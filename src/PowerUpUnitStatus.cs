/*
 * Drives one status row of a unit power-up screen: it shows the current value and level of one
 * stat, animates a fill gauge toward it, and reports taps to its owner. SetStatus must run first,
 * since it loads the unit's master record, fills in the category, name, current and next values,
 * and stores the tap callback that the other methods use. Select and SelectRelease swap between
 * the plain value text and the StatusForSelect panel, which shows the current and next values.
 * LevelUP animates the gauge from the old value to the old next value before storing the new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;
using NORVIRIX;

public class PowerUpUnitStatus : MonoBehaviour
{
    // インスペクター属性
    [SerializeField]
    private StatusForSelect StatusForSelect;
    // 表示ステータス数値
    [SerializeField]
    private Text Status;
    [SerializeField]
    private Text NowLevel;
    [SerializeField]
    private Text MaxLevel;
    // レベル部分
    [SerializeField]
    private GameObject LevelObj;
    [SerializeField]
    private GameObject MaxLevelObj;
    // ステータスゲイジ
    [SerializeField]
    private Image StatusGauge;
    // ステータスアップ表示
    [SerializeField]
    private GameObject IsStatusUPObj;

    // プロパティ
    public bool IsStatusUP
    {
        get { return IsStatusUPObj.activeSelf; }
        set { IsStatusUPObj.SetActive(value); }
    }

    public MenuEnums.STATUS GetStatusCategory
    {
        get { return _StatusCategory; }
    }

    public string GetStatusName
    {
        get { return _StatusName; }
    }

    public int GetNowStatusNum
    {
        get { return _NowStatusNum; }
    }

    public int GetNextStatus
    {
        get { return _NextStatus; }
    }

    public bool GetIsLevelMax
    {
        get { return _IsLevelMax; }
    }

    // 変数
    private Action<string, PowerUpUnitStatus> TapCbk;
    /// <summary>
    /// Growth per level for the chosen stat, kept so LevelUP can work out the next value without
    /// reading the master record again.
    /// </summary>
    private int GrowStatus;
    /// <summary>
    /// Master record of the unit, set by SetStatus; GaugeMoveCR reads it on every animation step to
    /// get the stat's upper bound.
    /// </summary>
    private FFO_LocalMaster.unitsUnit LocalUnit;
    private MenuEnums.STATUS _StatusCategory;
    private string _StatusName = " ";
    private int _NowStatusNum;
    private int _NextStatus;
    private bool _IsLevelMax;

    // 初期化判定
    private bool isInitialized = false;

    // Use this for initialization
    private IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;
        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        // Returns early until Start has set the flag; past this guard no other work is done.
        if (!isInitialized)
        {
            return;
        }
    }

    // 初期設定
    public void SetStatus(MenuEnums.STATUS _status, Unit _unit, Action<string, PowerUpUnitStatus> _cbk)
    {
        // The master record is looked up by the unit's id. Each case passes the base value, growth
        // per level and current level to GetNowLevelUnitStatus, and derives the next value from
        // the current value, the level and the growth. A category missing from the switch leaves
        // the value fields as they were.
        LocalUnit = LocalMasterDataManager.GetUnit(_unit.id);
        // ステータス分け
        _StatusCategory = _status;
        _StatusName = TextManager.GetOutGameTextByLabel(MainMenuConst.STATUS_TO_NAME[_status]);
        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                // 現在のレベルに対するステータス計算
                _NowStatusNum = MainMenuUtility.GetNowLevelUnitStatus(LocalUnit.base_hp, LocalUnit.hp, _unit.lv_hp);
                SetStatusInfo(_unit.lv_hp, LocalUnit.max_lv_hp, _NowStatusNum, MainMenuUtility.GetUnitNextStatus(_status, _NowStatusNum, _unit.lv_hp, LocalUnit.hp));
                // 成長ステータス
                GrowStatus = LocalUnit.hp;
                break;
            case MenuEnums.STATUS.mp:
                // 現在のレベルに対するステータス計算
                _NowStatusNum = MainMenuUtility.GetNowLevelUnitStatus(LocalUnit.base_mp, LocalUnit.mp, _unit.lv_mp);
                SetStatusInfo(_unit.lv_mp, LocalUnit.max_lv_mp, _NowStatusNum, MainMenuUtility.GetUnitNextStatus(_status, _NowStatusNum, _unit.lv_mp, LocalUnit.mp));
                // 成長
                GrowStatus = LocalUnit.mp;
                break;
            case MenuEnums.STATUS.str:
                // 現在のレベルに対するステータス計算
                _NowStatusNum = MainMenuUtility.GetNowLevelUnitStatus(LocalUnit.base_str, LocalUnit.str, _unit.lv_str);
                SetStatusInfo(_unit.lv_str, LocalUnit.max_lv_str, _NowStatusNum, MainMenuUtility.GetUnitNextStatus(_status, _NowStatusNum, _unit.lv_str, LocalUnit.str));
                // 成長
                GrowStatus = LocalUnit.str;
                break;
            case MenuEnums.STATUS.def:
                // 現在のレベルに対するステータス計算
                _NowStatusNum = MainMenuUtility.GetNowLevelUnitStatus(LocalUnit.base_def, LocalUnit.def, _unit.lv_def);
                SetStatusInfo(_unit.lv_def, LocalUnit.max_lv_def, _NowStatusNum, MainMenuUtility.GetUnitNextStatus(_status, _NowStatusNum, _unit.lv_def, LocalUnit.def));
                // 成長
                GrowStatus = LocalUnit.def;
                break;
            case MenuEnums.STATUS.mstr:
                // 現在のレベルに対するステータス計算
                _NowStatusNum = MainMenuUtility.GetNowLevelUnitStatus(LocalUnit.base_mstr, LocalUnit.mstr, _unit.lv_mstr);
                SetStatusInfo(_unit.lv_mstr, LocalUnit.max_lv_mstr, _NowStatusNum, MainMenuUtility.GetUnitNextStatus(_status, _NowStatusNum, _unit.lv_mstr, LocalUnit.mstr));
                // 成長
                GrowStatus = LocalUnit.mstr;
                break;
            case MenuEnums.STATUS.mdef:
                // 現在のレベルに対するステータス計算
                _NowStatusNum = MainMenuUtility.GetNowLevelUnitStatus(LocalUnit.base_mdef, LocalUnit.mdef, _unit.lv_mdef);
                SetStatusInfo(_unit.lv_mdef, LocalUnit.max_lv_mdef, _NowStatusNum, MainMenuUtility.GetUnitNextStatus(_status, _NowStatusNum, _unit.lv_mdef, LocalUnit.mdef));
                // 成長
                GrowStatus = LocalUnit.mdef;
                break;
        }
        // セット
        TapCbk = _cbk;
        // The gauge fills from 0 up to the current value in 0.1 seconds when the row is first set
        // up.
        StartCoroutine(GaugeMoveCR(0, this._NowStatusNum, 0.1f));
        // 常時表示以外は非表示
        this.StatusForSelect.SetActive = false;
        Status.gameObject.SetActive(true);
    }

    // 成長による変化結果を反映
    private void SetStatusInfo(int _now_level, int _max_level, int _now_status, int _next_status)
    {
        _NowStatusNum = _now_status;
        _NextStatus = _next_status;
        NowLevel.text = _now_level.ToString();
        MaxLevel.text = _max_level.ToString();
        _IsLevelMax = false;
        LevelObj.SetActive(true);
        MaxLevelObj.SetActive(false);
        // Only an exact match of level and max level counts as maxed. In that case the max marker
        // is shown, the selection panel is hidden, and OnTapStatus ignores taps. LevelObj stays
        // visible either way.
        if (_now_level == _max_level)
        {
            _IsLevelMax = true;
            Status.gameObject.SetActive(true);
            this.StatusForSelect.SetActive = false;
            MaxLevelObj.SetActive(true);
        }
        this.Status.text = _now_status.ToString();
    }

    // 次ステータス再設定
    public void SetNextStatus(int _next_status)
    {
        // Changes only the stored next value and the panel's next text, leaving the current value
        // and the gauge untouched.
        _NextStatus = _next_status;
        this.StatusForSelect.SetNextStatus = _NextStatus;
    }

    // 選択
    public void Select()
    {
        // The panel receives the stored values at selection time, so it reflects the latest
        // SetStatusInfo or SetNextStatus call.
        this.StatusForSelect.SetNowStatus = _NowStatusNum;
        this.StatusForSelect.SetNextStatus = _NextStatus;
        this.StatusForSelect.SetActive = true;
        Status.gameObject.SetActive(false);
    }

    // 選択解除
    public void SelectRelease()
    {
        this.StatusForSelect.SetActive = false;
        Status.gameObject.SetActive(true);
    }

    // レベルアップ時
    public void LevelUP(int _now_level, int _max_level, int _now_status)
    {
        // ゲイジを動かす
        StartCoroutine(GaugeMoveCR(_NowStatusNum, _NextStatus, 0.5f));
        // The gauge coroutine started just before this line has already received the old current
        // and next values as arguments, so SetStatusInfo can safely overwrite them. For example,
        // going from 120 with a next value of 135, the gauge moves from 120 to 135 over 0.5
        // seconds. Meanwhile the new current value is stored, along with a next value computed
        // from it, the new level and the stored growth.
        SetStatusInfo(_now_level, _max_level, _now_status, MainMenuUtility.GetUnitNextStatus(_StatusCategory, _now_status, _now_level, GrowStatus));
    }

    // ゲイジ変化
    private IEnumerator GaugeMoveCR(int _now_status, int _next_status, float _time)
    {
        var now = _now_status;
        var next = _next_status;
        var current = 0.0f;
        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((_f) =>
        {
            current = Fade.Lerp(now, next, _f, Easing.QuadOut);
            // The fill fraction is the eased value divided by the stat's maximum, which
            // GetUnitMaxStatus builds from this category's base value, max level and growth. With
            // a maximum of 400, a value of 100 fills a quarter of the gauge.
            var gauge_num = current / MainMenuUtility.GetUnitMaxStatus(MainMenuUtility.GetLocalUnitBaseStatusForStatus(this.GetStatusCategory, LocalUnit), 
                                                                       MainMenuUtility.GetLocalUnitMaxLeveForStatus(this.GetStatusCategory, LocalUnit),
                                                                       MainMenuUtility.GetLocalUnitGrowStatusForStatus(this.GetStatusCategory, LocalUnit));
            this.StatusGauge.fillAmount = gauge_num;
        }, _time, true));
    }

    // クリック
    public void OnTapStatus()
    {
        // Maxed rows ignore taps. Otherwise the owner receives the localized stat name and this
        // row, so the callback from SetStatus must already be set.
        if (this._IsLevelMax)
        {
            return;
        }
        TapCbk(_StatusName, this);
    }
}

/// <summary>
/// A serializable plain class, so its fields are assigned in the inspector as part of
/// PowerUpUnitStatus; its write-only properties turn numbers into label text and toggle the panel
/// object.
/// </summary>
[Serializable]
public class StatusForSelect
{
    public Text NowStatus;
    public Text NextStatus;
    public GameObject StatusObj;
    public bool SetActive
    {
        set { StatusObj.SetActive(value); }
    }
    public int SetNowStatus
    {
        set { NowStatus.text = value.ToString(); }
    }
    public int SetNextStatus
    {
        set { NextStatus.text = value.ToString(); }
    }
}
