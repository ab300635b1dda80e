/*
 * Runs the quest-preparation screen. SetPartyItem builds one scroll item per party, shows only the
 * selected one, and lays out the page markers, 3D model view, partner panel and single or coop
 * controls. Taps and horizontal flicks step SelectPartyNumber with wraparound, then slide the old
 * and new items and sync the title and marker. A solo start chains pose and voice playback, a
 * fade, a login check, an optional prologue drama, then quest create and quest start requests, and
 * finally the scene change. Coop taps create or join a Photon room instead, and every outcome ends
 * in AccessCoopRoom.
 */
using FFOAPI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;



public class QuestReadyManager : MonoBehaviour
{
    /// <summary>
    /// Write-only shortcut that shows or hides this whole GameObject.
    /// </summary>
    public bool SetActive
    {
        set { this.gameObject.SetActive(value); }
    }

    public CommonButton GotoQuestButton
    {
        get { return _GotoQuestButton; }
    }

    /// <summary>
    /// Inspector-wired widgets of the rental partner panel, filled by SetRental.
    /// </summary>
    [System.Serializable]
    public class PartnerUnitView
    {
        [SerializeField]
        private GameObject Parent;

        [SerializeField]
        private Text Level;

        [SerializeField]
        private Text PlayerName;

        [SerializeField]
        private Text RankNum;

        [SerializeField]
        private Text UnitName;

        [SerializeField]
        private Image LimitOverIcon;

        [SerializeField]
        private Text UnitLevel;

        [SerializeField]
        private Image[] EquipIcon;

        [SerializeField]
        private Image[] FriendIcon;

        [SerializeField]
        private RectTransform IconPos;

        /// <summary>
        /// Reads and writes the active state of the panel's Parent object.
        /// </summary>
        public bool IsActive
        {
            get { return Parent.activeSelf; }
            set { Parent.SetActive(value); }
        }
        /// <summary>
        /// Fills the panel from a rental entry, combining the rental's own fields with the unit and
        /// job master data looked up by its unit id.
        /// </summary>
        public void SetRental(Rental _rental)
        {
            var unit = LocalMasterDataManager.GetUnit(_rental.unit.id);
            Level.text = MainMenuUtility.GetUnitLevel(_rental.unit).ToString();
            PlayerName.text = _rental.name;
            RankNum.text = _rental.rank.ToString();
            Sprite LimitOverSprite = MenuIconManager.GetLimitOverIcon(_rental.unit.limitover);

            // A level with no limit-over sprite hides the icon, and this method never turns it
            // back on.
            if (LimitOverSprite == null)
            {
                LimitOverIcon.gameObject.SetActive(false);
            }
            else
            {
                LimitOverIcon.sprite = LimitOverSprite;
            }


            UnitName.text = unit.name;

            // i is shared by both loops. The first sets one icon per weapon of the unit's job, and
            // the second hides the rest. For example, 2 weapons and 4 EquipIcon slots set icons 0
            // and 1 and hide 2 and 3. The job must not have more weapons than there are slots.
            var i = 0;
            var _qstJob = LocalMasterDataManager.GetJob(unit.job_id);
            foreach( var weapon in _qstJob.weapons )
            {
                EquipIcon[i].sprite = MenuIconManager.GetEquipmentIcon(weapon.Value);
                i++;
            }
            for(; i < EquipIcon.Length; i++)
            {
                EquipIcon[i].gameObject.SetActive( false );
            }

            // Friends use icon 0 and everyone else uses icon 1; only the chosen icon is switched
            // on here.
            i = (_rental.friend) ? 0 : 1;
            FriendIcon[i].gameObject.SetActive(true);

            // Adds a medium unit icon under IconPos with its sort-result label turned off.
            var menuUnit = CommonMenuUnit.Create(IconPos, _rental.unit, null, CommonMenuBase.IconSize.Medium);
            menuUnit.ShowSortResult = false;
        }
    }

    /// <summary>
    /// Page-indicator row. CreatePageList makes one copy of BlankPage per party, and the
    /// CurrentPage marker is reparented under the page of the selected party.
    /// </summary>
    [System.Serializable]
    public class PartyPageingView
    {
        [SerializeField]
        private RectTransform _Parent;

        [SerializeField]
        private RectTransform BlankPage;

        [SerializeField]
        private RectTransform CurrentPage;

        [SerializeField]
        private GameObject PageParent;

        /// <summary>
        /// Set by CreatePageList; until then SetPageindex does nothing.
        /// </summary>
        private bool IsCreate = false;

        /// <summary>
        /// Kept in creation order, so index n is the page at x = spacing × n.
        /// </summary>
        private List<RectTransform> PageList = new List<RectTransform>();

        public RectTransform GetParent
        {
            get
            {
                return _Parent;
            }
        }

        /// <summary>
        /// Sizes the row and lays pages out from its left edge. Width is spacing × (count − 1) +
        /// BlankPage width. For example, 3 pages, spacing 50 and a 20-wide blank give a width of
        /// 120, with pages at x 0, 50 and 100.
        /// </summary>
        public void CreatePageList( int _maxIndex, float _space = 0 )
        {
            var _PosSpace = 0.0f;

            var _PageTrans = PageParent.GetComponent<RectTransform>();
            _PageTrans.pivot = new Vector2( 0.5f, 0.5f );
            _PageTrans.anchorMax = new Vector2( 0.5f, 1.0f );
            _PageTrans.anchorMin = new Vector2( 0.5f, 0f );

            // A spacing of 0 means the height of PageParent's parent is used as the step.
            if ( _space == 0 )
            {
                _PosSpace = PageParent.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
            }
            else
            {
                _PosSpace = _space;
            }
            Vector2 _Delata = _PageTrans.sizeDelta;
            _Delata.Set( _PosSpace * ( _maxIndex - 1 ) + BlankPage.GetComponent<RectTransform>().sizeDelta.x, _PageTrans.sizeDelta.y );
            _PageTrans.sizeDelta = _Delata;
            for ( var i = 0; i < _maxIndex; i++ )
            {
                var _pageobj = FFO.Instantiate<GameObject>( BlankPage.gameObject );
                _pageobj.SetActive( true );
                var _page = _pageobj.GetComponent<RectTransform>();
                _pageobj.transform.SetParent( PageParent.transform, false );

                _page.anchorMin = new Vector2( 0f, 0.5f );
                _page.anchorMax = new Vector2( 0f, 0.5f );
                _page.pivot = new Vector2( 0f, 0.5f );
                // Each new page moves to the front of the sibling order, so sibling order ends up
                // reversed while PageList keeps creation order.
                _page.SetAsFirstSibling();
                _page.anchoredPosition = new Vector2( _PosSpace * i, 0f );
                PageList.Add( _page );
            }
            // The marker is centred within whichever page it is later parented to.
            CurrentPage.anchoredPosition = Vector2.zero;
            CurrentPage.pivot = new Vector2( 0.5f, 0.5f );
            IsCreate = true;
        }

        /// <summary>
        /// _index must lie in 0..PageList.Count − 1. The marker keeps its local layout because
        /// worldPositionStays is false.
        /// </summary>
        public void SetPageindex( int _index )
        {
            if ( !IsCreate )
            {
                return;
            }
            CurrentPage.SetParent( PageList[_index], false );
        }

        /// <summary>
        /// Moves the marker back out before the pages are destroyed, so it is not destroyed along
        /// with the page it sits under.
        /// </summary>
        public void PageClear()
        {
            CurrentPage.SetParent( PageParent.transform, false );
            foreach( var _page in PageList )
            {
                GameObject.Destroy( _page.gameObject );
            }
            PageList.Clear();
        }

        public void PageHide( bool _switch )
        {
            if( _switch )
            {
                PageParent.SetActive(true);
            }
            else
            {
                PageParent.SetActive(false);
            }
        }
    }
    

    /// <summary>
    /// Partner panel, used only by the single-player branch of SetPartyItem.
    /// </summary>
    [SerializeField]
    private PartnerUnitView Partner;

    [SerializeField]
    private GameObject QuestReadyBackViewObj;

    [SerializeField]
    private Image DifficultImage;

    /// <summary>
    /// Indexed by the quest difficulty cast to int; used only for quests without maps.
    /// </summary>
    [SerializeField]
    private Sprite[] DifficultSprites;

    [SerializeField]
    private Transform SingleItemParent;

    [SerializeField]
    private Transform CoopItemParent;

    [SerializeField]
    private GameObject CoopQuestRready;

    [SerializeField]
    private GameObject CoopMapQuestRready;

    [SerializeField]
    private Button StartButton;

    [SerializeField]
    private BoxCollider TouchCollider;

    [SerializeField]
    private Text PartyTitle;

    [SerializeField]
    private PartyPageingView PagingView;

    [SerializeField]
    private RectTransform ScrollRightButtonTrans;

    [SerializeField]
    private GameObject CoopCreate;

    [SerializeField]
    private GameObject CoopJoin;

    /// <summary>
    /// Static, so the value is shared by every instance.
    /// </summary>
    public static bool IsCoopCreate = false;

    [SerializeField]
    private GameObject[] DrawObjectList;

    [SerializeField]
    private GameObject PartyScrollItemPrefab;

    [SerializeField]
    private RawImage PartyBackground;

    /// <summary>
    /// Party data of the item at SelectPartyNumber, refreshed on every swipe.
    /// </summary>
    private Party SelectParty;

    /// <summary>
    /// Off-screen anchored positions used as the start or end points of the slide animations.
    /// </summary>
    private readonly Vector2 RIGHT_POSITON = new Vector2( 1026, 0 );
    private readonly Vector2 LEFT_POSITON = new Vector2( -1054, 0 );

    private List<PartyScrollItem> ItemList = new List<PartyScrollItem>();

    /// <summary>
    /// Stays −1 until SetPartyItem copies MainMenu.PartyNumber into it.
    /// </summary>
    private int SelectPartyNumber = -1;

    /// <summary>
    /// Decides whether CreateCoopRoom asks for a friend room or an open room.
    /// </summary>
    private bool PasswordSwitch = false;
    [SerializeField]
    private GameObject PasswordSwitchImage;

    [SerializeField]
    private GameObject MapPasswordSwitchImage;

    [SerializeField]
    private QuestReadyCoopJoinFaildDialog FaildDialog;

    [SerializeField]
    private QuestReadyCoopLineDialog LineDialog;

    [SerializeField]
    private CommonButton _GotoQuestButton;

    [SerializeField]
    private GameObject SingleBoostItemObj;

    [SerializeField]
    private GameObject CoopBoostItemObj;

    /// <summary>
    /// Update ignores all input until Start has set this.
    /// </summary>
    private bool isInitialized = false;

    /// <summary>
    /// True between a press that hit this object and the next release.
    /// </summary>
    private bool isTouch = false;
    /// <summary>
    /// Cleared when the quest start is tapped, and restored only if the quest data cannot be found.
    /// </summary>
    private bool IsPartySwaip = true;

    private RaycastHit hit = default(RaycastHit);

    private Vector2 StartTouchPos = default(Vector2);
    private Vector2 EndTouchPos = default(Vector2);
    
    /// <summary>
    /// Touch collider centre and size for the single-player layout; the coop pair below is narrower
    /// and taller.
    /// </summary>
    private readonly Vector2 SINGLE_COLLIDER_CENTER = new Vector2( 0, 80 );
    private readonly Vector2 SINGLE_COLLIDER_SIZE = new Vector2( 1200, 500 );

    private readonly Vector2 COOP_COLLIDER_CENTER = new Vector2( 0, 80 );
    private readonly Vector2 COOP_COLLIDER_SIZE = new Vector2( 770, 600 );

    /// <summary>
    /// Right scroll button position per layout.
    /// </summary>
    private readonly Vector2 SINGLE_RIGHT_BUTTON_POS = new Vector2( 186, 100 );
    private readonly Vector2 COOP_RIGHT_BUTTON_POS = new Vector2( 418, 100 );
    /// <summary>
    /// SetPartyItem reparents the back view under MainMenu.BackMenuParent, so it is no longer a
    /// child of this object and has to be destroyed explicitly here.
    /// </summary>
    void OnDestroy()
    {
        //3Dオブジェクト削除
        MainMenuCommonManager.ModelView.EndView();
        //背景の削除
        Destroy( QuestReadyBackViewObj );
    }

    private IEnumerator Start()
    {
        isInitialized = false;
        isInitialized = true;

        yield break;
    }

    /// <summary>
    /// Runs the touch state machine every frame once Start has run.
    /// </summary>
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }
        //touchCheck
        TouchCheck();
    }

    /// <summary>
    /// Builds the whole screen for the given parties. Old items and pages are cleared first, so
    /// calling this again does not duplicate them. Layout and widgets that depend on the 3D models
    /// are set inside the LoadCoop callback, and _endCallBack is the last thing that callback runs.
    /// </summary>
    public void SetPartyItem(Party[] _parties, bool _coop, Action _endCallBack )
    {


        QuestReadyBackViewObj.transform.SetParent(MainMenu.BackMenuParent, false);
        QuestReadyBackViewObj.transform.localScale = Vector3.one;
        DestroyItem();
        PagingView.PageClear();
        Transform _Parent = null;
        if ( _coop )
        {
            _Parent = CoopItemParent;
        }
        else
        {
            _Parent = SingleItemParent;
        }
        // Each item is initialised with its list index under the single or coop parent. Tap sound
        // is off because selection changes through swipes.
        for ( int i = 0; i < _parties.Length; i++ )
        {
            var _item = FFO.Instantiate<GameObject>( PartyScrollItemPrefab );
            var _view = _item.GetComponent<PartyScrollItem>();
            _view.Init( _Parent, i, _parties[i], null );
            _item.gameObject.SetActive( true );
            _view.IsTapSound( false );
            ItemList.Add( _view );
        }

        var _num = 0;
        // MainMenu.PartyNumber must be a valid index into _parties; otherwise the ItemList lookup
        // throws.
        _num = MainMenu.PartyNumber;
        SelectPartyNumber = _num;
        SelectParty = ItemList[SelectPartyNumber].GetPartyData;

        // The title is the localised label followed by a one-based number, so party number 0 shows
        // as 1.
        PartyTitle.text = TextManager.GetOutGameTextByLabel( "wrd_t_PartyNo" ) + ( ItemList[SelectPartyNumber].GetPartyNumber + 1 ).ToString();


        //背景の読み込み
        var _quest =
            LocalMasterDataManager.GetQuest( MainMenu.QuestData.Quest.id );
        LoadBackground( _quest.map_image_name );

        var _i = 0;
        // Only the selected item stays active; the others are hidden until a slide brings them in.
        foreach ( var _item in ItemList )
        {
            if ( SelectPartyNumber == _i )
            {
                _item.gameObject.SetActive( true );
            }
            else
            {
                _item.gameObject.SetActive( false );
            }
            _i++;
        }

        // In coop, the partner panel stays hidden and the password switch starts on only for map
        // quests. Each branch applies its own collider and button layout.
        if ( _coop )
        {
            TouchCollider.center = COOP_COLLIDER_CENTER;
            TouchCollider.size = COOP_COLLIDER_SIZE;
            Partner.IsActive = false;
            ScrollRightButtonTrans.anchoredPosition = COOP_RIGHT_BUTTON_POS;
            SingleBoostItemObj.gameObject.SetActive( false );
            CoopBoostItemObj.gameObject.SetActive( true );
            // In coop, _coop is true, so the plain coop panel appears for quests without maps and
            // the map panel appears for quests with maps. The start button is hidden, and the
            // password switch starts on only for map quests.
            MainMenuCommonManager.ModelView.LoadCoop( _parties, () =>
            {
                MainMenuCommonManager.ModelView.ShowParty( SelectPartyNumber );
                var _mapPlay = MainMenu.QuestData.Quest.map_ids.Length > 0;
                CoopQuestRready.SetActive( _coop && !_mapPlay );
                CoopMapQuestRready.SetActive( _coop && _mapPlay );
                SetPassword( _mapPlay );
                StartButton.gameObject.SetActive( !_coop );
                foreach ( var _DrawObj in DrawObjectList )
                {
                    _DrawObj.SetActive( true );
                }
                if ( _endCallBack != null )
                {
                    _endCallBack();
                }
            } );
        }
        else
        {
            TouchCollider.center = SINGLE_COLLIDER_CENTER;
            TouchCollider.size = SINGLE_COLLIDER_SIZE;
            Partner.IsActive = false;
            ScrollRightButtonTrans.anchoredPosition = SINGLE_RIGHT_BUTTON_POS;
            SingleBoostItemObj.gameObject.SetActive( true );
            CoopBoostItemObj.gameObject.SetActive( false );
            // In single play, both coop panels are hidden because _coop is false, the start button
            // is shown, and the partner panel is filled from MainMenu.PartnerData.
            MainMenuCommonManager.ModelView.LoadCoop( _parties, () =>
            {
                MainMenuCommonManager.ModelView.ShowParty( SelectPartyNumber );
                Partner.IsActive = true;
                Partner.SetRental(MainMenu.PartnerData);
                var _mapPlay = MainMenu.QuestData.Quest.map_ids.Length > 0;
                CoopQuestRready.SetActive( _coop && !_mapPlay );
                CoopMapQuestRready.SetActive( _coop && _mapPlay );
                StartButton.gameObject.SetActive( !_coop );
                foreach ( var _DrawObj in DrawObjectList )
                {
                    _DrawObj.SetActive( true );
                }
                if ( _endCallBack != null )
                {
                    _endCallBack();
                }
            } );
        }

        // Indicators are spaced 50 units apart, and the marker is placed on the selected party's
        // page.
        PagingView.CreatePageList( ItemList.Count, 50 );
        PagingView.SetPageindex( SelectPartyNumber );

        MainMenuCommonManager.SetHeaderMenuName = LocalMasterDataManager.GetQuest(MainMenu.QuestData.Quest.id).name;

        // Quests with any map ids hide the difficulty image. Others pick a sprite by the integer
        // value of the difficulty.
        if (MainMenu.QuestData.Quest.map_ids.Length != 0)
        {
            DifficultImage.gameObject.SetActive(false);
        }
        else
        {
            DifficultImage.sprite = DifficultSprites[(int)MainMenu.QuestData.Defficulty];
            DifficultImage.gameObject.SetActive(true);
        }

        PagingView.PageHide( true );

        if( _coop )
        {
            _Parent.gameObject.SetActive( true );
        }
        else
        {
            _Parent.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Loads the background asynchronously; the RawImage is enabled only when the texture arrives.
    /// </summary>
    private void LoadBackground( string _file )
    {
        AssetBundleManager.LoadPartyBackgroundSprite(_file,
            (_ret) =>
            {
                PartyBackground.texture = _ret;
                PartyBackground.gameObject.SetActive( true );
            } );
    }

    /// <summary>
    /// Ignored while swiping is disabled, while any popup is open, or during a tutorial. The scroll
    /// sound plays only after these checks pass.
    /// </summary>
    private void SwipeChenge( bool _isLeft )
    {
        if ( !IsPartySwaip )
        {
            return;
        }

        if (PopUpBase.ShowPopupCount != 0)
            return;

        if (TutorialSequence.IsTutorial)
        {
            return;
        }

        MenuSoundManager.Play(MenuSoundManager.SoundType.Scroll);

        // Left steps back and right steps forward, both wrapping. With 3 parties, left from 0
        // gives 2, and right from 2 gives 0.
        if (_isLeft)
        {
            var _oldNumber = SelectPartyNumber;
            var _oldValue = ItemList[_oldNumber];
            SelectPartyNumber--;
            if (SelectPartyNumber < 0)
            {
                SelectPartyNumber = ItemList.Count - 1;
            }
            var _view = ItemList[SelectPartyNumber];
            SelectParty = _view.GetPartyData;
            StartCoroutine(SetSlideObj(_oldValue, _view, _isLeft));
        }
        else
        {
            var _oldNumber = SelectPartyNumber;
            var _oldValue = ItemList[_oldNumber];
            SelectPartyNumber++;
            if (SelectPartyNumber >= ItemList.Count)
            {
                SelectPartyNumber = 0;
            }
            var _view = ItemList[SelectPartyNumber];
            SelectParty = _view.GetPartyData;
            StartCoroutine(SetSlideObj(_oldValue, _view, _isLeft));
        }
    }

    /// <summary>
    /// Sequence: hide both level displays, slide the old item out in 0.4 s, switch the 3D party,
    /// slide the new item in in 0.2 s, then update the title, levels and page marker. When _isLeft
    /// is true, the old item exits to the right and the new one enters from the left; when false,
    /// the reverse.
    /// </summary>
    private IEnumerator SetSlideObj(PartyScrollItem _pre, PartyScrollItem _next, bool _isLeft)
    {
        _pre.PartyShowLevel(false);
        _next.PartyShowLevel(false);

        yield return SlideOut(_pre.GetComponent<RectTransform>(), _isLeft);
        MainMenuCommonManager.ModelView.ShowParty(SelectPartyNumber);
        yield return SlideIn(_next.GetComponent<RectTransform>(), !_isLeft);

        PartyTitle.text = TextManager.GetOutGameTextByLabel( "wrd_t_PartyNo" ) + ( _next.GetPartyNumber + 1 ).ToString();

        _pre.PartyShowLevel(true);
        _next.PartyShowLevel(true);

        PagingView.SetPageindex( SelectPartyNumber );
    }
    
    /// <summary>
    /// The flag chooses the start side: true starts at RIGHT_POSITON and false at LEFT_POSITON.
    /// Both end at the centre.
    /// </summary>
    private Coroutine SlideIn(RectTransform _trans, bool _isLeft)
    {
        return StartCoroutine(SlideInCR(_trans, _isLeft, 0.2f));
    }

    private IEnumerator SlideInCR(RectTransform _trans, bool _isLeft, float _time)
    {

        //最終的な値を設定
        var next = 1;
        //初期値を設定
        var now = 0;

        //表示
        _trans.gameObject.SetActive(true);

        //初期値になるようにセット
        Vector2 nowPos;
        Vector2 nextPos;
        if (_isLeft)
        {
            nowPos = RIGHT_POSITON;
            nextPos = Vector2.zero;

            _trans.anchoredPosition = nowPos;
        }
        else
        {
            nowPos = LEFT_POSITON;
            nextPos = Vector2.zero;

            _trans.anchoredPosition = nowPos;
        }

        //所定時間で移動
        var current = 0f;
        // Each progress value _f is eased with QuadOut to interpolate the anchored position, and
        // the raw _f is passed on to the model view's fade with true for slide-in.
        yield return StartCoroutine( NORVIRIX.Fade.FloatFade(( _f ) =>
        {
            current = NORVIRIX.Fade.Lerp( now, next, _f, NORVIRIX.Easing.QuadOut );
            Vector2 _pos = Vector2.Lerp( nowPos, nextPos, current );
            _trans.anchoredPosition = _pos;
            MainMenuCommonManager.ModelView.ChangePartyFade( _f, _isLeft, true );
        }, _time , true ) );
    }

    //スライドアウト
    private Coroutine SlideOut(RectTransform _trans, bool _isLeft)
    {
        return StartCoroutine(SlideOutCR(_trans, _isLeft, 0.4f));
    }
    
    /// <summary>
    /// Moves from the centre to LEFT_POSITON when the flag is false, or to RIGHT_POSITON when true,
    /// then deactivates the item once the fade coroutine finishes.
    /// </summary>
    private IEnumerator SlideOutCR(RectTransform _trans, bool _isLeft, float _time)
    {
        //最終的な値を設定
        var next = 1;
        //初期値を設定
        var now = 0;

        //最終的な値を設定
        Vector2 nowPos;
        Vector2 nextPos;
        if (!_isLeft)
        {
            //初期値設定
            nowPos = Vector2.zero;
            nextPos = LEFT_POSITON;

            _trans.anchoredPosition = nowPos;
        }
        else
        {
            //初期値設定
            nowPos = Vector2.zero;
            nextPos = RIGHT_POSITON;
            
            _trans.anchoredPosition = nowPos;
        }

        //所定時間で移動
        var current = 0f;
        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((_f) =>
        {
            current = NORVIRIX.Fade.Lerp(now, next, _f, NORVIRIX.Easing.QuadOut);
            Vector2 _pos = Vector2.Lerp(nowPos, nextPos, current);
            _trans.anchoredPosition = _pos;
            MainMenuCommonManager.ModelView.ChangePartyFade(_f, _isLeft, false);
        }, _time, true));

        _trans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lets each item destroy itself, then empties the list so indexes restart at 0.
    /// </summary>
    private void DestroyItem()
    {
        foreach ( var _item in ItemList )
        {
            _item.DestroyItem();
        }
        ItemList.Clear();
    }

    #region タッチ処理関連
    
    //解像度チェック/Y
    private float ScreenRatioTouchPosAtY(float touchPosY)
    {
        // Position as a fraction of screen height; for example, 540 on a 1080-pixel screen gives
        // 0.5.
        float _ret = touchPosY / Screen.height;

        return _ret;
    }
    //解像度チェック/X
    private float ScreenRatioTouchPosAtX(float touchPosX)
    {
        float _ret = touchPosX / Screen.width;

        return _ret;
    }

    //レイチェック
    private bool TouchRayCast()
    {
        var _camera = MainMenu.GetMainCamera;
        if ( _camera == null )
        {
            return false;
        }

        Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
        if( Physics.Raycast( ray, out hit ) )
        {
            if (hit.collider.gameObject == this.gameObject)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// タッチチェック処理
    /// </summary>
    private void TouchCheck()
    {
        if ( !isTouch )
        {
            if ( Input.GetMouseButtonDown( 0 ) && TouchRayCast() )
            {
                isTouch = true;
                StartTouchPos = Input.mousePosition;
            }
        }
        else
        {
            if ( isTouch )
            {
                if ( Input.GetMouseButtonUp( 0 ) )
                {
                    isTouch = false;
                    EndTouchPos = Input.mousePosition;
                    FlickCheck();
                }
            }
        }
    }

   

    //フリック
    private void FlickCheck()
    {
        //X軸に働いたスワイプ距離
        float _DistanceX = EndTouchPos.x - StartTouchPos.x;

        //左側にスワイプしたとき
        if ( _DistanceX > 80 )
        {
            Debug.Log( "左" );
            SwipeChenge( true );
        }
        //右側にスワイプしたとき
        else if ( _DistanceX < -80 )
        {
            Debug.Log( "右" );
            SwipeChenge( false );
        }
        //それ以外の距離だったとき
        else
        {
            return;
        }
    }

    #endregion
    #region ボタンタップ

    /// <summary>
    /// パスワードスイッチ
    /// </summary>
    /// <param name="_enable"></param>
    private void SetPassword( bool _enable )
    {
        if( _enable )
        {
            PasswordSwitch = true;
            PasswordSwitchImage.SetActive(true);
            MapPasswordSwitchImage.SetActive(true);
        }
        else
        {
            PasswordSwitch = false;
            PasswordSwitchImage.SetActive(false);
            MapPasswordSwitchImage.SetActive(false);
        }
    }
    /// <summary>
    /// 開始ボタンタップ時
    /// </summary>
    public void OnTapGotoQuest()
    {
        ResultMenu.IsCoop = false;
        IsPartySwaip = false;
        EventSystemUtil.UIEventEnabled = false;
        MainMenu.PartyNumber = SelectPartyNumber;
        if (! TutorialSequence.IsTutorial)
        {
            StartCoroutine(GotoQuest());
        }
    }


    /// <summary>
    /// クエスト開始ボタンタップ時
    /// </summary>
    IEnumerator GotoQuest()
    {
        var questData = LocalMasterDataManager.GetQuest(MainMenu.QuestData.Quest.id);
        
        if (questData == null)
        {
            IsPartySwaip = true;
            EventSystemUtil.UIEventEnabled = true;

            yield break;
        }
        
        foreach (var model in MenuModelManager.GetParty(SelectPartyNumber).Models)
        {
            model.DoDecisivePose();
        }
        // ボタンタップ時　パートナが表示されているならモーションさせてみる
        if (MainMenuCommonManager.ModelView.PartnarCharacterBuilder != null)
        {
            MainMenuCommonManager.ModelView.PartnarCharacterBuilder.DoDecisivePose();
        }
        
        yield return new WaitForSeconds(0.3f);
        
        // ボイス再生
        var _waitTime = 0.5f;

        // A random unit voices the start. The wait becomes the clip length minus 0.5 s, but never
        // less than 0.5 s; for example, a 2.0 s clip waits 1.5 s and a 0.8 s clip waits 0.5 s.
        if ( MainMenu.SelectedParty.units != null )
        {
            var _rand = UnityEngine.Random.Range( 0, MainMenu.SelectedParty.units.Length );
            var _sound = FFOAudio.PlayVoice( FFOAudio.VoicePattern.Menu_000, MainMenu.SelectedParty.units[_rand].id, 100 );

            if ( _sound != null )
            {
                _waitTime = Math.Max( _sound.clipLength - 0.5f, _waitTime );
            }
        }
        else
        {
            Debug.LogWarning( "パーティのユニットデータがありません" );
        }

        FFOAudio.StopBGM(0.5f);

        if (_waitTime > 0f)
        {
            yield return new WaitForSeconds(_waitTime);
        }

        // 暗転する
        yield return GlobalFade.FadeOut( 0.5f, null );


        Debug.Log("diffculty:" + MainMenu.QuestData.Quest.difficulty);
        LoadingAnimetion.Start( string.Empty, false );

        // Continues only when the login check reports false. An uncleared NORMAL quest plays its
        // prologue drama first and restarts the loading animation afterwards; both paths then
        // create a solo quest.
        NORVIRIX.CoroutineManager.StartCR(MainMenu.CheckLogin((_r) =>
        {
            if(!_r)
            {
                if(MainMenu.QuestData.Quest.difficulty == "NORMAL" && !MainMenu.QuestData.Quest.is_cleared)
                {
                    LoadingAnimetion.End();
                    DramaSystem.LoadAndExecuteDrama( questData.prologue_drama_id, () =>
                    {
                        LoadingAnimetion.Start(string.Empty, false);
                        HttpLitJsonRequest.QuestCreate(MainMenu.QuestData.Quest.id, "solo",
                            (_sqr) =>
                            {
                                StartQuest( _sqr, SelectParty, MainMenu.QuestData.UserMapId, MainMenu.PartnerData);
                            } );
                    } );
                }
                else
                {
                    HttpLitJsonRequest.QuestCreate(MainMenu.QuestData.Quest.id, "solo",
                        (_sqr) =>
                        {
                            StartQuest( _sqr, SelectParty, MainMenu.QuestData.UserMapId, MainMenu.PartnerData );
                        } );
                }
            }
        }));
    }

    /// <summary>
    /// Applies the response header, then starts the quest with the returned room key and user map
    /// id. Party and partner are passed on to QuestStartReturn.
    /// </summary>
    static private void StartQuest( QuestCreateReturn _r, Party _selectedParty, int _userMapId, Rental _selectedPartner )
    {
        MainMenuCommonManager.AceessHeader(_r.header);

        HttpLitJsonRequest.QuestStart(MainMenu.PartnerData.uid, _r.room_key, _userMapId,
            (_qsr) =>
            {
                QuestStartReturn(_qsr, _selectedParty, _selectedPartner);
            },
            null
            );
    }

    /// <summary>
    /// クエスト開始API通信結果
    /// </summary>
    /// <param name="_ret"></param>
    static private void QuestStartReturn(QuestStartReturn _ret, Party _selectedParty, Rental _selectedPartner )
    {
        MainMenuCommonManager.AceessHeader(_ret.header);

        var _quest =
            LocalMasterDataManager.GetQuest(MainMenu.QuestData.Quest.id);

        UserData.QuestData.QuestId = MainMenu.QuestData.Quest.id;
        UserData.QuestData.ResultQuestId = MainMenu.QuestData.Quest.id;

        var _questScene = _quest.quest_scene_name;
        var _map = _quest.map_scene_name;

        var _questData = LocalMasterDataManager.GetQuest(MainMenu.QuestData.Quest.id);
        var _areaData = LocalMasterDataManager.GetAreas(UserData.QuestData.AreaId);

        InGameQuestIntro.SetWorldNameAndQuestName(_questData.area_name, _questData.name);
        
        UserData.SaveQuestData();

        FFO.GotoQuest( _questScene, _map, _quest.map_bgm_id, _ret, _selectedParty, _selectedPartner, false);
        LoadingAnimetion.End();
    }
    /// <summary>
    /// クエスト開始時に必要なルームを立てる
    /// </summary>
    public void OnTapCoopCreate()
    {
        ResultMenu.IsCoop = true;
        MainMenu.PartyNumber = SelectPartyNumber;

        CreateCoopRoom( PasswordSwitch );
    }
    
    /// <summary>
    /// ルーム作成
    /// </summary>
    private void CreateCoopRoom( bool _isPass )
    {
        MainMenu.CoopPassRoom = _isPass;
        Debug.LogWarning( "<color=green> ### ルーム作成 :</color>" );
        LoadingAnimetion.Start( string.Empty, false );
        HttpLitJsonRequest.QuestCreate(MainMenu.QuestData.Quest.id, _isPass ? "friend" : "open", ( _r ) =>
        {
            //ヘッダー更新
            MainMenuCommonManager.AceessHeader( _r.header );
            //参加失敗用ダイアログのメッセージ変更
            FaildDialog.SetMessage( TextManager.GetOutGameTextByLabel( "txt_w_FaildRoomCreate" ) );
            //roomInfoの作成
            var _info = FFOPhotonClient.FFORoomInfo.MakeRoomInfoFromAPI( _r.room_key );

            // A room key that cannot be turned into room info shows an error dialog. The loading
            // animation started above is ended on this path.
            if ( _info == null )
            {
                LoadingAnimetion.End();
                GlobalDialog.DispGenericDialog_OK( TextManager.GetOutGameTextByLabel( "wrd_t_FeildRoomCreateDialog" ), TextManager.GetOutGameTextByLabel( "txt_w_FaildRoomCreate" ), false, null );
                return;
            }

            // The server address from the response must be set before CreateRoom is called.
            FFOPhotonClient.SetServerAddress( _r.photon );
            FFOPhotonClient.CreateRoom( _info, AccessCoopRoom );

        } );
    }


    /// <summary>
    /// クエスト開始時にルームへ参加する
    /// </summary>
    public void OnTapCoopJoin()
    {
        ResultMenu.IsCoop = true;
        MainMenu.PartyNumber = SelectPartyNumber;
        JoinCoopRoom();
    }

    /// <summary>
    /// ルーム参加
    /// </summary>
    private void JoinCoopRoom()
    {
        //参加失敗用ダイアログのメッセージを変更
        FaildDialog.SetMessage( TextManager.GetOutGameTextByLabel( "wrd_w_NotFoundRoom" ) );

        LoadingAnimetion.Start( string.Empty, false );
        HttpLitJsonRequest.GetPhoton( ( _r ) =>
        {
            FFOPhotonClient.SetServerAddress( _r.photon );
            FFOPhotonClient.JoinRandomMatch( MainMenu.QuestData.Quest.id, AccessCoopRoom );
        } );
    }

    /// <summary>
    /// Photonルームへのアクセスが成功していれば、そのまま進む。
    /// 失敗していれば取得不可Dialogを表示させる
    /// </summary>
    /// <param name="_success"></param>
    public void AccessCoopRoom( bool _success )
    {
        LoadingAnimetion.End();
        if ( _success )
        {
            MainMenu.AccessCoopRoom();
        }
        else
        {
            FaildDialogShow();
        }
    }

    /// <summary>
    /// ルーム参加失敗時にダイアログを呼び出す
    /// </summary>
    public void FaildDialogShow()
    {
        FaildDialog.Show();
    } 

    /// <summary>
    /// Builds a share message from fixed strings, the API address and the current room pass. Both
    /// parts are URL-escaped and joined by an escaped space, then opened as a LINE message URL.
    /// </summary>
    public void GotoLine()
    {
        string _user = "サムライ";
        string _text = "ライジングLINEマルチプレイ要請\r\n" + FFO_ServerAddress.GetAPIAddress(HttpLitJsonRequest.UsingAPIServer) + "/view/coop/" + APIAccountManager.CurrentRoomPass;

        string _Android_URIScheme = WWW.EscapeURL(_user) + "%20" + WWW.EscapeURL(_text);

        var _URISchemeURL = "http://line.me/R/msg/text/?" + _Android_URIScheme;

        Application.OpenURL(_URISchemeURL);
    }

    public void OnTapLeftButton()
    {
        SwipeChenge( true );
    }

    public void OnTapRightButton()
    {
        SwipeChenge( false );
    }

    /// <summary>
    /// GotoLine runs only through the dialog's callback.
    /// </summary>
    public void OnTapLineButton()
    {
        LineDialog.Show(GotoLine, null);
    }

    /// <summary>
    /// Flips the password setting that CreateCoopRoom later reads.
    /// </summary>
    public void OnTapPasswordButton()
    {
        SetPassword(!PasswordSwitch);
    }

    /// <summary>
    /// Opens the item popup filtered to boost items.
    /// </summary>
    public void OnTapBoostItem()
    {
        MenuPopupManager.ShowItemPopup(  MenuItemPopup.ViewItemType.Boost );
    }

    #endregion
}
