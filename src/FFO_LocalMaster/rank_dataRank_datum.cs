using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "rank_datum" row of the rank_data table.
	/// </summary>
	[Serializable]
	public class rank_dataRank_datum
	{
		public int rank;
		public int exp;
	}
}
