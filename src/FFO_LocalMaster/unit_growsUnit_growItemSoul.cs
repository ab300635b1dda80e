using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "soul" entry of unit_growsUnit_growItem.
	/// </summary>
	[Serializable]
	public class unit_growsUnit_growItemSoul
	{
		public int soul_id;
		public int count;
	}
}
