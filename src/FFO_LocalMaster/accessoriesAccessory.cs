using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "accessory" row of the accessories table.
	/// </summary>
	[Serializable]
	public class accessoriesAccessory
	{
		public int id;
		public string name;
		public int rarity;
		public int equipment_type_id;
		public string thumbnail_id;
		[XmlArrayItem( "label" )]
		public accessoriesAccessoryLabel[] labels;
	}
}
