/*
 * Holds one user-owned armor piece, with its ids, experience and an optional list of string
 * labels, and renders it as labelled text lines.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Armor {
		public Armor() {}
		public int user_armor_id {
			get;
			set;
		}
		public int id {
			get;
			set;
		}
		public int user_id {
			get;
			set;
		}
		public int user_unit_id {
			get;
			set;
		}
		public int exp {
			get;
			set;
		}
		public string[] labels {
			get;
			set;
		}
		public int create_ts {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Armor:\r\n";
			__ret = __ret + "user_armor_id:" + user_armor_id + "\r\n";
			__ret = __ret + "id:" + id + "\r\n";
			__ret = __ret + "user_id:" + user_id + "\r\n";
			__ret = __ret + "user_unit_id:" + user_unit_id + "\r\n";
			__ret = __ret + "exp:" + exp + "\r\n";
			__ret += "labels: + " + labels == null ? "null" : "\r\n";
			// A null labels array skips this loop; otherwise each label gets its own tab-indented,
			// index-prefixed line, so labels {"a","b"} add "\t0: a" and "\t1: b", each ending in a
			// line break.
			if(labels != null)
			for(int __i=0;__i<labels.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + labels[__i] + "\r\n"; }

			__ret = __ret + "create_ts:" + create_ts + "\r\n";
			return __ret;
		}

	}


}
