/*
 * Keeps one scene-wide dimming mask behind a static instance and fades its black Image between
 * alpha 0 and 0.8 with coroutines. FadeOut and FadeIn alternate through the _IsFade flag, while
 * Fade runs any alpha range without touching it. Awake must have run before the static fade calls,
 * since they read _instance without a check.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class PopUpMaskFade : MonoBehaviour {
	//シングルトン
	static PopUpMaskFade _instance;

	[SerializeField] private Image _MaskFadeImage;
	static Image MaskFadeImage { get { return _instance._MaskFadeImage; } }

	bool _IsFade;
	public static bool IsFade { get { return _instance._IsFade; }}

	void Awake ()
	{
		// A second instance only logs the error; it still replaces the first as the instance.
		if( _instance != null ){
			//エラー
			Debug.LogError("シングルトンのスクリプト「PopupMaskFade」が複数存在するようです。");
			// ランタイムエラーの場合は動きが停止してしまうので、IDE上でスクリプトの修正が必要
			// エラーがつぶれてしまってハマったので、とりあえずlogでエラー表記
		}
		_instance = this;
	}

	void OnDestroy ()
	{
		if( _instance == this ){
			//後処理
			GameObject.Destroy (_instance.gameObject);
			_instance = null;
		}
	}

	//便利関数
	public static Coroutine Fade( float _time, float _startAlpha, float _endAlpha, Action _callBack=null ){
		// Fade takes the time first, while FadeCR takes the two alphas first.
		return _instance.StartCoroutine( FadeCR( _startAlpha, _endAlpha, _time, _callBack ) );
	}

	/// <summary>
	/// Returns null without fading when already dimmed, so repeated calls do not restart the fade;
	/// FadeIn does the same in reverse.
	/// </summary>
	public static Coroutine FadeOut( float _time, Action _callBack=null  ){
		if( _instance._IsFade )
			return null;

		_instance._IsFade = true;
		return _instance.StartCoroutine( FadeCR( 0, 0.8f, _time, _callBack ) );
	}

	public static Coroutine FadeIn( float _time, Action _callBack=null  ){
		if( !_instance._IsFade )
			return null;
		_instance._IsFade = false;
		return _instance.StartCoroutine( FadeCR( 0.8f, 0f, _time, _callBack ) );
	}

	static IEnumerator FadeCR( float _startAlpha, float _targetAlpha, float _time, Action _callBack ){
		MaskFadeImage.enabled = true;
		MaskFadeImage.color = new Color(0f, 0f, 0f, _startAlpha);
		yield return _instance.StartCoroutine(NORVIRIX.Fade.FloatFade((_f) => MaskFadeImage.color = new Color(0, 0, 0, NORVIRIX.Fade.Lerp(_startAlpha, _targetAlpha, _f, NORVIRIX.Easing.QuadOut)), _time, true));
		// Hides the Image once it ends transparent, so it is no longer drawn.
		if (_targetAlpha < 0.001f) {
			MaskFadeImage.enabled = false;
		}
		if (_callBack != null)
			_callBack ();
	}

	public static void SetMaskPosition()
	{
		if (_instance == null)
			return;

		int maxSibling = _instance.transform.parent.childCount;
		// Puts the mask second from last among its siblings, just under the topmost one: with 5
		// children it moves to index 3.
		if (maxSibling >= 2)
		{
			_instance.transform.SetSiblingIndex( maxSibling - 2 );
		}

	}
		

}
