using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "unit_ability" row of the unit_abilities table.
	/// </summary>
	[Serializable]
	public class unit_abilitiesUnit_ability
	{
		public int unit_id;
		public int ability_id;
	}
}
