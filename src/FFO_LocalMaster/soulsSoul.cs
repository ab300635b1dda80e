using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "soul" row of the souls table.
	/// </summary>
	[Serializable]
	public class soulsSoul
	{
		public int id;
		public string name;
		public int color;
		public int lv;
	}
}
