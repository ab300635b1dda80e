/*
 * SHAKE sender: visible once rate is above zero, with a new random x and y offset each frame
 * within ±(1 − rate) × font size × 0.2, e.g. ±8 at the start for size 40, and none at rate 1.
 */
using drama;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字送り（SHAKE）：揺れながら出て、だんだん収まる
/// </summary>
public class NewTextSenderShake : NewTextSenderBase
{
	const float SHAKE_RANGE = .2f;		//	文字の大きさに対する揺れ幅

	public static void Create(int index, string text, Text dispText, TextCompData textData, GameObject textObject)
	{
		Setup<NewTextSenderShake>(index, text, dispText, textData, textObject);
	}

	protected override Vector3 UpdateAnime(float rate)
	{
		SetAlpha((rate > 0f) ? 1f : 0f);
		float range = (1f - rate) * sendText.fontSize * SHAKE_RANGE;
		return new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0f);
	}
}
