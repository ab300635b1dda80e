using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "map" row of the maps table.
	/// </summary>
	[Serializable]
	public class mapsMap
	{
		public int id;
		public string name;
		public string image_name;
		public int gil;
		public int mana;
	}
}
