/*
 * Holds three item arrays, souls, supplements and dice, together with a sid and a hash_json_hash.
 * ToString lists the arrays in that fixed order. Each array is written as a label followed by one
 * tab-indented line per element, in the form index, colon, element text.
 */
namespace FFOAPI
{
	///<summary>
	///アイテムを所有しているかを確認 ItemListReturn
	///</summary>
	public class ItemListReturn : IFFOSession
	{
		public ItemListReturn() {}
	    public string sid { get; set; }
	    public Soul[] souls { get; set; }
	    public Supplement[] supplements { get; set; }
	    public Die[] dice { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "ItemListReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "souls: + " + (souls==null ? "null" : "\r\n");
			// When the array is null the label line already ends in "null" with no break. An empty
			// array prints only the label and a line break.
			if( souls!=null){
				for( int i=0 ; i<souls.Length ; i++){
					// For a two-element array this adds "\t0: " and "\t1: " lines, each followed
					// by that element's own ToString text.
					toString += "\t" + i + ": " + souls[i] + "\r\n";
				}
			}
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
