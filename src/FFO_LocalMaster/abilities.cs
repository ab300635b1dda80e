using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table abilities (data/Resources/LocalMaster/abilities.xml): the "ability" rows.
	/// </summary>
	[Serializable]
	public class abilities
	{
		[XmlElement( "ability" )]
		public abilitiesAbility[] Items;
	}
}
