/*
 * Wraps one HashJsonHash object. ToString prints it through that object's own ToString, or as
 * empty text when it is null, because string concatenation treats null as empty.
 */
namespace FFOAPI
{
	///<summary>
	///JSON確認 HashJsonHashReturn
	///</summary>
	public class HashJsonHashReturn
	{
		public HashJsonHashReturn() {}
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "HashJsonHashReturn:\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
