/*
 * Carries a single boolean, pong, which ToString prints under a class-name header line as True or
 * False.
 */
namespace FFOAPI
{
	///<summary>
	///ゲームに接続用 FfoPingReturn
	///</summary>
	public class FfoPingReturn
	{
		public FfoPingReturn() {}
	    public bool pong { get; set; }

		public override string ToString()
		{
			string toString = "FfoPingReturn:\r\n";
			toString += "pong:" + pong + "\r\n";
			return toString;
		}
	}
}
