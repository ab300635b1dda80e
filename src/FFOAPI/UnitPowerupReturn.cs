
/*
 * Holds sid, header, one unit, a souls array, hash_json_hash and an achievement_notices array.
 * ToString follows that order and expands each array into tab-indented, index-prefixed lines
 * through the element's ToString.
 */
namespace FFOAPI
{
	public class UnitPowerupReturn : IFFOSession
	{
		public UnitPowerupReturn()
		{
		}


		public string sid { get; set; }
		public Header header { get; set; }
		public Unit unit { get; set; }
		 public Soul[] souls { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		 public AchievementNotice[] achievement_notices { get; set; }
		public override string ToString()
		{
			int ii;
			string ret = "UnitPowerupReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "unit:" + unit +"\r\n";
			// Example: two souls print as "souls: + ", then lines starting "\t0: " and "\t1: ",
			// each followed by that soul's text.
			ret += "souls: + "  + (souls == null ? "null" : "\r\n");
			if( souls  != null)
			{
				for( ii= 0; ii< souls.Length; ii++)
				{
					ret += "\t" +  ii + ": " + souls[ii] + "\r\n";
				}
			}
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
