using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "enemy" row of the enemies table.
	/// </summary>
	[Serializable]
	public class enemiesEnemy
	{
		public int id;
		public int enemy_archetype_id;
		public string race;
		public string attribute;
		public int is_boss;
	}
}
