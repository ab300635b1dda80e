using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table accessories (data/Resources/LocalMaster/accessories.xml): the "accessory" rows.
	/// </summary>
	[Serializable]
	public class accessories
	{
		[XmlElement( "accessory" )]
		public accessoriesAccessory[] Items;
	}
}
