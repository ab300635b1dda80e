using System.Collections;
using UnityEngine;
using System;
public class GlobalFade : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; every static member reads it, so they need a live
    /// GlobalFade in the scene.
    /// </summary>
    private static GlobalFade _instance;

    [SerializeField]
    private FadeSystem _FadeSys;
    public static FadeSystem FadeSys
    {
        get{ return _instance._FadeSys; }
    }

    private void Awake()
    {
        // A second instance only logs an error and then still replaces the first as the shared
        // instance.
        if( _instance != null ){ Debug.LogError( "シングルトンのスクリプト「GlobalFade」が複数存在するようです。" ); }

        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Overloads without a color fade in black.
    /// </summary>
    public static Coroutine Fade ( float _time, float _startAlpha, float _endAlpha, Action _callBack = null )
    {
        return _instance.StartCoroutine ( FadeCR ( _time, _startAlpha, _endAlpha, Color.black, _callBack ) );
    }

    public static Coroutine Fade ( float _time, float _startAlpha, float _endAlpha, Color _fadeColor, Action _callBack = null )
    {
        return _instance.StartCoroutine ( FadeCR ( _time, _startAlpha, _endAlpha, _fadeColor, _callBack ) );
    }

    /// <summary>
    /// Fade-out runs alpha 0 to 1, and fade-in runs 1 to 0.
    /// </summary>
    public static Coroutine FadeOut ( float _time, Action _callBack = null )
    {
        return _instance.StartCoroutine ( FadeCR ( _time, 0.0f, 1.0f, Color.black, _callBack ) );
    }

    public static Coroutine FadeOut ( float _time, Color _fadeColor, Action _callBack = null )
    {
        return _instance.StartCoroutine ( FadeCR ( _time, 0.0f, 1.0f, _fadeColor, _callBack ) );
    }

	public static Coroutine FadeIn ( float _time,Action _callBack =null )
	{
        return _instance.StartCoroutine ( FadeCR ( _time, 1.0f, 0.0f, Color.black, _callBack ) );
    }

    public static Coroutine FadeIn ( float _time, Color _fadeColor, Action _callBack = null )
    {
        return _instance.StartCoroutine ( FadeCR ( _time, 1.0f, 0.0f, _fadeColor, _callBack ) );
    }

    private static IEnumerator FadeCR ( float _time, float _startAlpha, float _endAlpha, Color _FadeColor, Action _callBack )
    {
        IsFading        = true;
        IsFadeOuted     = false;
        // UI events stay off for the whole fade, and they stay off afterwards if the screen ends
        // covered.
        EventSystemUtil.UIEventEnabled_GlobalFade   = false;

		// The coroutine waits here until FadeSys finishes.
		yield return FadeSys.Fade( _time, _startAlpha, _endAlpha, _FadeColor ) ;

        IsFading = false;
        // An end alpha of 1.0 counts as faded out and keeps UI events off; an end alpha of 0.5 or
        // 0 turns them back on.
        if ( _endAlpha < 0.999f ) 
        { 
            EventSystemUtil.UIEventEnabled_GlobalFade   = true;
            IsFadeOuted     = false;
        }
        else
        {
            IsFadeOuted     = true; 
        }


        // The callback runs only after the flags are updated, so it sees the final state.
        if ( _callBack != null ) { _callBack (); }
    }

    /// <summary>
    /// If fades overlap, the first one to finish sets this to false.
    /// </summary>
    public static bool IsFading{ get; private set; }
    public static bool IsFadeOuted{ get; private set;}
}
