using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "ability" row of the armor_abilities table.
	/// </summary>
	[Serializable]
	public class armor_abilitiesAbility
	{
		public int id;
	}
}
