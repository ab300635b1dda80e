/*
 * Holds page, per_page and total_count integers, an array of Information summaries, a sid and
 * hash_json_hash. ToString prints the paging numbers as given, without checking them against the
 * array length. It then prints each summary on an indexed line, followed by hash_json_hash.
 */
namespace FFOAPI
{
	///<summary>
	///お知らせ一覧取得 UtilityInformationsReturn
	///</summary>
	public class UtilityInformationsReturn : IFFOSession
	{
		public UtilityInformationsReturn() {}
	    public string sid { get; set; }
	    public int page { get; set; }
	    public int per_page { get; set; }
	    public int total_count { get; set; }
	    public Information[] informations { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }

		public override string ToString()
		{
			string toString = "UtilityInformationsReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "page:" + page + "\r\n";
			toString += "per_page:" + per_page + "\r\n";
			toString += "total_count:" + total_count + "\r\n";
			toString += "informations: + " + (informations==null ? "null" : "\r\n");
			if( informations!=null){
				for( int i=0 ; i<informations.Length ; i++){
					toString += "\t" + i + ": " + informations[i] + "\r\n";
				}
			}
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			return toString;
		}

		/// <summary>
		/// Summary entry with an id, title, category id and name, ulong start_at and close_at, and
		/// an is_read flag, but no body parts. ToString wraps its seven fields in braces, so in the
		/// outer dump only the opening line carries the tab and index.
		/// </summary>
		public class Information{
			public Information() {}
		    public int info_id { get; set; }
		    public string info_title { get; set; }
		    public int category_id { get; set; }
		    public string category_name { get; set; }
		    public ulong start_at { get; set; }
		    public ulong close_at { get; set; }
		    public bool is_read { get; set; }

			public override string ToString()
			{
				string toString = "Information:{\r\n";
				toString += "info_id:" + info_id + "\r\n";
				toString += "info_title:" + info_title + "\r\n";
				toString += "category_id:" + category_id + "\r\n";
				toString += "category_name:" + category_name + "\r\n";
				toString += "start_at:" + start_at + "\r\n";
				toString += "close_at:" + close_at + "\r\n";
				toString += "is_read:" + is_read + "\r\n";
				toString += "}\r\n";
				return toString;
			}
		}
	}
}
