/*
 * Holds a session id (sid), a Die array and a hash_json_hash object. ToString prints them as a
 * CRLF-separated text dump.
 */
namespace FFOAPI
{
	///<summary>
	///ダイスを所有しているかを確認 DieItemListReturn
	///</summary>
	public class DieItemListReturn : IFFOSession
	{
		public DieItemListReturn() {}
	    public string sid { get; set; }
	    public Die[] dice { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "DieItemListReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			// A null array prints as "dice: + null" with no line break, so the hash_json_hash
			// label continues on that same line.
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
