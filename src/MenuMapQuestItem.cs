/*
 * One row of the map quest list. Init looks up local map data for the name and icon and shows the
 * time left before close_ts in days, hours or minutes. OnTapQuest fetches the quest behind this
 * map, stores it and its parties in MainMenu and opens the detail menu. OnTapSale passes this
 * row's quest to the sell popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using FFOAPI;
using FFO_LocalMaster;

public class MenuMapQuestItem : MonoBehaviour {
    #region プロパティ

    /// <summary>
    /// アイコン
    /// </summary>
    [SerializeField]
    private RawImage Icon;

    [SerializeField]
    private MenuMapQuestSellPopup MapQuestSellPopup;

    [SerializeField]
    private Text Name;

    [SerializeField]
    private Text Limit;

    /// <summary>
    /// クエストデータ
    /// </summary>
    public MapQuest Quest { set; get; }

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

        //- 初期化完了
        isInitialized = true;

        yield return null;
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update()
    {
        //- 初期化完了前
        if (!isInitialized)
        {
            return;
        }
    }


    /// <summary>
    /// データ初期化
    /// </summary>
    public void Init(MapQuest _map)
    {
        var map_data = LocalMasterDataManager.GetMap(_map.id);
        // A map missing from local data leaves the name blank and skips the icon load below.
        Name.text = map_data != null ? map_data.name : string.Empty;
        // The server-sync path is given close_ts times 1000, while the other path takes close_ts
        // unchanged.
        var timeSpan = ServerSyncTimeUtil.UseServerSyncTime ? ServerSyncTimeUtil.PreviousTimeForDataTime(_map.close_ts * 1000) : MainMenuUtility.PreviousTimeForDataTime(_map.close_ts);

        // Uses the largest nonzero unit: 1 day 5 hours shows 1 day, 0 days 3 hours shows 3 hours,
        // anything below an hour shows minutes, including zero or negative spans.
        if (timeSpan.Days > 0)
            TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestValueTimeDay", timeSpan.Days.ToString());
        else if (timeSpan.Hours > 0)
            TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestValueTimeHours", timeSpan.Hours.ToString());
        else
            TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestValueTimeMinutes", timeSpan.Minutes.ToString());

        // If the text key leaves the label empty, a built-in format is used with the same unit
        // choice.
        if (string.IsNullOrEmpty(Limit.text))
        {
            if (timeSpan.Days > 0)
                Limit.text = string.Format("残り{0}日", timeSpan.Days);
            else if (timeSpan.Hours > 0)
                Limit.text = string.Format("残り{0}時間", timeSpan.Hours);
            else
                Limit.text = string.Format("残り{0}分", timeSpan.Minutes);
        }
        //--------
        Quest = _map;
        // Icon loading skips a missing map entry, as the name line above does.
        if (map_data != null)
        {
            // The callback hides the icon when the load returns null.
            AssetBundleManager.LoadMapQuestIcon(map_data.image_name, (_ret) =>
            {
                Icon.texture = _ret;
                Icon.gameObject.SetActive(_ret != null);
            });
        }

    }

    #endregion


    //--------

    public void OnTapQuest() {
        // The loading animation is ended inside the response callback, after navigation.
        LoadingAnimetion.Start(string.Empty, false);
        HttpLitJsonRequest.QuestView(Quest.quest_ids[0],
            (_ret) =>
            {
                // Only the first quest of the first archetype in the response is kept.
                MainMenu.QuestData.Quest = _ret.quest_archetypes[0].quests[0];
                // The user map id comes from this row, not from the response.
                MainMenu.QuestData.UserMapId = Quest.user_map_id;
                MainMenu.Partys = _ret.parties;
                MainMenu.Rentals = _ret.rentals;
                MainMenu.PassPhrase = _ret.pass_phrase;

                MainMenuCommonManager.AceessHeader(_ret.header);

                MainMenu.AccessMapQuestDetail();
                LoadingAnimetion.End();
            });
    }

    public void OnTapSale() {
        MapQuestSellPopup.Show(Quest);
    }
}
