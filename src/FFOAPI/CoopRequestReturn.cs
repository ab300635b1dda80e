
/*
 * Holds sid, hash_json_hash and is_success for a coop request call; ToString lists them one per
 * CRLF-ended line under a class-name heading.
 */
namespace FFOAPI
{
	public class CoopRequestReturn : IFFOSession
	{
		public CoopRequestReturn()
		{
		}


		public string sid { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public bool is_success { get; set; }
		public override string ToString()
		{
			string ret = "CoopRequestReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			ret += "is_success:" +  is_success +"\r\n";
			return ret;
		}
	}
}
