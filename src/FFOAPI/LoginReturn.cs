/*
 * Gathers the sid and hash_json_hash with integer uid and gem, a Header, Openareas, Capacity, an
 * Enhance array, a room_id string, a nested LoginMessage and the smart_beat flag. ToString dumps
 * every field in declaration order. The enhances array is expanded one element per indexed,
 * tab-indented line, and the other objects are printed through their own ToString.
 */
namespace FFOAPI
{
	///<summary>
	///ログイン LoginReturn
	///</summary>
	public class LoginReturn : IFFOSession
	{
		public LoginReturn() {}
	    public string sid { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }
	    public int uid { get; set; }
	    public Header header { get; set; }
	    public int gem { get; set; }
	    public Openareas open_areas { get; set; }
	    public Capacity capacities { get; set; }
	    public Enhance[] enhances { get; set; }
	    public string room_id { get; set; }
	    public LoginMessage login_message { get; set; }
	    public bool smart_beat { get; set; }

		public override string ToString()
		{
			string toString = "LoginReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			toString += "uid:" + uid + "\r\n";
			toString += "header:" + header + "\r\n";
			toString += "gem:" + gem + "\r\n";
			toString += "open_areas:" + open_areas + "\r\n";
			toString += "capacities:" + capacities + "\r\n";
			// A null enhances array puts "null" on the label line with no break, so room_id's
			// label follows on that line.
			toString += "enhances: + " + (enhances==null ? "null" : "\r\n");
			if( enhances!=null){
				for( int i=0 ; i<enhances.Length ; i++){
					toString += "\t" + i + ": " + enhances[i] + "\r\n";
				}
			}
			toString += "room_id:" + room_id + "\r\n";
			toString += "login_message:" + login_message + "\r\n";
			toString += "smart_beat:" + smart_beat + "\r\n";
			return toString;
		}

		/// <summary>
		/// Nested record of four strings: type, message, start_dt and close_dt. The date fields
		/// stay plain strings. ToString wraps them in braces so the block stands apart inside the
		/// outer dump.
		/// </summary>
		public class LoginMessage{
			public LoginMessage() {}
		    public string type { get; set; }
		    public string message { get; set; }
		    public string start_dt { get; set; }
		    public string close_dt { get; set; }

			public override string ToString()
			{
				string toString = "LoginMessage:{\r\n";
				toString += "type:" + type + "\r\n";
				toString += "message:" + message + "\r\n";
				toString += "start_dt:" + start_dt + "\r\n";
				toString += "close_dt:" + close_dt + "\r\n";
				toString += "}\r\n";
				return toString;
			}
		}
	}
}
