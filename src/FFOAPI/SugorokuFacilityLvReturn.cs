
/*
 * Carries sid, header, sugoroku, hash_json_hash and two arrays, facilities and enhances. ToString
 * prints the scalar fields directly and each array as tab-indented, index-prefixed entries
 * rendered by the element's own ToString.
 */
namespace FFOAPI
{
	public class SugorokuFacilityLvReturn : IFFOSession
	{
		public SugorokuFacilityLvReturn()
		{
		}


		public string sid { get; set; }
		public Header header { get; set; }
		public Sugoroku sugoroku { get; set; }
		public Facility[] facilities { get; set; }
		public Enhance[] enhances { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			// One counter drives both array loops; each loop resets it to 0, so the order of the
			// loops only affects the printed order.
			int ii;
			string ret = "SugorokuFacilityLvReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "sugoroku:" + sugoroku +"\r\n";
			ret += "facilities: + "  + (facilities == null ? "null" : "\r\n");
			if( facilities  != null)
			{
				for( ii= 0; ii< facilities.Length; ii++)
				{
					ret += "\t" +  ii + ": " + facilities[ii] + "\r\n";
				}
			}
			ret += "enhances: + "  + (enhances == null ? "null" : "\r\n");
			if( enhances  != null)
			{
				for( ii= 0; ii< enhances.Length; ii++)
				{
					ret += "\t" +  ii + ": " + enhances[ii] + "\r\n";
				}
			}
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
