/*
 * Holds a sid, a Soul array and a hash_json_hash. ToString prints sid, then each soul on a
 * tab-indented line numbered from zero, then the hash object.
 */
namespace FFOAPI
{
	///<summary>
	///強化素材を所有しているかを確認 SoulListReturn
	///</summary>
	public class SoulListReturn : IFFOSession
	{
		public SoulListReturn() {}
	    public string sid { get; set; }
	    public Soul[] souls { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "SoulListReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "souls: + " + (souls==null ? "null" : "\r\n");
			if( souls!=null){
				for( int i=0 ; i<souls.Length ; i++){
					toString += "\t" + i + ": " + souls[i] + "\r\n";
				}
			}
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
