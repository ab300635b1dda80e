using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table enemy_archetypes (data/Resources/LocalMaster/enemy_archetypes.xml): the "enemy_archetype" rows.
	/// </summary>
	[Serializable]
	public class enemy_archetypes
	{
		[XmlElement( "enemy_archetype" )]
		public enemy_archetypesEnemy_archetype[] Items;
	}
}
