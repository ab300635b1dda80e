
/*
 * Holds sid, a unit, hash_json_hash and an achievement_notices array. ToString prints the scalar
 * fields first and the notices last, one tab-indented, index-prefixed line each; an empty array
 * prints only the label.
 */
namespace FFOAPI
{
	public class UnitLevelmaxReturn : IFFOSession
	{
		public UnitLevelmaxReturn()
		{
		}


		public string sid { get; set; }
		public Unit unit { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public AchievementNotice[] achievement_notices { get; set; }
		public override string ToString()
		{
			int ii;
			string ret = "UnitLevelmaxReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "unit:" + unit +"\r\n";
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
