using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table point_rewards (data/Resources/LocalMaster/point_rewards.xml): the "point_reward" rows.
	/// </summary>
	[Serializable]
	public class point_rewards
	{
		[XmlElement( "point_reward" )]
		public point_rewardsPoint_reward[] Items;
	}
}
