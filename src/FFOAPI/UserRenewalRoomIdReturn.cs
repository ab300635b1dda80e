/*
 * Holds sid, a room_id string and hash_json_hash. ToString prints the three after a class-name
 * header, with room_id between sid and the hash object.
 */
namespace FFOAPI
{
	///<summary>
	///部屋ID取得 UserRenewalRoomIdReturn
	///</summary>
	public class UserRenewalRoomIdReturn : IFFOSession
	{
		public UserRenewalRoomIdReturn() {}
	    public string sid { get; set; }
	    public string room_id { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "UserRenewalRoomIdReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "room_id:" + room_id + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
