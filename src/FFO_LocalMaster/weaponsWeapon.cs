using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "weapon" row of the weapons table.
	/// </summary>
	[Serializable]
	public class weaponsWeapon
	{
		public int id;
		public int weapon_archetype_id;
		public string name;
		public int rarity;
		public string attribute;
		public int mystery;
		public int equipment_type_id;
		public string model_id;
	}
}
