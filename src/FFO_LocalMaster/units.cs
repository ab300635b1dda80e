using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table units (data/Resources/LocalMaster/units.xml): the "unit" rows.
	/// </summary>
	[Serializable]
	public class units
	{
		[XmlElement( "unit" )]
		public unitsUnit[] Items;
	}
}
