
/*
 * Carries a sid, a header, a hash_json_hash, a photon object and an array of Request entries. Each
 * entry holds a room_key, a quest_id, an int send_ts and a nested RequestUser with uid, name, rank
 * and unit. ToString works top-down: the outer object prints its own fields, and each Request
 * prints its fields and embeds the RequestUser output. One call on the outer object therefore
 * renders the whole tree.
 */
namespace FFOAPI
{
	public class QuestRequestsReturn : IFFOSession
	{
		public QuestRequestsReturn()
		{
		}

		public class Request
		{
			public Request() {}


			public string room_key { get; set; }

			public int quest_id { get; set; }

			public int send_ts { get; set; }

			public RequestUser user { get; set; }

			public class RequestUser 
			 { 
			   public RequestUser() {} 

				public int uid { get; set; }

				public string name { get; set; }

				public int rank { get; set; }

				public Unit unit { get; set; }


				public override string ToString()
				{
					string ret = "RequestUser:{\r\n";
					ret += "uid:" +  uid +"\r\n";ret += "name:" + name + "\r\n";ret += "rank:" +  rank +"\r\n";ret += "unit:" + unit +"\r\n";ret += "}\r\n";
					return ret;
				}
			} // End of Request::RequestUser


			public override string ToString()
			{
				string ret = "Request:{\r\n";
				ret += "room_key:" + room_key + "\r\n";ret += "quest_id:" +  quest_id +"\r\n";ret += "send_ts:" +  send_ts +"\r\n";ret += "user:" + user +"\r\n";ret += "}\r\n";
				return ret;
			}
		} // End of Request

		public string sid { get; set; }
		public Header header { get; set; }

		public Request[] requests { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public Photon photon { get; set; }
		public override string ToString()
		{
			int ii;
			string ret = "QuestRequestsReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "requests: + "  + (requests == null ? "null" : "\r\n");
			if( requests  != null)
			{
				for( ii= 0; ii< requests.Length; ii++)
				{
					// Each entry line starts with a tab and its index, as in "\t0: Request:{". The
					// entry's later lines, including the nested RequestUser block, are not
					// indented.
					ret += "\t" +  ii + ": " + requests[ii] + "\r\n";
				}
			}
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			ret += "photon:" + photon +"\r\n";
			return ret;
		}
	}
}
