
/*
 * Holds hash_json_hash, sid, header, a unit and a status. ToString prints them in that order, each
 * through its own ToString, and null values show as empty.
 */
namespace FFOAPI
{
	public class UnitinfoReturn : IFFOSession
	{
		public UnitinfoReturn()
		{
		}


		public HashJsonHash hash_json_hash { get; set; }
		public string sid { get; set; }
		public Header header { get; set; }
		public Unit unit { get; set; }
		public Status status { get; set; }
		public override string ToString()
		{
			string ret = "UnitinfoReturn:\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "unit:" + unit +"\r\n";
			ret += "status:" + status +"\r\n";
			return ret;
		}
	}
}
