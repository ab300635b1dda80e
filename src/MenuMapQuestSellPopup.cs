/*
 * Confirmation popup for selling one map quest. Show reads the header and local map data, shows
 * the map name, current gil and gil after the sale, replaces the previous row with one
 * MenuMapQuestSellItem, remembers the quest and opens the yes/no dialog. OnTapYes runs
 * MainMenu.CheckLogin as a coroutine; when it reports false, the sale request is sent with the
 * quest's user_map_id, the list is rebuilt from the returned maps and the dialog closes. When it
 * reports true, the dialog closes with no request.
 */
using FFO_LocalMaster;
using FFOAPI;
using NORVIRIX;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuMapQuestSellPopup : PopUpBase {
    #region プロパティ

    [SerializeField]
    private GameObject BaseSellItem;

    [SerializeField]
    private Transform Position;

    [SerializeField]
    private Text MapQuestName;

    [SerializeField]
    private Text NowGil;
    [SerializeField]
    private Text NextGil;

    private FFOAPI.MapQuest SelectItem;

    List<MenuMapQuestSellItem> ItemList = new List<MenuMapQuestSellItem>();

    [SerializeField]
    private MenuMapQuestList MapQuestList;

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

    /// <summary>
    /// データ初期化
    /// </summary>
    public void Show(FFOAPI.MapQuest _item) {

        //- ヘッダー情報設定
        FFOAPI.Header header = MainMenu.Header;

        FFO_LocalMaster.mapsMap MapData = LocalMasterDataManager.GetMap(_item.id);

        MapQuestName.text = string.Format("「{0}」", MapData.name);

        NowGil.text = MainMenuUtility.ParameterCountLimit(header.gil);
        // Example: 1200 gil held and a map worth 300 shows 1500, passed through
        // ParameterCountLimit.
        NextGil.text = MainMenuUtility.ParameterCountLimit(header.gil + MapData.gil);

        // Old rows are destroyed so the popup holds only the row for this quest.
        foreach (var data in ItemList)
        {
            UnityEngine.Object.Destroy(data.gameObject);
        }
        ItemList.Clear();

        CreateItem(_item);

        // OnTapYes reads this to build the sale request.
        SelectItem = _item;
        DispGenericDialog_YesNo(true, ShowStyle.Scale);
    }

    private void CreateItem(FFOAPI.MapQuest _item) {
        GameObject Index = FFO.Instantiate<GameObject>(BaseSellItem);

        RectTransform IndexTransform = Index.GetComponent<RectTransform>();
        // Parented with worldPositionStays false, then position, scale and rotation are reset so
        // the row sits on Position's anchor.
        IndexTransform.SetParent(Position, false);

        IndexTransform.anchoredPosition = Vector2.zero;
        IndexTransform.localScale = Vector3.one;

        IndexTransform.localRotation = Quaternion.identity;

        var QuestInfo = Index.GetComponent<MenuMapQuestSellItem>();

        QuestInfo.Init(_item);

        ItemList.Add(QuestInfo);
    }

    public void OnTapYes() {
        // The request takes an array, so the single selected map is wrapped in one.
        var ids = new int[] { SelectItem.user_map_id };

        LoadingAnimetion.Start(string.Empty, false);

        CoroutineManager.StartCR(
            MainMenu.CheckLogin(
                (_r) =>
                {
                    if (!_r)
                    {
                        HttpLitJsonRequest.QuestMapSell(ids,
                            (_ret) =>
                            {
                                // The list is rebuilt and the header applied before the dialog
                                // closes, so the list behind it already shows the result.
                                MapQuestList.CreateQuest(_ret.maps);
                                MainMenuCommonManager.AceessHeader(_ret.header);
                                LoadingAnimetion.End();
                                OnTapGenericDialogYesButton();
                            });
                    }
                    else
                    {
                        OnTapGenericDialogYesButton();
                    }
                }));
    }

    public void OnTapNo() {
        OnTapGenericDialogNoButton();
    }

    #endregion
}
