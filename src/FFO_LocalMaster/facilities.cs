using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table facilities (data/Resources/LocalMaster/facilities.xml): the "facility" rows.
	/// </summary>
	[Serializable]
	public class facilities
	{
		[XmlElement( "facility" )]
		public facilitiesFacility[] Items;
	}
}
