using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "supplement" row of the supplements table.
	/// </summary>
	[Serializable]
	public class supplementsSupplement
	{
		public int id;
		public string name;
		public string description;
		public int price;
		public string type;
		public int rate;
		public string purchase_kind;
	}
}
