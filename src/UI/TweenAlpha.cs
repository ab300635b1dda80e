/*
 * Fades a UI object by turning each sampled tween factor into an alpha between from and to. The
 * alpha goes to the object's CanvasGroup if it has one, otherwise to its Graphic's color.
 */
namespace UnityEngine.UI
{
	/// <summary>
	/// 透明度のトゥイーン：CanvasGroup があればそれを、無ければ Graphic の色を変える
	/// </summary>
	public class TweenAlpha : TweenMain
	{
		public float from = 0f;
		public float to = 1f;

		protected override void Sample( float _factor )
		{
			float alpha = NORVIRIX.Fade.Lerp( from, to, _factor, easing );

			// The CanvasGroup wins when the object has both; with neither, the sample does
			// nothing.
			CanvasGroup group = GetComponent<CanvasGroup>();
			if ( group != null )
			{
				group.alpha = alpha;
				return;
			}

			Graphic graphic = GetComponent<Graphic>();
			if ( graphic != null )
			{
				Color color = graphic.color;
				color.a = alpha;
				graphic.color = color;
			}
		}
	}
}
