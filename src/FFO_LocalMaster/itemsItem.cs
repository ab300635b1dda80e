using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "item" row of the items table.
	/// </summary>
	[Serializable]
	public class itemsItem
	{
		public int item_id;
		public string name;
		public string image_name;
	}
}
