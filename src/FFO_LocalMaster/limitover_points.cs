using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table limitover_points (data/Resources/LocalMaster/limitover_points.xml): the "limitover_point" rows.
	/// </summary>
	[Serializable]
	public class limitover_points
	{
		[XmlElement( "limitover_point" )]
		public limitover_pointsLimitover_point[] Items;
	}
}
