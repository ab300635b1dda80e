using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "item" entry of questsQuestItems.
	/// </summary>
	[Serializable]
	public class item
	{
		public string kind;
		public int item_id;
	}
}
