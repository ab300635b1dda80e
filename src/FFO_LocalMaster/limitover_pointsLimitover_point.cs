using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "limitover_point" row of the limitover_points table.
	/// </summary>
	[Serializable]
	public class limitover_pointsLimitover_point
	{
		public int lv;
	}
}
