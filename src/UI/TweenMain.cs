/*
 * Drives a tween in unscaled time. A Play call sets the direction and marks the start as pending.
 * Update then waits out the delay and steps the clamped factor by elapsed time over duration. Each
 * new factor reaches the subclass's Sample through the tweenFactor setter. Reaching the end in the
 * playing direction stops play, disables the component and raises OnFinished.
 */
using UnityEngine.Events;
using NORVIRIX;

namespace UnityEngine.UI
{
	/// <summary>
	/// トゥイーンの基底：tweenFactor（0～1）を時間で進め、補完した値を Sample で反映する。
	/// 再生は Play / PlayForward / PlayReverse で始まり、端に着くと止まって OnFinished を呼ぶ
	/// </summary>
	public abstract class TweenMain : MonoBehaviour
	{
		/// <summary>開始までの秒数</summary>
		public float delay = 0f;

		/// <summary>0 から 1 までの秒数</summary>
		public float duration = 1f;

		/// <summary>補完</summary>
		public Easing easing = Easing.Linear;

		/// <summary>端に着いたとき</summary>
		public UnityEvent OnFinished = new UnityEvent();

		private float _Factor = 0f;
		private float Direction = 1f;
		private bool IsPlay = false;
		private float StartTime;

		/// <summary>
		/// 進み具合（0：from、1：to）：設定するとその値を反映する
		/// </summary>
		public float tweenFactor
		{
			get { return _Factor; }
			set
			{
				_Factor = Mathf.Clamp01( value );
				Sample( _Factor );
			}
		}

		/// <summary>
		/// 前へ再生（今の位置から）
		/// </summary>
		public void Play()
		{
			PlayForward();
		}

		public void PlayForward()
		{
			Play( 1f );
		}

		public void PlayReverse()
		{
			Play( -1f );
		}

		/// <summary>
		/// 再生方向の始まりに戻す
		/// </summary>
		public void ResetToBeginning()
		{
			// Reverse play begins at 1 and forward play at 0; setting the factor through
			// tweenFactor samples it at once.
			tweenFactor = ( Direction < 0f ) ? 1f : 0f;
		}

		private void Play( float _direction )
		{
			Direction = _direction;
			// 開始時刻は遅延を含めて次の更新で決める
			StartTime = -1f;
			IsPlay = true;
			// Re-enabling lets Update run again after an earlier finish turned the component off.
			enabled = true;
		}

		private void Update()
		{
			if ( !IsPlay )
			{
				return;
			}

			// メニューの演出なので時間停止中も進める
			if ( StartTime < 0f )
			{
				StartTime = Time.unscaledTime + delay;
			}
			if ( Time.unscaledTime < StartTime )
			{
				return;
			}

			// With a duration of 0 or less the step is 1, so one frame reaches the end; e.g. a
			// duration of 0.5 at 1/60 s per frame adds about 0.033.
			float add = ( duration > 0f ) ? Time.unscaledDeltaTime / duration : 1f;
			tweenFactor = _Factor + add * Direction;

			// The setter clamps the factor, so the end is hit exactly at 1 or 0; playing toward an
			// end already reached finishes on the first frame after the delay.
			if ( ( Direction > 0f && _Factor >= 1f ) || ( Direction < 0f && _Factor <= 0f ) )
			{
				IsPlay = false;
				enabled = false;
				OnFinished.Invoke();
			}
		}

		/// <summary>
		/// 進み具合の値を反映する（easing で補完する）
		/// </summary>
		protected abstract void Sample( float _factor );
	}
}
