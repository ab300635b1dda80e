/*
 * Confirmation popup for a unit release. Show opens a generic yes/no dialog, stores the caller's
 * callbacks and places one icon per unit in the PosView slots, in list order. It shows a warning
 * when any unit has rarity 4 or higher and displays the current mana next to the mana after
 * release. Either button runs its stored callback and then destroys the created icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;
using FFO_LocalMaster;

public class UnitReleaseConfirmationDialog : PopUpBase 
{
    [SerializeField]
    private GameObject WarningText = null;

    [SerializeField]
    private Text NextManaText = null;
    [SerializeField]
    private Text NowManaText = null;

    [SerializeField]
    private List<UnitIconPosView> PosView = new List<UnitIconPosView>();

    private Action DialogYesCallBack;
    private Action DialogNoCallBack;

    private List<CommonMenuUnit> IconList = new List<CommonMenuUnit>();
    private bool isInitialized;

    [Serializable]
    public class UnitIconPosView
    {
        [SerializeField]
        private Transform Pos;
        [SerializeField]
        private GameObject IconBack;

        public Transform GetPos { get { return Pos; } }
        public bool BackActive { get { return IconBack.activeSelf; } set { IconBack.SetActive(value); } }
    }

    /// <summary>
    /// 初期化(開幕に一度だけの呼出)
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;
        isInitialized = true;
        yield break;
    }
    private void Update()
    {
        if (isInitialized == false)
            return;
    }

    /// <summary>
    /// The list may hold no more units than PosView has slots, because i indexes PosView directly.
    /// </summary>
    public void Show(List<Unit> _unitList, int _mana, Action _yescbk, Action _nocbk)
    {
        DispGenericDialog_YesNo(true, ShowStyle.Scale, OnTapYes, OnTapNo);
        DialogYesCallBack = _yescbk;
        DialogNoCallBack = _nocbk;
        foreach (var it in PosView)
        {
            it.BackActive = true;
        }

        WarningText.gameObject.SetActive(false);

        // Mana after release is the given estimate plus the current header mana, formatted through
        // ParameterCountLimit.
        NextManaText.text = MainMenuUtility.ParameterCountLimit(_mana + MainMenu.Header.mana);
        NowManaText.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.mana);

        int i = 0;
        foreach (var it in _unitList)
        {
            unitsUnit unitMaster = LocalMasterDataManager.GetUnit(it.id);
            CommonMenuUnit icon = CommonMenuUnit.Create(PosView[i].GetPos, it, null, CommonMenuBase.IconSize.Medium);
            if (unitMaster.rarity >= 4)
            {
                WarningText.gameObject.SetActive(true);
            }
            // A slot's back is hidden only where an icon is placed; unused slots keep theirs.
            PosView[i].BackActive = false;
            icon.ShowSortResult = true;
            icon.ShowFavorite = true;
            IconList.Add(icon);
            ++i;
        }
    }

    /// <summary>
    /// Icons from a Show stay in IconList until one of the buttons is tapped.
    /// </summary>
    void DestoryIcon()
    {
        foreach (var it in IconList)
        {
            Destroy(it.gameObject);
        }
        IconList.Clear();
    }

    void OnTapYes()
    {

        // The callback runs before the icons are destroyed.
        if (DialogYesCallBack != null)
        {
            DialogYesCallBack();
        }
        DestoryIcon();
    }

    void OnTapNo()
    {
        if (DialogNoCallBack != null)
        {
            DialogNoCallBack();
        }

        DestoryIcon();
    }


}
