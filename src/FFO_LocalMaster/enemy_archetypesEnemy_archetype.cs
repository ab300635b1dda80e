using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "enemy_archetype" row of the enemy_archetypes table.
	/// </summary>
	[Serializable]
	public class enemy_archetypesEnemy_archetype
	{
		public int id;
		public string name;
	}
}
