using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "point_reward" row of the point_rewards table.
	/// </summary>
	[Serializable]
	public class point_rewardsPoint_reward
	{
		public int point_id;
	}
}
