/*
 * Drives value-over-time animations from coroutines and supplies easing curves and eased
 * interpolation helpers. FloatFade and FloatFade_Stoppable send a 0-to-1 progress ratio to a
 * callback once per frame and end with exactly 1 unless stopped; the callback decides what to
 * animate. The stoppable form keeps its stop and running flags on the Fade instance, so one
 * instance tracks one fade at a time. The Lerp overloads run the progress through EaseFunc before
 * handing it to Unity's Lerp methods.
 */
using System;
using System.Collections;
using UnityEngine;

namespace NORVIRIX
{
	/// <summary>
	/// iTween の独自実装
	/// </summary>
	public class Fade
	{
		/// <summary>
		/// 共通フェード速度倍率
		/// </summary>
		public static float FadeTimeScale = 1f;

		// 変数
		private bool _stop;
		private bool _isFading;

		/// <summary>
		/// 初期化
		/// </summary>
		public Fade()
		{
			_stop = false;
			_isFading = false;

			InstanceFadeTimeScale = 1f;
		}

		/// <summary>
		/// 実行中フラグ
		/// </summary>
		/// <value><c>true</c> if this instance is fading; otherwise, <c>false</c>.</value>
		public bool IsFading
		{
			get { return _isFading; }
		}

		/// <summary>
		/// インスタンス速度倍率
		/// </summary>
		public float InstanceFadeTimeScale { get; set; }

		/// <summary>
		/// 値の割合をデリゲートに送る
		/// </summary>
		public static IEnumerator FloatFade( Action<float> _TargetAction, float _Time, bool _isUnscaledTime = false )
		{
			float _elapsedTime = 0.0f;

			while ( _elapsedTime < _Time )
			{
				// Example: _Time 1 with 0.25 s frames sends 0, 0.25, 0.5, 0.75, then the final 1.
				// With _Time at or below zero the loop is skipped and only 1 is sent.
				_TargetAction( ( _elapsedTime / _Time ) );

				yield return null;

				// Only the static FadeTimeScale applies here; the stoppable version uses
				// InstanceFadeTimeScale instead.
				_elapsedTime += ( _isUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime ) * FadeTimeScale;
			}

			_TargetAction( 1.0f );
		}

		/// <summary>
		/// 値の割合をデリゲートに送る：停止機能付き
		/// </summary>
		public IEnumerator FloatFade_Stoppable( Action<float> _TargetAction, float _Time, bool _isUnscaledTime = false )
		{
			// Resetting here discards a stop requested before this fade started.
			_stop = false;
			_isFading = true;

			float _elapsedTime = 0.0f;

			while ( _elapsedTime < _Time )
			{
				_TargetAction( ( _elapsedTime / _Time ) );

				yield return null;

				// Stop is checked after the yield, so the callback has run at least once, and a
				// stopped fade never receives 1.
				if ( _stop )
				{
					_isFading = false;
					yield break;
				}

				_elapsedTime += ( _isUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime ) * InstanceFadeTimeScale;
			}

			_TargetAction( 1.0f );

			_isFading = false;
		}

		/// <summary>
		/// 停止
		/// </summary>
		public void StopCurrentFade()
		{
			_stop = true;
		}

		/// <summary>
		/// 補完関数テーブル：x 位置の速度を計算
		/// </summary>
		public static Func<float, float> EaseFunc( Easing _easeMode )
		{
			// Each call allocates a new delegate; values not handled by a case fall back to linear
			// at the end.
			switch ( _easeMode )
			{
				case Easing.Linear:		return new Func<float, float>( ( x ) => { return x; } );
				case Easing.QuadOut:	return new Func<float, float>( ( x ) => { return -x * (x - 2); } );
				case Easing.QuadIn:		return new Func<float, float>( ( x ) => { return x * x; } );

				// Doubles x to split the range in halves: 0.25 becomes 0.5 and gives 0.125; 0.75
				// becomes 1.5, then 0.5, and gives 0.875.
				case Easing.QuadInOut:
				{
					return new Func<float, float>
					(
						( x ) =>
						{
							x *= 2;
							if ( x < 1 ) return x * x/2;
							x--;
							return -(x*(x-2) - 1) / 2;
						}
					);
				}

				case Easing.SinOut:		return new Func<float, float>( ( x ) => { return Mathf.Sin(x*Mathf.PI/2f); } );
				case Easing.SinIn:		return new Func<float, float>( ( x ) => { return -Mathf.Cos(x*Mathf.PI/2f) + 1; } );

				case Easing.SinInOut:
				{
					return new Func<float, float>
					(
						( x ) => 
						{
			            	return -0.5F * (Mathf.Cos(Mathf.PI*x) - 1);
						}
					);
				}
			}

			return new Func<float, float>( ( x ) => { return x; } );
		}

		/// <summary>
		/// 補完付き線形補間 float
		/// </summary>
		public static float Lerp( float _from, float _to, float _t, Easing _ease )
		{
			return Mathf.Lerp( _from, _to, EaseFunc( _ease )( _t ) );
		}

		/// <summary>
		/// 補完付き線形補間 float：度数法であって、たとえば 359 から 1 への補間では逆転し 358 からはじまる。
		/// </summary>
		public static float LerpDegree( float _from, float _to, float _t, Easing _ease )
		{
			// Example: 350 to 10 gives -340, so _to is raised by 360 to 370 and t 0.5 returns 360;
			// results are not wrapped back into 0 to 360. A difference of exactly 180 also takes
			// the wrapping branch.
			var _distValue = _to - _from;

			// t を考慮しない場合の差が 180 度より小さいなら普通の線形補間
			if ( Mathf.Abs( _distValue ) < 180f )
			{
				return Mathf.Lerp( _from, _to, EaseFunc( _ease )( _t ) );
			}
			else
			{
				// 180 度を跨いで回転

				// 最終の場合は払拭
				if ( _t == 1f )
				{
					// Returns the caller's original _to, not a shifted one.
					return _to;
				}
				else
				{
					// 真逆に加算して跨ぐ
					if ( _distValue > 0 )
					{
						for ( ; (_to - _from) > 0; _to -= 360 );
					}
					else
					{
						for ( ; (_to - _from) < 0; _to += 360 );
					}

					return Mathf.Lerp( _from, _to, EaseFunc( _ease )( _t) );
				}
			}
		}

		/// <summary>
		/// 補完付き線形補間 Vector2
		/// </summary>
		public static Vector2 Lerp( Vector2 _from, Vector2 _to, float _t, Easing _ease )
		{
			return Vector2.Lerp( _from, _to, EaseFunc( _ease )( _t ) );
		}

		/// <summary>
		/// 補完付き線形補間 Vector3
		/// </summary>
		public static Vector3 Lerp( Vector3 _from, Vector3 _to, float _t, Easing _ease )
		{
			return Vector3.Lerp( _from, _to, EaseFunc( _ease )( _t ) );
		}
		/// <summary>
		/// 補完付き線形補間 Vector4
		/// </summary>
		public static Vector4 Lerp( Vector4 _from, Vector4 _to, float _t, Easing _ease )
		{
			return Vector4.Lerp( _from, _to, EaseFunc( _ease )( _t ) );
		}

		/// <summary>
		/// 補完付き線形補間 Quaternion
		/// </summary>
		public static Quaternion Lerp( Quaternion _from, Quaternion _to, float _t, Easing _ease )
		{
			return Quaternion.Lerp( _from, _to, EaseFunc( _ease )( _t ) );
		}

		/// <summary>
		/// 補完付き線形補間 Color
		/// </summary>
		public static Color Lerp( Color _from, Color _to, float _t, Easing _ease )
		{
			return Color.Lerp( _from, _to, EaseFunc( _ease )( _t ) );
		}
	}
}
