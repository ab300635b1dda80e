/*
 * Exposes the most recently awakened instance through a static Fade method, which passes the call
 * to its FadeSystem. With no instance or fade system, it waits the same time instead, so callers
 * that yield on the result are held just as long.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 召喚演出用のフェード（インゲームのカメラ演出で使う、画面全体ではないフェード）
/// </summary>
public class SummonFade : MonoBehaviour
{
	private static SummonFade _instance;

	[SerializeField]
	private FadeSystem _FadeSys;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		// The static is cleared only if it still points here, so destroying an older instance does
		// not unset a newer one.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// 指定時間で不透明度を変える（フェードが無い時は時間だけ待つ）
	/// </summary>
	public static Coroutine Fade(float _time, float _startAlpha, float _endAlpha, Color _fadeColor)
	{
		if (_instance == null || _instance._FadeSys == null)
		{
			return NORVIRIX.CoroutineManager.StartCR(WaitCR(_time));
		}
		return _instance._FadeSys.Fade(_time, _startAlpha, _endAlpha, _fadeColor);
	}

	static IEnumerator WaitCR(float _time)
	{
		yield return new WaitForSeconds(_time);
	}
}
