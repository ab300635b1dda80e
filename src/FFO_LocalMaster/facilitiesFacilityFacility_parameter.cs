using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "facility_parameter" entry of facilitiesFacility.
	/// </summary>
	[Serializable]
	public class facilitiesFacilityFacility_parameter
	{
		public int lv;
		public int available_rank;
		public int amount;
		public int expand_item_id;
		public int parameter;
	}
}
