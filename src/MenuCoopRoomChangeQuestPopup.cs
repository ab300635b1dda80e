/*
 * Runs a popup for choosing a different quest for a coop room. Show looks up the current quest,
 * opens the tab for its type (normal, map or event), and opens the yes/no dialog only after that
 * tab's content has loaded. Each tab's list is fetched from the server at most once per component
 * lifetime by the Init coroutines. Each coroutine creates one row prefab per entry under the
 * selected tab's scroll content and then stacks the rows vertically. The public SetQuest records
 * the chosen quest and marks a change, and on Yes the stored callback gets quest ID, quest data
 * and map spot ID only if a change was made. SelectTabView also serves as the open flag: Show sets
 * it and both dialog buttons clear it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クエスト変更ポップアップ
/// </summary>
public class MenuCoopRoomChangeQuestPopup : PopUpBase
{
    /// <summary>通常クエストタブ</summary>
    private const string NormalQuest = "normal";
    /// <summary>マップクエストタブ</summary>
    private const string MapQuest = "map";
    /// <summary>イベントクエストタブ</summary>
    private const string EventQuest = "event";

    /// <summary>
    /// タブ情報
    /// </summary>
    [System.Serializable]
    public class TabInfo
    {
        /// <summary>クエストタイプ</summary>
        [SerializeField]
        private string _QuestType;
        /// <summary>ボタン</summary>
        [SerializeField]
        private CommonButton Button;
        /// <summary>中身</summary>
        [SerializeField]
        private GameObject View;
        /// <summary>スクロール</summary>
        [SerializeField]
        private ScrollRect _ScrollRect;
        /// <summary>開始位置調整値</summary>
        [SerializeField]
        public float OffsetTop = 20f;
        /// <summary>間隔</summary>
        [SerializeField]
        public float Space = 20;
        /// <summary>終端調整値</summary>
        [SerializeField]
        public float OffsetDown = 20f;

        /// <summary>
        /// クエストタイプ
        /// </summary>
        public string QuestType { get { return _QuestType; } }
        /// <summary>
        /// スクロール
        /// </summary>
        public ScrollRect ScrollRect { get { return _ScrollRect; } }
        /// <summary>
        /// 選択状態
        /// </summary>
        public bool IsActive
        {
            // Write-only: the button is marked inactive exactly while the tab's view is visible,
            // so the two always hold opposite states.
            set
            {
                Button.IsActive = !value;
                View.SetActive(value);
            }
        }
        /// <summary>
        /// 初期化済み
        /// </summary>
        public bool IsInit{ get; set; }
    }
    /// <summary>難易度画像（ノーマル）</summary>
    [SerializeField]
    private Sprite DifficultNormal;
    /// <summary>難易度画像（ハード）</summary>
    [SerializeField]
    private Sprite DifficultHard;
    /// <summary>難易度画像（エクストラ）</summary>
    [SerializeField]
    private Sprite DifficultExtra;
    /// <summary>難易度</summary>
    [SerializeField]
    private Image DifficultImage;
    /// <summary>クエスト名</summary>
    [SerializeField]
    private Text QuestName;
    /// <summary>選択中のタブ</summary>
    private TabInfo SelectTabView = null;
    /// <summary>クエスト変更したか</summary>
    private bool IsChange = false;
    /// <summary>クエスト自動販売設定保存データ</summary>
    [SerializeField]
    private MenuQuestOpenScritable _QuestOpenScritable;

    /// <summary>
    /// クエスト自動販売設定保存データ
    /// </summary>
    public MenuQuestOpenScritable QuestOpenScritable { get { return _QuestOpenScritable; } }

    /// <summary>
    /// 選択中のクエスト情報
    /// </summary>
    public FFOAPI.Quest Quest { get; private set; }
    /// <summary>
    /// 選択中のクエストID
    /// </summary>
    public int QuestId { get; private set; }
    /// <summary>
    /// マップクエストのプレイヤースポットID
    /// </summary>
    public int UserMapId { get; private set; }
    /// <summary>
    /// サイズ
    /// </summary>
    public float Size { get; private set; }

    /// <summary>決定時のCallback</summary>
    private Action<int, FFOAPI.Quest, int> YesCallBack = null;

    /// <summary>タブ情報</summary>
    [SerializeField]
    private List<TabInfo> TabViewList = new List<TabInfo>();

    /// <summary>クエスト自動販売ポップアップ</summary>
    [SerializeField]
    private MenuMapQuestAutoSellPopup MapQuestAutoSellPopup;

    /// <summary>通常クエストのベース</summary>
    [SerializeField]
    private GameObject BaseArea;
    /// <summary>地域の初期化済み</summary>
    private bool IsNormalInit;
    /// <summary>地域達のリスト</summary>
    private List<MenuCoopRoomChangeQuestArea> AreaList = new List<MenuCoopRoomChangeQuestArea>();

    /// <summary>マップクエストのベース</summary>
    [SerializeField]
    private GameObject BaseMap;
    /// <summary>マップの初期化済み</summary>
    private bool IsMapInit;
    /// <summary>マップ達のリスト</summary>
    private List<MenuCoopRoomChangeQuestMap> MapList = new List<MenuCoopRoomChangeQuestMap>();

    /// <summary>イベント開催地域のベース</summary>
    [SerializeField]
    private GameObject BaseEvent;
    /// <summary>イベント開催地域の初期化済み</summary>
    private bool IsEventInit;
    /// <summary>イベント開催地域達のリスト</summary>
    private List<MenuCoopRoomChangeQuestEvent> EventList = new List<MenuCoopRoomChangeQuestEvent>();

    /// <summary>
    /// クエストを表示する
    /// </summary>
    /// <param name="_questId">クエストのID</param>
    /// <param name="_yesCallBack">決定された時のCallback</param>
    public void Show(int _questId, Action<int, FFOAPI.Quest, int> _yesCallBack)
    {
        // A non-null selected tab means the popup is already open; OnTapYes and OnTapNo clear it,
        // so a second Show before the dialog closes does nothing.
        if (SelectTabView != null)
        {
            return;
        }
        // Quest IDs missing from local master data abort before any state is touched.
        FFO_LocalMaster.questsQuest quest = LocalMasterDataManager.GetQuest(_questId);
        if (quest == null)
        {
            return;
        }
        SelectTabView = null;
        MenuEnums.QuestType type = MainMenuUtility.GetQuestType(quest);
        // Picks the tab from the quest's type. A type other than Map, Event or Normal, or no tab
        // configured for that key, leaves SelectTabView null, and Show returns without opening
        // anything.
        switch (type)
        {
            case MenuEnums.QuestType.Map:
                SelectTabView = TabViewList.Find(_tab => _tab.QuestType == MapQuest);
                break;
            case MenuEnums.QuestType.Event:
                SelectTabView = TabViewList.Find(_tab => _tab.QuestType == EventQuest);
                break;
            case MenuEnums.QuestType.Normal:
                SelectTabView = TabViewList.Find(_tab => _tab.QuestType == NormalQuest);
                break;
        }
        if (SelectTabView == null)
        {
            return;
        }

        YesCallBack = _yesCallBack;
        // Shows the current quest in the header. No server quest object exists yet, so Quest
        // starts null, and the map spot ID is taken from MainMenu's current quest data.
        SetQuest(_questId, null, MainMenu.QuestData.UserMapId);
        // Reset after SetQuest, which always sets it, so confirming without picking another quest
        // does not fire the callback.
        IsChange = false;
        // Every tab is reset: only the chosen one is visible, scrolling stays off until
        // DialogShow, and IsInit is cleared so InitTabCR takes its load path again. The Init
        // coroutines keep their own flags, so lists built by an earlier Show are reused rather
        // than fetched again.
        foreach (TabInfo tab in TabViewList)
        {
            tab.IsActive = (SelectTabView == tab);
            tab.ScrollRect.enabled = false;
            tab.IsInit = false;
        }
        // The dialog opens only after the tab has finished loading and reported success; a tab
        // with an unrecognised QuestType reports false and no dialog appears.
        InitTab(SelectTabView, (_b) => {
            if (_b)
            {
                DispGenericDialog_YesNo(true, ShowStyle.Scale, OnTapYes, OnTapNo);
            }
        });
    }
    /// <summary>
    /// スクロールを許可する
    /// </summary>
    protected override void DialogShow()
    {
        // Scroll views that Show disabled are turned back on once the dialog is displayed.
        foreach (TabInfo tab in TabViewList)
        {
            tab.ScrollRect.enabled = true;
        }
    }
    /// <summary>
    /// タブを初期化する
    /// </summary>
    /// <param name="_tab">タブ情報</param>
    /// <param name="_callBack">完了のCallback</param>
    /// <returns><see cref="Coroutine"/></returns>
    private Coroutine InitTab(TabInfo _tab, Action<bool> _callBack = null)
    {
        // Started on this component, so the coroutine stops if the popup's GameObject is
        // deactivated.
        return StartCoroutine(InitTabCR(_tab, _callBack));
    }
    /// <summary>
    /// タブを初期化する
    /// </summary>
    /// <param name="_tab">タブ情報</param>
    /// <param name="_callBack">完了のCallback</param>
    /// <returns>コルーチン</returns>
    private IEnumerator InitTabCR(TabInfo _tab, Action<bool> _callBack)
    {
        // A tab already initialized since the last Show reports success at once, without the
        // loading animation.
        if (_tab.IsInit)
        {
            if (_callBack != null)
            {
                _callBack(true);
            }
            yield break;
        }
        // Set before the first yield, so a second call during loading takes the early path above.
        _tab.IsInit = true;
        LoadingAnimetion.Start(string.Empty, false);

        // Dispatches on the currently selected tab's type; the Init coroutines also build their
        // rows under SelectTabView's scroll content.
        switch (SelectTabView.QuestType)
        {
            case NormalQuest:
                yield return StartCoroutine(InitNormal());
                break;
            case MapQuest:
                yield return StartCoroutine(InitMap());
                break;
            case EventQuest:
                yield return StartCoroutine(InitEvent());
                break;
            // Unknown types end the loading animation and report failure, so Show does not open
            // the dialog.
            default:
                LoadingAnimetion.End();
                if (_callBack != null)
                {
                    _callBack(false);
                }
                yield break;
        }
        LoadingAnimetion.End();
        if (_callBack != null)
        {
            _callBack(true);
        }
    }
    /// <summary>
    /// クエスト情報更新
    /// </summary>
    /// <param name="_questId">クエストID</param>
    /// <param name="_quest">クエスト情報</param>
    /// <param name="_userMapId">マップクエストのプレイヤースポットID</param>
    /// <returns>エラーが起こったらfalseを返す</returns>
    public bool SetQuest(int _questId, FFOAPI.Quest _quest, int _userMapId)
    {
        // Returns false for IDs missing from master data and leaves every stored value unchanged.
        FFO_LocalMaster.questsQuest quest = LocalMasterDataManager.GetQuest(_questId);
        if (quest == null)
        {
            return false;
        }
        UserMapId = _userMapId;
        QuestId = _questId;
        Quest = _quest;
        QuestName.text = quest.name;
        // Map quests carry no difficulty badge, so the image is hidden; other types show the
        // sprite that matches their difficulty string.
        if (MainMenuUtility.GetQuestType(quest) == MenuEnums.QuestType.Map)
        {
            DifficultImage.gameObject.SetActive(false);
        }
        else
        {
            DifficultImage.gameObject.SetActive(true);
            MenuEnums.QUEST_DIFFICULTY diff = MenuEnums.stringToDiffculty(quest.difficulty);
            // A difficulty outside these three cases keeps whatever sprite was shown before.
            switch (diff)
            {
                case MenuEnums.QUEST_DIFFICULTY.NORMAL:
                    DifficultImage.sprite = DifficultNormal;
                    break;
                case MenuEnums.QUEST_DIFFICULTY.HARD:
                    DifficultImage.sprite = DifficultHard;
                    break;
                case MenuEnums.QUEST_DIFFICULTY.EXTRA:
                    DifficultImage.sprite = DifficultExtra;
                    break;
            }
        }
        // Any successful call counts as a change; Show clears this flag right after its own call.
        IsChange = true;
        return true;
    }
    /// <summary>
    /// 決定ボタンを押した
    /// </summary>
    private void OnTapYes()
    {
        // The callback fires only if a quest was set after Show; in either case the callback and
        // selected tab are cleared so the next Show can open the popup.
        if (IsChange && YesCallBack != null)
        {
            YesCallBack(QuestId, Quest, UserMapId);
        }
        YesCallBack = null;
        SelectTabView = null;
    }
    /// <summary>
    /// 閉じるボタンを押した
    /// </summary>
    private void OnTapNo()
    {
        // Closing discards the choice and only releases the open state; the next Show replaces the
        // stored callback.
        SelectTabView = null;
    }
    /// <summary>
    /// クエストタブを選択したときに呼ばれる
    /// </summary>
    /// <param name="_type">選択されたクエストタイプ</param>
    public void OnTapTab(string _type)
    {
        // Tab names not configured in TabViewList are ignored.
        TabInfo view = TabViewList.Find(_tab => _tab.QuestType == _type);
        if (view != null)
        {
            // Hides the old tab before switching, then loads the new one without a callback
            // because the dialog is already open.
            SelectTabView.IsActive = false;
            SelectTabView = view;
            SelectTabView.IsActive = true;
            InitTab(view);
        }
    }

    #region 通常クエスト
    /// <summary>
    /// 通常クエストのデータ更新
    /// </summary>
    /// <returns><see cref="IEnumerator"/></returns>
    private IEnumerator InitNormal()
    {
        // Once per component lifetime, not per Show: the area list is fetched and built at most
        // once, and later opens reuse the rows in AreaList.
        if (IsNormalInit)
        {
            yield break;
        }
        IsNormalInit = true;

        FFOAPI.QuestAreaReturn ret = null;

        // Requests area list 0, while the event tab makes the same call with 1. The callback only
        // stores the result, and the loop below polls once per frame until it is non-null.
        HttpLitJsonRequest.AreaList(0, (_ret) => {
            ret = _ret;
        });
        while (ret == null)
        {
            yield return null;
        }

        // One row per returned area, parented without keeping its world position so the prefab's
        // local layout applies inside the scroll content.
        foreach (FFOAPI.QuestAreaReturn.AreaList area in ret.areas)
        {
            GameObject obj = Instantiate(BaseArea);
            Transform trans = obj.transform;
            trans.SetParent(SelectTabView.ScrollRect.content, false);
            MenuCoopRoomChangeQuestArea item = obj.GetComponent<MenuCoopRoomChangeQuestArea>();
            item.Init(area);
            AreaList.Add(item);
        }
        SortNormalQuest();
    }
    /// <summary>
    /// 地域リストの位置設定
    /// </summary>
    public void SortNormalQuest()
    {
        // Stacks rows downward: y is the distance from the top, negated for anchoredPosition.
        // Example with OffsetTop 20, Space 20, OffsetDown 20 and two rows 100 high: the rows sit
        // at -20 and -140, and the content height becomes 20 + 120 + 120 + 20 = 280.
        Vector2 pos = Vector2.zero;
        pos.y += SelectTabView.OffsetTop;
        {
            foreach (MenuCoopRoomChangeQuestArea area in AreaList)
            {
                RectTransform rect = area.GetComponent<RectTransform>();
                rect.anchoredPosition = -pos;
                pos.y += rect.sizeDelta.y + SelectTabView.Space;
            }
        }
        pos.y += SelectTabView.OffsetDown;
        // The content size takes the accumulated vector, so its x stays 0 and only the height
        // grows with the rows.
        SelectTabView.ScrollRect.content.sizeDelta = pos;
    }
    #endregion

    #region マップクエスト
    /// <summary>
    /// マップクエストのデータ更新
    /// </summary>
    /// <returns><see cref="IEnumerator"/></returns>
    private IEnumerator InitMap()
    {
        // As in InitNormal, the map list is fetched and built at most once per component lifetime.
        if (IsMapInit)
        {
            yield break;
        }
        IsMapInit = true;

        FFOAPI.QuestMapReturn ret = null;

        HttpLitJsonRequest.QuestMap((_ret) => {
            ret = _ret;
        });
        while (ret == null)
        {
            yield return null;
        }
        // The response can carry sale data; when it is non-empty, the auto-sell popup is shown and
        // then filled with it.
        if (ret.sale != null && ret.sale.Length > 0)
        {
            MapQuestAutoSellPopup.Show();
            MapQuestAutoSellPopup.Init(ret.sale);
        }
        MainMenuCommonManager.AceessHeader(ret.header);

        // The shared MainMenu.QuestMapList is emptied and refilled with exactly the maps in this
        // response, in the same order as the rows created.
        MainMenu.QuestMapList.Clear();
        foreach (FFOAPI.MapQuest map in ret.maps)
        {
            MainMenu.QuestMapList.Add(map);

            GameObject obj = Instantiate(BaseMap);
            Transform trans = obj.transform;
            trans.SetParent(SelectTabView.ScrollRect.content, false);
            MenuCoopRoomChangeQuestMap item = obj.GetComponent<MenuCoopRoomChangeQuestMap>();
            item.Init(map);
            MapList.Add(item);
        }
        SortMapQuest();
    }
    /// <summary>
    /// データ設定
    /// </summary>
    public void SortMapQuest()
    {
        // Same stacking and content sizing as SortNormalQuest, applied to the map rows.
        Vector2 pos = Vector2.zero;
        pos.y += SelectTabView.OffsetTop;
        {
            foreach (MenuCoopRoomChangeQuestMap map in MapList)
            {
                RectTransform rect = map.GetComponent<RectTransform>();
                rect.anchoredPosition = -pos;
                pos.y += rect.sizeDelta.y + SelectTabView.Space;
            }
        }
        pos.y += SelectTabView.OffsetDown;
        SelectTabView.ScrollRect.content.sizeDelta = pos;
    }
    #endregion

    #region イベントクエスト
    /// <summary>
    /// イベント開催地域のデータ更新
    /// </summary>
    /// <returns><see cref="IEnumerator"/></returns>
    private IEnumerator InitEvent()
    {
        if (IsEventInit)
        {
            yield break;
        }
        IsEventInit = true;

        FFOAPI.QuestAreaReturn ret = null;

        // Same area request as the normal tab, but with argument 1; rows come from the event
        // prefab.
        HttpLitJsonRequest.AreaList(1, (_ret) => {
            ret = _ret;
        });
        while (ret == null)
        {
            yield return null;
        }

        foreach (FFOAPI.QuestAreaReturn.AreaList area in ret.areas)
        {
            GameObject obj = Instantiate(BaseEvent);
            Transform trans = obj.transform;
            trans.SetParent(SelectTabView.ScrollRect.content, false);
            MenuCoopRoomChangeQuestEvent item = obj.GetComponent<MenuCoopRoomChangeQuestEvent>();
            item.Init(area);
            EventList.Add(item);
        }
        SortEventQuest();
    }
    /// <summary>
    /// データ設定
    /// </summary>
    public void SortEventQuest()
    {
        // Same stacking as SortNormalQuest, except that hidden rows are left out.
        Vector2 pos = Vector2.zero;
        pos.y += SelectTabView.OffsetTop;
        {
            foreach (MenuCoopRoomChangeQuestEvent eventEntry in EventList)
            {
                // Inactive event rows are skipped, so they take no space and the content height
                // counts only visible rows.
                if (!eventEntry.gameObject.activeSelf)
                {
                    continue;
                }
                RectTransform rect = eventEntry.GetComponent<RectTransform>();
                rect.anchoredPosition = -pos;
                pos.y += rect.sizeDelta.y + SelectTabView.Space;
            }
        }
        pos.y += SelectTabView.OffsetDown;
        SelectTabView.ScrollRect.content.sizeDelta = pos;
    }
    #endregion
    /// <summary>
    /// 地域タブ（ボタン）を全部非選択状態にする
    /// </summary>
    public void DiselectQuests()
    {
        // Clears the selection on every area row and every event row; map rows are not part of
        // this pass.
        foreach (MenuCoopRoomChangeQuestArea area in AreaList)
        {
            area.DiselectQuests();
        }
        foreach (MenuCoopRoomChangeQuestEvent eventEntry in EventList)
        {
            eventEntry.DiselectQuests();
        }
    }
}
