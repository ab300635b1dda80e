/*
 * Holds a sid, a Header, a ProductSupplement array, a ProductDice array and a hash_json_hash.
 * ToString prints the header through its own ToString and then prints each array element on a
 * tab-indented line prefixed with its zero-based index.
 */
namespace FFOAPI
{
	///<summary>
	///アイテムを生産する ItemProductReturn
	///</summary>
	public class ItemProductReturn : IFFOSession
	{
		public ItemProductReturn() {}
	    public string sid { get; set; }
	    public Header header { get; set; }
	    public ProductSupplement[] supplements { get; set; }
	    public ProductDice[] dice { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "ItemProductReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			// A null header yields the bare label "header:" because concatenating null adds
			// nothing.
			toString += "header:" + header + "\r\n";
			toString += "supplements: + " + (supplements==null ? "null" : "\r\n");
			if( supplements!=null){
				for( int i=0 ; i<supplements.Length ; i++){
					toString += "\t" + i + ": " + supplements[i] + "\r\n";
				}
			}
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
