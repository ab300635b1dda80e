/*
 * Tweens local position by passing from, to, the factor and the base easing to Fade.Lerp.
 */
namespace UnityEngine.UI
{
	/// <summary>
	/// 位置（localPosition）のトゥイーン
	/// </summary>
	public class TweenPos : TweenMain
	{
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.zero;

		protected override void Sample( float _factor )
		{
			transform.localPosition = NORVIRIX.Fade.Lerp( from, to, _factor, easing );
		}
	}
}
