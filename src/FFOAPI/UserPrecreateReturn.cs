/*
 * Carries only a hashed_id string and no sid, which ToString prints beneath a class-name header
 * line.
 */
namespace FFOAPI
{
	///<summary>
	///姫プレ作成 UserPrecreateReturn
	///</summary>
	public class UserPrecreateReturn
	{
		public UserPrecreateReturn() {}
	    public string hashed_id { get; set; }

		public override string ToString()
		{
			string toString = "UserPrecreateReturn:\r\n";
			toString += "hashed_id:" + hashed_id + "\r\n";
			return toString;
		}
	}
}
