using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table weapon_abilities (data/Resources/LocalMaster/weapon_abilities.xml): the "ability" rows.
	/// </summary>
	[Serializable]
	public class weapon_abilities
	{
		[XmlElement( "ability" )]
		public weapon_abilitiesAbility[] Items;
	}
}
