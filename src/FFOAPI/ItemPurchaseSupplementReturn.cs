/*
 * Pairs a Header and sid with a Supplement array and a hash_json_hash. ToString prints header
 * before sid, then expands the supplements, then prints the hash object.
 */
namespace FFOAPI
{
	///<summary>
	///回復アイテムを購入する ItemPurchaseSupplementReturn
	///</summary>
	public class ItemPurchaseSupplementReturn : IFFOSession
	{
		public ItemPurchaseSupplementReturn() {}
	    public Header header { get; set; }
	    public string sid { get; set; }
	    public Supplement[] supplements { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "ItemPurchaseSupplementReturn:\r\n";
			toString += "header:" + header + "\r\n";
			toString += "sid:" + sid + "\r\n";
			// An empty array prints the label and a line break with no element lines after it.
			toString += "supplements: + " + (supplements==null ? "null" : "\r\n");
			if( supplements!=null){
				for( int i=0 ; i<supplements.Length ; i++){
					toString += "\t" + i + ": " + supplements[i] + "\r\n";
				}
			}
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
