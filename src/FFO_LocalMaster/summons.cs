using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table summons (data/Resources/LocalMaster/summons.xml): the "summon" rows.
	/// </summary>
	[Serializable]
	public class summons
	{
		[XmlElement( "summon" )]
		public summonsSummon[] Items;
	}
}
