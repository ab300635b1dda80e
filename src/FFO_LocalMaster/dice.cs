using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table dice (data/Resources/LocalMaster/dice.xml): the "die" rows.
	/// </summary>
	[Serializable]
	public class dice
	{
		[XmlElement( "die" )]
		public diceDie[] Items;
	}
}
