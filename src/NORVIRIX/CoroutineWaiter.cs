/*
 * Tracks coroutines registered under numbered lines so other coroutines can wait until one line,
 * or all lines, hold no registrations. Callers register a Coroutine under a line, keep the
 * returned random key, and unregister with that same line and key when the work ends. The wait
 * methods poll once per frame and finish after two empty checks one frame apart. The stored
 * Coroutine handles are never inspected, so waiting depends only on registrations, not on whether
 * the coroutines are still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// !! 1ラインに複数の C0 を登録できる
/// !! 登録されてないと WaitCoroutine はソッコーで解放される
/// </summary>

namespace NORVIRIX
{
	public class CoroutineWaiter
	{
		// ハッシュを持っているコルーチンを行単位で保持する（コルーチンの登録はこれまでどおり）
		// key: 複数のコルーチン一行で分かれて動く --- value: ハッシュとコルーチンで一緒に動く
		private Dictionary<int,Dictionary<uint,Coroutine>> Coroutines = new Dictionary<int,Dictionary<uint,Coroutine>>();

		// デバッグフラグ
		private bool IsDebug;

		// 管理名称（デフォルト）
		private string DebugName = string.Empty;

		// デバッグのモード設定
		public CoroutineWaiter()
		{
			DebugName = string.Empty;
			IsDebug = false;
		}

		// デバッグのモード設定
		public CoroutineWaiter( string _name )
		{
			DebugName = _name;
			IsDebug = true;
		}

		// 32bit 以内ハッシュキーを作成する
		public static uint MakeHash32(){
			// Range with int bounds excludes the upper bound, so keys run from 0 to int.MaxValue -
			// 1.
			return (uint)UnityEngine.Random.Range( 0, int.MaxValue );
		}

		/// <summary>
		/// コルーチンの登録
		/// </summary>
		public uint RegistCoroutine( int _routineLine, Coroutine _routine )
		{
			// Keys are random, not unique: if the drawn value already exists in this line, the
			// Dictionary.Add below throws.
			var _hash32 = MakeHash32();

			// ログ
			if ( IsDebug )
			{
				Debug.Log( "CoroutineWaiter " + DebugName + " added:" + _hash32 );
			}

			// キーがないなら辞書型をつくる
			if( !Coroutines.ContainsKey( _routineLine ) )
			{
				Coroutines.Add( _routineLine, new Dictionary<uint,Coroutine>() );
			}

			// キーにハッシュとコルーチンを登録
			Coroutines[ _routineLine ].Add( _hash32, _routine );

			return _hash32;
		}

		/// <summary>
		/// コルーチンの排除
		/// </summary>
		public void UnRegistCoroutine( int _routineLine, uint _hashKey )
		{
			// 指定キーが辞書型に存在しない場合
			if ( !Coroutines.ContainsKey( _routineLine ) )
			{	// ログ
				// Only a missing line warns; removing an unknown key from an existing line does
				// nothing and, in debug mode, still logs success.
				Debug.LogWarning( "CoroutineWaiter " + DebugName + " remove failed:" + _hashKey );

				// 除外して抜ける
				return;
			}

			// ログ
			if ( IsDebug )
			{
				Debug.Log( "CoroutineWaiter " + DebugName + " removed succesfully:" + _hashKey );
			}

			// キーにハッシュとコルーチンを除外
			Coroutines[ _routineLine ].Remove( _hashKey );
		}

		// すべてのコルーチンを破棄（再生途中でも）
		public void ClearAllRegistedCoroutines(){
			// Drops every registration without stopping any coroutine; pending waits then end
			// within two frames.
			Coroutines.Clear();
		}

		/// <summary>
		/// コルーチンキーが解放されるまで待つコルーチン
		/// </summary>
		public IEnumerator WaitCoroutine( int _routineLine )
		{
			// デバッグログ
			if ( IsDebug )
			{ Debug.Log( DebugName + " Waiting:" ); }

			while( true )
			{
				// 存在を確認、なかったら
				var _c = GetCoroutine( _routineLine );
				// A single empty check is not enough: a registration made during the next frame
				// keeps the wait alive.
				if ( _c == null )
				{
					// 1フレーム待ってみる
					yield return null;

					// 1フレーム以上待っても再取得できなかったら成仏
					if ( GetCoroutine( _routineLine ) == null )
					{
						// コルーチンの消滅を検知したとき成仏
						yield break;
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// すべてのコルーチンがきえるまで待つコルーチン
		/// </summary>
		public IEnumerator WaitCoroutine_All()
		{
			while( true )
			{
				// 存在を確認、なかったら
				var _c = GetAnyCoroutine();
				if ( _c == null )
				{
					// 1フレーム待ってみる
					yield return null;

					// 1フレーム以上待っても再取得できなかったら成仏
					if ( GetAnyCoroutine() == null )
					{
						// コルーチンの消滅を検知したとき成仏
						yield break;
					}
				}

				yield return null;
			}
		}

		#region プライベート

		/// <summary>
		/// 最初のコルーチンを取得する。
		/// </summary>
		private Coroutine GetPrimalCoroutine( int _routineLine )
		{
			// 行にコルーチンがないなら
			if ( Coroutines[ _routineLine ].Keys.Count == 0 ){
				return null;
			}

			// 最初のコルーチンを取得
			uint _firstCoroutineContainerHash = 0;
			// Takes whatever key the dictionary enumerates first; the caller must already have
			// checked that the line exists, or the indexer throws.
			foreach( uint _key in Coroutines[ _routineLine ].Keys )
			{
				_firstCoroutineContainerHash = _key;
				break;
			}
			return Coroutines[ _routineLine ][ _firstCoroutineContainerHash ];
		}

		// コルーチンを一つ取得
		private Coroutine GetCoroutine( int _routineLine )
		{
			if( Coroutines.ContainsKey( _routineLine ) ){
				return GetPrimalCoroutine( _routineLine );
			}

			// 存在しないなら null
			return null;
		}


		// コルーチン全体からひとつ取得
		private Coroutine GetAnyCoroutine()
		{
			// 上から順に探す
			foreach( int _line in Coroutines.Keys )
			{
				var _c = GetCoroutine( _line );
				if ( _c != null ){
					return _c;
				}
			}

			// なかったら null
			return null;
		}

		#endregion
	}
}
