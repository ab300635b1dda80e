/*
 * Drives the home menu. HomeUnitDetail shows the name, job, level, rarity and limit-over icon of
 * the unit at the center of the party preview. MenuHome builds the banner carousel with its page
 * dots, plus the mission, friend-request and unread-news badges. Start blocks UI raycasts until
 * the party models have reloaded, and that reload callback moves the status to FADE; the Init,
 * Fade and Exec overrides then request data, show tutorials and finally tear the screen down. Each
 * frame, Update tracks a press that began on this object's collider and hands it to
 * PartyPreviewDisp. The news badge is kept in static fields so the static news check can update it
 * after popups close.
 */
using FFO_LocalMaster;
using FFOAPI;
using NORVIRIX;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeUnitDetail : MonoBehaviour
{
    [SerializeField]
    private Text Name;

    [SerializeField]
    private Image JobIcon;

    [SerializeField]
    private Text Level;

    [SerializeField]
    private RarityIcon RarityIcon;

    [SerializeField]
    private Image LimitOverIcon;

    private bool isInitialized;

    public bool IsActive
    {
        get
        {
            return base.gameObject.activeSelf;
        }
        set
        {
            base.gameObject.SetActive(value);
        }
    }

    private IEnumerator Start()
    {
        this.isInitialized = false;
        this.isInitialized = true;
        yield break;
    }

    private void Update()
    {
        if (!this.isInitialized)
        {
            return;
        }
    }

    /// <summary>
    /// A null unit shows dashes, hides the limit-over icon and sets rarity 0.
    /// </summary>
    public void SetUnit(Unit _unitData)
    {
        if (_unitData == null)
        {
            this.Name.text = "---";
            this.Level.text = "--";
            this.LimitOverIcon.gameObject.SetActive(false);
            this.RarityIcon.SetIcon(0, global::RarityIcon.RariytPositioning.Left, 0f);
        }
        else
        {
            this.JobIcon.gameObject.SetActive(true);
            // The name, job and rarity come from master data looked up by the unit's id, while the
            // level comes from MainMenuUtility using the owned unit data.
            unitsUnit unit = LocalMasterDataManager.GetUnit(_unitData.id);
            this.Name.text = unit.name;
            this.JobIcon.sprite = MenuIconManager.GetJobIcon(unit.job_id);
            this.Level.text = MainMenuUtility.GetUnitLevel(_unitData).ToString();
            this.RarityIcon.SetIcon(unit.rarity, global::RarityIcon.RariytPositioning.Left, 0f);
            Sprite limitOverIcon = MenuIconManager.GetLimitOverIcon(_unitData.limitover);
            // The limit-over icon is shown only when MenuIconManager returns a sprite for this
            // limitover value.
            this.LimitOverIcon.gameObject.SetActive((UnityEngine.Object)limitOverIcon != (UnityEngine.Object)null);
            if ((UnityEngine.Object)limitOverIcon != (UnityEngine.Object)null)
            {
                this.LimitOverIcon.sprite = limitOverIcon;
            }
        }
    }
}
public class MenuHome : MainSubMenuBase
{
    private const int MUL_BANNAR = 2;

    [SerializeField]
    private GameObject BackGroundObj;

    [SerializeField]
    private HomeUnitDetail UnitDetailView;

    [SerializeField]
    private CenterScroll CenterScroll;

    [SerializeField]
    private ScrollRect ScrollRect;

    [SerializeField]
    private Transform Page;

    [SerializeField]
    private GameObject BasePage;

    [SerializeField]
    private Transform PageParent;

    [SerializeField]
    private SortList Sort;

    [SerializeField]
    private InfiniteScroll Infinite;

    /// <summary>
    /// Page-indicator dots built by CreatePage, one per distinct banner; the Page marker is
    /// reparented onto the current dot.
    /// </summary>
    private List<GameObject> ScrollPosImegeList = new List<GameObject>();

    /// <summary>
    /// Index into BannerList of the visible banner; ChangeScrollPos also maps it onto a dot by
    /// taking it modulo the dot count.
    /// </summary>
    private int PageNo;

    [SerializeField]
    private BannerObject BannerObject;

    [SerializeField]
    private List<BannerObject> BannerList = new List<BannerObject>();

    /// <summary>
    /// Starts at 1 and becomes 2 when CreateBanner doubles a two-banner list, so BannerList.Count /
    /// MulBannerNumber gives the number of distinct banners.
    /// </summary>
    private int MulBannerNumber = 1;

    [SerializeField]
    private GameObject[] arrow;

    [SerializeField]
    private RectTransform FriendRequest;

    [SerializeField]
    private Text FriendRequestText;

    [SerializeField]
    private RectTransform MissionBatch;

    [SerializeField]
    private GameObject MissionLight;

    [SerializeField]
    private Text MissionText;

    [SerializeField]
    private RectTransform NewsUnreadBack;

    /// <summary>
    /// Static so the static IsNewsCheckCR can reach the badge; Init copies this instance's
    /// serialized badge objects into these fields.
    /// </summary>
    private static RectTransform _NewsNotificationBack;

    [SerializeField]
    private Text NewsUnreadText;

    private static Text _NewsNotificationText;

    [SerializeField]
    private AutoScroll AutoScroll;

    private RaycastHit hit = default(RaycastHit);

    /// <summary>
    /// True from a press that hits this object's collider until the mouse button is released.
    /// </summary>
    private bool isTouch;

    private Vector2 StartTouchPos = default(Vector2);

    private Vector2 EndTouchPos = default(Vector2);

    public static RectTransform NewsNotificationBack
    {
        get
        {
            return MenuHome._NewsNotificationBack;
        }
        set
        {
            MenuHome._NewsNotificationBack = value;
        }
    }

    public static Text NewsNotificationText
    {
        get
        {
            return MenuHome._NewsNotificationText;
        }
        set
        {
            MenuHome._NewsNotificationText = value;
        }
    }

    private IEnumerator Start()
    {
        this.isInitialized = false;
        this._Status = MENUSTATUS.INIT;
        MainMenuCommonManager.GetHeader.ReturnButtonActive(false, 0f);
        MainMenu.ParentCanvasGrop.blocksRaycasts = false;
        this.BackGroundObj.transform.SetParent(MainMenu.BackMenuParent, false);
        // Raycasts stay blocked until this callback runs. It then previews the party at
        // MainMenu.PartyNumber, hooks the rotation callbacks, fills the detail view, re-enables
        // input and moves the status to FADE.
        MenuModelManager.ReLoad(MainMenu.Partys, delegate
        {
            PartyPreviewDisp.PreviewParty(MainMenu.Partys[MainMenu.PartyNumber]);
            PartyPreviewDisp.SetRotateCallBack(new Action(this.PartyRotateStart), new Action(this.PartyRotateEnd));
            this.UnitDetailView.SetUnit(PartyPreviewDisp.GetCenterUnitData());
            MainMenu.ParentCanvasGrop.blocksRaycasts = true;
            this._Status = MENUSTATUS.FADE;
        });
        // If no AutoScroll is assigned, it is taken from the ScrollRect's object. Its periodic
        // callback advances the carousel through OnTapRight, so the same locks apply to it as to
        // taps.
        if ((UnityEngine.Object)this.AutoScroll == (UnityEngine.Object)null)
        {
            this.AutoScroll = this.ScrollRect.GetComponent<AutoScroll>();
        }
        if ((UnityEngine.Object)this.AutoScroll != (UnityEngine.Object)null)
        {
            this.AutoScroll.AutoUpdateCallBack = new Action(this.OnTapRight);
        }
        this.UnitDetailView.IsActive = true;
        Debug.Log("End");
        this.isInitialized = true;
        yield break;
    }

    private void Update()
    {
        if (!this.isInitialized)
        {
            return;
        }
        // TouchCheck runs first so PartyPreviewDisp receives this frame's touch state.
        this.TouchCheck();
        PartyPreviewDisp.isTouch = this.isTouch;
    }

    /// <summary>
    /// A null list, as in the tutorial, adds no banners. The count of 0 then disables the arrows,
    /// the page dots and scrolling before the method returns.
    /// </summary>
    private void CreateBanner(InformationsReturn _banerList)
    {
        int num = 0;
        if (_banerList != null)
        {
            // Exactly two banners A,B become A,B,A,B (index i % 2). The later Count /
            // MulBannerNumber checks therefore still see 4 / 2 = 2 pages.
            if (_banerList.banners.Length == 2)
            {
                this.MulBannerNumber = 2;
                Banner[] banners = _banerList.banners;
                _banerList.banners = new Banner[banners.Length * this.MulBannerNumber];
                for (int i = 0; i < _banerList.banners.Length; i++)
                {
                    _banerList.banners[i] = banners[i % banners.Length];
                }
            }
            Banner[] banners2 = _banerList.banners;
            for (int j = 0; j < banners2.Length; j++)
            {
                Banner banner = banners2[j];
                var bannerObject = FFO.Instantiate<BannerObject>(this.BannerObject);
                bannerObject.transform.SetParent(this.ScrollRect.content, false);
                // The callback handed to each banner destroys every banner, empties BannerList and
                // requests the HOME list again, rebuilding the carousel through this same method
                // behind a loading animation.
                bannerObject.SetBannerData(banner, new Vector2(622f, 158f), delegate
                {
                    LoadingAnimetion.Start(string.Empty, false);
                    for (int i = 0; i < this.BannerList.Count; i++)
                    {
                        UnityEngine.Object.Destroy(this.BannerList[i].gameObject);
                        this.BannerList[i] = null;
                    }
                    this.BannerList.Clear();
                    FFOBannerCacheUtility.RequestBannerList("HOME", delegate (InformationsReturn _r)
                    {
                        this.CreateBanner(_r);
                        LoadingAnimetion.End();
                    });
                });
                bannerObject.transform.localScale = new Vector3(1f, 1f, 1f);
                this.BannerList.Add(bannerObject);
                num++;
            }
        }
        this.Sort.UpdatePosition();
        this.Infinite.UpdateSize();
        // One or zero distinct banners leaves nothing to page through, so the arrows, the dot
        // row's parent and the ScrollRect are all turned off.
        if (this.BannerList.Count / this.MulBannerNumber <= 1)
        {
            this.arrow[0].SetActive(false);
            this.arrow[1].SetActive(false);
            this.PageParent.parent.gameObject.SetActive(false);
            this.ScrollRect.enabled = false;
        }
        if (this.BannerList.Count == 0)
        {
            return;
        }
        this.CenterScroll.SetItem(this.ScrollRect.content);
        // When a scroll settles, Infinite is re-enabled, which releases the lock that OnTapLeft
        // and OnTapRight set, and PageNo follows the centered index.
        this.CenterScroll.AddScrollEndList = delegate (int _index)
        {
            this.Infinite.enabled = true;
            this.ChangeScrollPos(_index);
        };
        this.CreatePage(this.BannerList.Count / this.MulBannerNumber);
        this.ChangeScrollPos(0);
        // ChangeScrollPos(0) has just activated banner 0. Every banner is hidden here and only the
        // one CenterScroll reports as centered is shown.
        foreach (BannerObject current in this.BannerList)
        {
            current.gameObject.SetActive(false);
        }
        this.BannerList[this.CenterScroll.GetCenterNumber].gameObject.SetActive(true);
    }

    /// <summary>
    /// In the tutorial, no banners are requested and the news check and header come from local data
    /// without a login check. Otherwise, both run only when CheckLogin reports false.
    /// </summary>
    protected override void Init()
    {
        if (TutorialSequence.IsTutorial)
        {
            this.CreateBanner(null);
        }
        else
        {
            FFOBannerCacheUtility.RequestBannerList("HOME", new Action<InformationsReturn>(this.CreateBanner));
        }
        this.UpdateMissionBatch();
        this.FriendRequest.gameObject.SetActive(MainMenu.Header.friend_request_count > 0);
        if (MainMenu.Header.friend_request_count > 0)
        {
            this.FriendRequestText.text = MainMenu.Header.friend_request_count.ToString();
        }
        CoroutineManager.StartCR(this.Resize());
        // The static badge references are set before the news check starts; IsNewsCheckCR also
        // waits until both are non-null.
        MenuHome.NewsNotificationBack = this.NewsUnreadBack;
        MenuHome.NewsNotificationText = this.NewsUnreadText;
        MenuHome.NewsNotificationBack.gameObject.SetActive(false);
        if (!TutorialSequence.IsTutorial)
        {
            CoroutineManager.StartCR(MainMenu.CheckLogin(delegate (bool _r)
            {
                if (!_r)
                {
                    MenuHome.IsNewsCheck();
                    this.GetHeaderAPI();
                }
            }));
        }
        else
        {
            MenuHome.IsNewsCheck();
            this.GetHeaderAPI();
        }
        // The story-unit change popup is shown once: the flag is cleared and saved right after the
        // popup is requested.
        if (UserData.QuestData.IsChangeStoryUnit)
        {
            MenuPopupManager.ShowStoryUnitChangePopup(UserData.QuestData.ResultQuestId);
            UserData.QuestData.IsChangeStoryUnit = false;
            UserData.SaveQuestData();
        }
    }

    /// <summary>
    /// The status moves to EXEC before the tutorial lookup. NextTutorialView is called even when
    /// there is no view to show.
    /// </summary>
    protected override void Fade()
    {
        this._Status = MENUSTATUS.EXEC;
        MenuTutorialScriptable.ViewInfo view = OutgameTutorialManager.GetView();
        if (view != null)
        {
            OutgameTutorialManager.Show();
        }
        this.NextTutorialView(view);
    }

    protected override void Exec()
    {
        PartyPreviewDisp.EndPreview();
        LoadingAnimetion.End();
        // BackGroundObj was moved under MainMenu.BackMenuParent in Start, so destroying this menu
        // would not remove it; it is destroyed explicitly here.
        UnityEngine.Object.Destroy(this.BackGroundObj);
        this.MenuClose();
    }

    /// <summary>
    /// Reads the count label's width one frame after Init set its text, then sizes the badge to
    /// that width plus 40 and a height of 60; for example, a width of 30 gives 70 by 60.
    /// </summary>
    private IEnumerator Resize()
    {
        yield return null;
        this.FriendRequest.sizeDelta = new Vector2(this.FriendRequestText.GetComponent<RectTransform>().sizeDelta.x + 40f, 60f);
        yield break;
    }

    public static void IsNewsCheck()
    {
        CoroutineManager.StartCR(MenuHome.IsNewsCheckCR());
    }

    /// <summary>
    /// Pages through the "home" informations from page 1, counting unread items. An unread item
    /// with category_id 1 also marks important news. The loop stops once page * per_page reaches
    /// total_count; with per_page 20 and total 45, it stops after page 3 (60 ≥ 45). An error ends
    /// the coroutine without touching the badge.
    /// </summary>
    private static IEnumerator IsNewsCheckCR()
    {
        if (TutorialSequence.IsTutorial)
        {
            yield break;
        }
        int unreadNum = 0;
        bool checkFlag = false;
        bool showNewsFlag = false;
        bool errorFlag = false;
        int page = 0;
        while (!checkFlag)
        {
            page++;
            yield return HttpLitJsonRequest.Informations("home", page, 
                delegate (UtilityInformationsReturn _ret)
            {
                for (int i = 0; i < _ret.informations.Length; i++)
                {
                    if (!_ret.informations[i].is_read)
                    {
                        unreadNum++;
                        if (_ret.informations[i].category_id == 1)
                        {
                            showNewsFlag = true;
                        }
                    }
                }
                if (page * _ret.per_page >= _ret.total_count)
                {
                    checkFlag = true;
                }
                errorFlag = false;
            }, delegate (FFOHttpError httpError)
            {
                errorFlag = true;
            });
            if (errorFlag)
            {
                yield break;
            }
        }
        // The check can run before any MenuHome has assigned the static badge, so it waits frame
        // by frame until both references exist.
        while ((UnityEngine.Object)MenuHome.NewsNotificationBack == (UnityEngine.Object)null || (UnityEngine.Object)MenuHome.NewsNotificationText == (UnityEngine.Object)null)
        {
            yield return null;
        }
        MenuHome.NewsNotificationBack.gameObject.SetActive(unreadNum > 0);
        MenuHome.NewsNotificationText.text = unreadNum.ToString();
        // Important news opens its popup only while the login bonus is not being viewed. The
        // popup's callback runs IsNewsCheck again, recounting unread items.
        if (showNewsFlag && !MenuLoginBonusPopup.IsViewLoginBonus)
        {
            MenuPopupManager.ShowNewsPopup(MenuNewsPopup.NEWS_TYPE.IMPORTANT_NEWS, new Action(MenuHome.IsNewsCheck));
        }
        // Waits a frame after setting the text before sizing the badge from the label width, as
        // Resize does.
        yield return null;
        MenuHome.NewsNotificationBack.sizeDelta = new Vector2(MenuHome.NewsNotificationText.GetComponent<RectTransform>().sizeDelta.x + 40f, 60f);
        yield break;
    }

    /// <summary>
    /// The tutorial passes TutorialSequence's header; otherwise the header is fetched, the mission
    /// badge is recomputed from MainMenu.Header, and the fetched header is passed to AceessHeader.
    /// </summary>
    private void GetHeaderAPI()
    {
        if (TutorialSequence.IsTutorial)
        {
            MainMenuCommonManager.AceessHeader(TutorialSequence.GetHeader());
        }
        else
        {
            HttpLitJsonRequest.GetHeader(delegate (UserHeaderReturn _ret)
            {
                this.UpdateMissionBatch();
                MainMenuCommonManager.AceessHeader(_ret.header);
            });
        }
    }

    /// <summary>
    /// Adds the normal, daily and campaign counts; for example 2 + 1 + 0 = 3 shows the badge and
    /// light with "3". A null counts object gives 0 and hides both, and the text is left unchanged
    /// when the total is not positive.
    /// </summary>
    private void UpdateMissionBatch()
    {
        int num = 0;
        if (MainMenu.Header.inside_mission_counts != null)
        {
            num += MainMenu.Header.inside_mission_counts.normal;
            num += MainMenu.Header.inside_mission_counts.daily;
            num += MainMenu.Header.inside_mission_counts.campaign;
        }
        this.MissionBatch.gameObject.SetActive(num > 0);
        this.MissionLight.SetActive(num > 0);
        if (num > 0)
        {
            this.MissionText.text = num.ToString();
        }
    }

    /// <summary>
    /// Returns the position as a fraction of the screen height; y 540 on a 1080-pixel-high screen
    /// gives 0.5.
    /// </summary>
    private float ScreenRatioTouchPosAtY(float touchPosY)
    {
        float result = touchPosY / (float)Screen.height;
        return result;
    }

    private float ScreenRatioTouchPosAtX(float touchPosX)
    {
        float result = touchPosX / (float)Screen.width;
        return result;
    }

    /// <summary>
    /// Casts from the main camera through the mouse position and stores the result in hit. It is
    /// true only when the first collider hit belongs to this GameObject.
    /// </summary>
    private bool TouchRayCast()
    {
        Ray ray = MainMenu.GetMainCamera.ScreenPointToRay(Input.mousePosition);
        return Physics.Raycast(ray, out this.hit) && this.hit.collider.gameObject == base.gameObject;
    }

    /// <summary>
    /// A press counts only when it lands on this object's collider, but a release anywhere ends it.
    /// The release is forwarded to PartyPreviewDisp before FlickCheck runs.
    /// </summary>
    private void TouchCheck()
    {
        if (!this.isTouch)
        {
            if (Input.GetMouseButtonDown(0) && this.TouchRayCast())
            {
                this.isTouch = true;
                this.StartTouchPos = Input.mousePosition;
                PartyPreviewDisp.RayCastHit();
            }
        }
        else if (this.isTouch && Input.GetMouseButtonUp(0))
        {
            this.isTouch = false;
            this.EndTouchPos = Input.mousePosition;
            PartyPreviewDisp.MouseButtonUP();
            this.FlickCheck();
        }
    }

    private void FlickCheck()
    {
        // Release x minus press x in screen pixels, so a left-to-right drag is positive; anything
        // within ±80 returns at once.
        float num = this.EndTouchPos.x - this.StartTouchPos.x;
        if (num <= 80f)
        {
            if (num >= -80f)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Replaces all dots with _max new ones spaced 60 apart and centered on the parent. The first x
    /// is (_max - 1) * -30, so 3 dots sit at -60, 0 and 60. With _max 0 no dots are made and Page
    /// keeps its parent.
    /// </summary>
    private void CreatePage(int _max)
    {
        foreach (GameObject current in this.ScrollPosImegeList)
        {
            UnityEngine.Object.Destroy(current.gameObject);
        }
        this.ScrollPosImegeList.Clear();
        Vector3 localPosition = new Vector3((float)(_max - 1) * -30f, 0f, 0f);
        for (int i = 0; i < _max; i++)
        {
            GameObject gameObject = FFO.Instantiate<GameObject>(this.BasePage);
            gameObject.SetActive(true);
            gameObject.transform.SetParent(this.PageParent);
            gameObject.transform.localPosition = localPosition;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.name = i.ToString();
            this.ScrollPosImegeList.Add(gameObject);
            localPosition.x += 60f;
        }
        if (_max > 0)
        {
            this.PageNo = 0;
            this.Page.transform.SetParent(this.ScrollPosImegeList[this.PageNo].transform);
            this.Page.transform.localPosition = Vector3.zero;
            this.Page.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Wraps -1 to the last banner and Count to 0, hides the banner at the old PageNo and shows the
    /// new one. The dot index is the banner index modulo the dot count; with A,B,A,B and 2 dots,
    /// index 3 lands on dot 1.
    /// </summary>
    private void ChangeScrollPos(int _index)
    {
        if (this.BannerList.Count <= 0)
        {
            return;
        }
        if (_index < 0)
        {
            _index = this.BannerList.Count - 1;
        }
        if (_index >= this.BannerList.Count)
        {
            _index = 0;
        }
        if (_index < 0)
        {
            return;
        }
        this.BannerList[this.PageNo].gameObject.SetActive(false);
        this.PageNo = _index;
        this.BannerList[this.PageNo].gameObject.SetActive(true);
        _index %= this.ScrollPosImegeList.Count;
        if ((UnityEngine.Object)this.ScrollPosImegeList[_index] != (UnityEngine.Object)null)
        {
            this.Page.transform.SetParent(this.ScrollPosImegeList[_index].transform);
            this.Page.transform.localPosition = Vector3.zero;
            this.Page.transform.SetAsLastSibling();
        }
    }

    public void OnTapGoToArea()
    {
        MainMenu.AccessQuestSelect();
    }

    public void OnTapEvent()
    {
    }

    public void OnTapFriendList()
    {
        // The request-view flag is set before opening the friend list.
        MainMenu.IsFrinedRequestView = true;
        MainMenu.AccessFriendList();
    }

    public void OnTapNews()
    {
        MenuPopupManager.ShowNewsPopup(MenuNewsPopup.NEWS_TYPE.HOME_NEWS, new Action(MenuHome.IsNewsCheck));
    }

    /// <summary>
    /// The popup's callback recomputes the mission badge.
    /// </summary>
    public void OnTapMisison()
    {
        MenuPopupManager.ShowMissionPopup(MenuMissionPopup.MissionType.NORMAL, true, delegate
        {
            this.UpdateMissionBatch();
        });
    }

    /// <summary>
    /// Hides the unit details only when the rotation began during a touch on this object; other
    /// rotations leave them visible.
    /// </summary>
    private void PartyRotateStart()
    {
        if (!this.isTouch)
        {
            return;
        }
        this.UnitDetailView.IsActive = false;
    }

    /// <summary>
    /// Shows the new center unit, or hides the panel when no unit is centered.
    /// </summary>
    private void PartyRotateEnd()
    {
        if (PartyPreviewDisp.GetCenterUnitData() != null)
        {
            this.UnitDetailView.SetUnit(PartyPreviewDisp.GetCenterUnitData());
            this.UnitDetailView.IsActive = true;
        }
        else
        {
            this.UnitDetailView.IsActive = false;
        }
    }

    /// <summary>
    /// Ignored when scrolling is off (one page or fewer) or while Infinite is disabled. Infinite
    /// acts as a lock until CenterScroll's scroll-end callback re-enables it, so repeated taps
    /// cannot outrun the scroll. PageNo advances with wrap-around and CenterScroll is told the new
    /// index.
    /// </summary>
    public void OnTapRight()
    {
        if (!this.ScrollRect.enabled)
        {
            return;
        }
        if (!this.Infinite.enabled)
        {
            return;
        }
        this.Infinite.enabled = false;
        this.Infinite.UpdateScrollRight();
        this.ChangeScrollPos(this.PageNo + 1);
        this.CenterScroll.SetCenterNumber = this.PageNo;
    }

    /// <summary>
    /// Mirror of OnTapRight, stepping back one banner, with -1 wrapping to the last.
    /// </summary>
    public void OnTapLeft()
    {
        if (!this.ScrollRect.enabled)
        {
            return;
        }
        if (!this.Infinite.enabled)
        {
            return;
        }
        this.Infinite.enabled = false;
        this.Infinite.UpdateScrollLeft();
        this.ChangeScrollPos(this.PageNo - 1);
        this.CenterScroll.SetCenterNumber = this.PageNo;
    }
}
