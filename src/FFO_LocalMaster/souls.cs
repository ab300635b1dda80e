using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table souls (data/Resources/LocalMaster/souls.xml): the "soul" rows.
	/// </summary>
	[Serializable]
	public class souls
	{
		[XmlElement( "soul" )]
		public soulsSoul[] Items;
	}
}
