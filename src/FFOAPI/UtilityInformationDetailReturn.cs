/*
 * Wraps one InformationDetail together with sid and hash_json_hash. InformationDetail holds an id,
 * title, category and ulong start_at and close_at, plus an array of InformationBody parts, each
 * made of four strings. The ToString calls cascade downward, so printing the outer object embeds
 * the brace-wrapped detail block, which in turn embeds each body block.
 */
namespace FFOAPI
{
	///<summary>
	///お知らせ詳細取得 UtilityInformationDetailReturn
	///</summary>
	public class UtilityInformationDetailReturn : IFFOSession
	{
		public UtilityInformationDetailReturn() {}
	    public string sid { get; set; }
	    public InformationDetail information_detail { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "UtilityInformationDetailReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "information_detail:" + information_detail + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}

		/// <summary>
		/// The body array is printed between title and category. If it is null, "null" ends the
		/// label line with no break, so category_id's label follows on that same line.
		/// </summary>
		public class InformationDetail{
			public InformationDetail() {}
		    public int info_id { get; set; }
		    public string info_title { get; set; }
		    public InformationBody[] info_bodies { get; set; }
		    public int category_id { get; set; }
		    public string category_name { get; set; }
		    /// <summary>
		    /// start_at and close_at are printed as raw unsigned integers, with no formatting or
		    /// conversion.
		    /// </summary>
		    public ulong start_at { get; set; }
		    public ulong close_at { get; set; }

			public override string ToString()
			{
				string toString = "InformationDetail:{\r\n";
				toString += "info_id:" + info_id + "\r\n";
				toString += "info_title:" + info_title + "\r\n";
				toString += "info_bodies: + " + (info_bodies==null ? "null" : "\r\n");
				if( info_bodies!=null){
					for( int i=0 ; i<info_bodies.Length ; i++){
						// Each body's ToString spans several lines, so only its first line gets
						// the tab and index prefix; the remaining lines start at column zero.
						toString += "\t" + i + ": " + info_bodies[i] + "\r\n";
					}
				}
				toString += "category_id:" + category_id + "\r\n";
				toString += "category_name:" + category_name + "\r\n";
				toString += "start_at:" + start_at + "\r\n";
				toString += "close_at:" + close_at + "\r\n";
				toString += "}\r\n";
				return toString;
			}

			/// <summary>
			/// Plain group of four strings: body, type, command and variable. ToString prints them
			/// inside braces.
			/// </summary>
			public class InformationBody{
				public InformationBody() {}
			    public string body { get; set; }
			    public string type { get; set; }
			    public string command { get; set; }
			    public string variable { get; set; }

				public override string ToString()
				{
					string toString = "InformationBody:{\r\n";
					toString += "body:" + body + "\r\n";
					toString += "type:" + type + "\r\n";
					toString += "command:" + command + "\r\n";
					toString += "variable:" + variable + "\r\n";
					toString += "}\r\n";
					return toString;
				}
			}
		}
	}
}
