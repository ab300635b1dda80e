using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table armor_abilities (data/Resources/LocalMaster/armor_abilities.xml): the "ability" rows.
	/// </summary>
	[Serializable]
	public class armor_abilities
	{
		[XmlElement( "ability" )]
		public armor_abilitiesAbility[] Items;
	}
}
