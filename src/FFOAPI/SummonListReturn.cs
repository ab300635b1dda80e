
/*
 * Holds a sid, an array of Summon entries and hash_json_hash. ToString prints each summon on its
 * own tab-indented, index-prefixed line through Summon.ToString, or null when the array is absent.
 */
namespace FFOAPI
{
	public class SummonListReturn : IFFOSession
	{
		public SummonListReturn()
		{
		}

		public string sid { get; set; }
		public Summon[] summons { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			int ii;
			string ret = "SummonListReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "summons: + "  + (summons == null ? "null" : "\r\n");
			if( summons  != null)
			{
				for( ii= 0; ii< summons.Length; ii++)
				{
					ret += "\t" +  ii + ": " + summons[ii] + "\r\n";
				}
			}
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
