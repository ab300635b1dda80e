/*
 * Carries one boolean, success_flg; ToString writes a header line and then the flag as True or
 * False, each line ending in CRLF.
 */
namespace FFOAPI
{
	///<summary>
	///引き継ぎ確認 CheckTakeoverReturn
	///</summary>
	public class CheckTakeoverReturn
	{
		public CheckTakeoverReturn() {}
	    public bool success_flg { get; set; }

		public override string ToString()
		{
			string toString = "CheckTakeoverReturn:\r\n";
			toString += "success_flg:" + success_flg + "\r\n";
			return toString;
		}
	}
}
