
/*
 * Holds only a success flag and a name_change_error text, with no session fields; ToString prints
 * both, one per line.
 */
namespace FFOAPI
{
	public class CreateReturn
	{
		public CreateReturn()
		{
		}


		public bool success_flg { get; set; }

		public string name_change_error { get; set; }

		public override string ToString()
		{
			string ret = "CreateReturn:\r\n";
			ret += "success_flg:" + success_flg + "\r\n";
			ret += "name_change_error:" + name_change_error + "\r\n";
			return ret;
		}
	}
}
