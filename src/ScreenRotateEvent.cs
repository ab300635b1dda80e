/*
 * Locks the in-game HUD for a short time through one scene instance. StartEvent cancels any lock
 * still running, then starts a half-second coroutine that sets Enabled true at its start and false
 * at its end. The Enabled setter turns InGameHUD off while the flag is true. StartEvent does
 * nothing until an instance has passed Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScreenRotateEvent : MonoBehaviour
{
	[SerializeField]
	Image _FadeImage;
	public static Image FadeImage
	{
		get { return _instance._FadeImage; }
	}

	static IEnumerator EventCoroutine;

	// シングルトン
	static ScreenRotateEvent _instance = null;

	void Awake()
	{
		// このクラスのインスタンスが他に無いかチェック
		if (_instance != null) {

			// すでに他のインスタンスがあったらエラー表示
			Debug.LogError("シングルトンのスクリプト「ScreenRotateFade」が複数存在するようです。");
		}

		// インスタンスを代入
		_instance = this;
	}
	void OnDestroy()
	{
		_instance.StopAllCoroutines();
		_instance = null;
		EventCoroutine = null;
	}

	public static void StartEvent()
	{
		//ゲーム内じゃない時は何もしない
		if (!_instance) return;

		// Stopping first resets Enabled to false, so a repeated call restarts the full 0.5 s
		// instead of running two timers at once.
		if (EventCoroutine != null) {
			//現在走っているイベントを止める
			StopRotationCR(EventCoroutine);
		}

		//デバイス回転処理＆O/Rフェード処理
		EventCoroutine = StartRotationCR(0.5f);
		_instance.StartCoroutine(EventCoroutine);
	}

	//O/Rボタン等の操作を止める
	static bool _Enabled = false;
	public static bool Enabled
	{
		get{ return _Enabled; }
		private set
		{
			_Enabled = value;
			//初期化が終わっていなければ何もしない
			if(!InGameHUD.IsInitialized || InGameHUD.IsSuspended) return;

			if (value)
			{
				InGameHUD.Enabled = false;
			}
			else
			{
				InGameHUD.Enabled = true;
			}
		}
	}

	//------回転イベント処理-------
	//[入力リスポーン]ボタンから移動してきた時用に時間だけ返して終了
	static IEnumerator StartRotationCR(float _duration)
	{
		//操作を止める
		Enabled = true;

		float timeCounter = _duration;
		while (timeCounter > 0f)
		{
			yield return null;
			timeCounter -= Time.unscaledDeltaTime;
		}

		//操作を戻す
		Enabled = false;
	}
	//現在走っているコルーチンを止める
	static void StopRotationCR(IEnumerator coroutine)
	{
		//操作を戻す
		Enabled = false;

		_instance.StopCoroutine(coroutine);
	}
}
