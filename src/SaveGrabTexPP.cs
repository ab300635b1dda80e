/*
 * Each rendered frame is published as a global shader texture, then copied to the output
 * unchanged.
 */
using UnityEngine;

/// <summary>
/// カメラの描画結果をテクスチャとして保存し、クリスタルのシェーダーから参照させるポストプロセス
/// </summary>
public class SaveGrabTexPP : MonoBehaviour
{
	// シェーダーが参照するテクスチャ名
	const string GrabTextureName = "_GrabTexture";

	void OnRenderImage(RenderTexture _src, RenderTexture _dst)
	{
		Shader.SetGlobalTexture(GrabTextureName, _src);
		Graphics.Blit(_src, _dst);
	}
}
