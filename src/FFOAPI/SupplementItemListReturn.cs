/*
 * Holds a sid, a Supplement array and a hash_json_hash. ToString prints sid, then the supplements
 * label, then one "\t<index>: <element>" line per entry, then hash_json_hash. A null array prints
 * the word null instead of entries.
 */
namespace FFOAPI
{
	///<summary>
	///回復アイテムを所有しているかを確認 SupplementItemListReturn
	///</summary>
	public class SupplementItemListReturn : IFFOSession
	{
		public SupplementItemListReturn() {}
	    public string sid { get; set; }
	    public Supplement[] supplements { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "SupplementItemListReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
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
