using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table areas (data/Resources/LocalMaster/areas.xml): the "area" rows.
	/// </summary>
	[Serializable]
	public class areas
	{
		[XmlElement( "area" )]
		public areasArea[] Items;
	}
}
