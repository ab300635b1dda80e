using System.Collections;
using UnityEngine;

namespace NORVIRIX
{
	/// <summary>
	/// コルーチンを起動するスタティッククラス
	/// </summary>
	public class CoroutineManager : MonoBehaviour
	{
		/// <summary>
		/// スタティックなインスタンス
		/// </summary>
		private static CoroutineManager __instance;

		/// <summary>
		/// ゲームオブジェクト
		/// </summary>
		private static GameObject __GObj;

		/// <summary>
		/// コルーチンを実行するためのインスタンスを作成取得
		/// </summary>
		private static CoroutineManager instance
		{
			get
			{
				// Unity's null check is also true for a destroyed component, so a new host object
				// is built after the old one is destroyed.
				if ( __instance == null )
				{
					// モノビヘイビアをつけたゲームオブジェクトを作る
					var _o = new GameObject( "_CoroutineManager" );
					// Keeps coroutines started through StartCR running across scene changes.
					DontDestroyOnLoad( _o );
					__instance = _o.AddComponent<CoroutineManager>();
				}

				return __instance;
			}
		}

		/// <summary>
		/// 破棄されたらスタティック変数をクリア
		/// </summary>
		private void OnDestroy()
		{
			// Clearing this lets the next access build a fresh host instead of using a dead one.
			__instance = null;
		}

		/// <summary>
		/// ゲームオブジェクト
		/// </summary>
		private static GameObject GObj
		{
			get
			{
				// __GObj is not cleared in OnDestroy. Unity's null check on a destroyed GameObject
				// sends it back to instance for a new one.
				if ( __GObj == null )
				{
					__GObj = instance.gameObject;
				}

				return __GObj;
			}
		}

		/// <summary>
		/// コルーチン開始
		/// </summary>
		public static Coroutine StartCR( IEnumerator _routine )
		{
			return instance.StartCoroutine( _routine );
		}

		/// <summary>
		/// 停止可能なコルーチン開始
		/// </summary>
		public static CoroutineExecuter StartCR_Stoppable( IEnumerator _routine )
		{
			// 実行用のモノビヘイビアを GObj に追加する
			var _executer = GObj.AddComponent<CoroutineExecuter>();

			// コルーチンを実行
			_executer.StartCoroutine( _executer.ExecCRAndDie( _routine ) );
			// Each call adds its own component, so StopCRs on the returned one stops only this
			// routine.
			return _executer;
		}
	}
}
