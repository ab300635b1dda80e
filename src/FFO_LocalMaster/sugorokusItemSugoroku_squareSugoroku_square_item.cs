using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "sugoroku_square_item" entry of sugorokusItemSugoroku_square.
	/// </summary>
	[Serializable]
	public class sugorokusItemSugoroku_squareSugoroku_square_item
	{
		public string kind;
		public int item_id;
		public int count;
	}
}
