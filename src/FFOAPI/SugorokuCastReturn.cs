
/*
 * Models a nested result. The outer object holds session, header, sugoroku, die-id and timing
 * fields plus a SugorokuResult. That result holds arrays of SugorokuFriend and Cast entries, and
 * each Cast holds appear_number values, a forward_count and SugorokuAcquisition entries. Every
 * level has its own ToString, and each parent reaches its children through string concatenation,
 * so one call on the outer object renders the whole tree.
 */
namespace FFOAPI
{
	public class SugorokuCastReturn : IFFOSession
	{
		public SugorokuCastReturn()
		{
		}

		/// <summary>
		/// Holds use_die_id and current_position as plain ints together with the friends and casts
		/// arrays; its ToString wraps all four between braces.
		/// </summary>
		public class SugorokuResult
		{
			public SugorokuResult() {}


			public int use_die_id { get; set; }

			public int current_position { get; set; }

			/// <summary>
			/// Friends entry holding uid, name, rank, a ulong last_login, a unit and a
			/// stay_position; ToString prints all six between braces.
			/// </summary>
			public class SugorokuFriend 
			 { 
			   public SugorokuFriend() {} 

				public int uid { get; set; }

				public string name { get; set; }

				public int rank { get; set; }
				public ulong last_login { get; set; }
				public Unit unit { get; set; }

				public int stay_position { get; set; }


				public override string ToString()
				{
					string ret = "SugorokuFriend:{\r\n";
					ret += "uid:" +  uid +"\r\n";ret += "name:" + name + "\r\n";ret += "rank:" +  rank +"\r\n";ret += "last_login:" + last_login + "\r\n";ret += "unit:" + unit +"\r\n";ret += "stay_position:" +  stay_position +"\r\n";ret += "}\r\n";
					return ret;
				}
			} // End of SugorokuResult::SugorokuFriend

			/// <summary>
			/// Cast entry holding an int array appear_number, an int forward_count and an
			/// acquisitions array, all rendered by its own ToString.
			/// </summary>
			public class Cast 
			 { 
			   public Cast() { } 
			
				public int[] appear_number { get; set; }

				public int forward_count { get; set; }

				/// <summary>
				/// Acquisitions entry holding a kind string and int item_id and count; a null kind
				/// prints as an empty value.
				/// </summary>
				public class SugorokuAcquisition 
				 { 
				   public SugorokuAcquisition() {} 

					public string kind { get; set; }

					public int item_id { get; set; }

					public int count { get; set; }


					public override string ToString()
					{
						string ret = "SugorokuAcquisition:{\r\n";
						ret += "kind:" + kind + "\r\n";ret += "item_id:" +  item_id +"\r\n";ret += "count:" +  count +"\r\n";ret += "}\r\n";
						return ret;
					}
				} // End of SugorokuResult::Cast::SugorokuAcquisition

				public SugorokuAcquisition[] acquisitions { get; set; }

				public override string ToString()
				{
					// The same counter serves both loops, and each loop resets it to 0, so the
					// second loop's indices do not depend on the first.
					int ii;
					string ret = "Cast:{\r\n";
					ret += "appear_number: + "  + (appear_number == null ? "null" : "\r\n");
					if( appear_number  != null)
					{
						for( ii= 0; ii< appear_number.Length; ii++)
						{
							// Worked example: appear_number {3, 5} adds "\t0: 3" and "\t1: 5",
							// each on its own CRLF-ended line.
							ret += "\t" +  ii + ": " + appear_number[ii] + "\r\n";
						}
					}
					ret += "forward_count:" +  forward_count +"\r\n";
					ret += "acquisitions: + "  + (acquisitions == null ? "null" : "\r\n");
					if( acquisitions  != null)
					{
						for( ii= 0; ii< acquisitions.Length; ii++)
						{
							ret += "\t" +  ii + ": " + acquisitions[ii] + "\r\n";
						}
					}
					ret += "}\r\n";
					return ret;
				}
			} // End of SugorokuResult::Cast

			public SugorokuFriend[] friends { get; set; }
			public Cast[] casts { get; set; }

			public override string ToString()
			{
				int ii;
				string ret = "SugorokuResult:{\r\n";
				ret += "use_die_id:" +  use_die_id +"\r\n";ret += "current_position:" +  current_position +"\r\n";
				ret += "friends: + "  + (friends == null ? "null" : "\r\n");
				if( friends  != null)
				{
					for( ii= 0; ii< friends.Length; ii++)
					{
						ret += "\t" +  ii + ": " + friends[ii] + "\r\n";
					}
				}
				ret += "casts: + "  + (casts == null ? "null" : "\r\n");
				if( casts  != null)
				{
					for( ii= 0; ii< casts.Length; ii++)
					{
						// Each Cast's multi-line text follows the tab and the index, so only its
						// first line, "Cast:{", is indented.
						ret += "\t" +  ii + ": " + casts[ii] + "\r\n";
					}
				}
				ret += "}\r\n";
				return ret;
			}
		} // End of SugorokuResult

		 /// <summary>
		 /// In the top-level fields, the int and bool values print their default 0 or False when
		 /// unset, and null references print as empty text.
		 /// </summary>
		 public string sid { get; set; }
		 public Header header { get; set; }
		 public SugorokuResult result { get; set; }
		 public Sugoroku sugoroku { get; set; }
		 public int current_sugoroku_id { get; set; }
		 public int next_square_die_id { get; set; }
		 public int next_item_die_id { get; set; }
		 public ulong next_cast_time { get; set; }
		 public bool is_shifted { get; set; }
		 public bool gem { get; set; }
		 public int cast_point { get; set; }
		 public ulong cast_recovered_time { get; set; }
		 public int cast_recovery_sec { get; set; }
		 public HashJsonHash hash_json_hash { get; set; }
		 public AchievementNotice[] achievement_notices { get; set; }
		public override string ToString()
		{
			int ii;
			string ret = "SugorokuCastReturn:\r\n";
			ret += "sid:" + sid + "\r\n";
			ret += "header:" + header +"\r\n";
			ret += "result:" + result +"\r\n";
			ret += "sugoroku:" + sugoroku +"\r\n";
			ret += "current_sugoroku_id:" +  current_sugoroku_id +"\r\n";
			ret += "next_square_die_id:" +  next_square_die_id +"\r\n";
			ret += "next_item_die_id:" +  next_item_die_id +"\r\n";
			ret += "next_cast_time:" +  next_cast_time +"\r\n";
			ret += "is_shifted:" +  is_shifted +"\r\n";
			ret += "gem:" +  gem +"\r\n";
			ret += "cast_point:" +  cast_point +"\r\n";
			ret += "cast_recovered_time:" +  cast_recovered_time +"\r\n";
			ret += "cast_recovery_sec:" +  cast_recovery_sec +"\r\n";
			ret += "hash_json_hash:" + hash_json_hash +"\r\n";
			// achievement_notices is the last item printed, after hash_json_hash.
			ret += "achievement_notices: + "  + (achievement_notices == null ? "null" : "\r\n");
			if( achievement_notices  != null)
			{
				for( ii= 0; ii< achievement_notices.Length; ii++)
				{
					ret += "\t" +  ii + ": " + achievement_notices[ii] + "\r\n";
				}
			}
			return ret;
		}
	}
}
