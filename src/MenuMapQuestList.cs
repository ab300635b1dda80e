/*
 * Submenu listing the player's map quests. Start requests the map data; the response moves the
 * status to FADE, opens the auto-sell popup when anything was sold, applies the header and
 * rebuilds the rows through CreateQuest. Fade starts the map-list tutorial and moves to EXEC; Exec
 * clears the present callback and closes. PresentCallBack, registered with MenuPopupManager,
 * repeats the same request when passed true. MenuMapQuestSellPopup also calls CreateQuest with the
 * maps left after a sale.
 */
using FFOAPI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuMapQuestList : MainSubMenuBase
{
    #region プロパティ

    /// <summary>
    /// スクロールリスト
    /// </summary>
    [SerializeField]
    private ScrollRect ScrollRect;

    /// <summary>
    /// 該当なし表示用のゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject NoneTextObj;

    /// <summary>
    /// クエスト項目リスト
    /// </summary>
    List<MenuMapQuestItem> QuestList = new List<MenuMapQuestItem>();

    /// <summary>
    /// ソート用コンポーネント
    /// </summary>
    [SerializeField]
    private SortList SortList;

    /// <summary>
    /// スクロール用ゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject BaseQuest;

    /// <summary>
    /// 最大数
    /// </summary>
    [SerializeField]
    private int MaxMap = 50;

    [SerializeField]
    private Text HaveText;

    [SerializeField]
    private MenuMapQuestAutoSellPopup MapQuestAutoSell;

    #endregion

    #region 基本処理

    /// <summary>
    /// Start時処理
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;

        HttpLitJsonRequest.QuestMap(
            (_ret) =>
            {
                // Init leaves the status as is, so the move to FADE happens only when this
                // response arrives.
                _Status = MENUSTATUS.FADE;

                if (_ret.sale.Length > 0)
                {
                    // Show must come first: it resets the rows and totals that Init then fills.
                    MapQuestAutoSell.Show();
                    MapQuestAutoSell.Init(_ret.sale);
                }

                MainMenuCommonManager.AceessHeader(_ret.header);
                CreateQuest(_ret.maps);
                LoadingAnimetion.End();
            });

        MenuPopupManager.SetPresentCallBack(PresentCallBack);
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
    protected override void Init()
    {

    }

    protected override void Fade()
    {
        //- フェード完了時のステータス変更処置
        OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.MapList);

        _Status = MENUSTATUS.EXEC;
    }

    protected override void Exec()
    {
        MenuPopupManager.SetPresentCallBack(null);

        MenuClose();
    }

    public void CreateQuest(MapQuest[] _ret)
    {
        // Cleared and refilled in sorted order, so MainMenu.QuestMapList matches the row order.
        MainMenu.QuestMapList.Clear();

        // _ret.Length is read here before the null check below, so a null array counts as
        // zero.
        TextManager.InsertValueOutLabel(HaveText, "txt_p_ValuePerValue", _ret != null ? _ret.Length : 0, MaxMap);

        //--------

        foreach (var view in QuestList)
        {
            // Hidden first because Destroy takes effect at the end of the frame, so old rows don't
            // appear beside the new ones meanwhile.
            view.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(view.gameObject);
        }

        QuestList.Clear();

        //--------

        List<MapQuest> ret_list = new List<MapQuest>();

        if (_ret != null)
        {
            foreach (var map in _ret)
            {
                ret_list.Add(map);
            }
        }

        // Later close_ts comes first; ties go by ascending user_map_id. Example: close 500 sorts
        // before 300; equal close with ids 7 and 3 puts 3 first.
        ret_list.Sort((a, b) =>
        {
            if (a.close_ts != b.close_ts)
                //-- 受注期限の遅い順、同じ場合はユーザーマップID順
                return a.close_ts < b.close_ts ? 1 : -1;
            else
                return a.user_map_id - b.user_map_id;
        });

        //--------

        //- クエスト情報リスト取得
        foreach (var data in ret_list)
        {
            MainMenu.QuestMapList.Add(data);

            //- リスト項目を生成
            GameObject Index = FFO.Instantiate<GameObject>(BaseQuest);

            Transform QuestTransform = Index.transform;
            QuestTransform.SetParent(ScrollRect.content, false);
            QuestTransform.localPosition = Vector3.zero;
            QuestTransform.localRotation = Quaternion.identity;
            QuestTransform.localScale = Vector3.one;

            var view = Index.GetComponent<MenuMapQuestItem>();
            view.Init(data);

            QuestList.Add(view);
        }

        // Run once after every row has been created.
        this.SortList.UpdateScrollSize();
        this.SortList.Reposition();

        var active = (ret_list.Count > 0);
        // The empty-list text shows when there are no maps, including a null array.
        NoneTextObj.SetActive(!active);
    }

    public void PresentCallBack(bool _b) {

        // A false call does nothing and does not register the callback again.
        if (!_b)
            return;

        LoadingAnimetion.Start(string.Empty, false);
        HttpLitJsonRequest.QuestMap(
            (_ret) =>
            {

                if (_ret.sale.Length > 0)
                {
                    MapQuestAutoSell.Show();
                    MapQuestAutoSell.Init(_ret.sale);
                }

                MainMenuCommonManager.AceessHeader(_ret.header);
                CreateQuest(_ret.maps);
                LoadingAnimetion.End();
            });

        // Registers itself again so the next call from MenuPopupManager also refreshes.
        MenuPopupManager.SetPresentCallBack(PresentCallBack);

    }

    #endregion

}
