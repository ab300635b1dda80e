/*
 * Carries one integer, environment_code, and ToString prints it as a class-name header line plus
 * one field line, each ending in CRLF.
 */
namespace FFOAPI
{
	///<summary>
	///動作環境のチェック用 CheckEnvironmentReturn
	///</summary>
	public class CheckEnvironmentReturn
	{
		public CheckEnvironmentReturn() {}
	    public int environment_code { get; set; }

		public override string ToString()
		{
			string toString = "CheckEnvironmentReturn:\r\n";
			toString += "environment_code:" + environment_code + "\r\n";
			return toString;
		}
	}
}
