/*
 * SLIDE sender: alpha follows rate and the x offset shrinks from one font size to zero, e.g. font
 * size 40 at rate 0.25 gives 30 units to the right.
 */
using drama;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字送り（SLIDE）：右から滑り込みながら出る
/// </summary>
public class NewTextSender : NewTextSenderBase
{
	public static void Create(int index, string text, Text dispText, TextCompData textData, GameObject textObject)
	{
		Setup<NewTextSender>(index, text, dispText, textData, textObject);
	}

	protected override Vector3 UpdateAnime(float rate)
	{
		SetAlpha(rate);
		//	一文字分右から
		return new Vector3((1f - rate) * sendText.fontSize, 0f, 0f);
	}
}
