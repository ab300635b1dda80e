/*
 * Recolours UI mesh vertices to draw a four-corner gradient. ModifyMesh reads each vertex, picks a
 * corner colour from its index modulo 4, and writes the vertex back. SetColor either replaces the
 * vertex colour or multiplies it, depending on IsMulColor.
 */
using UnityEngine.UI;

public class TextGradation : BaseMeshEffect
{

	[UnityEngine.SerializeField]
	private bool IsMulColor;
	[UnityEngine.SerializeField]
	private UnityEngine.Color UpLeft = UnityEngine.Color.white;
	[UnityEngine.SerializeField]
	private UnityEngine.Color UpRight = UnityEngine.Color.white;
	[UnityEngine.SerializeField]
	private UnityEngine.Color DownLeft = new UnityEngine.Color32(162, 187, 191, 255);
	[UnityEngine.SerializeField]
	private UnityEngine.Color DownRight = new UnityEngine.Color32(162, 187, 191, 255);

	/// <summary>
	/// メッシュを構築する直前に呼び出される
	/// </summary>
	/// <param name="vh"></param>
	public override void ModifyMesh(VertexHelper vh)
	{
		//設定が無効     or 頂点情報がない
		if (!IsActive() || vh.currentVertCount == 0)
		{
			return;
		}

		UIVertex vertex = new UIVertex();

		for (var i = 0; i < vh.currentVertCount; i++)
		{
			vh.PopulateUIVertex(ref vertex, i);

			// Relies on each quad being emitted top-left, top-right, bottom-right, bottom-left.
			// For example, vertex 6 gives 6 % 4 = 2, so it gets DownRight.
			switch (i % 4)
			{
				//左上
				case 0:
					//-----
					//■□
					//□□
					//-----
					vertex = SetColor(vertex, UpLeft);
					break;
				//右上
				case 1:
					//-----
					//□■
					//□□
					//-----
					vertex = SetColor(vertex, UpRight);
					break;
				//右下
				case 2:
					//-----
					//□□
					//□■
					//-----
					vertex = SetColor(vertex, DownRight);
					break;
				//左下
				case 3:
					//-----
					//□□
					//■□
					//-----
				default:
					vertex = SetColor(vertex, DownLeft);
					break;
			}
			vh.SetUIVertex(vertex, i);
		}
	}

	/// <summary>
	/// UIVertexに特定の色設定
	/// </summary>
	/// <param name="_v"></param>
	/// <param name="_color"></param>
	/// <returns></returns>
	UIVertex SetColor(UIVertex _v, UnityEngine.Color _color)
	{
		if (IsMulColor)
		{
			// Multiplies per channel: white text multiplied by (162,187,191) gives that same
			// colour, while black stays black.
			_v.color = _v.color * _color;
		}
		else
		{
			_v.color = _color;
		}
		return _v;
	}
}
