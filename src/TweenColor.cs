/*
 * On each sample, lerps the Graphic's colour from "from" to "to" by the factor, using the
 * inherited easing. If there is no Graphic, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 色のトゥイーン（Graphic の色）
/// </summary>
public class TweenColor : TweenMain
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample( float _factor )
	{
		Graphic graphic = GetComponent<Graphic>();
		if ( graphic != null )
		{
			graphic.color = NORVIRIX.Fade.Lerp( from, to, _factor, easing );
		}
	}
}
