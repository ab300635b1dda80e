using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table unit_abilities (data/Resources/LocalMaster/unit_abilities.xml): the "unit_ability" rows.
	/// </summary>
	[Serializable]
	public class unit_abilities
	{
		[XmlElement( "unit_ability" )]
		public unit_abilitiesUnit_ability[] Items;
	}
}
