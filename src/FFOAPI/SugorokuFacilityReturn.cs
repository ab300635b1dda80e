
/*
 * Holds a sid, a facilities array and hash_json_hash. ToString prints the array between the other
 * two fields, as one tab-indented, index-prefixed line per facility, or null when the array is
 * absent.
 */
namespace FFOAPI
{
	public class SugorokuFacilityReturn : IFFOSession
	{
		public SugorokuFacilityReturn()
		{
		}


		public string sid { get; set; }
		public Facility[] facilities { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			int ii;
			string ret = "SugorokuFacilityReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "facilities: + "  + (facilities == null ? "null" : "\r\n");
			if( facilities  != null)
			{
				for( ii= 0; ii< facilities.Length; ii++)
				{
					ret += "\t" +  ii + ": " + facilities[ii] + "\r\n";
				}
			}
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
