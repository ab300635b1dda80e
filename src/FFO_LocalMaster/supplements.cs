using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table supplements (data/Resources/LocalMaster/supplements.xml): the "supplement" rows.
	/// </summary>
	[Serializable]
	public class supplements
	{
		[XmlElement( "supplement" )]
		public supplementsSupplement[] Items;
	}
}
