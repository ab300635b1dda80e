/*
 * Runs the party browsing menu: it loads the party list, shows one party's models, and shows a
 * detail panel for one of that party's units. In the tutorial, the party list comes from the
 * already held MainMenu.Partys with no network call. Otherwise it comes from the server after a
 * login check. Once the list is loaded, status moves from INIT to FADE, and Fade then sets EXEC
 * and starts any pending tutorial step. Flicks on this object's collider, or the scroll buttons,
 * step SelectPartyNumber with wrap-around and run one slide coroutine; IsScroll blocks further
 * input until that coroutine ends. Exec writes the selection back to MainMenu.PartyNumber,
 * destroys the reparented background view and closes the menu.
 */
using System.Collections;
using System.Collections.Generic;
using FFOAPI;
using UnityEngine;
using UnityEngine.UI;
using NORVIRIX;

public class MenuUnitMenu : MainSubMenuBase
{
    [SerializeField]
    private RectTransform BackView = null;   //背景View

    [SerializeField]
    private Text PartyTitle = null;         //パーティ番号タイトル

    [SerializeField]
    private PartyPageingView PagingView = null;   //パーティページングView

    [SerializeField]
    private UnitDetailMenu UnitDetailMenu = null;   //ユニット詳細メニュー

    [SerializeField]
    private CommonButton EditButton = null;    //編成ボタン

    [SerializeField]
    private CommonButton[] UnitsButton = null;  //ユニットボタン

    [SerializeField]
    private float ScrollTime = 0f;   //ユニットスクロールタイム

    [SerializeField]
    private RawImage BackGround = null;     //背景UV

    [SerializeField]
    private float BackgroungScrollValue = 0f;   //背景スクロール値

    [SerializeField]
    private float BackgroungScrollTime = 0f;    //背景スクロールタイム

    /// <summary>
    /// Set in Start to BackgroungScrollValue divided by the background width, so it is the UV x
    /// shift for one party change; for example, 512 / 2048 = 0.25.
    /// </summary>
    private float BackgroundScrollRatio = 0f;   //背景画像比率

    [SerializeField]
    private TweenScale DetailTween = null;      //ユニット詳細トゥーイン

    [SerializeField]
    private CanvasGroup UnitDetailMenuCanvas = null;    //ユニット詳細メニューのキャンバス

    /// <summary>
    /// True from a press that hits this object's collider until the button is released; TouchCheck
    /// uses it to pair each press with its release.
    /// </summary>
    private bool isTouch = false;   //タッチフラグ

    /// <summary>
    /// Index into MainMenu.Partys of the party now shown. SetPartyItem seeds it from
    /// MainMenu.PartyNumber, and only Exec copies it back.
    /// </summary>
    private int SelectPartyNumber = 0;  //選択中パーティ番号
    /// <summary>
    /// True while SetSlideObj runs; OnTapUnit and SwipeChenge return early while it is set, so two
    /// slides never overlap.
    /// </summary>
    private bool IsScroll = false;      //スクロール中フラグ

    //レイヒットオブジェクト
    private RaycastHit hit = new RaycastHit();

    private Vector2 StartTouchPos = new Vector2();       //タッチ開始画面位置
    private Vector2 EndTouchPos = new Vector2();         //タッチ終了画面位置

    private readonly Vector2 RIGHT_POSITON = new Vector2(1054f, 0f);     //右端
    private readonly Vector2 LEFT_POSITON = new Vector2(-1054f, 0f);     //左端

    private void Awake()
    {
        Initialized();
    }

    /// <summary>
    /// スタート
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;
        Debug.Log("メインメニュー初期化");

        //処理状態を処理中にする
        _Status = MENUSTATUS.INIT;

        // ヘッダ非表示
        MainMenuCommonManager.GetHeader.ReturnButtonActive(false);

        // Computed once here, so the background scroll step depends on the background width at
        // start.
        BackgroundScrollRatio = BackgroungScrollValue / BackGround.rectTransform.sizeDelta.x;

        // After this reparenting, BackView is no longer under this object, which is why Exec
        // destroys it explicitly.
        BackView.SetParent(MainMenu.BackMenuParent, false);

        isInitialized = true;
        yield break;
    }

    private void Update()
    {
        // Touch handling waits until Start has set up the ratio and the reparenting.
        if (!isInitialized)
        { return; }

        TouchCheck();
    }

    private void OnDestroy()
    {
        // Ends the shared model view when this menu goes away, if one exists.
        if (MainMenuCommonManager.ModelView != null)
            MainMenuCommonManager.ModelView.EndView();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        // GetAPI returns before the data arrives; the rest of setup runs in its callbacks. The
        // title shows the number counting from 1, so party index 0 appears as the label followed
        // by 1.
        GetAPI();
        PartyTitle.text = TextManager.GetOutGameTextByLabel("wrd_t_PartyNo") + (MainMenu.PartyNumber + 1);

        //コールバック登録
        UnitDetailMenu.SetOnTapEquipmentCallBack = OnTapEquipment;
        // These replace UnitDetailMenu's own fallbacks. Each handler below copies the shown unit
        // into MainMenu.UnitData before opening its screen.
        UnitDetailMenu.SetOnTapPowerUPCallBack = OnTapPowerUP;
        UnitDetailMenu.SetAsteriskCallBack = OnTapAsterisk;
        UnitDetailMenu.SetTapLimitBreak = OnTapLimitBreak;
    }

    /// <summary>
    /// フェードイン終了
    /// </summary>
    protected override void Fade()
    {
        // Set to EXEC before the tutorial check, so input and the tutorial run with the menu
        // already executing.
        _Status = MENUSTATUS.EXEC;

        // If a tutorial view is pending, it is shown and this menu restricts input for it through
        // NextTutorialView.
        MenuTutorialScriptable.ViewInfo _view = OutgameTutorialManager.GetView();
        if (_view != null)
        {
            OutgameTutorialManager.Show();
            NextTutorialView(_view);
        }

    }

    /// <summary>
    /// 実行
    /// </summary>
    protected override void Exec()
    {
        // Carries the party browsed here back to MainMenu, so the next menu starts at that party.
        MainMenu.PartyNumber = SelectPartyNumber;

        //本シーンの削除
        Destroy(BackView.gameObject);

        MenuClose();
    }

    /// <summary>
    /// チュートリアル更新
    /// </summary>
    public override void NextTutorialView(MenuTutorialScriptable.ViewInfo _view)
    {

        if (_view == null)
        {
            return;
        }

        // PARTY limits input to the first unit button, advances with NextView(true) and returns at
        // once. The other known actions call NextView() with no argument, and any other action
        // leaves input as it is.
        if (_view.Action == "PARTY")
        {
            OutgameTutorialManager.SetOnlyButton(UnitsButton[0], () => { OutgameTutorialManager.NextView(true); });
            return;
        }else if(_view.Action == "SCENE_UNIT_POWERUP")
        {
            OutgameTutorialManager.SetOnlyButton(UnitDetailMenu.PowerUpUnitButton, () => { OutgameTutorialManager.NextView(); });
        }
        else if (_view.Action == "SCENE_PARTY_EDIT")
        {
            OutgameTutorialManager.SetOnlyButton(EditButton, () => { OutgameTutorialManager.NextView(); });
        }
        else if (_view.Action == "SCENE_QUEST_SELECT")
        {
            OutgameTutorialManager.SetOnlyButton(MainMenuCommonManager.GetFooter.QuestButton, () => { OutgameTutorialManager.NextView(); });
        }
    }

    /// <summary>
    /// API送信
    /// </summary>
    private void GetAPI()
    {
        // Tutorial path: it reuses MainMenu.Partys and takes the header from TutorialSequence,
        // with no loading animation or login call.
        if (TutorialSequence.IsTutorial)
        {
            SetPartyItem(MainMenu.Partys);
            MainMenuCommonManager.ModelView.LoadPartyList(MainMenu.Partys, () =>{
                MainMenuCommonManager.ModelView.ShowParty(MainMenu.PartyNumber);
                UnitDetailMenu.IsShow = true;
                OnTapUnit(0);
                MainMenuCommonManager.AceessHeader(TutorialSequence.GetHeader());

                _Status = MENUSTATUS.FADE;
            });


            return;
        }

        // The loading animation ends inside the PartyList callback.
        LoadingAnimetion.Start(string.Empty);

        //マイページの送信
        CoroutineManager.StartCR(MainMenu.CheckLogin((bool _isLogin) =>
        {
            // The party list is requested only when CheckLogin reports false; on true, this
            // callback does nothing more.
            if (!_isLogin)
            {
                //パーティ一覧の送信
                HttpLitJsonRequest.PartyList((FFOAPI.PartyListReturn _r) =>
                {
                    // Stored before SetPartyItem, because UpdateUnitButton and OnTapUnit read
                    // MainMenu.Partys, not the argument.
                    MainMenu.Partys = _r.parties;

                    SetPartyItem(_r.parties);

                    MainMenuCommonManager.ModelView.LoadPartyList(_r.parties, () => 
                    {
                        MainMenuCommonManager.ModelView.ShowParty(MainMenu.PartyNumber);

                        UnitDetailMenu.IsShow = true;

                        HttpLitJsonRequest.GetHeader((FFOAPI.UserHeaderReturn _ret) =>
                        {
                            MainMenuCommonManager.AceessHeader(_ret.header);

                            // The first unit's details are shown only after the header is applied,
                            // and FADE is set last, so the fade starts with everything populated.
                            OnTapUnit(0);
                            _Status = MENUSTATUS.FADE;
                        });
                    });

                    // Runs right after LoadPartyList is started, without waiting for its callback.
                    LoadingAnimetion.End();
                });
            }
        }));
    }

    /// <summary>
    /// パーティアイテム生成
    /// </summary>
    /// <param name="_parties"></param>
    public void SetPartyItem(Party[] _parties)
    {
        // Builds one pager page per party, with pages spaced 50 units apart.
        PagingView.CreatePageList(_parties.Length, 50);

        // Seeded before UpdateUnitButton, which indexes MainMenu.Partys with this value.
        SelectPartyNumber = MainMenu.PartyNumber;
        UpdateUnitButton();

        PagingView.SetPageindex(SelectPartyNumber);
    }

    /// <summary>
    /// ユニットボタン更新
    /// </summary>
    private void UpdateUnitButton()
    {
        int Index = 0;
        foreach (CommonButton _btn in UnitsButton)
        {
            // A button stays visible only when its index is below the party's unit count; with 2
            // units and 3 buttons, buttons 0 and 1 show and button 2 hides.
            _btn.gameObject.SetActive(Index < MainMenu.Partys[SelectPartyNumber].units.Length);
            Index++;
        }
    }

    /// <summary>
    /// 装備強化タップ
    /// </summary>
    public void OnTapEquipmentPowerUp()
    {
        Debug.Log("装備強化");
        // The weapon category is preset, so the equipment power-up select screen opens on weapons.
        MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.WEAPON;
        MainMenu.AccessPowerUpEquipmentSelect();
    }

    /// <summary>
    /// 装備売却タップ
    /// </summary>
    public void OnTapEquipmentSell()
    {
        Debug.Log("装備売却");

        MainMenu.AccessEquipmentSell();
    }

    /// <summary>
    /// キャラクター放流タップ
    /// </summary>
    public void OnTapUnitRelease()
    {
        Debug.Log("ユニット放流");

        MainMenu.AccessUnitRelease();
    }

    /// <summary>
    /// パーティ編成タップ
    /// </summary>
    public void OnTapPartyEdit()
    {
        Debug.Log("パーティ編成");
        // Clears the edit flag before the party list opens.
        MainMenu.PartiesEditData.IsEdit = false;
        MainMenu.AccessPartyList();
    }

    /// <summary>
    /// スクロールボタンの左タップ
    /// </summary>
    public void OnTapScrollLeft()
    {
        // Passing false makes SwipeChenge move to the next party index; true moves to the previous
        // one.
        SwipeChenge(false);
    }

    /// <summary>
    /// スクロールボタンの右タップ
    /// </summary>
    public void OnTapScrollRight()
    {
        SwipeChenge(true);
    }

    /// <summary>
    /// ユニットボタンタップ
    /// </summary>
    /// <param name="_number"></param>
    public void OnTapUnit(int _number)
    {
        // Taps during a slide are ignored; SetSlideObj calls this again for unit 0 once the slide
        // finishes.
        if (IsScroll) { return; }

        // Indices past the party's unit count are ignored, which matches the buttons that
        // UpdateUnitButton hides.
        if (_number < MainMenu.Partys[SelectPartyNumber].units.Length)
        {
            Unit _unit = MainMenu.Partys[SelectPartyNumber].units[_number];

            // The object casts force a reference comparison, so tapping the unit already shown
            // does not reset it or replay the tween.
            if (UnitDetailMenu.GetUnitData == null || (object)UnitDetailMenu.GetUnitData != (object)_unit)
            {
                // Empty slots are ignored.
                if (_unit != null)
                {
                    UnitDetailMenu.SetUnit(_unit, SelectPartyNumber, _number);

                    //再生
                    DetailTween.tweenFactor = 0f;
                    DetailTween.Play();
                }
            }
        }
    }

    /// <summary>
    /// 装備変更コールバック
    /// </summary>
    private void OnTapEquipment()
    {
        // Called by UnitDetailMenu; the shown unit becomes MainMenu.UnitData before the equipment
        // change screen opens.
        MainMenu.UnitData = UnitDetailMenu.GetUnitData;
        MainMenu.AccessEquipmentChangeUnit();
    }

    /// <summary>
    /// 強化コールバック
    /// </summary>
    private void OnTapPowerUP()
    {
        // Same handoff as OnTapEquipment, but it opens the unit power-up screen.
        MainMenu.UnitData = UnitDetailMenu.GetUnitData;
        MainMenu.AccessPowerUpUnit();
    }

    /// <summary>
    /// 伝授コールバック
    /// </summary>
    private void OnTapAsterisk()
    {
        // Same handoff as OnTapEquipment, but it opens the unit ability screen.
        MainMenu.UnitData = UnitDetailMenu.GetUnitData;
        MainMenu.AccessUnitAbilityTop();

    }

    /// <summary>
    /// 限界突破コールバック
    /// </summary>
    private void OnTapLimitBreak()
    {
        // Same handoff as OnTapEquipment, but it opens the limit-over screen.
        MainMenu.UnitData = UnitDetailMenu.GetUnitData;
        MainMenu.AccessLimitOverUnit();

    }

    /// <summary>
    /// Y座標の画面比率計算
    /// </summary>
    /// <param name="touchPosY"></param>
    /// <returns></returns>
    private float ScreenRatioTouchPosAtY(float touchPosY)
    {
        float _ratio = touchPosY / Screen.height;
        return _ratio;
    }

    /// <summary>
    /// X座標の画面比率計算
    /// </summary>
    /// <param name="touchPosX"></param>
    /// <returns></returns>
    private float ScreenRatioTouchPosAtX(float touchPosX)
    {
        float _ratio = touchPosX / Screen.width;
        return _ratio;
    }

    /// <summary>
    /// タッチレイキャスト
    /// </summary>
    private bool TouchRayCast()
    {
        // The ray runs from the main camera through the mouse position. The result is true only
        // when the closest collider hit belongs to this object, so swipes must start over this
        // menu.
        Ray ray = MainMenu.GetMainCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider.gameObject == gameObject)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// タッチ判定
    /// </summary>
    private void TouchCheck()
    {
        // A press starts tracking only over this object, but the release counts wherever it
        // happens.
        if (!isTouch)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (TouchRayCast())
                {
                    isTouch = true;
                    // The Vector3 mouse position is converted to Vector2, which drops z.
                    StartTouchPos = Input.mousePosition;
                }
            }
        }
        else if (isTouch)
        {
            if (Input.GetMouseButtonUp(0))
            {
                isTouch = false;

                EndTouchPos = Input.mousePosition;

                FlickCheck();
            }
        }
    }

    /// <summary>
    /// フリック判定
    /// </summary>
    private void FlickCheck()
    {
        // Only the horizontal pixel distance counts, and the threshold is 80. For example, from x
        // 300 to x 420 gives 120, which calls SwipeChenge(true) and moves to the previous party. A
        // drag of 80 or less either way does nothing.
        float _x = EndTouchPos.x - StartTouchPos.x;

        if (_x > 80)
        {
            SwipeChenge(true);
        }
        else if (_x < -80)
        {
            SwipeChenge(false);
        }
    }

    /// <summary>
    /// スワイプ切り替え
    /// </summary>
    /// <param name="_isLeft"></param>
    private void SwipeChenge(bool _isLeft)
    {
        // Party switching is refused during the tutorial, during a slide, or while any popup is
        // open; the sound plays only after these checks pass.
        if (TutorialSequence.IsTutorial)
        {
            return;
        }

        if (IsScroll) { return; }

        if (PopUpBase.ShowPopupCount > 0) { return; }

        MenuSoundManager.Play(MenuSoundManager.SoundType.Scroll);

        //左
        if (_isLeft)
        {
            // The index wraps at both ends; with 5 parties, 0 goes to 4 here and 4 goes to 0 in
            // the branch below.
            SelectPartyNumber--;
            if (SelectPartyNumber < 0)
            { SelectPartyNumber = MainMenu.Partys.Length - 1; }
        }
        //右
        else
        {
            SelectPartyNumber++;
            if (SelectPartyNumber >= MainMenu.Partys.Length)
            { SelectPartyNumber = 0; }
        }

        // The unit buttons reflect the new party at once, before the animation finishes.
        UpdateUnitButton();

        StartCoroutine(SetSlideObj(_isLeft));
    }

    /// <summary>
    /// スライド生成
    /// </summary>
    /// <param name="_isLeft"></param>
    private IEnumerator SetSlideObj(bool _isLeft)
    {
        // The detail panel stops taking taps and plays its tween in reverse while the parties
        // change.
        UnitDetailMenuCanvas.blocksRaycasts = false;
        DetailTween.PlayReverse();

        // Set before any yield. The background scroll is started but not awaited, so it runs
        // alongside the slide-out. The slide-in gets the inverted direction flag, and ShowParty
        // swaps models only between the two slides.
        IsScroll = true;

        //背景スクロールCR
        BackgroundScroll(_isLeft);

        //ユニットスライドアウトCR
        yield return SlideOut(_isLeft);

        //編成変更
        MainMenuCommonManager.ModelView.ShowParty(SelectPartyNumber);

        //ユニットスライドインCR
        yield return SlideIn(!_isLeft);

        //テキスト変更
        PartyTitle.text = TextManager.GetOutGameTextByLabel("wrd_t_PartyNo") + (SelectPartyNumber + 1);

        //ページャー変更
        PagingView.SetPageindex(SelectPartyNumber);

        // Cleared before OnTapUnit(0), because OnTapUnit returns early while IsScroll is true; the
        // new party's first unit is then shown and taps are allowed again.
        IsScroll = false;
        OnTapUnit(0);
        UnitDetailMenuCanvas.blocksRaycasts = true;
    }

    /// <summary>
    /// スライドイン
    /// </summary>
    /// <param name="_isLeft"></param>
    private Coroutine SlideIn(bool _isLeft)
    {
        // Returns the started Coroutine so SetSlideObj can yield until the slide ends; SlideOut
        // differs only in passing false for _show.
        return StartCoroutine(SlideCR(_isLeft, ScrollTime, true));
    }

    /// <summary>
    /// スライドアウト
    /// </summary>
    /// <param name="_isLeft"></param>
    private Coroutine SlideOut(bool _isLeft)
    {
        return StartCoroutine(SlideCR(_isLeft, ScrollTime, false));
    }

    /// <summary>
    /// スライドコルーチン
    /// </summary>
    /// <param name="_isLeft"></param>
    private IEnumerator SlideCR(bool _isLeft,float _time ,bool _show)
    {
        // Passes each value from FloatFade over _time, together with the direction and the show
        // flag, to the model view's ChangePartyFade.
        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((float _f) =>
        {
            MainMenuCommonManager.ModelView.ChangePartyFade(_f, _isLeft, _show);
        }, _time));
    }

    /// <summary>
    /// 背景スクロールコルーチン処理
    /// </summary>
    /// <param name="_isLeft"></param>
    private void BackgroundScroll(bool _isLeft)
    {
        StartCoroutine(BackgroundScrollCR(_isLeft));
    }

    /// <summary>
    /// 背景スクロールコルーチン
    /// </summary>
    /// <param name="_isLeft"></param>
    private IEnumerator BackgroundScrollCR(bool _isLeft)
    {
        // The start and target are fixed when the scroll begins. For example, x 0.75 with a ratio
        // of 0.25 and _isLeft false gives a target of 1.0.
        float _from = BackGround.uvRect.x;
        float _to = 0f;

        //左
        if (_isLeft) {
            _to = BackGround.uvRect.x - BackgroundScrollRatio;
        }
        //右
        else
        { 
            _to = BackGround.uvRect.x + BackgroundScrollRatio;
        }

        float _current = 0f;
        // One Rect is reused, and only its x changes on each step.
        Rect _uv = new Rect(BackGround.uvRect.x, BackGround.uvRect.y, BackGround.uvRect.width, BackGround.uvRect.height);

        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((float _f) =>
        {
            // Linear interpolation from _from to _to by the supplied value.
            _current = NORVIRIX.Fade.Lerp(_from, _to, _f, Easing.Linear);

            _uv.Set(_current, _uv.y, _uv.width, _uv.height);
            BackGround.uvRect = _uv;

        }, BackgroungScrollTime));

        //1を超えたら0に戻る
        if(BackGround.uvRect.x > 1f)
        {
            // Drops the whole part when x is above 1, so 1.25 becomes 0.25; exactly 1.0 is not
            // above 1 and stays.
            BackGround.uvRect = new Rect(BackGround.uvRect.x - (int)BackGround.uvRect.x, BackGround.uvRect.y, BackGround.uvRect.width, BackGround.uvRect.height);
        }

        //0以下であれば、CeilToIntを用いて、0寄りにする
        if (BackGround.uvRect.x < 0f)
        {
            Debug.Log(Mathf.CeilToInt(BackGround.uvRect.x));

            // Adds the ceiling of |x|; -0.25 becomes 0.75 and -1.25 becomes 0.75.
            BackGround.uvRect = new Rect(BackGround.uvRect.x + Mathf.CeilToInt(Mathf.Abs(BackGround.uvRect.x)), BackGround.uvRect.y, BackGround.uvRect.width, BackGround.uvRect.height);
        }
    }

    /// <summary>
    /// Pager indicator: one cloned BlankPage per party in a row, with the CurrentPage marker
    /// reparented onto the selected page.
    /// </summary>
    [System.Serializable]
    public class PartyPageingView
    {
        [SerializeField]
        private RectTransform _Parent = null;      //親要素

        [SerializeField]
        private RectTransform BlankPage = null;     //空白ページ

        [SerializeField]
        private RectTransform CurrentPage = null;   //現在ページ

        [SerializeField]
        private GameObject PageParent = null;

        /// <summary>
        /// Index i holds the page for party i; SetPageindex indexes this list directly.
        /// </summary>
        private List<RectTransform> PageList = new List<RectTransform>();

        public RectTransform GetParent
        {
            get { return _Parent; }
        }

        /// <summary>
        /// Set by CreatePageList; SetPageindex does nothing until then.
        /// </summary>
        private bool IsCreate = false;
        
        /// <summary>
        /// ページリスト生成
        /// </summary>
        /// <param name="_maxIndex"></param>
        /// <param name="_space"></param>
        public void CreatePageList(int _maxIndex, float _space = 0)
        {
            float width = 0f;
            RectTransform trsf = PageParent.GetComponent<RectTransform>();

            //座標設定
            trsf.pivot = new Vector2(0.5f, 0.5f);
            trsf.anchorMax = new Vector2(0.5f, 1f);
            trsf.anchorMin = new Vector2(0.5f, 0f);

            // A _space of 0 takes the spacing from the parent's height (sizeDelta.y); otherwise
            // _space is the distance between pages.
            if (_space == 0)
            {
                width = PageParent.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
            }
            else
            {
                width = _space;
            }

            Vector2 v2 = trsf.sizeDelta;
            // Container width is spacing × (count − 1) plus one page width; 5 parties, spacing 50
            // and page width 20 give 220.
            v2.Set((width * (_maxIndex-1)) + BlankPage.GetComponent<RectTransform>().sizeDelta.x, trsf.sizeDelta.y);

            trsf.sizeDelta = v2;

            for (int i = 0; i < _maxIndex; i++)
            {
                // Each page is a clone of BlankPage and is made active, because the template may
                // itself be inactive.
                GameObject _pageObj = FFO.Instantiate<GameObject>(BlankPage.gameObject);
                _pageObj.SetActive(true);

                RectTransform _rect = _pageObj.GetComponent<RectTransform>();

                _pageObj.transform.SetParent(PageParent.transform,false);

                _rect.pivot = new Vector2(0f, 0.5f);
                _rect.anchorMin = new Vector2(0f, 0.5f);
                _rect.anchorMax = new Vector2(0f, 0.5f);

                // Each new page moves to the first sibling slot, so the hierarchy order is the
                // reverse of creation.
                _rect.SetAsFirstSibling();

                // Page i sits at x = spacing × i from the container's left edge.
                _rect.anchoredPosition = new Vector2(width * i, 0);

                PageList.Add(_rect);
            }
               
            CurrentPage.anchoredPosition = Vector2.zero;
            CurrentPage.pivot = new Vector2(0.5f, 0.5f);

            IsCreate = true;
        }

        /// <summary>
        /// インデックス設定
        /// </summary>
        /// <param name="_index"></param>
        public void SetPageindex(int _index)
        {
            // _index must be below PageList.Count, which is the party count passed to
            // CreatePageList.
            if (!IsCreate) { return; }

            // With worldPositionStays false, the marker keeps its zero anchored position relative
            // to the new page.
            CurrentPage.SetParent(PageList[_index], false);
        }

        /// <summary>
        /// リストクリア
        /// </summary>
        public void PageClear()
        {
            //親の付け替え
            CurrentPage.SetParent(PageParent.transform, false);

            //ページオブジェクトの削除
            foreach(RectTransform _rect in PageList)
            {
                // The marker is moved back to the container first, so destroying the pages does
                // not destroy it with them.
                Destroy(_rect.gameObject);
            }

            // The list is emptied so a later CreatePageList starts from index 0.
            PageList.Clear();
        }


    }
}
