/*
 * Plays a drama script by passing its orders one at a time to the DramaCtrl on a prefab instance.
 * LoadAndExecuteDrama loads the script, instantiates the prefab and starts ExecuteCR. ExecuteCR
 * fades in, skips orders whose ConditionID does not match the last answer and runs each remaining
 * order through ExecuteOrderCR. It then fades out, destroys the object and calls the end callback.
 * The static WaitBreak flag cuts every DramaWaitForSeconds short and is cleared before each order,
 * and a skip from DramaCtrl sets isCancel, which stops the loop and any WaitEndCR.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// ドラマの再生：スクリプト（DramaScript）の命令を上から順に DramaCtrl に渡す.
/// 命令の ID と Parameter：
///    1 待つ　　　　　1 秒
///   10 モード　　　　1 TALK / STORY, 2 切り替えの秒
///   20 背景　　　　　1 番号（0 以下は無地）, 2 切り替えの秒
///   21 画面効果　　　1 NONE / SEPIA / GRAYSCALE / SHAKE, 2 ON / OFF
///   22 モード効果　　1 ON / OFF
///  100 台詞　　　　　SpeakParam（1 名前, 2 顔, 3 left / right, 4 揃え, 5 吹き出し, 6 文, 7 設定）
///  200 スタンプ　　　SpeakParam（1 名前, 2 顔, 3 left / right, 4 アイコン番号）
///  300 選択肢　　　　1～3 選択肢の文
/// ConditionID：0 ならいつも, 1 から後は直前の選択肢でその番目を選んだときだけ実行する.
/// ExecuteWaitFlag：命令の終わり（台詞なら読み終わり）を待ってから次へ進む.
/// ExecuteWaitTime：命令の前に待つ秒（台詞とスタンプは吹き出しが出るまでの秒）.
/// </summary>
public class DramaSystem : MonoBehaviour
{
	// 命令 ID
	private const int ORDER_WAIT = 1;
	private const int ORDER_MODE = 10;
	private const int ORDER_BG = 20;
	private const int ORDER_SCREEN_EFFECT = 21;
	private const int ORDER_MODE_EFFECT = 22;
	private const int ORDER_MESSAGE = 100;
	private const int ORDER_STAMP = 200;
	private const int ORDER_SELECT = 300;

	// ドラマのプレハブ
	private const string DRAMA_PREFAB = "Drama/DramaSystem";

	// 明ける・暗転する秒
	private const float FADE_TIME = 0.5f;

	/// <summary>
	/// ドラマのファイル
	/// </summary>
	public static DramaFileManager FileManager = new DramaFileManager();

	/// <summary>
	/// 真の間はドラマの待ちをすぐ終わらせる（文字送りをボタンで終わらせたとき）
	/// </summary>
	public static bool WaitBreak = false;

	private DramaCtrl dramaCtrl = null;
	private bool isCancel = false;
	/// <summary>
	/// The 1-based number of the choice picked in the last select order. It stays 0 until a select
	/// finishes, so every order with a ConditionID above 0 is skipped before the first choice.
	/// </summary>
	private int answerNo = 0;

	/// <summary>
	/// ドラマを読んで再生する. 明けて始め、終わると暗転したままドラマを消して endCallback を呼ぶ.
	/// 空や "0" はドラマなし（すぐ endCallback）
	/// </summary>
	public static void LoadAndExecuteDrama( string id, Action endCallback )
	{
		DramaScript script = null;
		// An id that is given but not found is logged and then handled like no drama: the callback
		// runs at once and nothing is instantiated.
		if ( !string.IsNullOrEmpty( id ) && id != "0" ) {
			script = FileManager.LoadScript( id );
			if ( script == null ) {
				Debug.LogError( "ドラマがありません:" + id );
			}
		}
		if ( script == null ) {
			if ( endCallback != null ) {
				endCallback();
			}
			return;
		}

		GameObject obj = Instantiate( Resources.Load<GameObject>( DRAMA_PREFAB ) );
		DramaSystem system = obj.GetComponent<DramaSystem>();
		system.StartCoroutine( system.ExecuteCR( script, endCallback ) );
	}

	/// <summary>
	/// 時間停止中も進む待ち. WaitBreak の間はすぐ終わる
	/// </summary>
	public static IEnumerator DramaWaitForSeconds( float time )
	{
		float count = 0.0f;
		// Unscaled delta keeps counting while Time.timeScale is 0, and any time above 0 waits at
		// least one frame.
		while ( count < time && !WaitBreak ) {
			yield return null;
			count += Time.unscaledDeltaTime;
		}
	}

	//-------------------------------------------------------------
	// 再生本体
	//-------------------------------------------------------------
	private IEnumerator ExecuteCR( DramaScript script, Action endCallback )
	{
		dramaCtrl = GetComponent<DramaCtrl>();

		// DramaCtrl の準備（Start）を待つ
		yield return null;

		// スキップで止める
		dramaCtrl.cancelCallBack = () => { isCancel = true; };
		dramaCtrl.SetMode( DramaParam.MODE_ID.TALK );

		// 明ける
		yield return GlobalFade.FadeIn( FADE_TIME );

		// A skip stops the loop before the next order, but the fade out, cleanup and callback
		// below still run.
		for ( int i = 0; i < script.ScriptOrders.Length && !isCancel; i++ ) {
			DramaScript.Order order = script.ScriptOrders[i];

			// 選んだ答えの命令だけ
			if ( order.ConditionID != 0 && order.ConditionID != answerNo ) {
				continue;
			}

			// Cleared before each order, so a break asked for during one order does not cut the
			// next order's waits.
			WaitBreak = false;
			yield return StartCoroutine( ExecuteOrderCR( order ) );
		}

		// 暗転して終わる
		yield return GlobalFade.FadeOut( FADE_TIME );

		WaitBreak = false;
		// Destroy is requested before endCallback runs, and the screen is left faded out.
		Destroy( gameObject );

		if ( endCallback != null ) {
			endCallback();
		}
	}

	//-------------------------------------------------------------
	// 命令を一つ実行する
	//-------------------------------------------------------------
	private IEnumerator ExecuteOrderCR( DramaScript.Order order )
	{
		// 台詞とスタンプは待ちを吹き出しに渡す
		float wait = order.ExecuteWaitTime;
		// Message and stamp orders skip this wait; a message passes it to SetMessage instead.
		if ( wait > 0.0f && order.ID != ORDER_MESSAGE && order.ID != ORDER_STAMP ) {
			yield return DramaWaitForSeconds( wait );
		}

		switch ( order.ID ) {
		case ORDER_WAIT :
			yield return DramaWaitForSeconds( ParseFloat( order.Parameter1 ) );
			break;

		case ORDER_MODE :
			{
				// Any Parameter1 other than STORY selects TALK. A change starts only when the mode
				// differs, and then the order waits for IsChangeMode whatever ExecuteWaitFlag
				// says.
				DramaParam.MODE_ID mode = ( order.Parameter1 == "STORY" ) ? DramaParam.MODE_ID.STORY : DramaParam.MODE_ID.TALK;
				if ( mode != dramaCtrl.mode ) {
					dramaCtrl.InitChangeMode( ParseFloat( order.Parameter2 ), () => { dramaCtrl.SetMode( mode ); } );
					while ( !dramaCtrl.IsChangeMode ) {
						yield return null;
					}
				}
			}
			break;

		case ORDER_BG :
			// Unparsable text becomes 0, so a bad background number gives 0, which the header
			// treats as plain.
			dramaCtrl.ChangeBG( ParseInt( order.Parameter1 ), ParseFloat( order.Parameter2 ) );
			while ( order.ExecuteWaitFlag && !dramaCtrl.IsChangeBG ) {
				yield return null;
			}
			break;

		case ORDER_SCREEN_EFFECT :
			{
				Coroutine effect = dramaCtrl.SetScreenEffect( order.Parameter1, order.Parameter2 );
				if ( order.ExecuteWaitFlag ) {
					yield return effect;
				}
			}
			break;

		case ORDER_MODE_EFFECT :
			{
				Coroutine effect = dramaCtrl.SetModeEffect( order.Parameter1 == "ON" );
				if ( order.ExecuteWaitFlag ) {
					yield return effect;
				}
			}
			break;

		case ORDER_MESSAGE :
			dramaCtrl.SetMessage( ref order, wait );
			if ( order.ExecuteWaitFlag ) {
				yield return WaitEndCR();
			}
			break;

		case ORDER_STAMP :
			// The wait happens only when SetIcon returns true.
			if ( dramaCtrl.SetIcon( ref order, ParseInt( order.Parameter4 ) ) && order.ExecuteWaitFlag ) {
				yield return WaitEndCR();
			}
			break;

		case ORDER_SELECT :
			{
				List<string> questionList = new List<string>();
				// Empty choice texts are dropped. Texts 1 and 3 with 2 left blank become a
				// two-item list, so picking the second item gives answerNo 2.
				foreach ( string question in new string[] { order.Parameter1, order.Parameter2, order.Parameter3 } ) {
					if ( !string.IsNullOrEmpty( question ) ) {
						questionList.Add( question );
					}
				}
				// 選ぶまで待って、答えを 1 から数える
				if ( dramaCtrl.SetQuestion( ref order, questionList ) ) {
					yield return WaitEndCR();
					// answerNumber counts from 0, so picking the first choice gives 1 and the
					// ConditionID 1 orders run. If SetQuestion returns false, answerNo keeps its
					// previous value.
					answerNo = dramaCtrl.answerNumber + 1;
				}
			}
			break;

		default :
			Debug.LogWarning( "知らないドラマ命令:" + order.ID );
			break;
		}
	}

	//-------------------------------------------------------------
	// 表示中のビューが次を待つまで（スキップならすぐ）
	//-------------------------------------------------------------
	private IEnumerator WaitEndCR()
	{
		// A skip ends the wait at once, even when the view has not finished.
		while ( !isCancel && !dramaCtrl.CheckEnd() ) {
			yield return null;
		}
	}

	private static float ParseFloat( string text )
	{
		float value = 0.0f;
		// InvariantCulture reads "0.5" the same way on devices whose culture uses a decimal comma;
		// a failed parse leaves 0.
		float.TryParse( text, NumberStyles.Float, CultureInfo.InvariantCulture, out value );
		return value;
	}

	private static int ParseInt( string text )
	{
		int value = 0;
		int.TryParse( text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value );
		return value;
	}
}
