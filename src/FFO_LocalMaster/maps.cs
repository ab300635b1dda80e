using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table maps (data/Resources/LocalMaster/maps.xml): the "map" rows.
	/// </summary>
	[Serializable]
	public class maps
	{
		[XmlElement( "map" )]
		public mapsMap[] Items;
	}
}
