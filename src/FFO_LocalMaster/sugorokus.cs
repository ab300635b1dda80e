using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table sugorokus (data/Resources/LocalMaster/sugorokus.xml): the "item" rows.
	/// </summary>
	[Serializable]
	public class sugorokus
	{
		[XmlElement( "item" )]
		public sugorokusItem[] Items;
	}
}
