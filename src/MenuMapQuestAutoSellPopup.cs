/*
 * Popup that lists maps sold automatically and shows current and resulting gil and mana. Show
 * clears old rows, sets the "now" and "next" labels to the header values, zeroes the totals and
 * opens the yes/no dialog with scrolling off. Init then adds one row per map, sums gil and mana
 * from local master data and raises the "next" labels. DialogShow turns scrolling back on once the
 * dialog is up, and OnTapOK closes it. Callers must call Show before Init, as MenuMapQuestList
 * does.
 */
using FFO_LocalMaster;
using FFOAPI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuMapQuestAutoSellPopup : PopUpBase
{
    #region プロパティ

    [SerializeField]
    private GameObject SoldMapItem;

    [SerializeField]
    private Text MapName;

    [SerializeField]
    private Text MapGil;

    [SerializeField]
    private ScrollRect ScrollRect;

    [SerializeField]
    private Text NowGil;
    [SerializeField]
    private Text NextGil;

    [SerializeField]
    private Text NowMana;
    [SerializeField]
    private Text NextMana;

    /// <summary>
    /// Running sums reset only by Show; calling Init twice without Show adds both batches together.
    /// </summary>
    int SoldGilTotal = 0;
    int SoldManaTotal = 0;

    List<GameObject> ItemList = new List<GameObject>();

    /// <summary>
    /// ソート用コンポーネント
    /// </summary>
    [SerializeField]
    private SortList SortList;

    /// <summary>
    /// 初期化完了フラグ
    /// </summary>
    bool isInitialized = false;

    #endregion
    #region 基本処理

    /// <summary>
    /// Start時処理
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;

        yield return null;
    }

    public void Show() {
        foreach(var v in ItemList)
        {
            Destroy(v.gameObject);
        }
        ItemList.Clear();

        NowGil.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil);
        // Next matches Now until Init adds the sold totals.
        NextGil.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil);

        NowMana.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.mana);
        NextMana.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.mana);


        SoldGilTotal = 0;
        SoldManaTotal = 0;

        DispGenericDialog_YesNo(true, ShowStyle.Scale);

        // Scrolling stays off while the dialog opens; DialogShow turns it on again.
        ScrollRect.enabled = false;

    }

    protected override void DialogShow()
    {
        ScrollRect.enabled = true;
        ScrollRect.verticalNormalizedPosition = 1f;
    }

    public void Init(MapQuest[] _maps)
    {
        // Show has just disabled scrolling, so the state is saved and put back at the end;
        // scrolling is on only while rows are added and the scroll size is rebuilt.
        var old_enable = ScrollRect.enabled;
        ScrollRect.enabled = true;
        foreach (var data in _maps)
        {
            var local_data = LocalMasterDataManager.GetMap(data.id);
            // A map missing from local data adds nothing to the totals but still gets a row.
            if (local_data != null)
            {
                // These two labels are rewritten for each map before the row is cloned, so after
                // the loop they hold the last map that was found.
                MapName.text = local_data.name;
                MapGil.text = local_data.gil.ToString();
                SoldGilTotal += local_data.gil;
                SoldManaTotal += local_data.mana;
            }

            var item = FFO.Instantiate<GameObject>(SoldMapItem.gameObject);
            item.transform.SetParent(ScrollRect.content, false);
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;

            ItemList.Add(item);
        }

        // Example: header gil 1000 and sold maps worth 200 and 300 give a Next value of 1500,
        // passed through ParameterCountLimit.
        NextGil.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil + SoldGilTotal);
        NextMana.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.mana + SoldManaTotal);

        // Runs once after every row exists, so layout and scroll size cover the whole list.
        SortList.Reposition();
        SortList.UpdateScrollSize();

        ScrollRect.verticalNormalizedPosition = 1f;

        ScrollRect.enabled = old_enable;
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }

    }

    //--------

    public void OnTapOK() {

        OnTapGenericDialogOKButton();
    }

    #endregion
}
