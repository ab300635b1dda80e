using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "point" row of the points table.
	/// </summary>
	[Serializable]
	public class pointsPoint
	{
		public int id;
	}
}
