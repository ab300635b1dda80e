
/*
 * Holds sid, a single unit and hash_json_hash; ToString prints the three in that order, the unit
 * through Unit.ToString.
 */
namespace FFOAPI
{
	public class UnitAbilityReturn : IFFOSession
	{
		public UnitAbilityReturn()
		{
		}


		public string sid { get; set; }
		public Unit unit { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			string ret = "UnitAbilityReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "unit:" + unit +"\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
