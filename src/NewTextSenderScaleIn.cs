/*
 * SCALEIN sender: alpha follows rate while the x and y scale shrink from 2 to 1, e.g. 1.5 at rate
 * 0.5; position is left unchanged.
 */
using drama;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字送り（SCALEIN）：倍の大きさから縮みながら出る
/// </summary>
public class NewTextSenderScaleIn : NewTextSenderBase
{
	public static void Create(int index, string text, Text dispText, TextCompData textData, GameObject textObject)
	{
		Setup<NewTextSenderScaleIn>(index, text, dispText, textData, textObject);
	}

	protected override Vector3 UpdateAnime(float rate)
	{
		SetAlpha(rate);
		float scale = 2f - rate;
		transform.localScale = new Vector3(scale, scale, 1f);
		return Vector3.zero;
	}
}
