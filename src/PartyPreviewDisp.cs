/*
 * Runs a singleton 3D preview of the current party. PreviewParty attaches the party's models to
 * the character roots, switches to white ambient light, sets the rim shader globals and enables
 * the preview camera. EndPreview restores the ambient light, hides the preview and calls
 * MenuModelManager.ResetParent. While the preview runs, horizontal flicks play a turn animation on
 * the root animator and step PartyIndex around three positions. GetCenterUnitData reports the unit
 * at the root nearest the camera's ground point. Static accessors read through _instance, so Awake
 * must have run before any of them are used. SetRotateCallBack must be called before a flick,
 * because the callbacks are invoked without null checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class PartyPreviewDisp : MonoBehaviour
{
    private const float OFFSET_ANGLE_0 = 0;
    private const float OFFSET_ANGLE_120 = 120f;
    private const float OFFSET_ANGLE_240 = 240f;
    private const float OFFSET_ANGLE_360 = 360;

    private const float MAX_SCALE_DIST = 15f;

    /// <summary>インスタンス.</summary>
    private static PartyPreviewDisp _instance;

    /// <summary>Transform.</summary>
    private static Transform __Trans;
    /// <summary>
    /// Lazily caches the instance's transform, and below its game object, on first use.
    /// </summary>
    private static Transform Trans { get { if (__Trans == null) { __Trans = _instance.transform; } return __Trans; } }

    /// <summary>GameObject.</summary>
    private static GameObject __GObj;
    private static GameObject GObj { get { if (__GObj == null) { __GObj = _instance.gameObject; } return __GObj; } }

    [SerializeField]
    private Animator RootAnim;

    /// <summary>カメラ.</summary>
    public static Camera PreviewCamera { get { return _instance._PreviewCamera; } }
    [SerializeField]
    private Camera _PreviewCamera;

    /// <summary>ライトのRoot.</summary>
    public static GameObject PreviewLightsParent { get { return _instance._PreviewLightsParent; } }
    [SerializeField]
    private GameObject _PreviewLightsParent;

    /// <summary>リムライトの色.</summary>
    public static Color PreviewRimLightColor { get { return _instance._PreviewRimLightColor; } }
    [SerializeField]
    private Color _PreviewRimLightColor = Color.gray;

    /// <summary>リムライトの強さ.</summary>
    public static float PreviewRimLightPower { get { return _instance._PreviewRimLightPower; } }
    [SerializeField]

    private float _PreviewRimLightPower = 3.0f;
    /// <summary> 各ユニットのルート</summary>
    public static CharacterRoot[] CharacterRootList { get { return _instance._CharacterRootList; } }
    [SerializeField]
    private CharacterRoot[] _CharacterRootList;

    /// <summary> パーティーのRoot</summary>
    public static Transform GetPartyRoot { get { return _instance._PartyRoot; } }
    [SerializeField]
    private Transform _PartyRoot;

    /// <summary> プレビューモードかの判断</summary>
    private static bool IsPreview = false;

    /// <summary>
    /// Camera position dropped to y = 0. PreviewParty sets it, and GetCenterUnitData measures
    /// distances from it.
    /// </summary>
    private static Vector3 UnitLookTargetPosition;
    private static Color DefaultAmbientColor;
    private readonly Vector3 MIN_SCALE = new Vector3(0.5f, 0.5f, 0.5f);

    private RaycastHit hit = new RaycastHit();

    /// <summary>初期化済みか.</summary>
    private bool isInitialized = false;

    private static int ture_left = Animator.StringToHash("turn_left");
    private static int ture_right = Animator.StringToHash("turn_right");

    /// <summary>
    /// Steps through 0, 1 and 2, wrapping at either end.
    /// </summary>
    private int PartyIndex = 0;

    private Vector2 StartTouchPos = new Vector2();
    private Vector2 EndTouchPos = new Vector2();
    /// <summary>タッチしているか.</summary>
    public static bool isTouch = false;

    /// <summary>
    /// True while a turn animation runs; SwipeChenge ignores swipes until AimeWait clears it.
    /// </summary>
    private bool IsScroll;
    private static Action StartCallBack, EndCallBack;

    /// <summary>
    /// Pairs a mount transform with the unit data currently shown on it; ClearChildren resets that
    /// data to null.
    /// </summary>
    [Serializable]
    public class CharacterRoot
    {
        /// <summary> ユニットをつけるルート</summary>
        public Transform Root;

        private FFOAPI.Unit _UnitData;
        public FFOAPI.Unit UnitData
        {
            get
            {
                return _UnitData;
            }
            set
            {
                _UnitData = value;
            }
        }
    }

    void Awake()
    {
        // A second instance only logs an error; the latest Awake still replaces _instance.
        if (_instance != null)
        {
            Debug.LogError("シングルトンのスクリプト「PartyPreviewDisp」が複数存在するようです。");
        }
        _instance = this;
        isInitialized = false;
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        isInitialized = false;
        // The preview object starts hidden, and only PreviewParty shows it.
        GObj.SetActive(false);
        isInitialized = true;

        yield break;
    }


    // Update is called once per frame
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }
        if (IsPreview)
        {
        }
    }

    void OnDestroy()
    {
        // Clears the static reference only if it still points at this instance, so destroying a
        // duplicate leaves the active one in place.
        if (_instance == this)
            _instance = null;

        StartCallBack = null; EndCallBack = null;
    }

    /// <summary>プレビュー画面を表示する.</summary>
    public static void Show()
    {
    }

    /// <summary>プレビュー画面を非表示にする.</summary>
    private static void Hide()
    {
        PreviewCamera.enabled = false;
    }

    /// <summary> パーティーのユニットをプレビューする.</summary>
    public static void PreviewParty(FFOAPI.Party _party)
    {

        IsPreview = true;

        UnitLookTargetPosition = PreviewCamera.transform.position;
        // Keeps the camera's x and z but sets y to 0, so a camera at (2, 5, -10) gives (2, 0,
        // -10).
        UnitLookTargetPosition.Set(UnitLookTargetPosition.x, 0, UnitLookTargetPosition.z);

        DefaultAmbientColor = RenderSettings.ambientLight;
        RenderSettings.ambientLight = Color.white;

        GObj.SetActive(true);
        PreviewLightsParent.SetActive(true);

        PreviewCamera.enabled = false;

        Shader.SetGlobalColor("_GlobalRimColor", PreviewRimLightColor);
        Shader.SetGlobalFloat("_GlobalRimPower", PreviewRimLightPower);

        // Clearing only depth makes the preview draw over what was already rendered instead of
        // over a background color.
        PreviewCamera.clearFlags = CameraClearFlags.Depth;

        //リセット
        EventSystemUtil.UIEventEnabled = true;


        // Assigns units to roots by index. CharacterRootList needs at least as many entries as the
        // party has units, and the model in slot i is parented to root i.
        int i = 0;
        foreach (FFOAPI.Unit unitData in _party.units)
        {
            CharacterRootList[i].UnitData = unitData;

            //パーティをRootにセットする
            MenuModelManager.GetParty(MainMenu.PartyNumber).SetUnitParent(i, CharacterRootList[i].Root, false);
            i++;
        }

        //パーティのアニメーションを再生
        MenuModelManager.GetParty(MainMenu.PartyNumber).StartAnime();

        foreach (CharacterBuilder model in MenuModelManager.GetParty(MainMenu.PartyNumber).Models)
        {
            model.transform.localPosition = Vector3.zero;
            model.transform.localScale = Vector3.one;
            model.transform.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
        }

        PreviewCamera.enabled = true;
    }

    /// <summary> リセット</summary>
    private static void ClearChildren()
    {
        foreach (CharacterRoot CharacterData in CharacterRootList)
            CharacterData.UnitData = null;
    }


    /// <summary>プレビューを終了する.</summary>
    public static void EndPreview()
    {
        RenderSettings.ambientLight = DefaultAmbientColor;
        IsPreview = false;
        PreviewCamera.enabled = false;
        PreviewLightsParent.SetActive(false);
        // Deactivating GObj below stops coroutines on this object, so an AimeWait still running
        // would never clear its bools or call EndCallBack. This branch does both here instead.
        if (_instance.IsScroll)
        {
            _instance.RootAnim.SetBool(ture_left, false);
            _instance.RootAnim.SetBool(ture_right, false);
            _instance.IsScroll = false;
            EndCallBack();
        }
        GObj.SetActive(false);

        // 親オブジェクトにまだ子供がいるならば
        RemoveIfExistCharacter();
        ClearChildren();
    }

    /// <summary> パーティーの状態を戻す</summary>
    private static void RemoveIfExistCharacter()
    {
        // Calls MenuModelManager.ResetParent and clears any rotation left on the party root.
        MenuModelManager.ResetParent();
        GetPartyRoot.rotation = Quaternion.identity;
    }

    /// <summary> 真ん中に表示されているユニットを取得</summary>
    public static FFOAPI.Unit GetCenterUnitData()
    {
        // Only roots closer than 1000 units count. The result is null when no root qualifies or
        // when the nearest root holds no unit. Roots at distances 3, 1.5 and 6 return the unit of
        // the 1.5 root.
        float  MinNum =1000f;
        float  dist =0f;
        FFOAPI.Unit  m_unitdata = null;

        foreach (CharacterRoot CharacterData in CharacterRootList)
        {
            dist = Vector3.Distance(UnitLookTargetPosition,CharacterData.Root.position);

            if (MinNum > dist)
            {
                MinNum = dist;
                m_unitdata = CharacterData.UnitData;
            }
        }

        return m_unitdata;
    }


    private float ScreenRatioTouchPosAtY(float touchPosY)
    {
        // Converts a pixel coordinate to a fraction of the screen, so 540 on a 1080-pixel-high
        // screen gives 0.5.
        var result = touchPosY / Screen.height;
        return result;
    }
    private float ScreenRatioTouchPosAtX(float touchPosX)
    {
        var result = touchPosX / Screen.width;
        return result;
    }

    public static void RayCastHit()
    {
        // Records the press position that MouseButtonUP compares against, so for each gesture this
        // must be called first.
        _instance.StartTouchPos = (Input.mousePosition);
    }
    public static void MouseButtonUP()
    {
        _instance.EndTouchPos = (Input.mousePosition);
        _instance.FlickCheck();
    }
    /// <summary>タップフリックメソッド</summary>
    private void FlickCheck()
    {
        //ポップアップが起動していたら抜ける
        if (PopUpBase.ShowPopupCount > 0)
        {
            return;
        }

        // Only horizontal movement counts. More than 80 pixels to the right calls
        // SwipeChenge(true), more than 80 to the left calls SwipeChenge(false), and anything
        // within that range, such as 50, is ignored.
        float distance = EndTouchPos.x - StartTouchPos.x;

        if (distance > 80f)
        {
            SwipeChenge(true);
        }
        else if (distance < -80F)
        {
            SwipeChenge(false);
        }
        else
        {
            return;
        }
    }

    private void SwipeChenge(bool _isLeft)
    {
        if (IsScroll) return;

        StartCallBack();

        MenuSoundManager.Play(MenuSoundManager.SoundType.Scroll);

        // A false argument plays turn_left and decrements PartyIndex, wrapping 0 to 2. True plays
        // turn_right and increments it, wrapping 2 to 0.
        if (!_isLeft)
        {
            _instance.RootAnim.SetBool(ture_left, true);
            PartyIndex--;

            if (PartyIndex < 0)
                PartyIndex = 2;

            _instance.StartCoroutine(AimeWait(RootAnim , ture_left));
        }
        else
        {
            _instance.RootAnim.SetBool(ture_right, true);

            PartyIndex++;
            if (PartyIndex > 2)
                PartyIndex = 0;

            _instance.StartCoroutine(AimeWait(RootAnim , ture_right));
        }
    }

    /// <summary>
    /// コルーチン、アニメーション
    /// </summary>
    private IEnumerator AimeWait(Animator _anime ,int _id)
    {
        // StartCoroutine runs this up to its first yield at once, so IsScroll is already true when
        // SwipeChenge returns.
        IsScroll = true;
        yield return new WaitForSeconds(0.15f);

        // After 0.15 s the bool is cleared and EndCallBack runs, pairing the StartCallBack call
        // made in SwipeChenge.
        _anime.SetBool(_id, false);
        EndCallBack();

        IsScroll = false;
    }

    public static void SetRotateCallBack(Action _startCbk , Action _endCbk)
    {
        StartCallBack = _startCbk;
        EndCallBack = _endCbk;
    }
}
