
/*
 * Holds a native session id and a shared key. ToString prints the id in full but shows a set key
 * only as *** and a null key as empty.
 */
namespace FFOAPI
{
	public class SessionReturn
	{
		public SessionReturn()
		{
		}


		public string nativeSessionId { get; set; }

		public string sharedSecurityKey { get; set; }

		public override string ToString()
		{
			string ret = "SessionReturn:\r\n";
			ret += "nativeSessionId:" + nativeSessionId + "\r\n";
			ret += "sharedSecurityKey:" + (sharedSecurityKey == null ? "" : "***") + "\r\n";
			return ret;
		}
	}
}
