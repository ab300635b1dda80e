using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "unit_release_point_rate" row of the unit_release_point_rates table.
	/// </summary>
	[Serializable]
	public class unit_release_point_ratesUnit_release_point_rate
	{
		public int lv;
		public int rate;
	}
}
