using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table enemy_parts (data/Resources/LocalMaster/enemy_parts.xml): the "enemy_part" rows.
	/// </summary>
	[Serializable]
	public class enemy_parts
	{
		[XmlElement( "enemy_part" )]
		public enemy_partsEnemy_part[] Items;
	}
}
