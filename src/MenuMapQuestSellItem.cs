/*
 * Row shown inside the sell popup for one map quest, with its name, sale gil, time left and icon.
 * Init works like MenuMapQuestItem.Init but uses sell-specific text keys and a shorter fallback
 * format. OnTapQuest fetches the quest and opens the detail menu.
 */
using FFO_LocalMaster;
using FFOAPI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuMapQuestSellItem : MonoBehaviour
{
    #region プロパティ

    /// <summary>
    /// アイコン
    /// </summary>
    [SerializeField]
    private RawImage Icon;

    [SerializeField]
    private Text Name;

    [SerializeField]
    private Text Limit;

    [SerializeField]
    private Text Gil;

    /// <summary>
    /// クエストデータ
    /// </summary>
    public FFOAPI.MapQuest Quest { set; get; }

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
    public void Init(FFOAPI.MapQuest _map)
    {
        // Name, gil and icon all come from this local record, looked up by map id.
        FFO_LocalMaster.mapsMap map_data = LocalMasterDataManager.GetMap(_map.id);

        Name.text = map_data.name;

        // The sale value is shown as a plain number, without ParameterCountLimit.
        Gil.text = string.Format("{0}", map_data.gil);

        var timeSpan = ServerSyncTimeUtil.UseServerSyncTime ? ServerSyncTimeUtil.PreviousTimeForDataTime(_map.close_ts * 1000) : MainMenuUtility.PreviousTimeForDataTime(_map.close_ts);
        // Same unit choice as the list row: 0 days 5 hours 20 minutes shows 5 hours.
        if (timeSpan.Days > 0)
            TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestSellValueTimeDay", timeSpan.Days.ToString());
        else if (timeSpan.Hours > 0)
            TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestSellValueTimeHours", timeSpan.Hours.ToString());
        else
            TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestSellValueTimeMinutes", timeSpan.Minutes.ToString());

        // The fallback shows the number and unit only, with no leading word.
        if (string.IsNullOrEmpty(Limit.text))
        {
            if (timeSpan.Days > 0)
                Limit.text = string.Format("{0}日", timeSpan.Days);
            else if (timeSpan.Hours > 0)
                Limit.text = string.Format("{0}時間", timeSpan.Hours);
            else
                Limit.text = string.Format("{0}分", timeSpan.Minutes);
        }

        //--------
        Quest = _map;
        AssetBundleManager.LoadMapQuestIcon(map_data.image_name, (_ret) =>
        {
            Icon.texture = _ret;
            Icon.gameObject.SetActive(_ret != null);
        });
    }

    #endregion


    //--------


    public void OnTapQuest()
    {
        // Sets the same MainMenu fields as MenuMapQuestItem.OnTapQuest except UserMapId, and shows
        // no loading animation.
        HttpLitJsonRequest.QuestView(Quest.quest_ids[0],
            (_ret) =>
            {
                MainMenu.QuestData.Quest = _ret.quest_archetypes[0].quests[0];
                MainMenu.Partys = _ret.parties;
                MainMenu.Rentals = _ret.rentals;
                MainMenu.PassPhrase = _ret.pass_phrase;
                MainMenuCommonManager.AceessHeader(_ret.header);
                MainMenu.AccessMapQuestDetail();
            });
    }

    public void OnTapSale()
    {
    }
}
