
/*
 * Carries a sid, a header, a hash_json_hash and an array of nested Request entries, each with a
 * uid, a type and a ulong send_ts. ToString prints the outer fields itself and hands each entry to
 * Request.ToString.
 */
namespace FFOAPI
{
	public class CoopRequestsReturn : IFFOSession
	{
		public CoopRequestsReturn()
		{
		}

		public class Request
		{
			public Request() {}


			public int uid { get; set; }

			public int type { get; set; }
			public ulong send_ts { get; set; }

			public override string ToString()
			{
				string ret = "Request:{\r\n";
				ret += "uid:" +  uid +"\r\n";ret += "type:" +  type +"\r\n";ret += "send_ts:" + send_ts + "\r\n";ret += "}\r\n";
				return ret;
			}
		} // End of Request

		public string sid { get; set; }
		public Header header { get; set; }

		public Request[] requests { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			int ii;
			string ret = "CoopRequestsReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			// A null array prints null after the label; an empty array prints only the line break
			// and no entries.
			ret += "requests: + "  + (requests == null ? "null" : "\r\n");
			if( requests  != null)
			{
				for( ii= 0; ii< requests.Length; ii++)
				{
					ret += "\t" +  ii + ": " + requests[ii] + "\r\n";
				}
			}
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
