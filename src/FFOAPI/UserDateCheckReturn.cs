/*
 * Holds sid, hash_json_hash and the boolean is_change_date. ToString prints them in that order
 * after a class-name header line, with the boolean shown as True or False.
 */
namespace FFOAPI
{
	///<summary>
	///ログインボーナスデイタイムチェック UserDateCheckReturn
	///</summary>
	public class UserDateCheckReturn : IFFOSession
	{
		public UserDateCheckReturn() {}
	    public string sid { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }
	    public bool is_change_date { get; set; }

		public override string ToString()
		{
			string toString = "UserDateCheckReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			toString += "is_change_date:" + is_change_date + "\r\n";
			return toString;
		}
	}
}
