/*
 * FADE sender: keeps the base UpdateAnime, so the character only goes from alpha 0 to 1 in place.
 */
using drama;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字送り（FADE）：透明から出る
/// </summary>
public class NewTextSenderFade : NewTextSenderBase
{
	public static void Create(int index, string text, Text dispText, TextCompData textData, GameObject textObject)
	{
		Setup<NewTextSenderFade>(index, text, dispText, textData, textObject);
	}
}
