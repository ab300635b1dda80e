/*
 * Lets the player pick how many levels to add to one status of a unit, then previews the result.
 * Show records the unit and its PowerUpUnitStatus, starts at one extra level, and fills the
 * status, level, mana and soul panels from master data and the unit's grow table. Taps and long
 * presses on plus or minus change UpLevel and clamp it with CheckUplevel. LevelUpdata then
 * recomputes every panel, and the Yes, plus and minus buttons are switched on or off. CostSoulList
 * is shared state rebuilt by the soul-cost calculation and read by SoulView, so each SetSoul or
 * CheckPowerUP must follow a fresh cost calculation. Yes hands the category, current value,
 * previewed value and UpLevel to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;
using UnityEngine;
using UnityEngine.UI;

public class SoulViewDialog : PopUpBase {

    // 加速度.
    private const float Acceleration = 60f;
    // 更新間隔.
    private const float UpDataInterval = 3f;
    // 最大限界速度.
    private const float MaxSpeed = 120f;

    [SerializeField]
    private StatusView Status;
    [SerializeField]
    private LevelView Level;
    [SerializeField]
    private ManaVIew Mana;
    [SerializeField]
    private SoulView Soul;

    [SerializeField]
    private CommonButton PlusButton;
    [SerializeField]
    private CommonButton MinusButton;
    [SerializeField]
    private CommonButton YesButton;

    public CommonButton GetYesButton
    {
        get { return YesButton; }
    }

    // レベル差分.
    private int UpLevel;
    // 強化ステータス
    private PowerUpUnitStatus UnitStatus;
    // ユニットデータ.
    private Unit UnitData;

    /// <summary>
    /// Rebuilt in place by CalculationLevelUpCostSoul; each entry holds one soul id and the total
    /// of it needed for the whole UpLevel range.
    /// </summary>
    private List<SoulData> CostSoulList = new List<SoulData>();

    /// <summary>
    /// Called from OnTapYES with the status category, the current value, the previewed value and
    /// the number of levels added.
    /// </summary>
    private Action<MenuEnums.STATUS, int, int, int> DialogYesCallBack;

    private Action DialogNoCallBack;

    private bool isInitialized;

    /// <summary>
    /// Keeps the current and previewed values it displays, so OnTapYES can read back what the
    /// player saw.
    /// </summary>
    [Serializable]
    public class StatusView {

        [SerializeField]
        private Text StatusName;
        [SerializeField]
        private Text NowStatus;
        [SerializeField]
        private Text NextStatus;

        private int Now;
        private int Next;

        readonly Color32 FONT_COLOR = new Color32(132, 244, 57, 255);

        public int GetNowStatus
        {
            get{ return Now; }
        }
        public int GetNextStatus
        {
            get { return Next; }
        }

        /// <summary>
        /// The previewed value is drawn in the highlight colour (132, 244, 57) only when it differs
        /// from the current one; equal values stay white.
        /// </summary>
        public void SetStatus(string _name, int _now, int _next)
        {
            if (_now == _next)
            {
                this.NextStatus.color = Color.white;
            }
            else
            {
                this.NextStatus.color = FONT_COLOR;
            }

            this.StatusName.text = _name;
            this.Now = _now;
            this.NowStatus.text = _now.ToString();
            this.Next = _next;
            this.NextStatus.text = _next.ToString();
        }

    }

    [Serializable]
    public class LevelView {

        [SerializeField]
        private Text NowLevel;
        [SerializeField]
        private Text MaxLevel;

        readonly Color32 FONT_COLOR = new Color32(132, 244, 57, 255);

        public void SetLevel(int _now, int _max)
        {
            this.NowLevel.text = _now.ToString();
            this.MaxLevel.text = _max.ToString();
        }

        /// <summary>
        /// Only the chosen category updates the text; any other value leaves the previous text in
        /// place. Example: lv_hp 10 with _upLevel 3 shows "13" in the highlight colour.
        /// </summary>
        public void SetNowLevel(MenuEnums.STATUS _status, Unit _unit,int _upLevel)
        {
            // 更新されていたら色を変更.
            if (_upLevel == 0)
            {
                NowLevel.color = Color.white;
            }
            else
            {
                NowLevel.color = FONT_COLOR;
            }

            // 対象のステータスのみレベルを書き換え.
            switch (_status)
            {
                case MenuEnums.STATUS.hp:
                    NowLevel.text = (_unit.lv_hp + _upLevel).ToString();
                    break;
                case MenuEnums.STATUS.mp:
                    NowLevel.text = (_unit.lv_mp + _upLevel).ToString();
                    break;
                case MenuEnums.STATUS.str:
                    NowLevel.text = (_unit.lv_str + _upLevel).ToString();
                    break;
                case MenuEnums.STATUS.def:
                    NowLevel.text = (_unit.lv_def + _upLevel).ToString();
                    break;
                case MenuEnums.STATUS.mstr:
                    NowLevel.text = (_unit.lv_mstr + _upLevel).ToString();
                    break;
                case MenuEnums.STATUS.mdef:
                    NowLevel.text = (_unit.lv_mdef + _upLevel).ToString();
                    break;
            }
        }
    }

    /// <summary>
    /// Icons are kept between calls and reused by soul id. A new id takes the next slot of
    /// IconPosList, so the number of distinct ids between two Resets must stay within that array's
    /// length.
    /// </summary>
    [Serializable]
	public class SoulView
	{
		[SerializeField]
		private Transform[] IconPosList;

		private int UsedPosListIndex;
		private List<SoulIcon> SoulIconList = new List<SoulIcon>();

        /// <summary>
        /// Hides every icon, then shows again the icons whose id is in the list, updating their
        /// required count, and creates icons for new ids with the owned count from
        /// MainMenu.SoulList (0 when not owned). The owned count is read only when an icon is
        /// created. Returns true only if each visible icon reports IsPowerUpOk; an empty list
        /// returns true.
        /// </summary>
        public bool SetSoul(List<SoulData> _costSoulList)
        {
            foreach (var Icon in SoulIconList)
            {
                Icon.gameObject.SetActive(false);
            }
            // UIに魂アイコンを生成する.
            foreach(SoulData Soul in _costSoulList)
            {
                SoulIcon UseObj = SoulIconList.Find((SoulIcon _r) =>{ return _r.SoulId == Soul.Id; });
                if(UseObj != null)
                {
                    UseObj.SetMustnum(Soul.Count);
                    UseObj.gameObject.SetActive(true);
                }
                else
                {
                    int count = 0;
                    FFOAPI.Soul soulInfo = MainMenu.SoulList.Find((FFOAPI.Soul _r) => { return _r.soul_id == Soul.Id; });
                    if (soulInfo != null)
                    {
                        count = soulInfo.count;
                    }
                    SoulIcon icon = SoulIcon.Create(IconPosList[UsedPosListIndex], Vector2.zero, Soul.Id, count, Soul.Count);
                    UsedPosListIndex++;
                    icon.IsShowHaveNum = true;
                    SoulIconList.Add(icon);
                }
            }

            // 必要な魂が揃っているかどうかを確認.
            bool isPower = true;
            // Icons hidden above belong to souls that are no longer required, so they are left out
            // of the check.
            foreach (var Icon in SoulIconList)
            {
                if (Icon.gameObject.activeSelf == true)
                {
                    if (Icon.IsPowerUpOk == false)
                    {
                        isPower = false;
                    }
                }
            }

            return isPower;
        }
        
        /// <summary>
        /// Compares owned counts in MainMenu.SoulList directly, without icons. A missing soul or a
        /// smaller count makes the result false; an empty list gives true.
        /// </summary>
        public bool CheckPowerUP(List<SoulData> _costSoulList)
        {
            bool b = true;
            foreach (SoulData soul in _costSoulList)
            {
                var temp = MainMenu.SoulList.Find((FFOAPI.Soul _r) => { return _r.soul_id == soul.Id; });
                if (temp == null)
                {
                    b = false;
                    continue;
                }
                if (temp.count < soul.Count)
                {
                    b = false;
                    continue;
                }
            }
            return b;
        }

		/// <summary>
		/// Destroys every icon and rewinds the slot index, so the next SetSoul places its first
		/// icon at the first position again.
		/// </summary>
		public void Reset()
		{
			for (int i = SoulIconList.Count - 1; i >= 0; i--) {
				Destroy (SoulIconList [i].gameObject);
			}
			SoulIconList.Clear ();
			UsedPosListIndex = 0;
		}
	}

    [Serializable]
    private class ManaVIew
    {
        [SerializeField]
        private Image _BackGround;

        [SerializeField]
        private Text _HaveMana;
        private int _HaveManaNum;

        [SerializeField]
        private Text _MustMana;
        private int _MustManaNum;

        /// <summary>
        /// The owned amount is formatted through ParameterCountLimit, while the required amount is
        /// shown as is. Example: have 500 and must 800 turns both texts and the background red, and
        /// IsPowerUP becomes false.
        /// </summary>
        public void SetManaNum(int _have, int _must)
        {

            _HaveMana.text = MainMenuUtility.ParameterCountLimit(_have);
            this._HaveManaNum = _have;
            _MustMana.text = _must.ToString();
            this._MustManaNum = _must;

            if (_MustManaNum <= _HaveManaNum)
            {
                _MustMana.color = Color.white;
                _HaveMana.color = Color.white;
                _BackGround.color = Color.white;

            }
            else
            {
                _MustMana.color = Color.red;
                _HaveMana.color = Color.red;
                _BackGround.color = Color.red;

            }
        }

        /// <summary>
        /// Reflects only the values given to the last SetManaNum call.
        /// </summary>
        public bool IsPowerUP { get { return (_MustManaNum <= _HaveManaNum); } }

    }

    /// <summary>
    /// Count is increased in place while costs are summed over several levels.
    /// </summary>
    [Serializable]
    public class SoulData
    {
        public int Id;
        public int Count;
        
        public SoulData(int _id, int _count)
        {
            Id = _id;
            Count = _count;
        }
    }

    /**
     * ダイアログ表示.
     *
     * @param	_unit
     * @param	_status
     * @param	_yeseCbk
     * @param	_noCbk
     */
    public void Show(Unit _unit, PowerUpUnitStatus _status, Action<MenuEnums.STATUS, int, int, int> _yesCbk, Action _noCbk)
    {
        // The dialog is bound to this class's own handlers; the caller's callbacks stored below
        // are reached only through OnTapYES and OnTapNO.
        DispGenericDialog_YesNo(false, ShowStyle.Scale, OnTapYES, OnTapNO);

        UnitData = _unit;
        UnitStatus = _status;
        // The dialog opens previewing one extra level, which is also the lowest value CheckUplevel
        // allows.
        UpLevel = 1;

        DialogYesCallBack = _yesCbk;
        DialogNoCallBack = _noCbk;

        MenuEnums.STATUS status = _status.GetStatusCategory;

        // ステータスウィンド.
        Status.SetStatus(_status.GetStatusName, GetUnitNowStatus(status, UnitData), GetUnitStatus(status, UnitData, UpLevel));

        // The PowerUpUnitStatus passed in also receives the previewed value, so the caller's
        // object follows the dialog.
        UnitStatus.SetNextStatus(GetUnitStatus(UnitStatus.GetStatusCategory, UnitData, UpLevel));

        // レベルウィンド.
        var masterData = LocalMasterDataManager.GetUnit(_unit.id);
        // The left number is the stored level of the chosen status; the right is its cap from
        // master data.
        Level.SetLevel(GetUnitStatusLevel(status, _unit), MainMenuUtility.GetLocalUnitMaxLeveForStatus(status, masterData));
        Level.SetNowLevel(status, UnitData, UpLevel);

        // マナ.
        Mana.SetManaNum(MainMenu.Header.mana, CalcuLationLevelUpCostManaForStatus(UnitStatus.GetStatusCategory, UnitData, UpLevel));

        // マテリアル.
        Soul.Reset();
        // Soul.Reset above clears the icons from an earlier Show. The cost must be calculated
        // before SetSoul, because SetSoul reads CostSoulList.
        CalculationLevelUpCostSoulForStatus(UnitStatus.GetStatusCategory, UnitData, UpLevel);
        var soulFlag = Soul.SetSoul(CostSoulList);
        var manaFlag = Mana.IsPowerUP;

        // YesButtonの処理
        if (soulFlag == true && manaFlag == true)
        {
            // Yes is enabled only when both the souls and the mana cover the one-level cost.
            YesButton.IsActive = true;

        }else
        {
            YesButton.IsActive = false;
        }

        // Plus is off once the stored level plus UpLevel reaches the cap, and minus is off while
        // UpLevel is 1 or less. Example: level 10 with a cap of 20 gives plus on and minus off.
        PlusButton.IsActive = !IsUpLevelMax(UnitStatus.GetStatusCategory, UnitData, UpLevel);
        MinusButton.IsActive = !IsUpLevelCurrent(UnitStatus.GetStatusCategory, UnitData, UpLevel);
    }

    /**
     * UP後のレベルからUIを更新.
     *
     * @param	_upLevel
     * @return 現在のLevelの状態.
     */
    private bool LevelUpdata(int _upLevel)
    {
        // レベルを書き換え.
        Level.SetNowLevel(UnitStatus.GetStatusCategory,UnitData, UpLevel);
        // ステータスウィンドの更新.
        Status.SetStatus(UnitStatus.GetStatusName, GetUnitNowStatus(UnitStatus.GetStatusCategory, UnitData), GetUnitStatus(UnitStatus.GetStatusCategory, UnitData, UpLevel));
        // ManaUIの更新.
        Mana.SetManaNum(MainMenu.Header.mana, CalcuLationLevelUpCostManaForStatus(UnitStatus.GetStatusCategory, UnitData, _upLevel));
        // 魂のコストの算出
        CalculationLevelUpCostSoulForStatus(UnitStatus.GetStatusCategory, UnitData, _upLevel);

        // 次とくくなるステータスをUpDate.
        UnitStatus.SetNextStatus(GetUnitStatus(UnitStatus.GetStatusCategory, UnitData, UpLevel));

        // 魂のUI更新.
        var soulFlag = Soul.SetSoul(CostSoulList);
        // The level and status panels use the UpLevel field, while the mana and soul costs use the
        // argument; every caller passes UpLevel, so the two agree.
        var manaFlag = Mana.IsPowerUP;

        // True only when both the soul cost and the mana cost for the chosen range are covered.
        return (soulFlag && manaFlag);
    }

    // 現在のステータス情報から、魂の足りるかと法力が足りるかを確認.
    public bool CheckLevelUP(Unit _unit, MenuEnums.STATUS _status)
    {
        // MainMenuからバージョンアップ対象のマナ情報を取得.
        var mana = MainMenu.Header.mana;
        // 必要マナの取得.
        var costMana = CalcuLationLevelUpCostManaForStatus(_status, _unit, 1);
        // 必要な量取れているか.
        bool isMana = (costMana <= mana);
        // 魂のコストの算出
        CalculationLevelUpCostSoulForStatus(_status, _unit, 1 );
        // 魂のコストが揃っているかを確認.
        bool isSoul = Soul.CheckPowerUP(CostSoulList);

        // Checks a single level step for the given unit, independent of the dialog's UpLevel, and
        // reads owned souls without icons. It overwrites CostSoulList as a side effect.
        return (isSoul && isMana);
    }

    void Update()
    {
        // Update has no work beyond this flag check.
        if (isInitialized == false) { return; }
    }

    IEnumerator Start()
    {
        // The flag is set within the first Start call, since the coroutine ends without yielding.
        isInitialized = false;
        // 生成が完了するまで処理を止める.
        isInitialized = true;

        yield break;
    }


    /**
     * Yesボタンが押された時のイベント.
     */
    private void OnTapYES()
    {
        if (DialogYesCallBack != null)
        {
            // The two values come from the last Status.SetStatus, so they match the panel at the
            // moment of the tap.
            DialogYesCallBack(UnitStatus.GetStatusCategory, Status.GetNowStatus, Status.GetNextStatus, UpLevel);
        }
    }

    /**
     * Noボタンが押された時のイベント.
     */
    private void OnTapNO()
    {
        if (DialogNoCallBack != null)
        {
            DialogNoCallBack();
        }
    }

    #region ButtonCtrl.

    /**
     * Tap用レベルアップ.
     */
    public void OnTapLevelUP()
    {
        // レベルアップされた数値を取得.
        UpLevel += 1;
        // 上がるレベルの範囲の確認.
        UpLevel = CheckUplevel(UnitStatus.GetStatusCategory, UnitData, UpLevel);

        // レベルアップ完了時の数値.
        bool isFlag = LevelUpdata(UpLevel);

        // override代入なのでfalseも真
        if (UpLevel > 0)
        {
            // CheckUplevel above keeps UpLevel at the cap. Example: level 10, cap 12, UpLevel 2
            // becomes 3, goes over 12, and is set back to 2.
            YesButton.IsActive = true;
        }

        // Whatever was set above, this if/else leaves Yes matching the affordability that
        // LevelUpdata returned.
        if (isFlag == false)
        {
            YesButton.IsActive = false;
        }
        else
        {
            YesButton.IsActive = true;
        }

        PlusButton.IsActive = !IsUpLevelMax(UnitStatus.GetStatusCategory, UnitData, UpLevel);
        MinusButton.IsActive = !IsUpLevelCurrent(UnitStatus.GetStatusCategory, UnitData, UpLevel);
    }

    // 長押し用.
    private bool IsLongTap;
    // 上昇速度.
    private float Speed;
    // 更新間隔計算用.
    private float UpdataCnt;

    /**
     * 長押し用レベルアップ.
     */
    public void OnLongTapLevelUP()
    {
        // IsLongTap is set here and cleared only by OnLongTapRelese.
        IsLongTap = true;
        // Speed grows by 60 per second of unscaled time, so game time scaling has no effect. It
        // reaches the 120 cap after 2 seconds of holding. At 60t the counter sums to 30t², so the
        // first step comes after about 0.32 seconds.
        Speed += Acceleration * Time.unscaledDeltaTime;

        // 長押し時の最大速度を変更.
        if (Speed > MaxSpeed)
        {
            Speed = MaxSpeed;
        }

        // Speed * deltaTimeでカウントをして3を超えた場合の処理.
        if(UpDataInterval < UpdataCnt)
        {
            // レベルアップされた数値を取得.
            UpLevel += 1;
            // 上がるレベルの範囲の確認.
            UpLevel = CheckUplevel(UnitStatus.GetStatusCategory, UnitData, UpLevel);

            bool isFlag = LevelUpdata(UpLevel);

            // override代入なのでfalseも真
            if (UpLevel > 0)
            {
                YesButton.IsActive = true;
            }

            if(isFlag == false)
            {
                YesButton.IsActive = false;
            }
            else
            {
                YesButton.IsActive = true;
            }

            PlusButton.IsActive = !IsUpLevelMax(UnitStatus.GetStatusCategory, UnitData, UpLevel);
            MinusButton.IsActive = !IsUpLevelCurrent(UnitStatus.GetStatusCategory, UnitData, UpLevel);
             // The counter restarts after each step. At top speed it passes 3 after about 0.025
             // seconds, but a single call adds at most one level.
             UpdataCnt = 0;
        }
        // 増加数を足す.
        UpdataCnt += Speed * Time.unscaledDeltaTime;
    }

    /**
     * Tap用レベルダウン.
     */
    public void OnTapLevelDown()
    {
        // レベルが下がった数値を取得.
        UpLevel -= 1;

        // 下がるレベルの範囲の確認.
        UpLevel = CheckUplevel(UnitStatus.GetStatusCategory, UnitData, UpLevel);
        // At UpLevel 1 a further tap makes 0, which CheckUplevel raises back to 1, so one extra
        // level is the floor.
        bool isFlag = LevelUpdata(UpLevel);

        int nowLevel = GetUnitStatusLevel(UnitStatus.GetStatusCategory, UnitData);
        // The sum can reach the stored level only if UpLevel is 0 or less; in any case the if/else
        // below decides the final Yes state.
        if (UpLevel + nowLevel <= nowLevel || isFlag == false)
        {
            YesButton.IsActive = false;
        }

        if (isFlag == false)
        {
            YesButton.IsActive = false;
        }
        else
        {
            YesButton.IsActive = true;
        }

        PlusButton.IsActive = !IsUpLevelMax(UnitStatus.GetStatusCategory, UnitData, UpLevel);
        MinusButton.IsActive = !IsUpLevelCurrent(UnitStatus.GetStatusCategory, UnitData, UpLevel);
        // Only the counter is cleared; Speed is left for OnLongTapRelese to reset.
        UpdataCnt = 0;
    }

    /**
     * 長押し用レベルダウン.
     */
    public void OnLongTapLevelDown()
    {
        IsLongTap = true;
        // Same ramp as the long press for level up: speed grows by 60 per second and is capped at
        // 120.
        Speed += Acceleration * Time.unscaledDeltaTime;

        // 長押し時の最大速度を変更.
        if (Speed > MaxSpeed)
        {
            Speed = MaxSpeed;
        }

        // 更新間隔を超えた場合の処理.
        if (UpDataInterval < UpdataCnt)
        {
            // レベルが下がった数値を取得.
            UpLevel -= 1;

            // 下がるレベルの範囲の確認.
            UpLevel = CheckUplevel(UnitStatus.GetStatusCategory, UnitData, UpLevel);

            bool isFlag = LevelUpdata(UpLevel);

            int nowLevel = GetUnitStatusLevel(UnitStatus.GetStatusCategory, UnitData);
            // Here UpLevel alone is compared with the stored level; the if/else below still sets
            // the final Yes state.
            if (UpLevel <= nowLevel || isFlag == false)
            { 
                YesButton.IsActive = false;
            }

            if (isFlag == false)
            {
                YesButton.IsActive = false;
            }
            else
            {
                YesButton.IsActive = true;
            }

            PlusButton.IsActive = !IsUpLevelMax(UnitStatus.GetStatusCategory, UnitData, UpLevel);
            MinusButton.IsActive = !IsUpLevelCurrent(UnitStatus.GetStatusCategory, UnitData, UpLevel);

            UpdataCnt = 0;
        }
        // The counter grows after the check, so the step fires on the first call after it passes
        // 3.
        UpdataCnt += Speed * Time.unscaledDeltaTime;
    }

    /**
     * 長押し用初期化
     */
    public void OnLongTapRelese()
    {
        // Resetting Speed and the counter makes the next long press start slowly again.
        IsLongTap = false;
        Speed = 0;
        UpdataCnt = 0;
    }

    #endregion

    #region ステータスで判別する処理.

    /// <summary>
    /// Returns the stored level of the chosen category, or 0 for any other value.
    /// </summary>
    private int GetUnitStatusLevel(MenuEnums.STATUS _status, Unit _unit)
    {
        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                return _unit.lv_hp; 
            case MenuEnums.STATUS.mp:
                return _unit.lv_mp; 
            case MenuEnums.STATUS.str:
                return _unit.lv_str;
            case MenuEnums.STATUS.def:
                return _unit.lv_def;
            case MenuEnums.STATUS.mstr:
                return _unit.lv_mstr;
            case MenuEnums.STATUS.mdef:
                return _unit.lv_mdef;
            default:
                return 0;
        }
    }

    /**
     * 現在のステータス値を取得する.
     *
     * @param	_status
     * @param	_unit
     */
    private int GetUnitNowStatus(MenuEnums.STATUS _status, Unit _unit)
    {
        // The current value comes from the unit's base parameters, computed from the unit itself;
        // any other category gives -1.
        var paramData = UnitParameterCalculation.UnitBaseParameterCalculate(_unit);

        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                return paramData.HP;
            case MenuEnums.STATUS.mp:
                return paramData.MP;
            case MenuEnums.STATUS.str:
                return paramData.STR;
            case MenuEnums.STATUS.def:
                return paramData.DEF;
            case MenuEnums.STATUS.mstr:
                return paramData.MSTR;
            case MenuEnums.STATUS.mdef:
                return paramData.MDEF;
            default:
                return -1;
        }
    }

    /**
     * ステータス値を取得する.
     *
     * @param	_type
     * @param	_unit
     */
    private int GetUnitStatus(MenuEnums.STATUS _status, Unit _unit, int upLevel)
    {
        // Adds the master per-level gain times upLevel to the current base value. Example: base HP
        // 500, master hp 20, upLevel 3 gives 560.
        var unitData = LocalMasterDataManager.GetUnit(_unit.id);
        var paramData = UnitParameterCalculation.UnitBaseParameterCalculate(_unit);

        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                return paramData.HP + (unitData.hp * upLevel);
            case MenuEnums.STATUS.mp:
                return paramData.MP + (unitData.mp * upLevel);
            case MenuEnums.STATUS.str:
                return paramData.STR + (unitData.str * upLevel);
            case MenuEnums.STATUS.def:
                return paramData.DEF + (unitData.def * upLevel);
            case MenuEnums.STATUS.mstr:
                return paramData.MSTR + (unitData.mstr * upLevel);
            case MenuEnums.STATUS.mdef:
                return paramData.MDEF + (unitData.mdef * upLevel);
            default:
                return -1;
        }
    }

    /**
     * 上がるレベルが上限を超えないか確認する.
     *
     * @param	_status
     * @param	_unit
     * @param	_upLevel
     * @return アップするレベル.
     */
    private int CheckUplevel(MenuEnums.STATUS _status, Unit _unit, int _upLevel)
    {
        // Delegates to CheckStatusLevel with the stored level and the master cap for the category;
        // any other category returns -1.
        var unitData = LocalMasterDataManager.GetUnit(_unit.id);

        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                return CheckStatusLevel(_upLevel, _unit.lv_hp, unitData.max_lv_hp);
            case MenuEnums.STATUS.mp:
                return CheckStatusLevel(_upLevel, _unit.lv_mp, unitData.max_lv_mp);
            case MenuEnums.STATUS.str:
                return CheckStatusLevel(_upLevel, _unit.lv_str, unitData.max_lv_str);
            case MenuEnums.STATUS.def:
                return CheckStatusLevel(_upLevel, _unit.lv_def, unitData.max_lv_def);
            case MenuEnums.STATUS.mstr:
                return CheckStatusLevel(_upLevel, _unit.lv_mstr, unitData.max_lv_mstr);
            case MenuEnums.STATUS.mdef:
                return CheckStatusLevel(_upLevel, _unit.lv_mdef, unitData.max_lv_mdef);
            default:
                return -1;
        }
    }

    /**
     * ステータスレベルが上限に達しているか確認
     * 
     * @param	_upLevel
     * @param	_nowLevel
     * @param	_maxLevel
     */ 
    private int CheckStatusLevel(int _upLevel, int _nowLevel, int _maxLevel)
    {
        // Lowers the value by one when the sum passes the cap, which is enough because callers
        // move UpLevel one step at a time. Any value of 0 or less becomes 1. Example: stored level
        // 10, cap 12: 3 becomes 2 and 0 becomes 1.
        var result = _upLevel;

        // 変化された時の数値から、最大数値を超えた場合.
        if (_upLevel + _nowLevel > _maxLevel)
        {
            result--;
        }

        // 最小値と同じならレベル加算.
        if (_upLevel + _nowLevel <= _nowLevel)
        {
            result = 1;
        }

        return result;
    }

    #region ボタン画像の切り替え処理


    /**
     * 現在のレベル差分のステータスのUPDATAが上限になっているか確認.
     *
     * @param	_status
     * @param	_unit
     * @param	_upLevel
     */
    private bool IsUpLevelMax(MenuEnums.STATUS _status,Unit _unit, int _upLevel)
    {
        // True when the stored level plus upLevel has reached the master cap. Example: level 18
        // plus 2 with a cap of 20 is true, so plus is disabled.
        var unitData = LocalMasterDataManager.GetUnit(_unit.id);

        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                return IsCheckStatusMaxLevel(_upLevel, _unit.lv_hp, unitData.max_lv_hp);
            case MenuEnums.STATUS.mp:
                return IsCheckStatusMaxLevel(_upLevel, _unit.lv_mp, unitData.max_lv_mp);
            case MenuEnums.STATUS.str:
                return IsCheckStatusMaxLevel(_upLevel, _unit.lv_str, unitData.max_lv_str);
            case MenuEnums.STATUS.def:
                return IsCheckStatusMaxLevel(_upLevel, _unit.lv_def, unitData.max_lv_def);
            case MenuEnums.STATUS.mstr:
                return IsCheckStatusMaxLevel(_upLevel, _unit.lv_mstr, unitData.max_lv_mstr);
            case MenuEnums.STATUS.mdef:
                return IsCheckStatusMaxLevel(_upLevel, _unit.lv_mdef, unitData.max_lv_mdef);
            default:
                return false;
        }
    }

    /**
     * 現在のレベル差分のステータスのUPDATAが現在値から下がるかを確認.
     *
     * @param	_status
     * @param	_unit
     * @param	_upLevel
     */
    private bool IsUpLevelCurrent(MenuEnums.STATUS _status,Unit _unit, int _upLevel)
    {
        // Uses the same per-category mapping as IsUpLevelMax, but tests the lower bound.
        var unitData = LocalMasterDataManager.GetUnit(_unit.id);

        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                return IsCheckStatusCurrentLevel(_upLevel, _unit.lv_hp, unitData.max_lv_hp);
            case MenuEnums.STATUS.mp:
                return IsCheckStatusCurrentLevel(_upLevel, _unit.lv_mp, unitData.max_lv_mp);
            case MenuEnums.STATUS.str:
                return IsCheckStatusCurrentLevel(_upLevel, _unit.lv_str, unitData.max_lv_str);
            case MenuEnums.STATUS.def:
                return IsCheckStatusCurrentLevel(_upLevel, _unit.lv_def, unitData.max_lv_def);
            case MenuEnums.STATUS.mstr:
                return IsCheckStatusCurrentLevel(_upLevel, _unit.lv_mstr, unitData.max_lv_mstr);
            case MenuEnums.STATUS.mdef:
                return IsCheckStatusCurrentLevel(_upLevel, _unit.lv_mdef, unitData.max_lv_mdef);
            default:
                return false;
        }
    }

    /**
     * ステータスレベルが上限に達しているか確認.
     * 
     * @param	_upLevel
     * @param	_nowLevel
     * @param	_maxLevel
     */
    private bool IsCheckStatusMaxLevel(int _upLevel, int _nowLevel, int _maxLevel)
    {
        // 変化された時の数値から、最大数値を超えた場合.
        if (_upLevel + _nowLevel >= _maxLevel)
        {
            return true;
        }

        return false;
    }

    /**
     * ステータスが現在の値より低くないか確認.
     *
     * @param	_upLevel
     * @param	_nowLevel
     * @param	_maxLevel
     */
    private bool IsCheckStatusCurrentLevel(int _upLevel, int _nowLevel, int _maxLevel)
    {
        // The test reduces to _upLevel <= 1, so minus is disabled at one extra level.
        if (_upLevel + _nowLevel <= (_nowLevel + 1))
        {
            return true;
        }

        return false;
    }

    #endregion

    #region 魂や法力の計算処理.

    /**
     * レベルアップした時の魂のコスト算出.
     *
     * @param	_status.
     * @param	_unit.
     * @param	_upLevel.
     */
    private void CalculationLevelUpCostSoulForStatus(MenuEnums.STATUS _status, Unit _unit, int _upLevel)
    {
        // The grow table is found through the unit's grow id in master data. For any other
        // category nothing is recalculated, and CostSoulList keeps its previous contents.
        var unitData = LocalMasterDataManager.GetUnit(_unit.id);
        var unitGrowData = MainMenuUtility.GetUnitGrowParameter(unitData.unit_grow_id);
        
        // ステータスの要素で判別する処理.
        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                CalculationLevelUpCostSoul(_unit.lv_hp, _upLevel, unitGrowData.HP);
                break;
            case MenuEnums.STATUS.mp:
                CalculationLevelUpCostSoul(_unit.lv_mp, _upLevel, unitGrowData.MP);
                break;
            case MenuEnums.STATUS.str:
                CalculationLevelUpCostSoul(_unit.lv_str, _upLevel, unitGrowData.STR);
                break;
            case MenuEnums.STATUS.def:
                CalculationLevelUpCostSoul(_unit.lv_def, _upLevel, unitGrowData.DEF);
                break;
            case MenuEnums.STATUS.mstr:
                CalculationLevelUpCostSoul(_unit.lv_mstr, _upLevel, unitGrowData.MSTR);
                break;
            case MenuEnums.STATUS.mdef:
                CalculationLevelUpCostSoul(_unit.lv_mdef, _upLevel, unitGrowData.MDEF);
                break;
        }
        return;
    }

    /**
     * レベルアップに必要な魂のコストを算出.
     *
     * @param	_nowLevel
     * @param	_upLevel.
     * @param	_items.
     */
    private void CalculationLevelUpCostSoul(int _nowLevel, int _upLevel, List<unit_growsUnit_growItem> _items)
    {
        // Entries are summed from index _nowLevel up to _nowLevel + _upLevel - 1, so _items must
        // hold at least that many entries. Example: level 3 with up 2 reads entries 3 and 4; if
        // they need soul 7 twice and three times, the result is one SoulData(7, 5).
        CostSoulList.Clear();

        // 現在のレベルから変化する分のコスト.
        for (int i = _nowLevel; i < _nowLevel + _upLevel; i++)
        {
            foreach (unit_growsUnit_growItemSoul soul in _items[i].souls)
            {
                var temp = CostSoulList.Find((SoulData _r) => { return _r.Id == soul.soul_id; });

                // 既にリスト内にあります.
                if (temp != null)
                {
                    // A repeated soul id adds to the existing entry, so each id appears once in
                    // CostSoulList.
                    temp.Count += soul.count;
                    continue;
                }

                // 新規登録.
                CostSoulList.Add(new SoulData(soul.soul_id, soul.count));
            }
        }
        return;
    }

    /**
     * アップしたレベルの法力の合計を返す.
     *
     * @param	_status.
     * @param	_unit.
     * @param	_upLevel.
     */
    private int CalcuLationLevelUpCostManaForStatus(MenuEnums.STATUS _status, Unit _unit, int _upLevel)
    {
        // Uses the same grow table as the soul cost; any other category returns -1.
        var unitData = LocalMasterDataManager.GetUnit(_unit.id);
        var growData = MainMenuUtility.GetUnitGrowParameter(unitData.unit_grow_id);

        switch (_status)
        {
            case MenuEnums.STATUS.hp:
                return CalcuLationLevelUpCostMana(_unit.lv_hp, _upLevel, growData.HP);
            case MenuEnums.STATUS.mp:
                return CalcuLationLevelUpCostMana(_unit.lv_mp, _upLevel, growData.MP);
            case MenuEnums.STATUS.str:
                return CalcuLationLevelUpCostMana(_unit.lv_str, _upLevel, growData.STR);
            case MenuEnums.STATUS.def:
                return CalcuLationLevelUpCostMana(_unit.lv_def, _upLevel, growData.DEF);
            case MenuEnums.STATUS.mstr:
                return CalcuLationLevelUpCostMana(_unit.lv_mstr, _upLevel, growData.MSTR);
            case MenuEnums.STATUS.mdef:
                return CalcuLationLevelUpCostMana(_unit.lv_mdef, _upLevel, growData.MDEF);
            default:
                return -1;
        }
    }

    /**
     * レベルアップに必要なマナのコストを算出.
     *
     * @param	_nowLevel
     * @param	_upLevel.
     * @param	_items.
     */
    private int CalcuLationLevelUpCostMana(int _nowLevel, int _upLevel, List<unit_growsUnit_growItem> _items)
    {
        // Sums the mana of the same entries the soul cost uses. Example: level 3 with up 2 and
        // mana 100 and 150 gives 250; an upLevel of 0 gives 0.
        int count = 0;

        // 現在のレベルから変化する分のコスト.
        for (int i = 0; i < _upLevel; i++)
        {
           count += _items[_nowLevel + i].mana;
        }

        return count;
    }
    #endregion

    #endregion
}
