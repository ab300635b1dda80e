
/*
 * Holds sid, header, a single summon and hash_json_hash; ToString prints the four in that order,
 * handing the header, summon and hash to their own ToString.
 */
namespace FFOAPI
{
	public class SummonPowerupReturn : IFFOSession
	{
		public SummonPowerupReturn()
		{
		}


		public string sid { get; set; }
		public Header header { get; set; }
		public Summon summon { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			string ret = "SummonPowerupReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "summon:" + summon +"\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
