/*
 * Lists the player's units so one can be picked for power-up. Start requests the unit list, and
 * SetUnitItem builds an entry per unit and applies the saved PowerUpUnit sort. A tap stores the
 * chosen unit together with the units in their current sorted order, then moves to the power-up
 * screen. Init, Fade and Exec only advance the status, and Exec calls MenuClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuPowerUpUnitSelect : MainSubMenuBase
{
    #region Main

    [SerializeField]
    ScrollRect ScrollRect;

    [SerializeField]
    private CommonButton SortButton = default;
    [SerializeField]
    SortList SortList;

    List<CommonMenuUnit> UnitList = new List<CommonMenuUnit>();
    /// <summary>
    /// Holds the entries in display order as returned by UpdateSort; UnitList keeps them in the
    /// order they were created.
    /// </summary>
    List<CommonMenuUnit> ViewUnitList = new List<CommonMenuUnit>();

	// Use this for initialization
	void Awake()
    {
        Initialized();
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        isInitialized = false;

        Debug.Log("メインメニュー初期化");
        _Status = MENUSTATUS.INIT;

        GetAPI();

        isInitialized = true;
        yield break;
    }

    void Update()
    {
        if (!isInitialized) { return; }
    }
    #endregion

    protected override void Init()
    {
        _Status = MENUSTATUS.FADE;
    }

    protected override void Fade()
    {
        _Status = MENUSTATUS.EXEC;
    }

    protected override void Exec()
    {
        MenuClose();
    }

    #region Events

    private void SetUnitItem(FFOAPI.Unit[] _unitList)
    {

        for (int i = 0; i < _unitList.Length; i++)
        {
            CommonMenuUnit unit =
                CommonMenuUnit.Create(ScrollRect.content, _unitList[i], OnTapUnit, CommonMenuBase.IconSize.Medium);
            unit.ShowFavorite = true;
            unit.SetMainMenuDetail( true );
            unit.ShowSortResult = true;

            UnitList.Add(unit);
        }

        // ソート設定反映
        MenuSortPopup.SetSortButton(
            MenuSortPopup.SortType.Unit,
            UserData.SortData.PowerUpUnit,
            SortButton);

        // Sorting runs after every entry exists, so the first layout already reflects the saved
        // sort.
        UpdateSort();
    }

    // GetAPI.
    private void GetAPI()
    {
        HttpLitJsonRequest.UnitList((FFOAPI.UnitListReturn list) =>
        {
            this.SetUnitItem(list.units);
        });
    }

    /// <summary>
    /// 表示中のユニットリスト
    /// </summary>
    private List<FFOAPI.Unit> GetUnitList()
    {
        List<FFOAPI.Unit> unitList = new List<FFOAPI.Unit>();
        foreach (var unit in ViewUnitList) {
            unitList.Add(unit.UnitData);
        }
        return unitList;
    }

    private void OnTapUnit(FFOAPI.Unit unit)
    {
        MainMenu.UnitData = unit;
        // MainMenu.UnitList receives the units in the order they are shown, not the order they
        // were loaded.
        MainMenu.UnitList = GetUnitList();

        MainMenu.AccessPowerUpUnit();
    }

    #endregion

    public void OnTapSortButton()
    {
        // ソートポップアップを出す.
        MenuPopupManager.ShowSortPopup(
            MenuSortPopup.SortType.Unit,
            UserData.SortData.PowerUpUnit,
            SortButton,
            UpdateSort);
    }

    /// <summary>
    /// ソート変更時表示更新
    /// </summary>
    private void UpdateSort()
    {
        // Re-sorted on every sort change from the popup; the scroll size and positions are
        // recalculated afterwards.
        ViewUnitList = MenuSortPopup.UpdateSortUnit(UnitList, UserData.SortData.PowerUpUnit, true);

        SortList.UpdateScrollSize();
        SortList.Reposition();
    }
}
