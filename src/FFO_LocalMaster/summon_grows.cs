using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table summon_grows (data/Resources/LocalMaster/summon_grows.xml); nothing reads its rows.
	/// </summary>
	[Serializable]
	public class summon_grows
	{
	}
}
