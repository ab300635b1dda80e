/*
 * Tweens local Euler angles by passing from, to, the factor and the base easing to Fade.Lerp.
 */
namespace UnityEngine.UI
{
	/// <summary>
	/// 回転（localEulerAngles）のトゥイーン
	/// </summary>
	public class TweenRot : TweenMain
	{
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.zero;

		protected override void Sample( float _factor )
		{
			transform.localEulerAngles = NORVIRIX.Fade.Lerp( from, to, _factor, easing );
		}
	}
}
