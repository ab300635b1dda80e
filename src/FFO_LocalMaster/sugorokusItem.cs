using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "item" row of the sugorokus table.
	/// </summary>
	[Serializable]
	public class sugorokusItem
	{
		public int sugoroku_id;
		[XmlArrayItem( "sugoroku_square" )]
		public sugorokusItemSugoroku_square[] sugoroku_squares;
	}
}
