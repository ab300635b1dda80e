/*
 * JUMP sender: fully visible once rate is above zero, it rises on a sine arc peaking at rate 0.5
 * at half the font size (20 units for size 40), then lands back on its place.
 */
using drama;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字送り（JUMP）：跳ねて置き場所に降りる
/// </summary>
public class NewTextSenderJump : NewTextSenderBase
{
	const float JUMP_HEIGHT = .5f;		//	文字の大きさに対する跳ねる高さ

	public static void Create(int index, string text, Text dispText, TextCompData textData, GameObject textObject)
	{
		Setup<NewTextSenderJump>(index, text, dispText, textData, textObject);
	}

	protected override Vector3 UpdateAnime(float rate)
	{
		SetAlpha((rate > 0f) ? 1f : 0f);
		return new Vector3(0f, Mathf.Sin(Mathf.PI * rate) * sendText.fontSize * JUMP_HEIGHT, 0f);
	}
}
