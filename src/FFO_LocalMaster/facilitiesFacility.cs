using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "facility" row of the facilities table.
	/// </summary>
	[Serializable]
	public class facilitiesFacility
	{
		public int facility_id;
		public string name;
		public string facility_type;
		[XmlArrayItem( "facility_parameter" )]
		public facilitiesFacilityFacility_parameter[] facility_parameters;
	}
}
