/*
 * Tweens local scale, by default from zero to one, through Fade.Lerp with the base easing.
 */
namespace UnityEngine.UI
{
	/// <summary>
	/// 大きさ（localScale）のトゥイーン
	/// </summary>
	public class TweenScale : TweenMain
	{
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.one;

		protected override void Sample( float _factor )
		{
			transform.localScale = NORVIRIX.Fade.Lerp( from, to, _factor, easing );
		}
	}
}
