using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "quest_boss" entry of questsQuest.
	/// </summary>
	[Serializable]
	public class questsQuestQuest_boss
	{
		public int enemy_id;
	}
}
