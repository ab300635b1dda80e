/*
 * Fades a loading display in and out through a CanvasGroup. Show turns the group's object on and
 * fades alpha to 1 over 0.2 s, while End fades it to 0 and then turns the object off. Each stops
 * running coroutines first. The second Show overload also arms a frame countdown in Update that
 * calls End and then a callback when it runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//======================================================================
/// <summary>
/// ローディングアイコン表示
/// </summary>
//======================================================================
public class HUDLoadingAnimetion : MonoBehaviour {
    //ローディングアイコン表示オブジェクトの参照
    [SerializeField]
    private GameObject AnimetionObj;

    /// <summary>
    /// 初期化済みフラグ
    /// </summary>
    private bool isInitialized = false;

    //フェード用のグループを参照
    [SerializeField]
    private CanvasGroup Group;
    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Start() {

        isInitialized = false;
	
        isInitialized = true;

        yield break;
    }

    //自己終了時間（フレーム）
    int AutoCloseTimer = 0;
    //自己終了処理
    bool AutoClose  = false;
    //自己終了後のコールバック関数
    System.Action TimeOutCallBack = null;

	//======================================================================
    /// <summary>
    /// 更新処理
    /// </summary>
	//======================================================================
    private void Update() {

        //初期化処理が終わっていない
        if( !isInitialized ) {
            return;
        }
        //オートクローズの設定が有効か判定
        if( AutoClose ) {
            //時間オーバーしていないか
            if( AutoCloseTimer > 0 ) {
                // The timer counts frames, not seconds: Show(60, cb) decrements for 60 Updates and
                // ends on the 61st. The callback is copied before End because End clears
                // TimeOutCallBack.
                AutoCloseTimer--;
            }
            else
            {
                //終了前にコールバック関数を退避
                System.Action callBack = TimeOutCallBack;
                //終了させる
                End();
                //オートクローズを無効に
                AutoCloseTimer = 0;
                // These clear before the callback, so a new timeout set by Show in the callback is kept.
                TimeOutCallBack = null;
                AutoClose = false;
                //コールバック関数の実行
                callBack?.Invoke();
            }
        }
    }

    //======================================================================
    /// <summary>
    /// 
    /// ローディングを表示する処理開始
    /// 
    /// </summary>
    //======================================================================
    public void Show() {
        //表示時間(秒)
        float time = 0.2f;

        // Stopping coroutines cancels a running FadeIn, whose trailing SetActive(false) would
        // otherwise hide the group after this show.
        StopAllCoroutines();
        StartCoroutine(FadeOut(time, Group));
    }

    //======================================================================
    /// <summary>
    /// 
    /// ローディングを表示する処理開始
    /// 
    /// </summary>
    //======================================================================
    public void Show(int _autoEndFlame,System.Action _timeOutCallBack) {
        // Calling this again restarts the countdown with the new frame count. A null callback is
        // replaced by one that only logs, so the timeout path always has something to invoke.
        AutoCloseTimer = _autoEndFlame;
        if(_timeOutCallBack == null) {
            TimeOutCallBack = delegate {
                Debug.Log( "Called default Consume Scceeded Delegate" );
            };
        }
        else {
            TimeOutCallBack = _timeOutCallBack;
        }
        AutoClose = true;

        //表示時間(秒)
        float time = 0.2f;

        StopAllCoroutines();
        StartCoroutine( FadeOut( time ,Group) );
    }




    //======================================================================
    /// <summary>
    /// 
    /// ローディングを見えなくする処理開始
    /// 
    /// </summary>
    //======================================================================
    public void End() {
        // Clearing the auto-close state means a countdown armed by Show cannot fire after a manual
        // End.
        AutoCloseTimer = 0;
        TimeOutCallBack = null;
        AutoClose = false;
        //表示時間(秒)
        float time = 0.2f;

        // Any running fade is stopped first, so only one fade changes alpha at a time.
        StopAllCoroutines();
        StartCoroutine( FadeIn( time ,Group) );
    }

    //======================================================================
    /// <summary>
    /// 
    /// ローディングを見えるようにする処理
    /// 
    /// </summary>
    //======================================================================
    public IEnumerator FadeOut( float _time ,CanvasGroup _group) {

        CanvasGroup group = _group;
        //ベースが見えないようにしなくてはならない
        Group.gameObject.SetActive(true);

        // The group's object is switched on before the 0 to 1 fade so the fade is visible;
        // activation uses the Group field while the fade uses the parameter.
        yield return StartCoroutine(FadeCR(0, 1, _time, group));
    }

    //======================================================================
    /// <summary>
    /// 
    /// ローディングを見えなくする処理
    /// 
    /// </summary>
    //======================================================================
    public IEnumerator FadeIn( float _time ,CanvasGroup _group) {

        yield return StartCoroutine(FadeCR(1, 0, _time, _group));
        // Reached only if the fade finishes; a Show that stops coroutines first leaves the object
        // active.
        Group.gameObject.SetActive(false);
    }

	//======================================================================
    /// <summary>
    /// 
    /// ローディングの時間制御
    /// 
    /// </summary>
	//======================================================================
    private IEnumerator FadeCR( float _startAlpha , float _targetAlpha , float _time ,CanvasGroup _group) {

        CanvasGroup group = _group;
        // The start alpha is set at once so the fade begins from a known value even after an
        // interrupted fade; QuadOut easing changes alpha fast at first and slowly near the end.
        group.alpha = _startAlpha;

        yield return StartCoroutine( NORVIRIX.Fade.FloatFade( ( float _f ) => {

            group.alpha = NORVIRIX.Fade.Lerp( _startAlpha , _targetAlpha, _f, NORVIRIX.Easing.QuadOut );

        } , _time , true ) );
    }
}
