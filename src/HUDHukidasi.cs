/*
 * Shows a speech bubble that follows an ActorPlayer on the HUD. Activate binds the target, shows
 * the object and plays a curve-driven scale-up. Each Update maps the target's world position into
 * HUD space, clamps it to bounds computed in Start, and starts the hide tween once the display
 * time after LastModifiedTime has passed or the target is gone. DeactivateScaleAnimeEnd switches
 * the object off again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//======================================================================
/// <summary>
/// 吹き出しを表示するスクリプト
/// </summary>
//======================================================================
public class HUDHukidasi : MonoBehaviour {
    RectTransform __Trans;
    /// <summary>
    /// 自身のRectTransform
    /// </summary>
    public RectTransform Trans {
        get {
            if( __Trans == null ) {
                __Trans = this.GetComponent<RectTransform>();
            }
            return __Trans;
        }
    }

    GameObject __GObj;
    /// <summary>
    /// アクティブ状態の参照
    /// </summary>
    private GameObject GObj {
        get {
            if( __GObj == null ) {
                __GObj = this.gameObject;
            }
            return __GObj;
        }
    }

    [SerializeField]
    private float _AddPosY = 0;
    /// <summary>
    /// 高さ補正
    /// </summary>
    public float AddPosY {
        get {
            return _AddPosY;
        }
        set {
            _AddPosY = value;
        }
    }

    /// <summary>
    /// 最終更新時刻
    /// </summary>
    public float LastModifiedTime { get; set;}

    [SerializeField]
    private Transform _TargetTrans = null;
    /// <summary>
    /// 接続先トランスフォーム
    /// </summary>
    public Transform TargetTrans {
        get {
            return _TargetTrans;
        }
        set {
            _TargetTrans = value;
        }
    }

    /// <summary>
    /// Instance ID of the bound actor, set by Activate and SwapTarget.
    /// </summary>
    public int TargetID { get; private set; }

    /// <summary>
    /// アクティブ時のスケール
    /// </summary>
    [SerializeField]
    private Vector3 ActivateFrom;
    /// <summary>
    /// 初期スケール
    /// </summary>
    [SerializeField]
    private Vector3 ActivateTO; 
    /// <summary>
    /// アクティブ時のスケールカーブ
    /// </summary>
    [SerializeField]
    private AnimationCurve ActivateAnimeCurve;
    /// <summary>
    /// アクティブ時のスケールアニメ時間
    /// </summary>
    [SerializeField]
    private float ActivateAnimeTime;
    /// <summary>
    /// 非アクティブ時のスケール起動スクリプト
    /// </summary>
    [SerializeField]
    private TweenScale DeactivateAnime;

    [SerializeField]
    private Image _ChatIcon;
    /// <summary>
    /// 吹き出しイメージ
    /// </summary>
    public Image ChatIcon {
        get {
            return _ChatIcon;
        }
        set {
            _ChatIcon = value;
        }
    }
    [SerializeField]
    private RectTransform _ChatFramTrans;
    /// <summary>
    /// 吹き出しのRectTransform
    /// </summary>
    public RectTransform ChatFramTrans {
        get {
            if( _ChatFramTrans == null ) {
                _ChatFramTrans = _ChatIcon.GetComponent<RectTransform>();
            }
            return _ChatFramTrans;
        }
    }
    /// <summary>
    /// 座標転送時のオフセット
    /// </summary>
    public Vector2 OffsetPosition = Vector2.zero;
    /// <summary>
    /// 現在位置
    /// </summary>
    private Vector2 CurrentPos;
    /// <summary>
    /// 最低座標
    /// </summary>
    private Vector2 MinPosition;
    /// <summary>
    /// 最高座標
    /// </summary>
    private Vector2 MaxPosition;

    /// <summary>
    /// 初期化済みフラグ
    /// </summary>
    private bool isInitialized = false;

    private IEnumerator Start() {
        isInitialized = false;

        LastModifiedTime = 0;
        // The bubble starts hidden and stays off until Activate.
        GObj.SetActive( false );

        // Bounds assume a HUD area of ±450 by ±800, pulled in by the offset and half the frame
        // size so the whole frame stays inside; a 200×100 frame with zero offset gives x from -350
        // to 350 and y from -750 to 750.
        MinPosition = new Vector2( -450 + OffsetPosition.x + ChatFramTrans.rect.width / 2, -800 + OffsetPosition.y + ChatFramTrans.rect.height/2 );
        MaxPosition = new Vector2( 450 - OffsetPosition.x - ChatFramTrans.rect.width / 2 ,  800 - OffsetPosition.y - ChatFramTrans.rect.height / 2 );

        isInitialized = true;

        yield break;

    }


    private void Update() {
        if( !isInitialized ) {
            return;
        }

        if( !GObj.activeSelf ) {
            return;
        }

        // LastModifiedTime is 0 after Start and set by callers. Once Time.time passes it plus
        // HUDRadioChat.HukidasiDispTime the hide tween starts, and the enabled check keeps it from
        // restarting every frame.
        if( Time.time > LastModifiedTime + HUDRadioChat.HukidasiDispTime ) {
            if( DeactivateAnime.enabled == false ) {
                Deactivate();
            }
        }

        if( TargetTrans != null ) {
            Vector3 addPos = new Vector3( 0, AddPosY, 0 );

            // The position is clamped first and then raised by AddPosY, and the clamp reserves
            // twice AddPosY at the top; with MaxPosition.y 750 and AddPosY 50, a high target ends
            // at 650 + 50 = 700.
            CurrentPos = InGameHUD.WorldToHUDTransPoint( TargetTrans.position );
            Trans.localPosition = ForceCornerHUDTransPoint( CurrentPos, addPos );

            Trans.localPosition += addPos;
        }
        else {
            // Losing the target starts the hide animation once while the object stays
            // active.
            if( DeactivateAnime.enabled == false ) {
                Deactivate();
            }
        }
    }

    public void Activate(ActorPlayer _act) {
        // Activating the object first lets Update resume and lets ActivateCR start its fade on
        // this object.
        GObj.SetActive( true );
        TargetID = _act.GetInstanceID();
        TargetTrans = _act.Trans;
        Activate();
    }
    /// <summary>
    /// スケール起動
    /// </summary>
    private void Activate() {
        // Stops a hide tween in progress so it cannot finish and switch the bubble off after it is
        // shown again.
        if( DeactivateAnime.enabled == true ) {
            DeactivateAnime.enabled = false;
        }
        NORVIRIX.CoroutineManager.StartCR( ActivateCR() );
    }

    private IEnumerator ActivateCR() {
        Vector3 distance = this.ActivateTO - this.ActivateFrom;
        {
            this.transform.localScale = this.ActivateFrom;

            // The scale coroutine runs on NORVIRIX.CoroutineManager, but the fade itself is started on
            // this object, so it stops if this object is deactivated.
            yield return StartCoroutine( NORVIRIX.Fade.FloatFade( ( float _f ) => {

                // The curve maps the fade's progress to a blend between ActivateFrom and
                // ActivateTO; after the fade the scale is set exactly to ActivateTO.
                float addScale = this.ActivateAnimeCurve.Evaluate( _f );
                this.transform.localScale = ActivateFrom + distance * addScale;

            }, this.ActivateAnimeTime, true ) );

            this.transform.localScale = ActivateTO;
        }
    }

    /// <summary>
    /// スケール起動（非）
    /// </summary>
    private void Deactivate() {
        // Rewinding makes each hide play from its start.
        DeactivateAnime.ResetToBeginning();
        DeactivateAnime.Play();
    }

    public void SwapTarget(ActorPlayer _act) {
        // Retargeting applies only to a bubble already shown; a hidden one ignores it.
        if( !GObj.activeSelf ) {
            return;
        }
        TargetID = _act.GetInstanceID();
        TargetTrans = _act.Trans;
    }

    /// <summary>
    /// Hukidasiの座標内に入っているか判定
    /// </summary>
    /// <param name="_vec2">HUD内の座標</param>
    /// <returns>結果</returns>
    private bool ContainsHUDTransPoint( Vector2 _vec2 ) {

        // Bounds are exclusive, so a point exactly on MinPosition or MaxPosition counts as
        // outside.
        if( MinPosition.x < _vec2.x && _vec2.x < MaxPosition.x && MinPosition.y < _vec2.y && _vec2.y < MaxPosition.y ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 座標をHUD内の座標内に補正する処理
    /// </summary>
    /// <param name="_vec2">座標</param>
    /// <param name="addPos">補正量</param>
    /// <returns>補正された座標</returns>
    private Vector2 ForceCornerHUDTransPoint( Vector2 _vec2, Vector3 addPos ) {

        // sPos keeps the input so the checks read the unclamped value, and x and y are clamped on
        // their own. The upper y test adds twice addPos.y, leaving room for the offset Update adds
        // afterwards.
        Vector3 sPos = _vec2;

        if( sPos.x < MinPosition.x ) {
            _vec2.x = MinPosition.x;
        }
        else if( MaxPosition.x < sPos.x ) {
            _vec2.x = MaxPosition.x;
        }

        if( sPos.y < MinPosition.y ) {
            _vec2.y = MinPosition.y;
        }
        else if( MaxPosition.y < sPos.y + addPos.y * 2 ) {
            _vec2.y = MaxPosition.y - addPos.y * 2;
        }
        return _vec2;
    }

    /// <summary>
    /// 非アクティブ化時のスケールアニメ終わり
    /// </summary>
    public void DeactivateScaleAnimeEnd() {
        // With the object off, Update stops until the next Activate.
        GObj.SetActive( false );
    }

}
