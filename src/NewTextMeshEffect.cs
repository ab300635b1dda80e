/*
 * Hides the part of a UI text mesh to the right of a cut line. The first pass finds the leftmost
 * and rightmost vertex x, and the second sets alpha 0 on each vertex beyond left + width × rate.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字を左から幕のように見せる：rate（0～1）の位置より右の頂点を透明にする
/// </summary>
public class NewTextMeshEffect : BaseMeshEffect
{
	/// <summary>
	/// 見えている割合（0：見えない　1：すべて）
	/// </summary>
	public float rate = 0f;

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive() || vh.currentVertCount == 0)
		{
			return;
		}

		UIVertex vertex = new UIVertex();
		float left = float.MaxValue;
		float right = float.MinValue;
		for (int i = 0; i < vh.currentVertCount; i++)
		{
			vh.PopulateUIVertex(ref vertex, i);
			left = Mathf.Min(left, vertex.position.x);
			right = Mathf.Max(right, vertex.position.x);
		}

		// Example: left -50, right 50 and rate 0.25 give edge -25; rate 1 gives edge = right, so
		// nothing is hidden.
		float edge = left + (right - left) * rate;
		for (int i = 0; i < vh.currentVertCount; i++)
		{
			vh.PopulateUIVertex(ref vertex, i);
			if (vertex.position.x > edge)
			{
				vertex.color.a = 0;
				vh.SetUIVertex(vertex, i);
			}
		}
	}
}
