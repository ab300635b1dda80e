using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "summon" row of the summons table.
	/// </summary>
	[Serializable]
	public class summonsSummon
	{
		public int id;
		public string name;
		public string description;
	}
}
