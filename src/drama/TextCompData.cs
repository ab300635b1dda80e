using UnityEngine;
namespace drama
{
	/// <summary>
	/// 平文を作成する文単位のTextコンポーネントが持つ汎用パラメータ.
	/// </summary>
	public class TextCompData
	{
		/// <summary>
		/// フォントスタイル（太字・斜体）.
		/// </summary>
		public FontStyle		style;
		/// <summary>
		/// フォントサイズ.
		/// </summary>
		public int				size = -1;
		/// <summary>
		/// 文字カラー.
		/// </summary>
		public Color			color = new Color(0,0,0,0);
	}
}
