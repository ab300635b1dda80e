/*
 * Carries only a hashed_id string and no sid. ToString prints it below a class-name header line.
 */
namespace FFOAPI
{
	///<summary>
	///チュートリアル保存 UserTutorialReturn
	///</summary>
	public class UserTutorialReturn
	{
		public UserTutorialReturn() {}
	    public string hashed_id { get; set; }

		public override string ToString()
		{
			string toString = "UserTutorialReturn:\r\n";
			toString += "hashed_id:" + hashed_id + "\r\n";
			return toString;
		}
	}
}
