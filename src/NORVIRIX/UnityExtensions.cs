using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace NORVIRIX
{
	/// <summary>
	/// C# では拡張メソッドを大文字ドットで使う
	/// 拡張クラスの英単語の末尾は s を付ける
	/// </summary>
	public static class UnityExtensions
	{
		#region Transform

		/// <summary>
		/// すべての子オブジェクトを破壊する
		/// </summary>
		public static void DestroyAllChildren( this Transform _t )
		{
			int _j = _t.childCount;

			// Destroy is deferred, so childCount and GetChild still see every child throughout the
			// loop.
			for ( int _i = _j - 1; _i >= 0; _i-- )
			{
				MonoBehaviour.Destroy( _t.GetChild( _i ).gameObject );
			}
		}

		/// <summary>
		/// 子も含めて変更
		/// </summary>
		/// <param name="_t"></param>
		/// <param name="_layer"></param>
		public static void SetLayerRecursive( this Transform _t, int _layer )
		{
			// 自分を変更
			_t.gameObject.layer = _layer;

			// ペアレンツしていることへの時間効率ははっきり言ってどうでもいいんだけれども・・・
			for ( int _i = 0; _i < _t.childCount; _i++ )
			{
				// 子を再起変更
				SetLayerRecursive( _t.GetChild( _i ), _layer );
			}
		}

		#endregion

		#region Int

		/// <summary>
		/// 渡された数字の 1, 2, 4, 8, 16... の値を返す
		/// </summary>
		/// <param name="_src">2乗値の上限を見つけたい値</param>
		/// <returns></returns>
		public static int GetUpperPowerOf2( this int _src )
		{
			var _plus = 1;

			// Returns the smallest power of two at or above _src, capped at 4096. For example 5
			// gives 8 and 5000 gives 4096. Zero and negative values give 1.
			while ( _plus < _src )
			{
				_plus *= 2;

				// The cap is checked right after doubling, so the result never exceeds 4096.
				if ( _plus >= 4096 )
				{
					break;
				}
			}

			return _plus;
		}

		#endregion

		#region Float

		/// <summary>
		/// 値が範囲内にあるか
		/// </summary>
		/// <param name="_one"></param>
		/// <param name="_min"></param>
		/// <param name="_max"></param>
		/// <returns></returns>
		public static bool IsInRange( this float _one, float _min, float _max )
		{
			// Both ends are inclusive, for example 1 is in range 1 to 2. Reversed bounds throw
			// instead of returning false.
			if ( _min > _max )
				throw new ArgumentOutOfRangeException("_min", "指定範囲の最小値が最大値より大きいです。");

			if ( _one < _min )
				return false;

			if ( _one > _max )
				return false;

			return true;
		}

		#endregion Float

		#region Vector2

		/// <summary>
		/// 度数法で回転
		/// </summary>
		public static Vector2 RotateDegree( this Vector2 _src, float _angle )
		{
			return _src.RotateRadian( _angle * Mathf.Deg2Rad );
		}

		/// <summary>
		/// 弧度法で回転
		/// </summary>
		public static Vector2 RotateRadian( this Vector2 _src, float _angle )
		{
			var _sin = Mathf.Sin( _angle );
			var _cos = Mathf.Cos( _angle );

			// A positive angle turns counter-clockwise with y up. For example (1,0) turned by 90
			// degrees gives (0,1).
			return new Vector2( _src.x * _cos - _src.y * _sin, _src.x * _sin + _src.y * _cos );
		}

		#endregion Vector2

		#region Vector3

		/// <summary>
		/// X軸に度数法で回転
		/// </summary>
		public static Vector3 RotateDegreeX( this Vector3 _src, float _angle )
		{
			// The plane is (y,z), so +90 degrees sends (0,1,0) to (0,0,1).
			var _yz = new Vector2( _src.y, _src.z );
			_yz = _yz.RotateDegree( _angle );
			return new Vector3( _src.x, _yz.x, _yz.y );
		}

		/// <summary>
		/// Y軸に度数法で回転
		/// </summary>
		public static Vector3 RotateDegreeY( this Vector3 _src, float _angle )
		{
			// The pair is (z,x), so +90 degrees sends (0,0,1) to (1,0,0).
			var _zx = new Vector2( _src.z, _src.x );
			_zx = _zx.RotateDegree( _angle );
			return new Vector3( _zx.y, _src.y, _zx.x );
		}

		/// <summary>
		/// Z軸に度数法で回転
		/// </summary>
		public static Vector3 RotateDegreeZ( this Vector3 _src, float _angle )
		{
			// +90 degrees sends (1,0,0) to (0,1,0).
			var _xy = new Vector2( _src.x, _src.y );
			_xy = _xy.RotateDegree( _angle );
			return new Vector3( _xy.x, _xy.y, _src.z );
		}

		/// <summary>
		/// X軸に弧度法で回転
		/// </summary>
		public static Vector3 RotateRadianX( this Vector3 _src, float _angle )
		{
			var _yz = new Vector2( _src.y, _src.z );
			_yz = _yz.RotateRadian( _angle );
			return new Vector3( _src.x, _yz.x, _yz.y );
		}

		/// <summary>
		/// Y軸に弧度法で回転
		/// </summary>
		public static Vector3 RotateRadianY( this Vector3 _src, float _angle )
		{
			var _zx = new Vector2( _src.z, _src.x );
			_zx = _zx.RotateRadian( _angle );
			return new Vector3( _zx.y, _src.y, _zx.x );
		}

		/// <summary>
		/// Z軸に弧度法で回転
		/// </summary>
		public static Vector3 RotateRadianZ( this Vector3 _src, float _angle )
		{
			var _xy = new Vector2( _src.x, _src.y );
			_xy = _xy.RotateRadian( _angle );
			return new Vector3( _xy.x, _xy.y, _src.z );
		}

		/// <summary>
		/// XZ平面に投影させる
		/// </summary>
		public static Vector3 XZProjection( this Vector3 _src )
		{
			return new Vector3( _src.x, 0f, _src.z );
		}

		/// <summary>
		/// XY
		/// </summary>
		public static Vector2 XY( this Vector3 _src )
		{
			return new Vector2( _src.x, _src.y );
		}

		#endregion Vector3

		#region Color

		/// <summary>
		/// 厳密な比較メソッド
		/// </summary>
		public static bool EqualsColor( this Color _left, Color _right )
		{
			// Exact float equality, unlike Color's == which tolerates tiny differences.
			return ( _left.r == _right.r &&
			         _left.g == _right.g &&
			         _left.b == _right.b &&
			         _left.a == _right.a );
		}

		/// <summary>
		/// アルファをゼロにした状態のものを返す
		/// </summary>
		/// <returns>The zero.</returns>
		/// <param name="_c">C.</param>
		public static Color AlphaZero( this Color _c )
		{
			return new Color( _c.r, _c.g, _c.b, 0f );
		}

		/// <summary>
		/// 厳密な比較メソッド
		/// </summary>
		public static bool EqualsColor( this Color32 _left, Color32 _right )
		{
			return ( _left.r == _right.r &&
					 _left.g == _right.g &&
					 _left.b == _right.b &&
					 _left.a == _right.a );
		}

		#endregion Color

		#region String

		/// <summary>
		/// パスから拡張子を取得
		/// </summary>
		/// <param name="_src"></param>
		/// <returns></returns>
		public static string GetExtension( this string _src )
		{
			// Uses the last dot anywhere in the string, including directory parts. For example
			// "a/b.png" gives ".png" with the dot, and "a.b/c" gives ".b/c".
			var _index = _src.LastIndexOf( '.' );

			// セパレータなかったら空文字
			if ( _index != -1 )
			{
				return _src.Substring( _index );
			}

			return string.Empty;
		}

		/// <summary>
		/// パスから拡張子を除いたものを取得
		/// </summary>
		/// <param name="_src"></param>
		/// <returns></returns>
		public static string RemoveExtension( this string _src )
		{
			var _index = _src.LastIndexOf( '.' );

			// セパレータなかったら自分自身
			if ( _index != -1 )
			{
				// Only the last extension is removed. For example "a/b.tar.gz" gives "a/b.tar".
				return _src.Remove( _index );
			}

			return _src;
		}
		
		/// <summary>
		/// パスの xxxx/aaa/bbb.xxxx を除いて bbb.xxxx にするエクステンション
		/// </summary>
		public static string RemovePaths( this string _src )
		{
			// パスセパレータの位置を大きいほうから取る
			var _index = Mathf.Max( _src.LastIndexOf( '/' ), _src.LastIndexOf( '\\' ) );
			
			// セパレータなかったら自分自身
			if ( _index != -1 )
			{
				// Both separators count, so "a/b\c.txt" gives "c.txt". A trailing separator gives
				// an empty string.
				return _src.Substring( _index + 1 );
			}
			
			return _src;
		}
		
		/// <summary>
		/// パスの xxxx/aaa を除いて xxxx にする拡張メソッド
		/// </summary>
		public static string GetUpperDirectory( this string _src )
		{
			// パスセパレータの位置を大きいほうから取る
			var _index = Mathf.Max( _src.LastIndexOf( '/' ), _src.LastIndexOf( '\\' ) );
			
			// セパレータなかったら自分自身
			if ( _index != -1 )
			{
				// For example "a/b/c.txt" gives "a/b", and "/x" gives an empty string.
				return _src.Substring( 0, _index );
			}
			
			return _src;
		}
		
		/// <summary>
		/// 辞書型にマージさせる。key 重複はスルー。
		/// </summary>
		public static void Merge<T1, T2>( this Dictionary<T1, T2> _src, Dictionary<T1, T2> _add )
		{
			foreach( KeyValuePair<T1,T2> _pair in _add )
			{
				// Existing keys in _src win. Values in _add for those keys are dropped with a log
				// line.
				if ( !_src.ContainsKey( _pair.Key ) )
				{
					_src.Add( _pair.Key, _pair.Value );
				}
				else
				{
					Debug.Log( "キー重複のため無視：" + _pair.Key + ", " + _pair.Value );
				}
			}
		}

		#endregion String

		#region Hash

		/// <summary>
		/// static で保持しておくのを確認してくるのだけど・・・
		/// </summary>
		private static System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

		/// <summary>
		/// 文字列の MD5 ハッシュを 文字列で返す
		/// </summary>
		/// <param name="_src">ハッシュ化したい文字列</param>
		/// <returns>MD5ハッシュ値(文字列)</returns>
		public static string ComputeMD5String( this string _src )
		{
			byte[] _bytes = _src.ComputeMD5Bytes();
			// BitConverter writes "0A-1B"-style text, so removing the dashes leaves 32 uppercase
			// hex characters.
			return System.BitConverter.ToString( _bytes ).Replace( "-", string.Empty );
		}

		public static string ComputeMD5String( this byte[] _src )
		{
			byte[] _bytes = _src.ComputeMD5Bytes();
			return System.BitConverter.ToString( _bytes ).Replace( "-", string.Empty );
		}

		/// <summary>
		/// 文字列の MD5 ハッシュを Byte 配列で返す
		/// </summary>
		/// <param name="_src">ハッシュ化したい文字列</param>
		/// <returns>MD5ハッシュ値(Byte配列)</returns>
		public static Byte[] ComputeMD5Bytes( this string _src )
		{
			// 文字単位のバイナリ配列に変換
			Byte[] _chars = System.Text.Encoding.UTF8.GetBytes( _src );
			// UTF-8 bytes, so non-ASCII text hashes the same as other UTF-8 MD5 implementations.
			return _chars.ComputeMD5Bytes();
		}

		/// <summary>
		/// All callers share one static hash instance, so it must be used by only one thread at a
		/// time.
		/// </summary>
		public static Byte[] ComputeMD5Bytes( this byte[] _src )
		{
			// MD5 ハッシュ値を求める
			return md5.ComputeHash( _src );
		}

		#endregion Hash

		/// <summary>
		/// 傾きを取得する（差分）
		/// </summary>
		public static float GetDxDt( this AnimationCurve _curve, float _time, float _deltaT = 0.01f )
		{
			// Central difference (f(t+h) - f(t-h)) / 2h. For example, for f(t) = 2t with h = 0.01
			// it gives exactly 2. Near the curve's ends the result depends on its wrap mode.
			return ( _curve.Evaluate( _time + _deltaT ) - _curve.Evaluate( _time - _deltaT ) ) / ( 2f * _deltaT );
		}

	}




	/// <summary>
	/// 変態値の特殊化
	/// </summary>
	public static class BitUtility
	{
		/// <summary>
		/// Byte列をIntに
		/// </summary>
		/// <returns>The to int.</returns>
		/// <param name="_b">The byte array.</param>
		/// <param name="_IndexPointer">Index pointer.</param>
		public static int BytesToInt( Byte[] _b, ref int _IndexPointer )
		{
			// Reads 4 bytes in the machine's byte order and advances the pointer by 4, so repeated
			// calls walk consecutive ints. It throws when fewer than 4 bytes remain.
			int _i = BitConverter.ToInt32( _b, _IndexPointer );
			_IndexPointer = _IndexPointer + 4;

			return _i;
		}
	}
}
