/*
 * Renders a 3D preview of one player unit through a dedicated camera confined to a screen rect, as
 * a scene singleton whose static members all go through the instance registered in Awake.
 * PreviewPlayer sets up the camera and lighting, destroys any earlier model and asynchronously
 * builds the character and its weapon. A request counter discards the results of superseded
 * requests. ZoomPreview makes the camera full screen and lets Update spin the model by horizontal
 * touch drags, until ZoomEnd restores the saved rect and rotation. EndPreview hides the preview
 * and destroys the model.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

using NORVIRIX;
using FFOAPI;
using FFO_LocalMaster;

/// <summary>
/// プレイヤー表示に特化したクラス
/// </summary>
public class PlayerPreviewDisp : MonoBehaviour
{
    /// <summary>
    /// Vertical field of view in degrees, applied to the camera at the start of every preview.
    /// </summary>
    private const float DEFAULT_FIELD_OF_VIEW = 30f;


    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Every static accessor dereferences it, so calling one
    /// with no live instance throws a NullReferenceException.
    /// </summary>
    private static PlayerPreviewDisp _instance;
    private static Transform __Trans;


    /// <summary>
    /// 既にあるTransformクラスをcacheしたもの
    /// （プロパティから呼ぶだけで、transformにアクセスできるように）
    /// </summary>
    private static Transform Trans
    {
        get
        {
            if (__Trans == null)
            {
                __Trans = _instance.transform;
            }
            return __Trans;
        }
    }
    private static GameObject __GObj;
    private static GameObject GObj
    {
        get
        {
            if (__GObj == null)
            {
                __GObj = _instance.gameObject;
            }
            return __GObj;
        }
    }

    /// <summary>
    /// プレビュー用カメラ
    /// </summary>
    [SerializeField]
    private Camera _PreviewCamera;
    public static Camera PreviewCamera
    {
        get
        {
            return _instance._PreviewCamera;
        }
    }


    /// <summary>
    /// プレビューに使うためのライトのゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _PreviewLightsParent;
    public static GameObject PreviewLightsParent
    {
        get
        {
            return _instance._PreviewLightsParent;
        }
    }
    /// <summary>
    /// キャラクターをスポーンさせる用のゲームオブジェクトのTransform
    /// キャラクターはスポーンするたびにまず子要素を消してからスポーンさせる。
    /// 　キャラクターが編集などで追加されるものは一旦全て消してからもう一度生成する。
    /// </summary>
    [SerializeField]
    private Transform _CharacterRoot;
    public static Transform CharacterRoot
    {
        get
        {
            return _instance._CharacterRoot;
        }
    }

    [SerializeField]
    private Color _PreviewRimLightColor = Color.gray;
    public static Color PreviewRimLightColor
    {
        get
        {
            return _instance._PreviewRimLightColor;
        }
    }
    [SerializeField]
    private float _PreviewRimLightPower = 3f;
    public static float PreviewRimLightPower
    {
        get
        {
            return _instance._PreviewRimLightPower;
        }
    }
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // A second instance only logs an error; the newest instance still replaces the registered
        // one below.
        if (_instance != null)
        {
            Debug.LogError("シングルトンのスクリプト「PlayerPreviewDisp」が複数存在するようです。");
        }

        _instance = this;

        isInitialized = false;
    }
    bool isInitialized = false;
    /// <summary>
    /// Start
    /// </summary>
    IEnumerator Start()
    {
        //初期化
        isInitialized = false;
        CharacterIsZoomed = false;
        // Keeps the preview hidden until PreviewPlayer activates it.
        GObj.SetActive(false);


        isInitialized = true;

        yield break;
    }
    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }
        // Rotation input is only read while zoomed, so drags outside zoom mode leave the model
        // still.
        if (CharacterIsZoomed)
        {
            UpdateRotate();
        }
    }
    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        // Clears the registration only if it still points to this instance, so destroying a
        // duplicate does not unregister the active one.
        if (_instance == this)
            _instance = null;
        PreviewCharacterObj = null;
        PreviewCharacterTrans = null;
        ZoomEndCallBack = null;
    }


    /// <summary>
    /// カメラのFOV
    /// </summary>
    public static float FieldOfView
    {
        get
        {
            return PreviewCamera.fieldOfView;
        }
        set
        {
            PreviewCamera.fieldOfView = value;
        }
    }

    /// <summary>
    /// カメラのポジション
    /// </summary>
    public static Vector3 CameraPosition
    {
        get
        {
            return PreviewCamera.transform.localPosition;
        }
        set
        {
            PreviewCamera.transform.localPosition = value;
        }
    }

    /// <summary>
    /// カメラのローテーション
    /// </summary>
    public static Vector3 CameraRotation
    {
        get
        {
            return PreviewCamera.transform.localRotation.eulerAngles;
        }
        set
        {
            PreviewCamera.transform.localRotation = Quaternion.Euler(value);
        }
    }

    /// <summary>
    /// ユニットの位置
    /// </summary>
    public static Vector3 UnitPosition
    {
        get
        {
            // Requires a loaded character: before the first build completes, PreviewCharacterTrans
            // is null and this throws.
            return PreviewCharacterTrans.transform.localPosition;
        }
        set
        {
            PreviewCharacterTrans.transform.localPosition = value;
        }
    }



    /// <summary>
    ///  プレビュー対象のキャラクターのデータ
    /// </summary>
    private FFOAPI.Unit _UnitData;
    /// <summary>
    /// プレビューしているキャラクターのゲームオブジェクト
    /// </summary>
    private static GameObject PreviewCharacterObj;
    /// <summary>
    /// プレビューしているキャラクターのゲームオブジェクトのTransform
    /// </summary>
    private static Transform PreviewCharacterTrans;
    /// <summary>
    /// 最新のプレビュー要求の番号
    /// </summary>
    private static int PreviewRequestId;

    public static FFOAPI.Unit GetUnitData
    {
        get
        {
            return _instance._UnitData;
        }
    }

    /// <summary>
    /// カメラを原点で正面に戻す
    /// </summary>
    private readonly Vector3 DEFAULT_CAMERA_ROTATION = new Vector3(0f, 1.05f, -4.7f);

    /// <summary>
    /// プレビューを開始する
    /// </summary>
    public static void PreviewPlayer(Unit _unit, Rect _viewRect,Action _loadCompleteCallback = null,bool _correction = true)
    {
        _instance._UnitData = _unit;
        GObj.SetActive(true);
        // The camera stays off while the model loads and is enabled only once the character is
        // placed, so nothing is rendered mid-build.
        PreviewCamera.enabled = false;
        // These are global render and shader settings; EndPreview does not restore them, so they
        // remain after the preview ends.
        LightmapSettings.lightProbes = null;
        RenderSettings.ambientLight = Color.black;
        Shader.SetGlobalColor("_GlobalRimColor", PreviewRimLightColor);
        Shader.SetGlobalFloat("_GlobalRimPower",PreviewRimLightPower);
        // Squeezes the rect horizontally around the screen centre to keep a 9:16 layout. On a
        // 1440x1920 screen, Aspect is 0.75/0.5625 = 1.333, so x 0 and width 1 become width 0.75
        // and x = -0.5/1.333 + 0.5 = 0.125. On an exact 9:16 screen, Aspect is 1 and nothing
        // changes.
        if (_correction)
        {
            float Aspect = ((float)Screen.width / (float)Screen.height) / (9f / 16f);
            _viewRect.width *= (1 / Aspect);
            _viewRect.x = -(0.5f - _viewRect.x) / (Aspect) + 0.5f;
        }
        PreviewCamera.rect = _viewRect;
        PreviewCamera.clearFlags = CameraClearFlags.Depth;
        PreviewCamera.fieldOfView = DEFAULT_FIELD_OF_VIEW;
        // This vector is applied as the camera's local position, x 0, y 1.05, z -4.7 in the
        // parent's space.
        PreviewCamera.transform.localPosition = _instance.DEFAULT_CAMERA_ROTATION;
        PreviewCamera.transform.localRotation = Quaternion.identity;
        CharacterIsZoomed = false;

        EventSystemUtil.UIEventEnabled = true;

        // The previous model is destroyed before the new build starts, so no old character lingers
        // during loading.
        RemoveIfExistCharacter();

        var characterData = LocalMasterDataManager.GetUnit(_unit.id);
        // Each call takes a new number, and both build callbacks compare it with the latest value.
        // If PreviewPlayer is called twice before loading finishes, request 1 sees the counter at
        // 2 and destroys its own model instead of showing it.
        int requestId = ++PreviewRequestId;
        CharacterBuilder.BuildCharacter(characterData, CharacterBuilder.CharacterBuildModes.Outgame, (_b) => {
            if (requestId != PreviewRequestId)
            {
                Destroy(_b.GObj);
                return;
            }
            PreviewCharacterObj = _b.GObj;
            // Spring-bone physics is switched off while the model is reparented and positioned,
            // and switched back on at the end of the weapon callback.
            var springMana = PreviewCharacterObj.GetComponentInChildren<UnityChan.SpringManager>();
            if(springMana != null)
            {
                _instance.SetActiveteSpringManager(springMana, false);
            }
            PreviewCharacterTrans = PreviewCharacterObj.transform;
            // The character is parented and shown only after its weapon has loaded. The request is
            // checked again because another PreviewPlayer call may have come during the weapon
            // load.
            _b.LoadWeapon(LocalMasterDataManager.GetWeaponModelID(_unit), () => {
                if (requestId != PreviewRequestId)
                {
                    if (_b.GObj != null)
                    {
                        Destroy(_b.GObj);
                    }
                    return;
                }

                // Empties CharacterRoot of every existing child before the new model is parented,
                // so only one character sits under it.
                ClearChildren();
                _b.Trans.SetParent(CharacterRoot);
                _b.Trans.localPosition = Vector3.zero;
                // Turned 180 degrees about the vertical axis, the same pose RotateReset restores.
                _b.Trans.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
                _b.Trans.localScale = Vector3.one;


                _b.InitAnimation();

                PreviewCamera.enabled = true;

                if(_loadCompleteCallback != null)
                {
                    _loadCompleteCallback();
                }

                if (springMana != null)
                {
                    _instance.SetActiveteSpringManager(springMana, true);
                }
            });
        });
    }
    private void SetActiveteSpringManager(UnityChan.SpringManager _springManager,bool _isActive)
    {
        foreach (var springBone in _springManager.springBones)
        {
            springBone.enabled = _isActive;
        }

        _springManager.enabled = _isActive;
    }
    /// <summary>
    /// キャラクターが存在すれば削除
    /// </summary>
    private static void RemoveIfExistCharacter()
    {
        // Only the transform reference is cleared here. PreviewCharacterObj keeps the destroyed
        // object, which Unity's null comparison treats as null once destruction completes.
        if (PreviewCharacterObj != null)
        {
            Destroy(PreviewCharacterObj);
            PreviewCharacterTrans = null;
        }
    }

    /// <summary>
    /// プレビューを終了する
    /// </summary>
    public static void EndPreview()
    {
        _instance._UnitData = null;
        PreviewCamera.enabled = false;
        GObj.SetActive(false);

        RemoveIfExistCharacter();
    }

    /// <summary>
    /// プレビュー対象のユニットにカメラを向けさせる
    /// </summary>
    public static void LockAtUnit()
    {
        // Turns the model toward the camera first, then aims the camera at the model; both steps
        // need a loaded character.
        PreviewCharacterTrans.LookAt(PreviewCamera.transform);
        PreviewCamera.transform.LookAt(PreviewCharacterTrans);
    }


    /// <summary>
    /// プレビューをズームさせた状態にする
    /// </summary>
    public static void ZoomPreview(Action _callBack = null)
    {
        // The rect saved here is what ZoomEnd restores, so ZoomEnd relies on an earlier
        // ZoomPreview call.
        CameraRectWhenNotZoomed = PreviewCamera.rect;   // 設定もとの値を記録しておく
        PreviewCamera.rect          = new Rect(0f, 0f, 1f, 1f);
        PreviewCamera.clearFlags    = CameraClearFlags.SolidColor;
        PreviewCamera.backgroundColor = Color.black;
        CharacterIsZoomed           = true;
        // UI events stay disabled until ZoomEnd, while Update feeds touch drags into UpdateRotate.
        EventSystemUtil.UIEventEnabled = false;

        ZoomEndCallBack = _callBack;
    }
    /// <summary>
    /// プレビュー対象を視界に納まる状態で通常表示にする
    /// </summary>
    public static void ZoomEnd()
    {
        PreviewCamera.rect          = CameraRectWhenNotZoomed;  // 値をもとに戻す
        PreviewCamera.clearFlags    = CameraClearFlags.Depth;
        CharacterIsZoomed           = false;
        EventSystemUtil.UIEventEnabled = true;


        // Restores the rotation captured by the first UpdateRotate call of this zoom, then resets
        // the capture so the next zoom records its own.
        PreviewCharacterTrans.rotation = DefaultRotate;
        DefaultRotate = Quaternion.identity;

        if (ZoomEndCallBack != null)
        {
            ZoomEndCallBack();
        }
    }

    /// <summary>
    /// ズームが解除された時に呼ばれるコールバック
    /// </summary>
    private static Action ZoomEndCallBack;
    private static Quaternion DefaultRotate = Quaternion.identity;
    private static Rect CameraRectWhenNotZoomed;  // ズーム解除時に使用する値
    /// <summary>
    /// True from a touch's Began phase until its Ended phase; drags only count while it is set.
    /// </summary>
    private static bool IsTouch = false;
    public static bool IsMoveRect = false;
    /// <summary>
    /// 今ズーム状態か？
    /// </summary>
    private static bool CharacterIsZoomed;
    private static Vector3 PreviousFrameMousePosition = Vector3.zero;
    public static void UpdateRotate()
    {
        if (PreviewCharacterTrans == null)
        {
            return;
        }

        // The first call after a zoom starts records the model's pose for ZoomEnd to restore.
        if (DefaultRotate == Quaternion.identity)
        {
            DefaultRotate = PreviewCharacterTrans.rotation;
        }

        float XFlickVector = 0;
        if (Input.touchCount > 0)
        {
            var touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                IsTouch = true;
                PreviousFrameMousePosition = Input.mousePosition;
            }
            else if (IsTouch)
            {
                // Horizontal movement since the previous frame is measured with
                // Input.mousePosition rather than the touch's own position.
                XFlickVector = (Input.mousePosition - PreviousFrameMousePosition).x;
                PreviousFrameMousePosition = Input.mousePosition;
            }
            if (touch.phase == TouchPhase.Ended)
            {
                IsTouch = false;
            }
        }

        // Converts the drag into degrees. On a 720x1280 screen, a 72-pixel drag gives 72*900/720 =
        // 90, divided by 1.778 and multiplied by 1280/720 = 1.778, so 90 degrees. A drag across
        // one tenth of the width turns the model a quarter turn.
        float RotateUnit = ((XFlickVector * 900f) / Screen.width) / (1280f / 720f) * ((float)Screen.height / (float)Screen.width);
        if (XFlickVector != 0)
        {
            Dbg.Log(XFlickVector + "->" + RotateUnit);
        }
        PreviewCharacterTrans.Rotate(Vector3.up, -RotateUnit);
    }
    public static void RotateReset()
    {
        if (PreviewCharacterObj == null)
        {
            return;
        }
        PreviewCharacterTrans.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
    }

    /// <summary>
    /// カメラの初期位置のままプレビューの位置をずらす。
    /// </summary>
    public static void MoveRectView(float _x, float _y)
    {
        _instance.StartCoroutine(_instance.MoveRectViewCR(_x, _y, 0.2f));
    }
    IEnumerator MoveRectViewCR(float _x, float _y,float _time)
    {
        IsMoveRect = true;
        float _endX = _x;
        float _endY = _y;
        float _current = 0;

        Rect _view = new Rect();
        // Offsets are added to the rect captured at the start, so each call moves relative to
        // where the camera was at that moment.
        Rect _originalRect = _PreviewCamera.rect;

        yield return StartCoroutine(Fade.FloatFade(
            (f) => { 
                // With the eased _current at 0.5, a call with _x 0.2 shifts the rect by 0.1; width
                // and height never change.
                _current = Fade.Lerp(0, 1, f,Easing.QuadInOut);
                _view.Set(_originalRect.x + _endX * _current,_originalRect.y + _endY * _current, _originalRect.width, _originalRect.height);
                _PreviewCamera.rect = _view;
            },
            _time,
            true
        ));
        IsMoveRect = false;
    }
    private static void ClearChildren()
    {
        CharacterRoot.DestroyAllChildren();
    }

}
