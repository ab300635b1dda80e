using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "armor" row of the armors table.
	/// </summary>
	[Serializable]
	public class armorsArmor
	{
		public int id;
		public int armor_archetype_id;
		public string name;
		public int rarity;
		public string attribute;
		public int mystery;
		public int equipment_type_id;
		public string thumbnail_id;
	}
}
