
/*
 * Holds a native_token string, which ToString prints in full under a heading line.
 */
namespace FFOAPI
{
	public class TokenReturn
	{
		public TokenReturn()
		{
		}


		public string native_token { get; set; }

		public override string ToString()
		{
			string ret = "TokenReturn:\r\n";
			ret += "native_token:" + native_token + "\r\n";
			return ret;
		}
	}
}
