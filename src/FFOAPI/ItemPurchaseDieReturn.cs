/*
 * Pairs a Header and sid with a Die array and a hash_json_hash. ToString prints header first, then
 * sid, then each die on its own indexed, tab-indented line, and finally hash_json_hash.
 */
namespace FFOAPI
{
	///<summary>
	///ダイスを購入する ItemPurchaseDieReturn
	///</summary>
	public class ItemPurchaseDieReturn : IFFOSession
	{
		public ItemPurchaseDieReturn() {}
	    public Header header { get; set; }
	    public string sid { get; set; }
	    public Die[] dice { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "ItemPurchaseDieReturn:\r\n";
			toString += "header:" + header + "\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "dice: + " + (dice==null ? "null" : "\r\n");
			if( dice!=null){
				for( int i=0 ; i<dice.Length ; i++){
					toString += "\t" + i + ": " + dice[i] + "\r\n";
				}
			}
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
