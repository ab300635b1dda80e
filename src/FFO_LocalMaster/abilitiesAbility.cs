using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "ability" row of the abilities table.
	/// </summary>
	[Serializable]
	public class abilitiesAbility
	{
		public int id;
		public string label;
		public int is_passive;
		public int mana;
		public int equipment_type_id;
		public int job_id;
	}
}
