/*
 * Builds the confirmation popup shown before equipment is sold. Show opens a yes/no dialog and
 * fills in the current gil and the gil after the sale. It places one medium icon for each selected
 * weapon, armor or accessory into the matching slot. It turns on warnings for items with high
 * rarity or mystery, and hides slot rows the selection does not reach. Tapping either button
 * destroys the icons that Show created, then runs the caller's yes or no callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using FFO_LocalMaster;

public class EquipSellConfirmationDialog : PopUpBase
{
    /// <summary>
    /// Master rarity of 4 or more turns on the rarity warning, and master mystery of 3 or more
    /// turns on the mystery warning.
    /// </summary>
    private const int WARNIG_RARITY = 4;
    private const int WARING_MYSTRY = 3;

    #region UI Parts構造体
    /// <summary>
    /// One icon slot: its group (row) number, the transform that icons are parented to, and the
    /// placeholder back image shown while the slot is empty.
    /// </summary>
    [Serializable]
    public class UnitIconPosView
    {
        [SerializeField]
        private int GroupID;
        [SerializeField]
        private Transform Pos;
        [SerializeField]
        private GameObject IconBack;

        public int GetGroupID { get { return this.GroupID; } }
        public Transform GetPos  { get { return this.Pos; } }
        public bool BackActive {
            get {
                return this.IconBack.activeSelf;
            }
            set {
                // Turning the back on also re-activates its parent. Show's row-hiding loop
                // deactivates that parent, and a child under an inactive parent stays invisible.
                if (value && !this.IconBack.transform.parent.gameObject.activeSelf) {
                    this.IconBack.transform.parent.gameObject.SetActive(true);
                }
                this.IconBack.SetActive(value);
            }
        }
        public GameObject GetBackIcon { get { return IconBack; } }
    }
    #endregion

    #region アタッチパーツ
    [SerializeField]
    private Text                    NextGillText;

    [SerializeField]
    private UnitIconPosView[]       PosView;

    [SerializeField]
    private ScrollRect              EquipmentScrollRect;

    [SerializeField]
    private GameObject              RarityWarnigTextObj;

    [SerializeField]
    private GameObject              MystryWarnigTextObj;

    [SerializeField]
    private Text                    NowGillText;
    #endregion

    #region privateメンバ変数
    /// <summary>
    /// Holds the icons created by the last Show, so IconClear can destroy them and repeated opens
    /// don't pile up.
    /// </summary>
    private List<GameObject>        IconList = new List<GameObject>();

    private Action                  YesCallBack   = null;
    private Action                  NoCallBack    = null;

    private bool                    isInitialized = false;
    #endregion

    /// <summary>
    /// Marks the dialog ready on its first frame. Update returns early until then and does nothing
    /// further after that.
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;

        yield break;
    }

    /// <summary>
    /// 更新処理です
    /// </summary>
    private void Update()
    {
        if (!isInitialized) return;
    }


    /// <summary>
    /// 開きます
    /// </summary>
    /// <param name="_yesCbk"></param>
    /// <param name="_noCbk"></param>
    public void Show(Action _yesCbk, Action _noCbk, List<CommonMenuBase> _SelectList,int _cost)
    {
        // Registers OnTapYes and OnTapNo, which clear the icons before forwarding to the stored
        // callbacks.
        DispGenericDialog_YesNo(true, ShowStyle.Scale, OnTapYes, OnTapNo);

        // Scrolling is reset to the top and disabled here. DialogShow enables it again when the
        // dialog opens.
        this.EquipmentScrollRect.content.anchoredPosition = Vector2.zero;
        this.EquipmentScrollRect.enabled = false;

        this.YesCallBack = _yesCbk;
        this.NoCallBack = _noCbk;

        // The next total is the current gil plus the sale price, so 1000 gil and a cost of 250
        // show 1250.
        this.NextGillText.text = MainMenuUtility.ParameterCountLimit(_cost + MainMenu.Header.gil);
        this.NowGillText.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil);

        this.RarityWarnigTextObj.SetActive(false);
        this.MystryWarnigTextObj.SetActive(false);

        // バック表示
        foreach (var _pos in PosView)
        {
            // Every slot starts with its back visible, and slots that receive an icon switch it
            // off below.
            _pos.BackActive = true;
        }

        // 素材所持数分追加
        int count = 0;
        // count is the slot index for each item, so PosView needs at least as many entries as the
        // selection or indexing throws. An item with none of the three components still uses up a
        // slot and leaves its back shown.
        foreach (var item in _SelectList)
        {
            if (item.GetComponent<CommonMenuWeapon>())
            {
                //武器売却
                var weapon = item.GetComponent<CommonMenuWeapon>();
                var master = LocalMasterDataManager.GetWeapon(weapon.WeaponData.id);

                // 武器追加
                var iconWeapon = CommonMenuWeapon.Create(PosView[count].GetPos, Vector2.zero, weapon.WeaponData, CommonMenuBase.IconSize.Medium);
                PosView[count].BackActive = false;
                this.IconList.Add(iconWeapon.gameObject);

                if (master.rarity >= WARNIG_RARITY) this.RarityWarnigTextObj.SetActive(true);
                if (master.mystery >= WARING_MYSTRY) this.MystryWarnigTextObj.SetActive(true);

            }

            if (item.GetComponent<CommonMenuArmor>())
            {
                //防具売却
                var armor = item.GetComponent<CommonMenuArmor>();
                var master = LocalMasterDataManager.GetArmor(armor.ArmorData.id);

                // 防具追加
                var iconarmor = CommonMenuArmor.Create(PosView[count].GetPos, Vector2.zero, armor.ArmorData, CommonMenuBase.IconSize.Medium);
                PosView[count].BackActive = false;
                this.IconList.Add(iconarmor.gameObject);

                if (master.rarity >= WARNIG_RARITY) this.RarityWarnigTextObj.SetActive(true);
                if (master.mystery >= WARING_MYSTRY) this.MystryWarnigTextObj.SetActive(true);

            }

            if (item.GetComponent<CommonMenuAccessory>())
            {
                //アクセサリ売却
                var Accessory = item.GetComponent<CommonMenuAccessory>();
                var master = LocalMasterDataManager.GetAccessory(Accessory.AccessoryData.id);

                // アクセサリ追加
                var iconAccessory = CommonMenuAccessory.Create(PosView[count].GetPos, MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[master.equipment_type_id], Vector2.zero, Accessory.AccessoryData, CommonMenuBase.IconSize.Medium);
                PosView[count].BackActive = false;
                this.IconList.Add(iconAccessory.gameObject);
                // Accessories only feed the rarity warning, and their mystery is not checked.
                if (master.rarity >= WARNIG_RARITY) this.RarityWarnigTextObj.SetActive(true);

            }

            ++count;
        }

        // Rows in use: up to 10 items gives 1, 11 to 15 gives 2, and 16 to 20 gives 3.
        var groupLine = 1;

        if (_SelectList.Count > 10 && _SelectList.Count <= 15)
            groupLine = 2;
        if (_SelectList.Count > 15 && _SelectList.Count <= 20)
            groupLine = 3;

        //余るスロットのバックを非表示
        for (int i = groupLine + 1; i < PosView.Length / 5; i++)
        {
            // Groups from groupLine+1 up to, but not including, PosView.Length/5 have their slot
            // parents hidden. With 20 slots and 12 items, groupLine is 2 and only group 3 is
            // hidden.
            foreach (var item in PosView)
            {
                if (item.GetGroupID == i)
                {
                    item.GetBackIcon.transform.parent.gameObject.SetActive(false);
                }

            }
        }


    }

    /// <summary>
    /// ダイアログが開く前に呼ばれます(アニメーション開始前)
    /// </summary>
    protected override void DialogShow()
    {
        this.EquipmentScrollRect.enabled = true;
    }


    /// <summary>
    /// Destroys every icon from the last Show and empties the list.
    /// </summary>
    private void IconClear() {
        foreach (var icon in this.IconList) {
            GameObject.Destroy(icon);
        }
        this.IconList.Clear();
    }

    /// <summary>
    /// OK押下時の動作
    /// </summary>
    private void OnTapYes()
    {
        IconClear();
        // The callback is called without a null check, so Show must have stored it before any tap.
        this.YesCallBack();
    }

    /// <summary>
    /// キャンセル押下時の動作
    /// </summary>
    private void OnTapNo()
    {
        IconClear();
        this.NoCallBack();
    }
}
