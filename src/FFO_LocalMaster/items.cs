using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table items (data/Resources/LocalMaster/items.xml): the "item" rows.
	/// </summary>
	[Serializable]
	public class items
	{
		[XmlElement( "item" )]
		public itemsItem[] Items;
	}
}
