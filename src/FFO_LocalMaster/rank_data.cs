using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table rank_data (data/Resources/LocalMaster/rank_data.xml): the "rank_datum" rows.
	/// </summary>
	[Serializable]
	public class rank_data
	{
		[XmlElement( "rank_datum" )]
		public rank_dataRank_datum[] Items;
	}
}
