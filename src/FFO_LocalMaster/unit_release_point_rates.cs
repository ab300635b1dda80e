using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table unit_release_point_rates (data/Resources/LocalMaster/unit_release_point_rates.xml): the "unit_release_point_rate" rows.
	/// </summary>
	[Serializable]
	public class unit_release_point_rates
	{
		[XmlElement( "unit_release_point_rate" )]
		public unit_release_point_ratesUnit_release_point_rate[] Items;
	}
}
