using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "enemy_part" row of the enemy_parts table.
	/// </summary>
	[Serializable]
	public class enemy_partsEnemy_part
	{
		public int enemy_id;
		[XmlArrayItem( "part" )]
		public enemy_partsEnemy_partPart[] parts;
	}
}
