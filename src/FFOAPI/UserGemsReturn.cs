/*
 * Reports two separate integer counts, paid_gem and free_gem, with sid and hash_json_hash.
 * ToString prints each count on its own line and never sums them.
 */
namespace FFOAPI
{
	///<summary>
	///ジェム所持数 UserGemsReturn
	///</summary>
	public class UserGemsReturn : IFFOSession
	{
		public UserGemsReturn() {}
	    public string sid { get; set; }
	    public int paid_gem { get; set; }
	    public int free_gem { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "UserGemsReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "paid_gem:" + paid_gem + "\r\n";
			toString += "free_gem:" + free_gem + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}
	}
}
