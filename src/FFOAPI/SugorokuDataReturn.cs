
/*
 * Holds the same sid, header, sugoroku, current_sugoroku_id, die-id, next_cast_time and is_shifted
 * fields as SugorokuCastReturn. It adds need_gem, cast_point, cast_recovered_time and
 * cast_recovery_sec, but has no nested result and no notices. ToString prints every field once, in
 * declaration order, on its own CRLF-ended line.
 */
namespace FFOAPI
{
	public class SugorokuDataReturn : IFFOSession
	{
		public SugorokuDataReturn()
		{
		}


		 public string sid { get; set; }
		 public Header header { get; set; }
		 public Sugoroku sugoroku { get; set; }
		 public int current_sugoroku_id { get; set; }
		 public int next_square_die_id { get; set; }
		 public int next_item_die_id { get; set; }
		 public ulong next_cast_time { get; set; }
		 public bool is_shifted { get; set; }
		 /// <summary>
		 /// need_gem is an int, so ToString prints a number here, where SugorokuCastReturn prints a
		 /// bool gem.
		 /// </summary>
		 public int need_gem { get; set; }
		 public int cast_point { get; set; }
		 public ulong cast_recovered_time { get; set; }
		 public int cast_recovery_sec { get; set; }
		 public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			string ret = "SugorokuDataReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "sugoroku:" + sugoroku +"\r\n";
			ret += "current_sugoroku_id:" +  current_sugoroku_id +"\r\n";
			ret += "next_square_die_id:" +  next_square_die_id +"\r\n";
			ret += "next_item_die_id:" +  next_item_die_id +"\r\n";
			ret += "next_cast_time:" +  next_cast_time +"\r\n";
			ret += "is_shifted:" +  is_shifted +"\r\n";
			ret += "need_gem:" +  need_gem +"\r\n";
			ret += "cast_point:" +  cast_point +"\r\n";
			ret += "cast_recovered_time:" +  cast_recovered_time +"\r\n";
			ret += "cast_recovery_sec:" +  cast_recovery_sec +"\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
