/*
 * Carries only sid, a Header and hash_json_hash, with no item array. ToString prints those three
 * in declaration order, each label followed by the value's text and CRLF.
 */
namespace FFOAPI
{
	///<summary>
	///ダイスを消費する ItemUseDieReturn
	///</summary>
	public class ItemUseDieReturn : IFFOSession
	{
		public ItemUseDieReturn() {}
	    public string sid { get; set; }
	    public Header header { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "ItemUseDieReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "header:" + header + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
