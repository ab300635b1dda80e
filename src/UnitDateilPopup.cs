/*
 * Shows a detail popup for one unit. Show stores the callbacks and calls Init, which fills the
 * status, ability and equipment views. Init also schedules Open 0.4 seconds later; Open hides the
 * main menu, saves its state and starts loading the preview model and any 2D cut-in image. While
 * the popup is shown, Update calls TouchCheck every frame: it handles pinch sizing of the 2D
 * image, rotation of the 3D model, and flicks that cycle the three info pages. A double tap
 * toggles zoom, which moves the camera and the image. OnTapClose runs the close callback and then
 * Close, which puts back everything Open saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitDateilPopup : PopUpBase
{
    private const float UNIT_POS_Y = 1.2f;
    /// <summary>
    /// Rotate collider layout for the normal status view (this size, centered at
    /// UNIT_ROTATE_COLLIDER_POS). While zoomed, UIClose swaps in the _FULL size with a zero center,
    /// and UIOpen restores these values.
    /// </summary>
    private readonly Vector2 UNIT_ROTATE_COLLIDER_SISE = new Vector2(1200, 600);
    private readonly Vector2 UNIT_ROTATE_COLLIDER_POS = new Vector2(0, 300);
    private readonly Vector2 UNIT_ROTATE_COLLIDER_SISE_FULL = new Vector2(1200, 1600);

    /// <summary>
    /// Double-tap area for the normal view. UIClose enlarges it to the _FULL size at the origin
    /// while zoomed, and UIOpen puts these values back.
    /// </summary>
    private readonly Vector2 DOUBLE_TAP_RECTTRANS_SIZE = new Vector2(250, 500);
    private readonly Vector2 DOUBLE_TAP_RECTTRANS_POS = new Vector2(0, 365);
    private readonly Vector2 DOUBLE_TAP_RECTTRANS_SIZE_FULL = new Vector2(1200, 1600);

    /// <summary>
    /// OnTapPlayVoice picks one entry at random. Random.Range with ints excludes the upper bound,
    /// so the index is 0 to 2.
    /// </summary>
    private readonly List<FFOAudio.VoicePattern> VoiceList = new List<FFOAudio.VoicePattern>() {
        FFOAudio.VoicePattern.Menu_000,
        FFOAudio.VoicePattern.Menu_002,
        FFOAudio.VoicePattern.Menu_003
    };

    /// <summary>
    /// Replaces RenderSettings.ambientLight while the preview loads and shows. The previous value
    /// is kept in PrevColor.
    /// </summary>
    [SerializeField]
    private Color AmbientColor = Color.white;

    /// <summary>
    /// Reparented by FedeIN_OUT: moved under BackParent when opening and under ParentTras when
    /// closing.
    /// </summary>
    [SerializeField]
    private RectTransform BackImageRectTras;
    [SerializeField]
    private Transform ParentTras;

    [SerializeField]
    private Favorite PopFavorite;

    [SerializeField]
    private MenuUnitHeader UnitHeaderView;

    [SerializeField]
    private UnitDetailStatusViewManager StatusViewManager;
    [SerializeField]
    private AbilityTopAbilityIconView AbilityIconView;
    [SerializeField]
    private UnitDetailEquipmentViewManager EquipIconViewManager;
    /// <summary>
    /// Target collider for the raycast that starts a flick on the info pages.
    /// </summary>
    [SerializeField]
    private GameObject UnitInfoParentObj;

    /// <summary>
    /// Hidden while a page slide runs and shown again when it ends.
    /// </summary>
    [SerializeField]
    private GameObject ArrowObj;

    [SerializeField]
    private RectTransform DoubleTapRectTrans;

    /// <summary>
    /// Resized between zoom states. UnitModeColiderObj below is the object the raycast must hit for
    /// model rotation.
    /// </summary>
    [SerializeField]
    private BoxCollider UnitRotateForColider;
    [SerializeField]
    private GameObject UnitModeColiderObj;
    /// <summary>
    /// Play runs on zoom in and PlayReverse on zoom out, moving the top and bottom UI away and
    /// back.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.TweenPos TopTweenPos;
    [SerializeField]
    private UnityEngine.UI.TweenPos BottomTweenPos;

    [SerializeField]
    private Transform BackParent;

    [SerializeField]
    private CommonButton VoiceButton;

    [SerializeField]
    private Text ActorName;

    [SerializeField]
    private Text UnitkanjiName;

    /// <summary>
    /// Layer for the 2D cut-in image. OnTapShow2DUnitCR fades its alpha between 0 and 1 when
    /// switching between 2D and 3D.
    /// </summary>
    [SerializeField]
    private CanvasGroup DummyUnitCanvas;
    [SerializeField]
    private RawImage DummyUnitImage;
    /// <summary>
    /// Cached in Start and resized by zoom and pinch.
    /// </summary>
    private RectTransform DummyUnitRectTrans;

    [SerializeField]
    private GameObject Button3DUnit;
    [SerializeField]
    private GameObject Button2DUnit;
    /// <summary>
    /// True while the 2D image is shown in place of the 3D preview camera. This decides whether
    /// touches pinch the image or rotate the model.
    /// </summary>
    private bool IsShow2DUnit;
    /// <summary>
    /// Normal layout of the 2D image, captured in Start before any zoom. Both zoom directions
    /// interpolate against these values.
    /// </summary>
    private Vector2 SmallUnitPos;
    private Vector2 SmallUnitSize;

    private RaycastHit hit = new RaycastHit();
    private Vector2 StartTouchPos = new Vector2();
    private Vector2 EndTouchPos = new Vector2();
    /// <summary>
    /// Set only by the CommonMenuUnit overload of Show. It receives the new favorite state and is
    /// cleared on close.
    /// </summary>
    private CommonMenuUnit SelectUnitIcon = null;
    private FFOAPI.Unit UnitData = null;

    private enum StatusPhase { 
        STATUS,
        ABILITY,
        EQUIPMENT,
    }
    /// <summary>
    /// The order of this array sets the page cycle: status, ability, equipment, then back to
    /// status.
    /// </summary>
    private readonly StatusPhase[] StatusViews = new StatusPhase[] {
        StatusPhase.STATUS,
        StatusPhase.ABILITY,
        StatusPhase.EQUIPMENT,
    };
    /// <summary>
    /// Index into StatusViews. SwipeChenge wraps it so it stays from 0 to Length-1.
    /// </summary>
    private int NowStatusPhase = 0;

    private bool IsUnitZoom = false;

    /// <summary>
    /// Camera placements: STATUS for the normal layout and FULL for the zoomed view.
    /// DispCameraMoveCR interpolates between them.
    /// </summary>
    private readonly Vector3 CAMERA_POS_STATUS = new Vector3(0, 2.98f, -5.4f);
    private readonly Vector3 CAMERA_ROT_STATUS = new Vector3(18f, 0.0f, 0.0f);
    private readonly Vector3 CAMERA_POS_FULL = new Vector3(0, 2.8f, -2.7f);
    private readonly Vector3 CAMERA_ROT_FULL = new Vector3(5.5f, 0.0f, 0.0f);
    /// <summary>
    /// Offscreen anchor positions. SlideCR moves pages out to these and in from them.
    /// </summary>
    private readonly Vector2 RIGHT_POSITON = new Vector2(1026, 0);
    private readonly Vector2 LEFT_POSITON = new Vector2(-1054, 0);

    /// <summary>
    /// Called at most once per Show, because OnTapClose nulls it after the call.
    /// </summary>
    private Action CloseCallBack;
    private Action<int, bool> OnTapFavoCBK;
    /// <summary>
    /// Gates TouchCheck. It is true from DialogShow until OnTapClose.
    /// </summary>
    private bool IsShow = false;
    private Color PrevColor;
    private bool isInitialized = false;
    /// <summary>
    /// When false, Open and Close return at once, so the main menu is left alone and the preview is
    /// not loaded by Open.
    /// </summary>
    private bool IsMenu = true;
    /// <summary>
    /// Active states saved by Open before it hides these items. Close writes them back.
    /// </summary>
    private bool IsHeader = false;
    private bool IsFooter = false;
    private bool IsPartyCamera = false;

    /// <summary>
    /// Cleared while SetSlideObj runs, so further swipes are ignored until the slide ends.
    /// </summary>
    private bool IsSwaip = true;
    /// <summary>
    /// Snapshot of the single-unit preview (enabled flag, unit, viewport) taken in Open. Close uses
    /// it to restore that preview.
    /// </summary>
    private bool IsSingleCamera = false;
    FFOAPI.Unit SingleCameraUnitData;
    Rect SingleCameraRect;

    /// <summary>
    /// True from a press over the info area until the mouse or touch is released.
    /// </summary>
    private bool isStatusTouch = false;
    /// <summary>
    /// Pinch tracking. StartPinchLength and PrevPinchLength are also read by OnDoubleTapUnit to
    /// tell a pinch from a double tap.
    /// </summary>
    private bool IsPinch = false;
    private float PrevPinchLength = 0;
    private float StartPinchLength = 0;
    private float PinchSize;

    //-----------------------------------------------------

    private static readonly Vector2 UNIT_ICON_POS = new Vector2(-25, 492);

    //-----------------------------------------------------

    private bool IsOnDoubleTapUnitCR = false, IsOnTapShow2DUnitCR = false;

    //-----------------------------------------------------
    private IEnumerator Start()
    {
        isInitialized = false;
        
        // Captures the 2D image's normal rect before any zoom changes it. Update does nothing
        // until isInitialized is set.
        this.DummyUnitRectTrans = this.DummyUnitImage.GetComponent<RectTransform>();
        this.SmallUnitPos = this.DummyUnitRectTrans.anchoredPosition;
        this.SmallUnitSize = this.DummyUnitRectTrans.sizeDelta;

        isInitialized = true;
        yield break;
    }

    private void Update()
    {
        if (isInitialized == false)
        {
            return;
        }

        if (IsShow == true)
        {
            // Touch input is handled only while the dialog is shown.
            TouchCheck();
        }
    }

    //-----------------------------------------------------

    public void Show(CommonMenuUnit _unit, Action _closeCbk, bool _isMenu, Action<int,bool> _onTapFavoCbk = null)
    {
        SelectUnitIcon = _unit;
        CloseCallBack = _closeCbk;
        OnTapFavoCBK = _onTapFavoCbk;

        Init(_unit.UnitData, _isMenu);
    }

    /// <summary>
    /// SelectUnitIcon is not assigned here, so a favorite toggle reaches only OnTapFavoCBK.
    /// </summary>
    public void Show(FFOAPI.Unit _unit, Action _closeCbk, bool _isMenu, Action<int,bool> _onTapFavoCbk = null)
    {
        CloseCallBack = _closeCbk;
        OnTapFavoCBK = _onTapFavoCbk;

        Init(_unit, _isMenu);
    }

    /// <summary>
    /// Waits _waitTime, runs the action, and only then reparents the back image. Open and Close
    /// therefore run before the reparent.
    /// </summary>
    private IEnumerator FedeIN_OUT(Transform _parentTrans, bool _isMenu, float _waitTime, Action _FadeAction)
    {
        yield return new WaitForSeconds(_waitTime);

        _FadeAction();

        this.BackImageRectTras.SetParent(_parentTrans, false);
    }

    private void Open() {        
        if (IsMenu == false) {
            return;
        }

        IsHeader = false;
        IsFooter = false;
        IsPartyCamera = false;
        
        // Each state is read before it is overwritten, so Close can restore exactly what was
        // active.
        IsHeader = MainMenuCommonManager.GetHeader.IsActive;
        MainMenuCommonManager.GetHeader.IsActive = false;
        IsFooter = MainMenuCommonManager.GetFooter.IsActive;
        MainMenuCommonManager.GetFooter.IsActive = false;

        MainMenu.MenuParent.gameObject.SetActive(false);
        MainMenu.BackMenuParent.gameObject.SetActive(false);

        if (UnitSubMenu.Bg.CurrentBackKind != UnitSubMenuBg.BG_KIND.NONE) {
            UnitSubMenu.Bg.HiddenAllBgOnce();
        }

        // Snapshot the existing preview before PreviewPlayerLoad replaces it with this unit at
        // full screen.
        SingleCameraUnitData = PlayerPreviewDisp.GetUnitData;
        SingleCameraRect = PlayerPreviewDisp.PreviewCamera.rect;
        IsSingleCamera = PlayerPreviewDisp.PreviewCamera.enabled;
        PlayerPreviewDisp.PreviewCamera.enabled = false;

        IsPartyCamera = MainMenuCommonManager.ModelView.CameraEnabled;
        MainMenuCommonManager.ModelView.CameraEnabled = false;

        PreviewPlayerLoad(UnitData);
    }

    private void Close() {
        if (IsMenu == false) {
            return;
        }
        
        // Reverses Open using the saved flags.
        MainMenuCommonManager.GetHeader.IsActive = IsHeader;
        MainMenuCommonManager.GetFooter.IsActive = IsFooter;
        MainMenu.MenuParent.gameObject.SetActive(true);
        MainMenu.BackMenuParent.gameObject.SetActive(true);

        MainMenuCommonManager.ModelView.CameraEnabled = IsPartyCamera;

        PlayerPreviewDisp.RotateReset();
        PlayerPreviewDisp.EndPreview();

        if (UnitSubMenu.Bg.CurrentBackKind != UnitSubMenuBg.BG_KIND.NONE) {
            UnitSubMenu.Bg.VisibleBg(UnitSubMenu.Bg.CurrentBackKind, true);
        }

        EquipIconViewManager.DestyroyAllEquipIcon();

        // The earlier single preview, ambient light and camera flag are restored only if a preview
        // unit existed when Open ran.
        if (SingleCameraUnitData != null) {
            PlayerPreviewDisp.PreviewPlayer(SingleCameraUnitData, SingleCameraRect, null, true);
            RenderSettings.ambientLight = PrevColor;
            PlayerPreviewDisp.PreviewCamera.enabled = IsSingleCamera;
        }
    }

    //-----------------------------------------------------

    public Coroutine PreviewPlayerLoad(FFOAPI.Unit _unit)
    {
        return StartCoroutine(PreviewPlayerLoadCR(_unit));
    }

    public IEnumerator PreviewPlayerLoadCR(FFOAPI.Unit _unit)
    {
        bool isLoading = true;
        // The completion callback clears isLoading, and the loop below yields one frame at a time
        // until it does. The ambient light is saved before it is replaced.
        PlayerPreviewDisp.PreviewPlayer(_unit, new Rect(0.0f, 0.0f, 1.0f, 1.0f), () => { isLoading = false; }, false);
        PrevColor = RenderSettings.ambientLight;
        RenderSettings.ambientLight = AmbientColor;

        while (isLoading == true) {
            yield return null;
        }

        // If the master entry names a cut-in image, the main texture and its "_Alpha" texture are
        // loaded. The 2D image is then shown instead of the 3D camera, and Button2DUnit marks 2D
        // mode.
        FFO_LocalMaster.unitsUnit UnitLM = LocalMasterDataManager.GetUnit(_unit.id);
        if(UnitLM != null && string.IsNullOrEmpty(UnitLM.cutin_image_filename) == false)
        {
            Texture mainTex = null;
            yield return AssetBundleManager.LoadUnitTexture(UnitLM.id, UnitLM.cutin_image_filename, (Texture2D _ret) => { mainTex = _ret; });
            Texture alphaTex = null;
            yield return AssetBundleManager.LoadUnitTexture(UnitLM.id, UnitLM.cutin_image_filename + "_Alpha", (Texture2D _ret) => { alphaTex = _ret; });

            SetMaterial(DummyUnitImage, mainTex, alphaTex);

            Button2DUnit.SetActive(true);
            Button3DUnit.SetActive(false);
            PlayerPreviewDisp.PreviewCamera.enabled = false;
            IsShow2DUnit = true;

            DummyUnitCanvas.alpha = 1.0f;
            DummyUnitCanvas.gameObject.SetActive(true);
        }
        else
        {
            // With no cut-in image the image is cleared and both toggle buttons are hidden, so
            // only the 3D model can be shown.
            SetMaterial(DummyUnitImage, null, null);
            IsShow2DUnit = false;

            DummyUnitCanvas.alpha = 0.0f;
            DummyUnitCanvas.gameObject.SetActive(false);

            Button2DUnit.SetActive(false);
            Button3DUnit.SetActive(false);
        }

        // Runs on both branches, after any texture loads finish.
        LoadConmpleate();
    }

    /// <summary>
    /// The image is enabled only when a main texture exists, so passing nulls clears and hides it.
    /// The material receives the main and alpha textures, if it exists.
    /// </summary>
    void SetMaterial(RawImage _image, Texture _mainTex, Texture _alphaTex)
    {
        if (_image != null)
        {
            _image.enabled = (_mainTex != null);
            _image.texture = _mainTex;

            Material mat = _image.material;
            if (mat != null)
            {
                mat.SetTexture("_MainTex", _mainTex);
                mat.SetTexture("_AlphaTex", _alphaTex);
            }
        }
    }

    //-----------------------------------------------------
    private void Init(FFOAPI.Unit _unit, bool _isMenu) {
        this.IsMenu = _isMenu;
        this.UnitData = _unit;
        // Stays true until LoadConmpleate clears it after the preview has loaded.
        IsFadeWait = true;

        // The favorite control is shown only when the unit belongs to the current user.
        PopFavorite.IsActive = UserData.UserID == _unit.user_id;

        // Resets to the first page: status visible at its rest position, the other two pages
        // hidden.
        NowStatusPhase = 0;

        StatusViewManager.gameObject.SetActive(true);
        StatusViewManager.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        AbilityIconView.gameObject.SetActive(false);
        AbilityIconView.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        EquipIconViewManager.gameObject.SetActive(false);
        EquipIconViewManager.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        IsUnitZoom = false;

        FFO_LocalMaster.unitsUnit unitLM = LocalMasterDataManager.GetUnit(_unit.id);

        ActorName.text = unitLM.cv;

        // A non-empty kanji name is shown in brackets after a full-width space; otherwise the text
        // is cleared.
        if (unitLM.kanji != string.Empty)
        {
            UnitkanjiName.text = "　【" + unitLM.kanji + "】";
        }
        else
        {
            UnitkanjiName.text = string.Empty;
        }

        // Open runs after a 0.4 second delay.
        StartCoroutine(FedeIN_OUT(BackParent, _isMenu, 0.4f, new Action(this.Open)));

        bool isFav = FavoriteManager.CheckUnitFavorite(UnitData.user_unit_id);

        PopFavorite.SetIsFavorite = isFav;

        // OnTapClose is passed as the close action.
        DispGenericDialog_Close(false, ShowStyle.Fade, new Action(this.OnTapClose));

        UnitHeaderView.SetUnit(_unit);

        StatusViewManager.SetUnitStatus(_unit);
        AbilityIconView.Init(_unit);
        EquipIconViewManager.SetUnit(_unit);
    }

    /// <summary>
    /// Zoom-in layout: plays the tweens, enlarges the rotate collider and double-tap area to full
    /// size, and moves the camera over 0.2 seconds. The Coroutine is returned so OnDoubleTapUnitCR
    /// can wait for it.
    /// </summary>
    Coroutine UIClose()
    {
        TopTweenPos.Play();
        BottomTweenPos.Play();

        UnitRotateForColider.size = UNIT_ROTATE_COLLIDER_SISE_FULL;
        UnitRotateForColider.center = Vector2.zero;

        DoubleTapRectTrans.sizeDelta = DOUBLE_TAP_RECTTRANS_SIZE_FULL;
        DoubleTapRectTrans.anchoredPosition = Vector2.zero;

        return StartCoroutine(DispCameraMoveCR(true, CAMERA_POS_FULL, CAMERA_ROT_FULL, 0.2f));
    }

    /// <summary>
    /// Reverse of UIClose: plays the tweens backward, restores the small collider and double-tap
    /// area, and returns the camera to the status view.
    /// </summary>
    Coroutine UIOpen()
    {        
        TopTweenPos.PlayReverse();
        BottomTweenPos.PlayReverse();

        UnitRotateForColider.size = UNIT_ROTATE_COLLIDER_SISE;
        UnitRotateForColider.center = UNIT_ROTATE_COLLIDER_POS;

        DoubleTapRectTrans.sizeDelta = DOUBLE_TAP_RECTTRANS_SIZE;
        DoubleTapRectTrans.anchoredPosition = DOUBLE_TAP_RECTTRANS_POS;

        return StartCoroutine(DispCameraMoveCR(false, CAMERA_POS_STATUS, CAMERA_ROT_STATUS, 0.2f));
    }

    /// <summary>
    /// The camera goes from its current values to the targets. The image goes from
    /// SmallUnitPos/Size to the origin at a ScreenSize.y square when zooming in. When zooming out
    /// it goes back from its current rect (possibly pinched) if 2D is shown, or else from that full
    /// square. Each step eases the callback value _f with QuadInOut into f.
    /// </summary>
    IEnumerator DispCameraMoveCR(bool _isZoom,Vector3 _targetPos, Vector3 _TargetRot,float _time)
    {        
        Vector3 NowPos = PlayerPreviewDisp.CameraPosition;
        Vector3 NextPos = _targetPos;

        Vector3 NowRot = PlayerPreviewDisp.CameraRotation;
        Vector3 NextRot = _TargetRot;

        Vector2 imagePos, imageSize;
        if (_isZoom == true || this.IsShow2DUnit == false)
        {
            imagePos = Vector2.zero;
            imageSize = new Vector2(MainMenu.ScreenSize.y, MainMenu.ScreenSize.y);
        }
        else
        {
            imagePos = this.DummyUnitRectTrans.anchoredPosition;
            imageSize = this.DummyUnitRectTrans.sizeDelta;
        }

        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((float _f) => {
            float f = NORVIRIX.Fade.Lerp(0.0f, 1.0f, _f, NORVIRIX.Easing.QuadInOut);

            PlayerPreviewDisp.CameraPosition = Vector3.Lerp(NowPos, NextPos, f);
            PlayerPreviewDisp.CameraRotation = Vector3.Lerp(NowRot, NextRot, f);

            if (_isZoom == true)
            {
                this.DummyUnitRectTrans.anchoredPosition = Vector3.Lerp(this.SmallUnitPos, imagePos, f);
                this.DummyUnitRectTrans.sizeDelta = Vector3.Lerp(this.SmallUnitSize, imageSize, f);
            }
            else 
            {
                this.DummyUnitRectTrans.anchoredPosition = Vector3.Lerp(imagePos, this.SmallUnitPos, f);
                this.DummyUnitRectTrans.sizeDelta = Vector3.Lerp(imageSize, this.SmallUnitSize, f);
            }
        }, _time, true));
    }

    /// <summary>
    /// Sets IsShow so Update begins handling touches.
    /// </summary>
    protected override void DialogShow() {
        base.DialogShow();
        IsShow = true;
    }

    /// <summary>
    /// Returns true only when no toggle coroutine runs and the view is not zoomed. While zoomed,
    /// the back key zooms out instead.
    /// </summary>
    protected override bool DialogBackKey(CloseType _close)
    {
        if(IsOnDoubleTapUnitCR || IsOnTapShow2DUnitCR)
        {
            return false;
        }

        if (IsUnitZoom)
        {
            OnDoubleTapUnit();
            return false;
        }

        return true;
    }

    /// <summary>
    /// With _isLeft the index moves forward with wrap; otherwise backward. Example: from 2 going
    /// left gives 0, and from 0 going right gives 2.
    /// </summary>
    private void SwipeChenge(bool _isLeft) {
        if (IsSwaip == false) {
            return;
        }
        
        MenuSoundManager.Play(MenuSoundManager.SoundType.Scroll);

        int PrevPhase = NowStatusPhase;

        if (_isLeft) {
            NowStatusPhase ++;
            if (NowStatusPhase >= StatusViews.Length) {
                NowStatusPhase = 0;
            }
        }
        else {
            NowStatusPhase--;
            if(NowStatusPhase < 0) {
                NowStatusPhase = StatusViews.Length - 1;
            }
        }

        GameObject prevObj = GetStatusView(PrevPhase);
        GameObject nowObj = GetStatusView(NowStatusPhase);

        StartCoroutine(SetSlideObj(prevObj, nowObj, _isLeft));
    }

    /// <summary>
    /// Returns null for an index outside StatusViews. SwipeChenge passes only wrapped indices.
    /// </summary>
    private GameObject GetStatusView(int _index) { 
        if(0 <= _index && _index < StatusViews.Length) {
            switch (StatusViews[_index]) {
                case StatusPhase.STATUS:
                    return StatusViewManager.gameObject;
                case StatusPhase.ABILITY:
                    return AbilityIconView.gameObject;
                case StatusPhase.EQUIPMENT:
                    return EquipIconViewManager.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// The old page slides out and is hidden, then the new page is shown and slides in from the
    /// opposite side. Example: _isLeft slides the old page to RIGHT_POSITON and brings the new one
    /// in from LEFT_POSITON. Swipes and arrows stay locked until both slides finish.
    /// </summary>
    private IEnumerator SetSlideObj(GameObject _pre, GameObject _next, bool _isLeft) {
        RectTransform prevTrans = _pre.GetComponent<RectTransform>();
        RectTransform nextTrans = _next.GetComponent<RectTransform>();

        IsSwaip = false;
        ArrowObj.SetActive(false);

        if (_isLeft) {
            yield return StartCoroutine(SlideCR(prevTrans, Vector2.zero, RIGHT_POSITON, 0.2f));
        }
        else {
            yield return StartCoroutine(SlideCR(prevTrans, Vector2.zero, LEFT_POSITON, 0.2f));
        }

        prevTrans.gameObject.SetActive(false);
        nextTrans.gameObject.SetActive(true);

        if (_isLeft) {
            yield return StartCoroutine(SlideCR(nextTrans, LEFT_POSITON, Vector2.zero, 0.2f));
        }
        else {
            yield return StartCoroutine(SlideCR(nextTrans, RIGHT_POSITON, Vector2.zero, 0.2f));
        }

        ArrowObj.SetActive(true);
        IsSwaip = true;
    }

    /// <summary>
    /// Sets the start and end positions directly, so the page lands exactly on _next whatever the
    /// last interpolated value was.
    /// </summary>
    private IEnumerator SlideCR(RectTransform _trans, Vector2 _now, Vector2 _next, float _time) {
        _trans.anchoredPosition = _now;

        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((float _f) => {
            Vector2 pos = Vector2.Lerp(_now, _next, NORVIRIX.Fade.Lerp(0.0f, 1.0f, _f, NORVIRIX.Easing.Linear));
            _trans.anchoredPosition = pos;

        }, _time, true));

        _trans.anchoredPosition = _next;
    }

    private float ScreenRatioTouchPosAtY(float touchPosY)
    {
        float ratio = touchPosY / Screen.height;
        return ratio;
    }

    private float ScreenRatioTouchPosAtX(float touchPosX)
    {
        float ratio = touchPosX / Screen.width;
        return ratio;
    }

    /// <summary>
    /// Casts a ray from the main camera through the mouse position. Only the nearest collider
    /// counts, so another collider in front of _obj makes this false.
    /// </summary>
    private bool IsTouchRayObject(GameObject _obj)
    {
        Ray ray = MainMenu.GetMainCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit) && hit.collider.gameObject == _obj)
        {
            return true;
        }

        return false;
    }

    private bool UserInfoTouchRayCast()
    {
        return IsTouchRayObject(UnitInfoParentObj);
    }

    private bool UnitModelTouch()
    {
        return IsTouchRayObject(UnitModeColiderObj);
    }

    void TouchCheck()
    {
        if (IsShow2DUnit == true)
        {
            // Pinch sizing runs only while zoomed in 2D mode and both of the first two touches are
            // moving or stationary.
            if (IsUnitZoom == true && Input.touchCount >= 2)
            {
                Touch t1 = Input.touches[0];
                Touch t2 = Input.touches[1];
                if ((t1.phase == TouchPhase.Stationary || t1.phase == TouchPhase.Moved) &&
                    (t2.phase == TouchPhase.Stationary || t2.phase == TouchPhase.Moved))
                {
                    Vector2 d = t1.position - t2.position;
                    float len = d.magnitude;

                    if (IsPinch == false)
                    {
                        // On the first pinch frame, the finger distance and current image width
                        // become the baseline.
                        this.StartPinchLength = this.PrevPinchLength = len;
                        IsPinch = true;
                        this.PinchSize = this.DummyUnitRectTrans.sizeDelta.x;
                    }

                    // The scale is 900/W/(16/9)*H/W. At 1920x1080 that is about 0.148, so
                    // spreading the fingers 100 pixels grows the image by about 14.8 units.
                    float diff = (len - PrevPinchLength);
                    diff *= 900.0f / Screen.width / (16.0f / 9.0f) * Screen.height / Screen.width;

                    PinchSize += diff;

                    // Max then Min: the width is at least ScreenSize.x and at most ScreenSize.y.
                    // PinchSize itself keeps the unclamped sum.
                    float size = Mathf.Max(MainMenu.ScreenSize.x, PinchSize);
                    size = Mathf.Min(MainMenu.ScreenSize.y, size);

                    NORVIRIX.Dbg.Log(diff + ":" + PinchSize);

                    this.DummyUnitRectTrans.sizeDelta = new Vector2(size, size);

                    PrevPinchLength = len;
                }
            }
            else
            {
                // Ends the pinch but keeps the start and previous lengths, so OnDoubleTapUnit can
                // still see how far the last pinch moved.
                IsPinch = false;
            }
        }
        else
        {
            // In 3D mode the model rotates only while the ray hits the model collider.
            if (UnitModelTouch() == true)
            {
                //プレイヤー回転
                PlayerPreviewDisp.UpdateRotate();
            }
        }


        // A flick starts with a press over the info area and ends on release anywhere. FlickCheck
        // then judges the horizontal distance.
        if(isStatusTouch == true)
        {
            if (Input.GetMouseButtonUp(0) == true)
            {
                isStatusTouch = false;

                EndTouchPos = Input.mousePosition;
                FlickCheck();
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0) == true && UserInfoTouchRayCast() == true)
            {
                isStatusTouch = true;
                StartTouchPos = Input.mousePosition;
            }
        }
    }

    /// <summary>
    /// The threshold is 80 pixels either way. Example: +120 moves forward, -90 moves back, and +50
    /// does nothing.
    /// </summary>
    private void FlickCheck()
    {
        float moveX = EndTouchPos.x - StartTouchPos.x;
        if (moveX > 80)
        {
            //左に流れられた
            SwipeChenge(true);
            return;
        }
        else if (moveX < -80)
        {
            //右に流れられた
            SwipeChenge(false);
            return;
        }
    }

    /// <summary>
    /// Drops any pending flick. It is called after zooming in so a press started before the zoom
    /// does not change pages.
    /// </summary>
    private void ResetTouch()
    {
        isStatusTouch = false;
        StartTouchPos = Vector2.zero;
        EndTouchPos = Vector2.zero;
    }

    //-----------------------------------------------------

    //　左ボタンイベント
    public void onTaoLeft() {
        SwipeChenge(true);
    }

    //　右ボタンイベント
    public void OnTapRight() {
        SwipeChenge(false);
    }

    //　閉じるボタンイベント
    public void OnTapClose() {
        // Touch handling stops first and the 2D image is cleared. The callback runs, and then
        // Close runs from a coroutine instead of inline.
        IsShow = false;

        SetMaterial(DummyUnitImage, null, null);

        if (CloseCallBack != null)
        {
            CloseCallBack();
        }
        CloseCallBack = null;
        SelectUnitIcon = null;
        StartCoroutine(FedeIN_OUT(ParentTras, IsMenu, 0.0f, new Action(this.Close)));
    }

    //　お気に入り登録ボタンイベント
    public void OnTapFavo() {
        // The toggle returns the new favorite state, which is passed to the popup, the source icon
        // and the callback.
        bool result = FavoriteManager.RevisionsUnitFavorite(UnitData.user_unit_id);

        PopFavorite.SetIsFavorite = result;

        if (SelectUnitIcon != null)
        {
            SelectUnitIcon.IsFavorite = result;
        }
        if(OnTapFavoCBK != null)
        {
            OnTapFavoCBK(UnitData.user_unit_id, result);
        }
    }

    #region UNIT Relation

    //　ユニットをダブルタップ時
    public void OnDoubleTapUnit()
    {
        // A double tap right after a pinch that changed finger distance by more than 20 pixels is
        // ignored. Example: start 300, last 350, difference 50. The lengths are reset so the next
        // double tap works.
        if (Mathf.Abs(StartPinchLength - PrevPinchLength) > 20)
        {
            StartPinchLength = 0;
            PrevPinchLength = 0;
            return;
        }

        if (IsOnDoubleTapUnitCR == true)
        {
            return;
        }

        StartCoroutine(OnDoubleTapUnitCR());
    }

    /// <summary>
    /// The flag makes repeated calls wait until the current zoom animation ends. Zooming in also
    /// clears any pending flick.
    /// </summary>
    public IEnumerator OnDoubleTapUnitCR()
    {
        IsOnDoubleTapUnitCR = true;

        //ズームイン、アウト切り替え
        IsUnitZoom = !IsUnitZoom;
        if (IsUnitZoom == true)
        {
            yield return UIClose();
            ResetTouch();
        }
        else
        {
            yield return UIOpen();
        }

        IsOnDoubleTapUnitCR = false;
    }

    /// <summary>
    /// The buttons switch to the new mode before the fade begins, and calls during a running fade
    /// are ignored.
    /// </summary>
    public void OnTapShow2DUnit(float _time)
    {
        if (this.IsOnTapShow2DUnitCR == true) return;
        
        Button2DUnit.SetActive(!IsShow2DUnit);
        Button3DUnit.SetActive(IsShow2DUnit);

        StartCoroutine(OnTapShow2DUnitCR(!IsShow2DUnit, _time));
    }

    /// <summary>
    /// When switching to 3D, the camera is enabled before the image fades out so the model is
    /// visible underneath. When switching to 2D, the camera is disabled only after the fade-in
    /// ends. The canvas stays active during the fade and then takes its final state.
    /// </summary>
    private IEnumerator OnTapShow2DUnitCR(bool _is2DShow, float _time)
    {
        IsOnTapShow2DUnitCR = true;
        IsShow2DUnit = _is2DShow;
        if (_is2DShow == false)
        {
            PlayerPreviewDisp.PreviewCamera.enabled = true;
        }

        float prev = (_is2DShow) ? 0.0f : 1.0f;
        float next = (_is2DShow) ? 1.0f : 0.0f;
        DummyUnitCanvas.gameObject.SetActive(true);
        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((float _f) => {
            float f = NORVIRIX.Fade.Lerp(prev, next, _f, NORVIRIX.Easing.QuadInOut);

            DummyUnitCanvas.alpha = f;

        }, _time, true));

        if (_is2DShow == true)
        {
            PlayerPreviewDisp.PreviewCamera.enabled = false;
        }

        DummyUnitCanvas.gameObject.SetActive(_is2DShow);
        IsOnTapShow2DUnitCR = false;
    }

    /// <summary>
    /// Puts the loaded model and camera in the status layout and releases IsFadeWait.
    /// </summary>
    private void LoadConmpleate() {
        PlayerPreviewDisp.UnitPosition = new Vector3(0, 1.5f, 0);
        PlayerPreviewDisp.CameraPosition = CAMERA_POS_STATUS;
        PlayerPreviewDisp.CameraRotation = CAMERA_ROT_STATUS;
        PlayerPreviewDisp.FieldOfView = 60f;
        IsFadeWait = false;
    }

    public void OnTapPlayVoice()
    {
        int index = UnityEngine.Random.Range(0, VoiceList.Count);
        // If no audio object is returned, the voice button stays enabled.
        AudioObject audio = FFOAudio.PlayVoice(VoiceList[index], UnitData.id, 100);
        if (audio == null)
        {
            return;
        }

        StartCoroutine(WaitPlayVoiceCR(audio.clipLength));
    }

    /// <summary>
    /// Disables the voice button for the clip length so voices don't overlap.
    /// </summary>
    private IEnumerator WaitPlayVoiceCR(float _time)
    {
        VoiceButton.IsActive = false;
        yield return new WaitForSeconds(_time);
        VoiceButton.IsActive = true;
    }

    #endregion


    /// <summary>
    /// Active shows the favorite marker; Parent shows or hides the whole favorite control.
    /// </summary>
    [Serializable]
    public class Favorite
    {
        [SerializeField]
        GameObject Active;

        [SerializeField]
        GameObject Parent;

        public bool SetIsFavorite
        {
            set {
                Active.SetActive(value);
            }
        }

        public bool IsActive
        {
            get
            {
                return Parent.activeSelf;
            }
            set
            {
                Parent.SetActive(value);
            }
        }
    }
    
}
