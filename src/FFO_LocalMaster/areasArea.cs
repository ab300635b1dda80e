using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "area" row of the areas table.
	/// </summary>
	[Serializable]
	public class areasArea
	{
		public int id;
		public string name;
	}
}
