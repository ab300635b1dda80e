/*
 * Holds sid, a Header, a name_change_error string and hash_json_hash. ToString prints all four in
 * order. A null name_change_error appears as the bare label, since concatenating null adds
 * nothing.
 */
namespace FFOAPI
{
	///<summary>
	///名前の登録 UserChangeNameReturn
	///</summary>
	public class UserChangeNameReturn : IFFOSession
	{
		public UserChangeNameReturn() {}
	    public string sid { get; set; }
	    public Header header { get; set; }
	    public string name_change_error { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "UserChangeNameReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "header:" + header + "\r\n";
			toString += "name_change_error:" + name_change_error + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
