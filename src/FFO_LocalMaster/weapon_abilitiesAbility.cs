using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "ability" row of the weapon_abilities table.
	/// </summary>
	[Serializable]
	public class weapon_abilitiesAbility
	{
		public int id;
	}
}
