using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "die" row of the dice table.
	/// </summary>
	[Serializable]
	public class diceDie
	{
		public int id;
		public string name;
		public string description;
	}
}
