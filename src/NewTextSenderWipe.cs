/*
 * CURTAIN sender: Create may give the text a new material from the shader and adds a
 * NewTextMeshEffect. Each step writes rate into that effect and marks the vertices dirty so the
 * cut is rebuilt; the object is never moved and alpha is left alone.
 */
using drama;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字送り（CURTAIN）：幕を引くように左から出る（NewTextMeshEffect で頂点の透明度を変える）
/// </summary>
public class NewTextSenderWipe : NewTextSenderBase
{
	NewTextMeshEffect meshEffect = null;

	public static void Create(int index, string text, Text dispText, TextCompData textData, Shader shader, GameObject textObject)
	{
		NewTextSenderWipe sender = Setup<NewTextSenderWipe>(index, text, dispText, textData, textObject);
		if (shader != null)
		{
			sender.sendText.material = new Material(shader);
		}
		sender.meshEffect = textObject.AddComponent<NewTextMeshEffect>();
	}

	protected override Vector3 UpdateAnime(float rate)
	{
		meshEffect.rate = rate;
		sendText.SetVerticesDirty();
		return Vector3.zero;
	}
}
