
/*
 * Holds sid, header, sugoroku, current_sugoroku_id, next_square_die_id, next_item_die_id,
 * next_cast_time, is_shifted and hash_json_hash, the same fields as SugorokuUseDieReturn. ToString
 * has no arrays to loop over, so each field becomes one "name:value" line in declaration order.
 */
namespace FFOAPI
{
	public class SugorokuShiftReturn : IFFOSession
	{
		public SugorokuShiftReturn()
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
		 public HashJsonHash hash_json_hash { get; set; }
		public override string ToString()
		{
			string ret = "SugorokuShiftReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "sugoroku:" + sugoroku +"\r\n";
			ret += "current_sugoroku_id:" +  current_sugoroku_id +"\r\n";
			ret += "next_square_die_id:" +  next_square_die_id +"\r\n";
			ret += "next_item_die_id:" +  next_item_die_id +"\r\n";
			ret += "next_cast_time:" +  next_cast_time +"\r\n";
			ret += "is_shifted:" +  is_shifted +"\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			return ret;
		}
	}
}
