/*
 * Holds sid, hash_json_hash and the is_success flag. ToString writes a class-name header line and
 * then those three values in declaration order, each ending with CRLF.
 */
namespace FFOAPI
{
	///<summary>
	///起動条件セット UseSetPushReturn
	///</summary>
	public class UseSetPushReturn : IFFOSession
	{
		public UseSetPushReturn() {}
	    public string sid { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }
	    public bool is_success { get; set; }

		public override string ToString()
		{
			string toString = "UseSetPushReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			toString += "is_success:" + is_success + "\r\n";
			return toString;
		}
	}
}
