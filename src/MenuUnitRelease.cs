/*
 * Screen for choosing owned units and releasing them for mana. Init requests the unit list, and
 * its response starts SetUnit, which builds icons in batches per frame and sets the status to
 * FADE. Fade applies the saved sort and sets EXEC, and Exec ends the loading animation and closes
 * the menu. Tapping an icon toggles it in SelectUnitList, assigns or removes a numbered mask,
 * recomputes the mana estimate and locks or unlocks the other icons. The release button opens a
 * confirmation dialog whose yes answer sends the release request, removes the released icons and
 * shows the result dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;
using System;
using FFO_LocalMaster;

/// <summary>
/// ユニット･リリース制御
/// </summary>
public class MenuUnitRelease : MainSubMenuBase
{
    //==========================================================
    //====================== ユニット･リリース =================
    //==========================================================
    // 選択最大数
    private const int SELECT_MAX = 10;
    // マスク表示用親参照
    [SerializeField]
    private Transform SelectMaskParent;
    [SerializeField]
    private List<SelectMask> SelectMaskList = new List<SelectMask>();
    // 選択中のユニット数
    [SerializeField]
    private Text SelectNumText = null;
    // 獲得のみゅ数
    [SerializeField]
    private Text GetManaText = null;

    // ユニットリストを参照
    [SerializeField]
    private ScrollRect UnitScroll;
    // 所持ユニットリスト
    private List<CommonMenuUnit> UnitList = new List<CommonMenuUnit>();
    // 選択中ユニットリスト
    private List<Unit> SelectUnitList = new List<Unit>();

    
    // ボタン系の参照
    [SerializeField]
    private CommonButton ReleaseButton = null;
    [SerializeField]
    private CommonButton ResetButton = null;
    
    // 確認ダイアログ参照
    [SerializeField]
    private UnitReleaseConfirmationDialog UnitReleaseConfirmationDialog = null;
    // リリース完了結果ダイアログ参照
    [SerializeField]
    private UnitReleaseResultDialog ReleaseResultDailog = null;
    // ソート制御参照
    [SerializeField]
    private SortList SortList = null;
    // ソート制御参照
    [SerializeField]
    private CommonButton SortButton = null;
    // 所持数制御
    [SerializeField]
    private Text HaveNum = null;
    [SerializeField]
    private Text CapacityNum = null;
    
    /// <summary>
    /// Mana estimate for the current selection, recomputed after every change and passed to the
    /// confirmation dialog.
    /// </summary>
    private int GetMana = 0;


    /// <summary>
    /// 初期化(開幕に一度だけの呼出)
    /// </summary>
	private IEnumerator Start () 
	{
        isInitialized = false;
        Debug.Log("メインメニュー初期化");
        _Status = MENUSTATUS.INIT;
        isInitialized = true;
        yield break;
	}
	private void Update () 
	{
        if (isInitialized == false) return;
	}

    //==============================================
    //              オーバーライド
    //==============================================
    /// <summary>
    /// 初期化前処理
    /// </summary>
    protected override void Init()
    {
        //// ユニット一覧を取得
        GetUnitListAPI();
        // Both buttons stay off until at least one unit is selected.
        ResetButton.IsActive = false;
        ReleaseButton.IsActive = false;
        MainMenuCommonManager.GetHeader.HeaderButtonActive(false);
        // 所持上限数更新
        CapacityNum.text = UserData.UnitCapacityCount.ToString();
    }

    /// <summary>
    /// フェードの処理
    /// </summary>
    protected override void Fade()
    {
        // ソートボタンの初期化
        MenuSortPopup.SetSortButton(MenuSortPopup.SortType.Unit, UserData.SortData.ReleaseUnit, SortButton);
        UpdateSort();
        // チュートリアルのメッセージウィンドウ表示関数
        OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.UnitRelease);
        _Status = MENUSTATUS.EXEC;
    }

    /// <summary>
    /// 実行中処理
    /// </summary>
    protected override void Exec()
    {
        LoadingAnimetion.End();
        MenuClose();
        MainMenuCommonManager.GetHeader.HeaderButtonActive(true);
    }
    //-----------------------------------------------

    /// <summary>
    /// ユニット一覧取得
    /// </summary>
    void GetUnitListAPI()
    {
        LoadingAnimetion.Start(string.Empty, false);
        // The response's units are passed to SetUnit, which builds the icon list over several
        // frames.
        HttpLitJsonRequest.UnitList((_r) =>
        {
            StartCoroutine(SetUnit(_r.units));
        });
    }

    /// <summary>
    /// ユニットリリース実行
    /// </summary>
    void ReleaseUnitAPI()
    {
        // Ids are collected in selection order and sent in one request.
        int[] unitIds = new int[SelectUnitList.Count];
        int i = 0;
        foreach(Unit unit in SelectUnitList)
        {
            unitIds[i] = unit.user_unit_id;
            i++;
        }
        LoadingAnimetion.Start(string.Empty, false);
        HttpLitJsonRequest.UnitRelease(unitIds, (_r) =>
        {
            // Runs before the released icons are destroyed, because it looks those icons up in
            // UnitList to clear their selection.
            SelectAllReset();
            // The owned count is taken from the unit list returned after the release.
            HaveNum.text = _r.units.Length.ToString();
            // Walks backwards so RemoveAt does not shift entries not yet visited; the inner break
            // stops after the first matching id.
            for (int index = UnitList.Count - 1; index >= 0; -- index)
            {
                Debug.Log(index);
                foreach(int id in unitIds)
                {
                    if (UnitList[index].UnitData.user_unit_id == id)
                    {
                        UnitList[index].gameObject.SetActive(false);
                        Destroy(UnitList[index].gameObject);
                        UnitList.RemoveAt(index);
                        break;
                    }
                }
            }
            OtherIconTouch(true);
            SortList.UpdateScrollSize();
            SortList.Reposition();
            // The old mana is read from the header before AceessHeader receives the response
            // header, and the response value is passed as the new total.
            ReleaseResultDailog.Show(MainMenu.Header.mana, _r.header.mana);
            MainMenuCommonManager.AceessHeader(_r.header);
            LoadingAnimetion.End();
        });
    }

    /// <summary>
    /// ユニットをリストに出すための処理
    /// </summary>
    /// <param name="_units"></param>
    IEnumerator SetUnit(Unit[] _units)
    {

        HaveNum.text = _units.Length.ToString();

        int TotalCreateUnitNumber = 0;
        int CreateUnitNumber = 0;

        // Creates at most MainMenuConst.OnceCreateLimit icons per frame; for example, 25 units
        // with a limit of 10 are built as 10, 10 and 5 over three frames. An empty array skips the
        // loop and still goes on to sorting and FADE.
        while (TotalCreateUnitNumber < _units.Length)
        {
            CreateUnitNumber = 0;
            for (int i = TotalCreateUnitNumber; i < _units.Length; i++)
            {
                if (CreateUnitNumber >= MainMenuConst.OnceCreateLimit)
                {
                    break;
                }
                Unit unit = _units[i];
                // ユニットアイコンの生成
                CommonMenuUnit Icon = CommonMenuUnit.Create(UnitScroll.content, unit, OnTapUnitIcon, CommonMenuBase.IconSize.Medium);

                // A unit is marked as a party member if any party contains the same user_unit_id.
                bool isParty = false;
                foreach (var party in MainMenu.Partys)
                {
                    foreach (var partyUnit in party.units)
                    {
                        if (partyUnit.user_unit_id == unit.user_unit_id)
                        {
                            isParty = true;
                        }
                    }
                }

                Icon.IsTouchForFavo = true;
                Icon.ShowFavorite = true;
                Icon.ShowSortResult = true;
                Icon.IsParty = isParty;

                Icon.SetMainMenuDetail(true, UpdateDetailClose);

                // リリース不可アイコン表示
                if (Icon.LocalUnitData.rarity == 1 && !Icon.IsParty)
                {
                    Icon.IsImportant = true;
                }
                UnitList.Add(Icon);
                TotalCreateUnitNumber++;
                CreateUnitNumber++;
            }
            yield return null;
        }

        //ユニットがソリ終わるまでちょっと待つ
        yield return new WaitForSeconds(0.1f);

        // Positions are updated only after the short wait so the created icons have been laid out.
        SortList.UpdatePosition();
        OtherIconTouch(true);

        // 処理を抜ける
        _Status = MENUSTATUS.FADE;
        LoadingAnimetion.End();
        yield return null;
    }

    /// <summary>
    /// 選択中を除く他のアイコンを選択不可にする
    /// </summary>
    /// <param name="_permit">true : お気に入り・パーティ登録中・リリース不可以外を選択可へ / false : 全て選択不可へ</param>
    void OtherIconTouch(bool _permit)
    {
        foreach (var it in UnitList)
        {
            if (_permit)
            {
                // With permission, favorites, party members and important units are locked and the
                // rest are enabled; without it, every icon is locked.
                if (it.IsFavorite || it.IsParty || it.IsImportant)
                {
                    it.IsEnable = false;
                    it.IsTouchPermit = false;
                }
                else
                {
                    it.IsEnable = true;
                    it.IsTouchPermit = true;
                }
            }
            else
            {
                it.IsEnable = false;
                it.IsTouchPermit = false;
            }
        }
        
        // Selected icons are re-enabled afterwards so they can still be deselected when the limit
        // has locked everything else.
        foreach (var it in SelectUnitList)
        {
            var unit = it;
            CommonMenuUnit iconBase = UnitList.Find((CommonMenuUnit _r) => _r.UnitData.user_unit_id == unit.user_unit_id);
            iconBase.IsEnable = true;
            iconBase.IsTouchPermit = true;
        }
    }


    /// <summary>
    /// マスク表示
    /// </summary>
    /// <param name="_iconBase"></param>
    void SetSelectMask(CommonMenuBase _iconBase)
    {
        _iconBase.IsSelect = true;
        RectTransform trans = _iconBase.GetComponent<RectTransform>();
        // Active masks are counted before a new one is assigned, so the new mask gets count + 1:
        // with 2 already shown it is numbered 3. If every mask is in use, none is assigned, but
        // the icon is still flagged selected.
        var active = SelectMaskList.FindAll(_mask => _mask.IsActive);
        // マスク表示
        foreach(var it in SelectMaskList)
        {
            if (it.IsActive == false)
            {
                it.SetTarget(trans);
                it.SetNumber = active.Count + 1;
                break;
            }
        }
    }

    /// <summary>
    /// マスク表示を外す
    /// </summary>
    /// <param name="_iconBase"></param>
    void RemoveSelectMask(CommonMenuBase _iconBase)
    {
        _iconBase.IsSelect = false;
        RectTransform _trans = _iconBase.GetComponent<RectTransform>();
        // Null when the icon has no mask, in which case no renumbering is done.
        var _iconMask = SelectMaskList.Find((SelectMask _r) => _r.GetTarget == _trans);
        if (_iconMask == null)
            return;
        _iconMask.RemoveTarget(this.SelectMaskParent);

        // 表示制御 Start.
        SelectMask[] array = (from it in (from mask in this.SelectMaskList select new { mask = mask }) orderby it.mask.GetNumber select it.mask).ToArray();

        int n = 1;

        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].IsActive)
            {
                array[i].SetNumber = n;
                n++;
            }
        }

        // 表示制御 End.
    }

    /// <summary>
    /// 選択リスト中を払う
    /// </summary>
    void SelectAllReset()
    {
        foreach(var unit in SelectUnitList)
        {
            var u = unit;
            var iconBase = UnitList.Find(_r => _r.UnitData.user_unit_id == u.user_unit_id);
            // The null check skips units whose icons are no longer in UnitList.
            if(iconBase != null) iconBase.IsSelect = false;
        }
        SelectUnitList.Clear();

        // Every mask in the pool is detached, not only the ones in use.
        foreach (SelectMask selectMask in SelectMaskList)
        {
            selectMask.RemoveTarget(SelectMaskParent.transform);
        }
        ResetButton.IsActive = false;
        ReleaseButton.IsActive = false;
        GetManaText.text = "0";
        SelectNumText.text = "0";
        OtherIconTouch(true);
    }

    /// <summary>
    /// Given to each icon as its detail-close callback. If a selected unit has become a favorite,
    /// it is dropped from the selection. The count, mana, buttons and lock state are then
    /// recomputed the same way as in OnTapUnitIcon.
    /// </summary>
    void UpdateDetailClose()
    {
        foreach(var unit in SelectUnitList)
        {
            var u = unit;
            var iconBase = UnitList.Find(_r => _r.UnitData.user_unit_id == u.user_unit_id);
            if(iconBase.IsFavorite)
            {
                SelectUnitList.Remove(unit);
                RemoveSelectMask(iconBase);
                // The break is required because removing from SelectUnitList inside its own
                // foreach would invalidate the enumerator, so at most one unit is dropped per
                // call.
                break;
            }
        }

        SelectNumText.text = SelectUnitList.Count.ToString();
        GetMana = 0;
        foreach (var it in SelectUnitList)
        {
            // マスタから書く要素を探す
            unitsUnit unitMaster = LocalMasterDataManager.GetUnit(it.id);
            unit_release_point_ratesUnit_release_point_rate ratesUnit = LocalMasterDataManager.GetUnitReleasePointRate(MainMenuUtility.GetUnitLevel(it));
            // Integer math per unit, base times rate divided by 100 and truncated: base 15 with
            // rate 110 gives 1650 / 100 = 16.
            GetMana += (unitMaster.release_point_base * ratesUnit.rate / 100);
        }
        GetManaText.text = GetMana.ToString();
        if (SelectUnitList.Count == 0)
        {
            ResetButton.IsActive = false;
            ReleaseButton.IsActive = false;
        }
        else
        {
            ResetButton.IsActive = true;
            ReleaseButton.IsActive = true;
        }

        // Reaching SELECT_MAX locks every unselected icon; going below it restores the normal
        // rules.
        if (SelectUnitList.Count >= SELECT_MAX)
        {
            OtherIconTouch(false);
        }
        else
        {
            OtherIconTouch(true);
        }

    }

    /// <summary>
    /// アイコンをタップしたとき
    /// </summary>
    /// <param name="_unit"></param>
    void OnTapUnitIcon(Unit _unit)
    {
        // 予め選択されているかの確認
        if (SelectUnitList.Contains(_unit))
        {
            //すでに選択されていたユニットだった場合は選択リストから削除
            SelectUnitList.Remove(_unit);
            CommonMenuUnit iconBase = UnitList.Find((CommonMenuUnit _r) => _r.UnitData.user_unit_id == _unit.user_unit_id);
            // マスクを外す
            RemoveSelectMask(iconBase);
        }
        // 選択されていなかった場合はそのまま追加
        else
        {
            SelectUnitList.Add(_unit);
            CommonMenuUnit iconBase = UnitList.Find((CommonMenuUnit _r) => _r.UnitData.user_unit_id == _unit.user_unit_id);
            // マスクをかける
            SetSelectMask(iconBase);
        }

        SelectNumText.text = SelectUnitList.Count.ToString();
        GetMana = 0;
        foreach (var it in SelectUnitList)
        {
            // マスタから書く要素を探す
            unitsUnit unitMaster = LocalMasterDataManager.GetUnit(it.id);
            unit_release_point_ratesUnit_release_point_rate ratesUnit = LocalMasterDataManager.GetUnitReleasePointRate(MainMenuUtility.GetUnitLevel(it));
            // Same per-unit formula as in UpdateDetailClose, summed over the whole selection each
            // time.
            GetMana += (unitMaster.release_point_base * ratesUnit.rate / 100);
        }
        GetManaText.text = GetMana.ToString();

        if (SelectUnitList.Count >= SELECT_MAX)
        {
            OtherIconTouch(false);
        }
        else
        {
            OtherIconTouch(true);
        }

        if (SelectUnitList.Count == 0)
        {
            ResetButton.IsActive = false;
            ReleaseButton.IsActive = false;
        }
        else
        {
            ResetButton.IsActive = true;
            ReleaseButton.IsActive = true;
        }
    }


    //==============================================
    //              イベント登録
    //==============================================
    //----------------------------------------------
    //              共通系
    //----------------------------------------------
    /// <summary>
    /// リリースボタン
    /// </summary>
    public void OnTapRelease()
    {
        // Sends the current selection and mana estimate; only the yes answer leads to the release
        // request.
        UnitReleaseConfirmationDialog.Show(SelectUnitList, GetMana, OnTapDailogYes, OnTapDailogNo);
    }

    /// <summary>
    /// リセットボタン
    /// </summary>
    public void OnTapReset()
    {
        SelectAllReset();
    }
    
    /// <summary>
    /// ソート開く
    /// </summary>
    public void OnTapsSort()
    {
        // ソートポップアップを開いた
        MenuPopupManager.ShowSortPopup(MenuSortPopup.SortType.Unit, UserData.SortData.ReleaseUnit, SortButton, UpdateSort);
    }

    /// <summary>
    /// ユニットソート更新
    /// </summary>
    void UpdateSort()
    {
        // ユニットのソート
        MenuSortPopup.UpdateSortUnit(this.UnitList, UserData.SortData.ReleaseUnit, true);
        this.SortList.UpdateScrollSize();
        this.SortList.Reposition();
    }

    /// <summary>
    /// 確認ダイアログのはいが押されたか
    /// </summary>
    void OnTapDailogYes()
    {
        // The release request is sent only from the confirmation dialog's yes answer.
        ReleaseUnitAPI();
    }
    /// <summary>
    /// 確認ダイアログのいいえが押されたか
    /// </summary>
    void OnTapDailogNo()
    {
        //処理なし
    }

}
