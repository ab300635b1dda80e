using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table unit_grows (data/Resources/LocalMaster/unit_grows.xml): the "unit_grow" rows.
	/// </summary>
	[Serializable]
	public class unit_grows
	{
		[XmlElement( "unit_grow" )]
		public unit_growsUnit_grow[] Items;
	}
}
