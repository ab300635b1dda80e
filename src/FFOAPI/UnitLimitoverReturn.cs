
/*
 * Holds sid, header, a units array, an int add_point, hash_json_hash and an achievement_notices
 * array. ToString prints them in declaration order and expands both arrays into tab-indented,
 * index-prefixed lines.
 */
namespace FFOAPI
{
	public class UnitLimitoverReturn : IFFOSession
	{
		public UnitLimitoverReturn()
		{
		}


		public string sid { get; set; }
		public Header header { get; set; }
		public Unit[] units { get; set; }
		public int add_point { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public AchievementNotice[] achievement_notices { get; set; }
		public override string ToString()
		{
			// The counter is shared by the units and achievement_notices loops, and each loop
			// resets it to 0.
			int ii;
			string ret = "UnitLimitoverReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "units: + "  + (units == null ? "null" : "\r\n");
			if( units  != null)
			{
				for( ii= 0; ii< units.Length; ii++)
				{
					ret += "\t" +  ii + ": " + units[ii] + "\r\n";
				}
			}
			ret += "add_point:" +  add_point +"\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			ret += "achievement_notices: + "  + (achievement_notices == null ? "null" : "\r\n");
			if( achievement_notices  != null)
			{
				for( ii= 0; ii< achievement_notices.Length; ii++)
				{
					ret += "\t" +  ii + ": " + achievement_notices[ii] + "\r\n";
				}
			}
			return ret;
		}
	}
}
