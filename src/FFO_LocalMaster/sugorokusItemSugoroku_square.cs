/*
 * XmlSerializer shape of one board square; its items come from a sugoroku_square_items element
 * holding sugoroku_square_item children.
 */
using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "sugoroku_square" entry of sugorokusItem.
	/// </summary>
	[Serializable]
	public class sugorokusItemSugoroku_square
	{
		public int position_num;
		public string square_kind;
		public int square_kind_id;
		[XmlArrayItem( "sugoroku_square_item" )]
		public sugorokusItemSugoroku_squareSugoroku_square_item[] sugoroku_square_items;
	}
}
