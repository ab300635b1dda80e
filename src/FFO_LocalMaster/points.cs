using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table points (data/Resources/LocalMaster/points.xml): the "point" rows.
	/// </summary>
	[Serializable]
	public class points
	{
		[XmlElement( "point" )]
		public pointsPoint[] Items;
	}
}
