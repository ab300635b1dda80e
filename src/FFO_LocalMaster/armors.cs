using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table armors (data/Resources/LocalMaster/armors.xml): the "armor" rows.
	/// </summary>
	[Serializable]
	public class armors
	{
		[XmlElement( "armor" )]
		public armorsArmor[] Items;
	}
}
