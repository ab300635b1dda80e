
/*
 * Holds hash_json_hash, sid and a units array. ToString prints them in that order, with
 * hash_json_hash first, and expands the units into index-prefixed lines.
 */
namespace FFOAPI
{
	public class UnitListReturn : IFFOSession
	{
		public UnitListReturn()
		{
		}


		public HashJsonHash hash_json_hash { get; set; }
		public string sid { get; set; }
		public Unit[] units { get; set; }
		public override string ToString()
		{
			int ii;
			string ret = "UnitListReturn:\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "units: + "  + (units == null ? "null" : "\r\n");
			if( units  != null)
			{
				for( ii= 0; ii< units.Length; ii++)
				{
					ret += "\t" +  ii + ": " + units[ii] + "\r\n";
				}
			}
			return ret;
		}
	}
}
