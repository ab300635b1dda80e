/*
 * Holds sid, hash_json_hash and two strings, tagname and key. ToString prints all four after a
 * class-name header line, in declaration order, each label followed by its value and CRLF.
 */
namespace FFOAPI
{
	///<summary>
	///個人情報取得 UserInquiryInfoReturn
	///</summary>
	public class UserInquiryInfoReturn : IFFOSession
	{
		public UserInquiryInfoReturn() {}
	    public string sid { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }
	    public string tagname { get; set; }
	    public string key { get; set; }

		public override string ToString()
		{
			string toString = "UserInquiryInfoReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			toString += "tagname:" + tagname + "\r\n";
			toString += "key:" + key + "\r\n";
			return toString;
		}
	}
}
