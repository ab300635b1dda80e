/*
 * Drives a single HUD gauge for guard breaking. Callers push a 0–1 value through static methods,
 * and Update animates a delayed mirror gauge and a timed break effect. GuardBreakGaugeUpdate shows
 * or hides the gauge, copies the old fill into the mirror gauge and starts its drain; a value of 0
 * or less starts the effect. The effect state lives in the static flags and StartTime, which
 * GuardBreakEffectManager reads each frame until both effect parts report an end. Every static
 * method goes through _instance, so Awake must have run on a live instance before any of them is
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//======================================================================
/// <summary>
/// ガード崩しを表示するスクリプト
/// </summary>
//======================================================================
public class HUDGuardBreakGauge : MonoBehaviour {
    /// <summary>
    /// インスタンス
    /// </summary>
    private static HUDGuardBreakGauge _instance = null;
    /// <summary>
    /// インスタンス
    /// </summary>
    public static HUDGuardBreakGauge Instance {
        get {
            return _instance;
        }
    }
    /// <summary>
    /// Values index _GuardBreakGaugeImageList, so the Inspector array must follow this order and
    /// hold at least MAX (7) entries; the effect loop walks EFFECT_BUTTON through FONT_BUTTON.
    /// </summary>
    enum ImageIndex {
        GAUGE = 0,        //ゲージ本体
        GAUGE_DELAY,      //ミラーゲージ
        BASE,             //ベース
        EFFECT_BUTTON,    //波動ビジュアル
        RED_BUTTON,       //赤ビジュアル
        CROSS_BUTTON,     //クロスビジュアル
        FONT_BUTTON,      //文字ビジュアル
        MAX
    }
    /// <summary>
    /// Filled on the first read of Trans.
    /// </summary>
    RectTransform __Trans;
    /// <summary>
    /// RectTransformの参照
    /// </summary>
    public RectTransform Trans {
        get {
            if( __Trans == null ) {
                __Trans = this.GetComponent<RectTransform>();
            }
            return __Trans;
        }
    }
    /// <summary>
    /// ゲージのビジュアルのリスト[0]にゲージ本体を入れてください
    /// </summary>
    [SerializeField]
    private Image[] _GuardBreakGaugeImageList;
    /// <summary>
    /// ゲージのビジュアルのリスト
    /// </summary>
    public Image[] GuardBreakGaugeImageList {
        get {
            return _GuardBreakGaugeImageList;
        }
    }

    /// <summary>
    /// Shown by StartGuardBreakEffect and hidden by GuardBreakEffectManager when the effect ends.
    /// </summary>
    [SerializeField]
    private GameObject _GuardBreakAnimeObj;
    public GameObject GuardBreakAnimeObj {
        get {
            return _GuardBreakAnimeObj;
        }
    }

    // ポップアップフラグ
    private bool PopupFlag = false;

    /// <summary>
    /// ゲージのオフセット座標
    /// </summary>
    [SerializeField]
    private Vector3 _GuardBreakGaugeOffset;
    /// <summary>
    /// ゲージのオフセット座標
    /// </summary>
    public Vector3 GuardBreakGaugeOffset {
        get {
            return _GuardBreakGaugeOffset;
        }
    }

    // ゲージの遅延カウントフラグ
    private bool GaugeDelayCountFlag = false;

    // ゲージの差分
    private float GaugeDifference = 0.0f;

    //ガード崩し専用スケール付きエフェクト動作時間（秒）
    private float GuardBreakEffectScaleTime = 0.3f;
    //ガード崩し専用スケール付きエフェクトのスケール最大値
    private float GuardBreakEffectMaxScale = 5.0f;
    //ガード崩し専用スケール付きエフェクトのスケール最小値
    private float GuardBreakEffectMinScale = 1.0f;
    //ガード崩し専用スケール付きエフェクトの停留時間（秒）
    private float GuardBreakEffectEndStundby = 5.0f;
    //ガード崩しターゲットクロスエフェクト動作時間（秒）
    private float GuardBreakCrossScaleTime = 0.2f;
    //ガード崩しターゲットクロスエフェクトのスケール最大値
    private float GuardBreakCrossMaxScale = 5.0f;
    //ガード崩しターゲットクロスエフェクトのスケール最小値
    private float GuardBreakCrossMinScale = 1.0f;
    //ガード崩しターゲットクロスエフェクトの停留時間（秒）
    private float GuardBreakCrossEndStundby = 5.0f;

    //初期化済みフラグ
    private bool isInitialized = false;
    //ユニットステータスが設定されたことを通知するフラグ
    private bool _isSetStatus = false;
    //ユニットステータスが設定されていることを利用者が取得・設定するプロパティ
    public bool IsSetStatus {
        get {
            // Reads and writes the singleton's field rather than this object's own, so every
            // instance sees the value held by _instance; GuardBreakGaugeUpdate ignores input until
            // it is true.
            return _instance._isSetStatus;
        }
        set {
            _instance._isSetStatus = value;
        }
    }
    //ガード崩しの終了フラグ
    public static bool GuardBreakEndFlag = false;
    //ガード崩しの開始時間
    private float StartTime;
    //ガード崩しエフェクトフラグ
    public static bool GuardBreakEffectFlag = false;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake() {
        // A second instance only logs an error and still replaces _instance, so the latest Awake
        // wins.
        if( _instance != null ) {
            Debug.LogError( "シングルトンのスクリプト「HUDGuardBreakGauge」が複数存在するようです。" );
        }
        _instance = this;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Start() {

        // The gauge starts full and the gauge, mirror and base images start hidden, until a value
        // below 1 or a popup shows them.
        isInitialized = false;

        // ゲージの遅延カウントフラグ
        GaugeDelayCountFlag = false;

        // ゲージの差分
        GaugeDifference = 0.0f;

        // ゲージ初期化
        GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].fillAmount = 1.0f;
        // ゲージビジュアル非表示
        GuardBreakButtonSet( false );

        isInitialized = true;

        yield break;
    }

    //======================================================================
    /// <summary>
    /// 更新処理
    /// </summary>
    //======================================================================
    private void Update() {

        // Update does nothing until Start has set the gauge up.
        if( !isInitialized ) {
            return;
        }
        // ゲージ遅延更新
        GaugeDelayUpdate();
        // ガード崩しエフェクト
        GuardBreakEffectManager();

    }

    /// <summary>
    /// 破棄処理
    /// </summary>
    private void OnDestroy() {
        // Destroys the GameObject held by _instance, which may be this one, before clearing the
        // reference.
        if( _instance != null ) {
            Destroy( _instance.gameObject );
        }
        _instance = null;
    }

    //======================================================================
    /// <summary>
    /// ゲージ遅延更新処理
    /// </summary>
    //======================================================================
    private void GaugeDelayUpdate() {

        // Runs only while a drop from GuardBreakGaugeUpdate is pending. The mirror gauge drains at
        // 0.5 fill per second, so going from 0.8 down to a main fill of 0.4 takes about 0.8 s. The
        // stop test uses the fill read before this frame's decrease, so the mirror can sit one
        // frame's step below the main gauge before it is set equal to it.
        if( !GaugeDelayCountFlag ) {
            return;
        }

        // 本体ゲージ
        float gaugeValue = GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].fillAmount;
        // 遅延ゲージ
        float gaugeDelayValue = GuardBreakGaugeImageList[(int)ImageIndex.GAUGE_DELAY].fillAmount;

        // ゲージ減少
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE_DELAY].fillAmount -= Time.deltaTime * 0.5f;

        // 本体と同じ量になったら動かなくする
        if( gaugeValue >= gaugeDelayValue ) {
            // 反映終了
            GaugeDelayCountFlag = false;
            // 本体の量に合わせる
            _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE_DELAY].fillAmount = gaugeValue;
        }
    }

    /// <summary>
    /// ポップアップ処理
    /// </summary>
    /// <param name="_popup">True = ポップアップ</param>
    public static void GuardBreakGaugePopup( bool _popup ) {

        // With no gauge image the call returns before PopupFlag is changed.
        if( _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE] == null ) {
            return;
        }

        // Read by GuardBreakGaugeUpdate. Passing false hides nothing here; the gauge stays up
        // until an update with a value of 1 or more arrives.
        _instance.PopupFlag = _popup;

        if( _popup ) {
            GuardBreakButtonSet( true );
        }
    }

    //======================================================================
    /// <summary>
    /// ゲージの更新
    /// </summary>
    //======================================================================
    public static void GuardBreakGaugeUpdate( float _parsent,Transform _trans ) {
        // Updates are dropped until IsSetStatus has been set to true.
        if( !_instance._isSetStatus ) {
            return;
        }

        if( _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE] == null ) {
            return;
        }

        // 0 <= 値 <= 1 
        if( _parsent < 1.0f && !_instance.PopupFlag ) {
            // A value below 1 shows the gauge even when no popup is active.
            Color col = _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].color;
            _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].color = col;

            col = _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE_DELAY].color;
            _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE_DELAY].color = col;

            GuardBreakButtonSet( true );
        }
        else if( _instance.PopupFlag ) {
            // 本体を不透明に
            Color col = _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].color;
            // Popup case: the main gauge is made fully opaque and shown whatever the value.
            col.a = 1.0f;
            _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].color = col;

            GuardBreakButtonSet( true );


        }
        else if( !_instance.PopupFlag ) {

            // A value of 1 or more with no popup hides the gauge and returns before the fills, the
            // drain or the effect are touched.
            GuardBreakButtonSet( false );
            return;
        }

        // ゲージ遅延カウント開始
        _instance.GaugeDelayCountFlag = true;

        // ゲージ遅延
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE_DELAY].fillAmount
            = _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].fillAmount;
        // ゲージ本体
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].fillAmount = _parsent;

        // ガード崩しが発動したら
        if( _parsent <= 0.0f ) { 
            // The mirror gauge was just given the previous main fill, so going from 0.6 to 0.0
            // leaves the mirror at 0.6 to drain while the effect starts. StartGuardBreakEffect
            // returns at once if an effect is already running.
            StartGuardBreakEffect();
        }

        _instance.GaugeDifference = _parsent;
    }

    //======================================================================
    /// <summary>
    /// ボタンを表示または非表示にする
    /// </summary>
    //======================================================================
    private static void GuardBreakButtonSet( bool _active ) {
        // Switches only the gauge, mirror and base images; the effect images are handled by
        // StartGuardBreakEffect and GuardBreakEffectManager.
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].gameObject.SetActive( _active );
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE_DELAY].gameObject.SetActive( _active );
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.BASE].gameObject.SetActive( _active );
    }

    /// <summary>
    /// ガード崩しモーションが終了
    /// </summary>
    public static void GuardBreakMotionEnd() {
        // Set only while an effect runs, so that effect can end on the next Update; a motion end
        // with no effect running cannot cut the next one short.
        GuardBreakEndFlag = GuardBreakEffectFlag;

        // With IsSetStatus true and no popup this hides the gauge and returns; with a popup it
        // runs a normal update to 1. The next lines then force both fills full and hide the gauge
        // in either case, so the next drop starts from a full bar.
        HUDGuardBreakGauge.GuardBreakGaugeUpdate( 1.0f ,null);
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE_DELAY].fillAmount = 1.0f;
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.GAUGE].fillAmount = 1.0f;

        GuardBreakButtonSet( false );
    }

    /// <summary>
    /// ガード崩し演出中フラグを外部に渡す
    /// </summary>
    public static bool GetGuardBreakFlag() {
        return GuardBreakEffectFlag;
    }

    /// <summary>
    /// ガード崩しスケール付きエフェクトの更新処理
    /// </summary>
    private void GuardBreakEffectManager() {
        // isEnd starts true and is ANDed with both parts, so the effect ends only when the cross
        // and the wave part both report an end in the same frame. The non-short-circuit &= calls
        // both each frame, so both keep animating. While GuardBreakEffectFlag is false both return
        // false and nothing is hidden.
        bool isEnd = true;
        isEnd &= GuardBreakCrossUpdate();
        isEnd &= GuardBreakEffectUpdate();
        
        if(isEnd ) {
            // Hides the images from EFFECT_BUTTON to FONT_BUTTON (indices 3 to 6). Clearing both
            // static flags lets the next StartGuardBreakEffect run and keeps an old end request
            // from cutting it short.
            for(int i = (int)ImageIndex.EFFECT_BUTTON; i < (int)ImageIndex.MAX; i++) {
                GuardBreakGaugeImageList[i].gameObject.SetActive( false );
            }
            GuardBreakAnimeObj.SetActive( false );
            GuardBreakEffectFlag = false;
            GuardBreakEndFlag = false;
        }
    }

    /// <summary>
    /// ガード崩し専用のスケール付きエフェクト表示更新
    /// </summary>
    private bool GuardBreakEffectUpdate() {
        // When no effect runs this reports "not ended", which keeps the manager's hiding branch
        // idle.
        if(!GuardBreakEffectFlag ) {
            return false;
        }
        //現在の時間を秒に変換
        float currentDiffTime = (Time.unscaledTime- StartTime);
        // Scale grows linearly from the min to the max over GuardBreakEffectScaleTime: at 0.15 s
        // nowTime is 0.5 and the scale is 4 × 0.5 + 1 = 3.
        float nowTime = currentDiffTime / GuardBreakEffectScaleTime;
        //スケール量を取得
        float maxScaleDiff = GuardBreakEffectMaxScale - GuardBreakEffectMinScale;
        //スケール量の割合をスケールに変換
        float nowScale = maxScaleDiff * nowTime + GuardBreakEffectMinScale;

        //アニメーション（Alpha）の時間を秒に変換
        float nowEndTime = (Time.unscaledTime - StartTime);
        // Alpha falls from 1 to 0 over the same 0.3 s and is clamped to 0–1, so at 0.15 s it is
        // 0.5 and after 0.3 s it stays 0.
        float nowEndAnimaTime = nowEndTime / GuardBreakEffectScaleTime;
        //　下限値補正
        if( nowEndAnimaTime < 0.0f) {
            nowEndAnimaTime = 0.0f;
        }
        //　上限値補正
        if(nowEndAnimaTime > 1.0f) {
            nowEndAnimaTime = 1.0f;
        }
        //アニメーション（Alpha）の値
        float nowEndAnimaValue = 1.0f- nowEndAnimaTime;
        //アニメーション（Alpha）の差分
        Color col = GuardBreakGaugeImageList[(int)ImageIndex.EFFECT_BUTTON].color;
        col.a = nowEndAnimaValue;

        //スケールの値が最大値を超えていたら最大値に補正
        if(nowScale > GuardBreakEffectMaxScale) {
            // After 0.3 s the scale holds at 5, which is what the end test below checks.
            nowScale = GuardBreakEffectMaxScale;
        }
        //カラー設定
        GuardBreakGaugeImageList[(int)ImageIndex.EFFECT_BUTTON].color = col;
        GuardBreakGaugeImageList[(int)ImageIndex.EFFECT_BUTTON].rectTransform.localScale = new Vector3( nowScale, nowScale, 1.0f );

        //終了処理
        if(nowScale >= GuardBreakEffectMaxScale) {
            // Once fully grown, this part ends 5 + 0.3 = 5.3 s after StartTime, or at once when
            // GuardBreakMotionEnd has set GuardBreakEndFlag.
            float nowEndBreakTime = GuardBreakEffectEndStundby+ GuardBreakEffectScaleTime;
            if(nowEndBreakTime < currentDiffTime || GuardBreakEndFlag) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ガード崩しカーソルの更新
    /// </summary>
    private bool GuardBreakCrossUpdate() {
        // As in the wave part, no running effect counts as "not ended".
        if( !GuardBreakEffectFlag ) {
            return false;
        }
        //現在の時間を秒に変換
        float currentDiffTime = ( Time.unscaledTime - StartTime );
        // The cross shrinks from max to min over GuardBreakCrossScaleTime: at 0.1 s nowTime is 0.5
        // and the scale is 3; at 0.2 s it reaches 1.
        float nowTime = 1.0f - ( currentDiffTime / GuardBreakCrossScaleTime );
        //スケール量を取得
        float maxScaleDiff = GuardBreakCrossMaxScale - GuardBreakCrossMinScale;
        //スケール量の割合をスケールに変換
        float nowScale = maxScaleDiff * nowTime + GuardBreakCrossMinScale;

        //アニメーション（Alpha）の時間を秒に変換
        float nowEndTime = ( Time.unscaledTime - StartTime );
        // Alpha rises from 0 to 1 on GuardBreakEffectScaleTime (0.3 s) rather than the cross's 0.2
        // s, so at 0.1 s alpha is about 0.33 while the scale is already 3.
        float nowEndAnimaTime = nowEndTime / GuardBreakEffectScaleTime;
        //　下限値補正
        if( nowEndAnimaTime < 0.0f ) {
            nowEndAnimaTime = 0.0f;
        }
        //　上限値補正
        if( nowEndAnimaTime > 1.0f ) {
            nowEndAnimaTime = 1.0f;
        }
        //アニメーション（Alpha）の値
        float nowEndAnimaValue = nowEndAnimaTime;
        //アニメーション（Alpha）の差分
        Color col = GuardBreakGaugeImageList[(int)ImageIndex.CROSS_BUTTON].color;
        col.a = nowEndAnimaValue;

        //スケールの値が最小値を下回っていたら最小値に補正
        if( nowScale < GuardBreakCrossMinScale ) {
            // After 0.2 s the scale stays at 1, which the end test below needs.
            nowScale = GuardBreakCrossMinScale;
        }

        //スケール設定
        Vector3 scale = new Vector3( nowScale, nowScale,1.0f);
        GuardBreakGaugeImageList[(int)ImageIndex.CROSS_BUTTON].rectTransform.localScale = scale;
        GuardBreakGaugeImageList[(int)ImageIndex.CROSS_BUTTON].color = col;

        //終了処理
        if( nowScale <= GuardBreakCrossMinScale ) {
            // This part ends 5 + 0.2 = 5.2 s after start or on GuardBreakEndFlag; the manager
            // still waits for the wave part, so without the flag the effect lasts past 5.3 s.
            float nowEndBreakTime = GuardBreakCrossEndStundby + GuardBreakCrossScaleTime;
            if( nowEndBreakTime < currentDiffTime || GuardBreakEndFlag ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ガード崩しスケール付きエフェクトの開始処理
    /// </summary>
    public static void StartGuardBreakEffect() {
        // A running effect is not restarted, so StartTime and its timing are kept.
        if(GuardBreakEffectFlag ) {
            return;
        }

        GuardBreakEffectFlag = true;
        // Unscaled time keeps the effect timing running even when Time.timeScale is slowed or 0.
        _instance.StartTime = Time.unscaledTime;
        // Enables the anime object and four effect images, all of which the manager hides again at
        // the end.
        _instance.GuardBreakAnimeObj.SetActive( true );
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.EFFECT_BUTTON].gameObject.SetActive( true );
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.CROSS_BUTTON].gameObject.SetActive( true );
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.RED_BUTTON].gameObject.SetActive( true );
        _instance.GuardBreakGaugeImageList[(int)ImageIndex.FONT_BUTTON].gameObject.SetActive( true );
    }
}
