using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table equipment_types (data/Resources/LocalMaster/equipment_types.xml): the "equipment_type_data" rows.
	/// </summary>
	[Serializable]
	public class equipment_types
	{
		[XmlElement( "equipment_type_data" )]
		public equipment_typesEquipment_type_data[] Items;
	}
}
