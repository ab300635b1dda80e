using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "part" entry of enemy_partsEnemy_part.
	/// </summary>
	[Serializable]
	public class enemy_partsEnemy_partPart
	{
		public int type_num;
		public int hp;
	}
}
