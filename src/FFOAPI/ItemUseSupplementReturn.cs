/*
 * Holds sid, a Header and hash_json_hash and no item array. ToString writes a class-name header
 * line and then those three fields in declaration order, each ending with CRLF.
 */
namespace FFOAPI
{
	///<summary>
	///回復アイテムを消費する ItemUseSupplementReturn
	///</summary>
	public class ItemUseSupplementReturn : IFFOSession
	{
		public ItemUseSupplementReturn() {}
	    public string sid { get; set; }
	    public Header header { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "ItemUseSupplementReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "header:" + header + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
