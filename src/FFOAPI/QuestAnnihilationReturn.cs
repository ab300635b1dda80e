
/*
 * Holds sid, hash_json_hash and is_success like the coop request results; ToString writes one
 * CRLF-ended "name:value" line per field under the class name.
 */
namespace FFOAPI
{
	public class QuestAnnihilationReturn : IFFOSession
	{
		public QuestAnnihilationReturn()
		{
		}


		public string sid { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public bool is_success { get; set; }
		public override string ToString()
		{
			string ret = "QuestAnnihilationReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			ret += "is_success:" +  is_success +"\r\n";
			return ret;
		}
	}
}
