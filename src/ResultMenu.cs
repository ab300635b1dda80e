/*
 * Drives the quest result screen as a sequence of pages, each a ViewData group of ResultBaseView
 * panels shown together. Awake registers a single instance, and static accessors expose it to
 * other result components for prefabs, the shared fade flag, unscaled frame time and the
 * QuestResultReturn data, which must be assigned before the scene starts. Start applies the
 * returned header, initializes the panels, marks which pages have content and fades in the first
 * page. A tap first fast-forwards a running panel; otherwise ChangeViewSlide cross-fades to the
 * next page with content, and EndResult leaves when none remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ResultMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject _EquipmentObj;
	public static GameObject EquipmentObj
	{
		get
		{
			// Valid only while an instance is registered, because _instance is dereferenced
			// without a check; the same holds for the other static members that use _instance
			// directly.
			return _instance._EquipmentObj;
		}
	}
	[SerializeField]
	private GameObject _ItemObj;
	public static GameObject ItemObj
	{
		get
		{
			return _instance._ItemObj;
		}
	}
	

    private const float FADE_TIME = 0.25f;

    private static ResultMenu _instance;

	public static void RemoveInstance()
	{
		_instance = null;
	}

    public static bool IsInstance
    {
        get
        {
            return _instance != null;
        }
    }

    /// <summary>
    /// Shared pause flag: while true, item countdowns stop, and both OnTapNext and EndResult return
    /// early.
    /// </summary>
    public static bool IsFade { get; set; }
    public static float DeltaTime
    {
        get
        {
            // Unscaled so that result animations ignore Time.timeScale; returns 0 after
            // RemoveInstance.
            return IsInstance == true ? Time.unscaledDeltaTime : 0.0f;
        }
    }

    /// <summary>
    /// Read in Start before the instance wait loop and in several methods without null checks, so
    /// it must be set before the scene starts; OnDestroy clears it.
    /// </summary>
    public static FFOAPI.QuestResultReturn QuestResultReturn { get; set; }

    public FFOAPI.Header _PrevHeader;
    public static FFOAPI.Header PrevHeader
    {
        get
        {
            // Captured in Start just before the returned header is applied, so it keeps the header
            // from before this result.
            return IsInstance == true ? _instance._PrevHeader : null;
        }
    }

    /// <summary>
    /// One page of the result screen; IsShow is computed in Start from the panels' IsViewShow, and
    /// IsSkip reports whether any panel's IsSkip is true.
    /// </summary>
    [System.Serializable]
    public class ViewData
    {
        public ResultBaseView[] View;
        public float AutoTime;
        public CommonButton NextButton;
        public bool IsTutorialView;

        public bool IsShow { get; set; }
        public bool IsSkip()
        {
            foreach( ResultBaseView view in this.View )
            {
                if( view.IsSkip() == true )
                {
                    return true;
                }
            }
            return false;
        }
    }
    
    [System.Serializable]
    public class BoostRateInfo
    {
        public int Rate;
        public Sprite Icon;
    }

    [System.Serializable]
    public class BoostTypeInfo
    {
        public string Kind;
        public Sprite Icon;
    }
    [SerializeField]
    private ResultHeaderView HedderView;
    [SerializeField]
	private ResultFriendRequestView FriendRequestView;
    [SerializeField]
    private ResultGetItemListView GetItemListView;
    [SerializeField]
    private ResultGetEquipmentListView GetEquipmentListView;
    [SerializeField]
    private ResultGetBossItemList GetBossItemList;
    [SerializeField]
    private ResultMissionListView MissionListView;
    [SerializeField]
    private ResultRewardView RewardView;
    [SerializeField]
    private ViewData[] ViewList;
    private ViewData SelectView;
    public static bool IsCoop
    {
        get;
        set;
    }
    [SerializeField]
    private BoostRateInfo[] BoostRateIcons;
    [SerializeField]
    private BoostTypeInfo[] BoostTypeIcons;

    [SerializeField]
    private ResultTimeOverPopup TimeOverPopup;
    private bool TimeOverFlg;
    [SerializeField]
    private ResultCampaignQuestPopup CampaignQuestPopup;

    private bool IsTutorialView = false;

    private float EndTime;
    
	private bool isInitialized = false;
    // Use this for initialization
    void Awake()
    {
        // A second instance logs an error and then replaces the first as the registered one.
        if (_instance != null)
        {
            Debug.LogError("シングルトンのスクリプト「ResultMenu」が複数存在するようです。");
        }
        _instance = this;

        this.isInitialized = false;
    }

	IEnumerator Start () 
	{
		this.isInitialized = false;

        AchievementManager.ReportAchievement(QuestResultReturn.achievement_notices, null);

		MainMenu.NextAreaId = QuestResultReturn.next_area_id;

		// Awake normally sets _instance before Start, so this loop usually exits without yielding.
		while( _instance == null )
		{
			yield return null;
		}

        _PrevHeader = MainMenu.Header;

		MainMenuCommonManager.AceessHeader(QuestResultReturn.header);
        yield return null;
        HedderView.IsShowTime = IsCoop;
        // The second tutorial state is tried only when the first did not start; each one receives
        // NextTutorialView as its callback.
        if (!OutgameTutorialManager.StartMust(TutorialSequence.MustTutorialStates.Ingame1Result, NextTutorialView))
        {
            OutgameTutorialManager.StartMust(TutorialSequence.MustTutorialStates.Ingame2Result, NextTutorialView);
        }
		MissionListView.Init();
        RewardView.Init();
		GetItemListView.Init();
		GetEquipmentListView.Init();
        GetBossItemList.Init();
		FriendRequestView.Init();

        // A page counts as showable when at least one of its panels reports IsViewShow;
        // ChangeViewSlide skips pages that have none.
        foreach( ViewData view in ViewList )
        {
            view.IsShow = false;
            foreach( ResultBaseView baseView in view.View )
            {
                if( baseView.IsViewShow() == true )
                {
                    view.IsShow = true;
                    break;
                }
            }
        }

		// The first page is shown after the fade-in even if it was not marked showable, and IsFade
		// blocks taps until then.
		IsFade = true;
		GlobalFade.FadeIn( FADE_TIME , () => 
		{
			IsFade = false;
			HedderView.gameObject.SetActive( true );
			SelectView = ViewList[0];
            // EndTime is set only here, from the first page's AutoTime and scaled Time.time, so
            // one countdown covers the whole screen; example: AutoTime 30 at Time.time 100 gives
            // EndTime 130.
            EndTime = Time.time + SelectView.AutoTime;

            ShowView(true);
		});

		// If the fade callback has not yet run, Update sees a null SelectView and skips the page
		// logic.
		this.isInitialized = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( !this.isInitialized ) { return; }

        if( SelectView != null )
        if( HedderView.IsShowTime )
        {
            // Example: EndTime 130 and Time.time 127.4 give NowTime 2.6, shown as 2; negative
            // values are shown as 0.
            float NowTime = EndTime - Time.time;
            HedderView.SetTime = Mathf.Max((int)NowTime , 0);
            if (NowTime < 0.0f)
            {
                // TimeOverFlg limits this to one time-over per expiry: every open popup is closed,
                // and then the time-over popup ends the result from its callback.
                if (TimeOverFlg == false)
                {
                    foreach (PopUpBase pop in PopUpBase.ShowPopupList)
                    {
                        pop.OnTapGenericDialogCloseButton();
                    }
                    TimeOverFlg = true;
                    TimeOverPopup.Show(false, 5.0f, () =>
                    {
                        EndResult();
                    });
                }
            }
            else
            {
                TimeOverFlg = false;
            }
        }
        
        // An open popup halts panel chaining and tutorial handling, although the timer above keeps
        // running.
        if (PopUpBase.ShowPopupCount > 0)
        {
            return;
        }

        if (SelectView != null)
        {
            // Chains the panels: the first always updates, and each later panel updates only when
            // the one before it no longer reports IsSkip. Example: with panels A and B, B.IsUpdate
            // stays false while A.IsSkip is true.
            ResultBaseView prevView = null;
            foreach (ResultBaseView view in SelectView.View)
            {
                if (prevView != null)
                {
                    view.IsUpdate = !prevView.IsSkip();
                }
                else
                {
                    view.IsUpdate = true;
                }
                prevView = view;
            }

            // After the loop, prevView is the page's last panel, so tutorial handling waits until
            // that panel finishes; IsTutorialView stops Show from repeating until ChangeViewSlide
            // resets it.
            if (IsTutorialView == false)
            {
                if (TutorialSequence.IsTutorial)
                {
                    if (prevView.IsSkip() == false)
                    {
                        if (SelectView.IsTutorialView == true)
                        {
                            MenuTutorialScriptable.ViewInfo info = OutgameTutorialManager.GetView();
                            if (info != null)
                            {
                                OutgameTutorialManager.Show();
                                IsTutorialView = true;
                            }
                            NextTutorialView(info);
                        }
                        else
                        {
                            // On tutorial pages that are not tutorial views, the only-button
                            // setting is cleared with nulls and every child button is re-enabled.
                            CommonButton.SetOnlyButton(null, null);
                            SetButtonActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the static state so that a later result scene starts without the old instance or
    /// data.
    /// </summary>
    void OnDestroy()
    {
        RemoveInstance();
        QuestResultReturn = null;
    }

    void ShowView( bool _show )
    {
        CallBackView( SelectView, delegate( ResultBaseView view )
        {
            view.gameObject.SetActive(_show);
            view.IsAnimeEnd = _show;
        });
    }

    void CallBackView( ViewData _view , System.Action<ResultBaseView> _callBack )
    {
        foreach (ResultBaseView view in _view.View)
        {
            _callBack(view);
        }
    }

    /// <summary>
    /// If the campaign popup is pending, it is shown first and this coroutine restarts from its
    /// close callback; clearing IsShow prevents a second showing on the restart.
    /// </summary>
    IEnumerator ChangeViewSlide()
    {
        if(CampaignQuestPopup.IsShow)
        {
            CampaignQuestPopup.Show(() =>
            {
                StartCoroutine(ChangeViewSlide());
            });
            CampaignQuestPopup.IsShow = false;
            yield break;
        }

        IsFade = true;

        ViewData nextView = null;
        bool next = false;
        // Picks the first showable page after SelectView in list order and stops the reward
        // panel's looping sound when the page being left contains it. Example: pages A, B, C with
        // A selected and B not showable yields C.
        foreach ( ViewData view in ViewList )
        {
            if (next == true)
            {
                if (view.IsShow == true)
                {
                    nextView = view;
                    break;
                }
            }
            if (view == SelectView)
            {
                int cnt = 0;
                while (cnt < view.View.Length)
                {
                    if (view.View[cnt] == RewardView)
                    {
                        RewardView.StopLoopSE();
                        break;
                    }
                    cnt++;
                }

                next = true;
            }
        }

        // With no later page, the result ends, after a maintenance notice when both url and
        // message are non-empty; IsFade is cleared first because EndResult returns early while it
        // is true.
        if (nextView == null)
        {
            string url = string.Empty;
            string message = string.Empty;
            if (QuestResultReturn.maintenance_before_info != null)
            {
                url = QuestResultReturn.maintenance_before_info.url;
                message = QuestResultReturn.maintenance_before_info.message;
            }

            if (string.IsNullOrEmpty(url) == false && string.IsNullOrEmpty(message) == false)
            {
                MaintenancePopup.ShowEvent(TextManager.GetOutGameTextByLabel("txt_w_MaintenanceStart"), QuestResultReturn.maintenance_before_info.message, QuestResultReturn.maintenance_before_info.url, () =>
                {
                    IsFade = false;
                    EndResult();
                });
            }
            else
            {
                IsFade = false;
                EndResult();
            }
            yield break;
        }

		ViewData prevView = SelectView;

        // IsHide on outgoing panels and IsShow on incoming panels last only through the fade and
        // are cleared after the swap.
        CallBackView(prevView, delegate(ResultBaseView view)
        {
            view.IsHide = true;
        });
        CallBackView(nextView, delegate(ResultBaseView view)
        {
            view.IsShow = true;
        });

        // Waits for the outgoing panels to fade over FADE_TIME before swapping pages.
        yield return StartCoroutine(NORVIRIX.Fade.FloatFade(delegate(float _f)
        {
			CallBackView(prevView, delegate(ResultBaseView view)
            {
                view.Fade(_f);
            });
        }, FADE_TIME, true));
        SelectView = prevView;

        ShowView(false);
        SelectView = nextView;
        ShowView(true);
        CallBackView(prevView, delegate(ResultBaseView view)
        {
            view.IsHide = false;
            view.IsShow = false;
        });
        CallBackView(nextView, delegate(ResultBaseView view)
        {
            view.IsHide = false;
            view.IsShow = false;
        });

        IsFade = false;

        // Lets the tutorial check in Update run again for the new page.
        IsTutorialView = false;
    }

    public void NextTutorialView(MenuTutorialScriptable.ViewInfo _view)
    {
        if (_view == null)
        {
            return;
        }
        // Only the Next and _STOP actions bind the page's NextButton to advance the tutorial view.
        if (_view.Action == "Next" || _view.Action == "_STOP")
        {
            OutgameTutorialManager.SetOnlyButton(SelectView.NextButton, () =>
            {
                OutgameTutorialManager.NextView(false);
            });
        }
    }
    
    /// <summary>
    /// Fast-forwards the first active panel that still reports IsSkip and returns true so that the
    /// tap is consumed; only one panel is skipped per tap.
    /// </summary>
    bool UpdateSkip()
    {
        if (SelectView == null)
        {
            return false;
        }
        foreach(ResultBaseView view in SelectView.View)
        {
            if( view.gameObject.activeSelf == true )
            if (view.IsSkip() == true)
            {
                view.UpdateSkip();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens a detail popup for each non-null slot, so several popups open when more than one slot
    /// is set.
    /// </summary>
    public static void ChangeGetEquipmentView( GameObject _equipment )
    {
        ResultEquipmentData _data = _equipment.GetComponent<ResultEquipmentData>();

        if( _data.Weapon != null )
        {
            MenuPopupManager.ShowWeaponDetailPopup(_data.Weapon, null);
        }
        if (_data.Armor != null)
        {
            MenuPopupManager.ShowArmorDetailPopup(_data.Armor, null);
        }
        if (_data.Accessory != null)
        {
             MenuPopupManager.ShowAccessoryDetailPopup( _data.Accessory , null );
        }
    }
    /// <summary>
    /// Returns an icon only when the supplement's type matches _type, looking it up by exact rate
    /// in BoostRateIcons and logging an error when no entry matches.
    /// </summary>
    public static Sprite GetBoostIcon(FFO_LocalMaster.supplementsSupplement _supplement, string _type)
    {
        if (_supplement == null)
        {
            return null;
        }
        if (_supplement.type != _type)
        {
            return null;
        }
        BoostRateInfo ret = System.Array.Find(_instance.BoostRateIcons, _ret => _supplement.rate == _ret.Rate);
        if (ret != null)
        {
            return ret.Icon;
        }
        Debug.LogError(_supplement.rate + "の素材がありません");
        return null;
    }
    public static void DestroyTimeOverPopup()
    {
        _instance.TimeOverPopup.SuspendTimer();
    }

	/// <summary>
	/// Order matters: taps are ignored during fades, a running panel is skipped next, and only
	/// after that does the page advance or the result end.
	/// </summary>
	public void OnTapNext()
	{
        if (_instance == null)
        {
            return;
        }
        if (IsFade == true)
        {
            return;
        }
        if (UpdateSkip() == true)
        {
            return;
        }
        
        if (SelectView == null)
        {
            EndResult();
        }
        else
        {
            StartCoroutine(ChangeViewSlide());
        }
	}
    public static void NextView()
    {
        if (_instance != null)
        {
            _instance.OnTapNext();
        }
    }

    /// <summary>
    /// Opens detail popups only outside the tutorial and once the current page has nothing left to
    /// skip, with the favorite button hidden; SelectView must already be set.
    /// </summary>
    public static void OnTapWeapon(CommonMenuWeapon _weapon)
    {
        if (TutorialSequence.IsTutorial == true)
        {
            return;
        }
        if (_instance.SelectView.IsSkip() == false)
        {
            MenuPopupManager.ShowWeaponDetailPopup(_weapon, null);
            MenuPopupManager.ShowFavoriteButton(false);
        }
    }
    public static void OnTapArmor(CommonMenuArmor _armor)
    {
        if (TutorialSequence.IsTutorial == true)
        {
            return;
        }
        if (_instance.SelectView.IsSkip() == false)
        {
            MenuPopupManager.ShowArmorDetailPopup(_armor, null);
            MenuPopupManager.ShowFavoriteButton(false);
        }
    }
    public static void OnTapAccessory(CommonMenuAccessory _accessory)
    {
        if (TutorialSequence.IsTutorial == true)
        {
            return;
        }
        if (_instance.SelectView.IsSkip() == false)
        {
            MenuPopupManager.ShowAccessoryDetailPopup(_accessory, null);
            MenuPopupManager.ShowFavoriteButton(false);
        }
    }

    /// <summary>
    /// After the first call, IsFade and the removed instance make later calls return early. In the
    /// tutorial, the instance is unregistered without going to the main menu.
    /// </summary>
    private void EndResult()
    {
        if (_instance == null)
        {
            return;
        }

        if (IsFade == true)
        {
            return;
        }
        if (TutorialSequence.IsTutorial == true)
        {
            CommonButton.SetOnlyButton(null, null);
        }
        IsFade = true;

        RemoveInstance();

        if (TutorialSequence.IsTutorial == false)
        {
            FFO.EndResultGoToMainMenu(QuestResultReturn);
        }
    }

    public static void SetButtonActive(bool _enable)
    {
        if (IsInstance == false)
        {
            return;
        }

        // Includes inactive children, so buttons that are hidden are also switched.
        CommonButton[] buttons = _instance.GetComponentsInChildren<CommonButton>(true);
        foreach (CommonButton button in buttons)
        {
            button.IsActive = _enable;
        }
    }
	/// <summary>
	/// Returns true when any weapon, armor or accessory in items or parts has a user id of 0; in
	/// the tutorial it always returns false.
	/// </summary>
	public static bool IsEquipmentToVault()
	{
		if( TutorialSequence.IsTutorial )
		{
			return false;
		}

		FFOAPI.Questitem item = QuestResultReturn.items;
		if( item != null )
		{
			if( item.weapons != null )if( System.Array.Exists( item.weapons , (_weapon)=>{return _weapon.user_weapon_id == 0;}) ){ return true; }
			if( item.armors != null )if( System.Array.Exists( item.armors , (_armo)=>{return _armo.user_armor_id == 0;}) ){ return true; }
			if( item.accessories != null )if( System.Array.Exists( item.accessories , (_accessory)=>{return _accessory.user_accessory_id == 0;}) ){ return true; }
		}
		item = QuestResultReturn.parts;
		if( item != null )
		{
			if( item.weapons != null )if( System.Array.Exists( item.weapons , (_weapon)=>{return _weapon.user_weapon_id == 0;}) ){ return true; }
			if( item.armors != null )if( System.Array.Exists( item.armors , (_armo)=>{return _armo.user_armor_id == 0;}) ){ return true; }
			if( item.accessories != null )if( System.Array.Exists( item.accessories , (_accessory)=>{return _accessory.user_accessory_id == 0;}) ){ return true; }
		}

		return false;
	}
}
