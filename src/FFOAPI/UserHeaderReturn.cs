/*
 * Holds a sid, a Header and hash_json_hash. ToString prints the header through its own ToString
 * between the other two fields.
 */
namespace FFOAPI
{
	///<summary>
	///プレイヤー姫ヘッダー取得 UserHeaderReturn
	///</summary>
	public class UserHeaderReturn : IFFOSession
	{
		public UserHeaderReturn() {}
	    public string sid { get; set; }
	    public Header header { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "UserHeaderReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "header:" + header + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
