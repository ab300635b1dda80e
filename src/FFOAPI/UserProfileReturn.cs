/*
 * Holds sid, a Header, a single Unit, room_id and user_code strings, and hash_json_hash. ToString
 * prints the six fields in declaration order, with nested objects rendered through their own
 * ToString.
 */
namespace FFOAPI
{
	///<summary>
	///プロフィール取得 UserProfileReturn
	///</summary>
	public class UserProfileReturn : IFFOSession
	{
		public UserProfileReturn() {}
	    public string sid { get; set; }
	    public Header header { get; set; }
	    public Unit unit { get; set; }
	    public string room_id { get; set; }
	    public string user_code { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "UserProfileReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "header:" + header + "\r\n";
			toString += "unit:" + unit + "\r\n";
			toString += "room_id:" + room_id + "\r\n";
			toString += "user_code:" + user_code + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
