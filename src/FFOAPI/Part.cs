/*
 * Describes one enemy part: its id, a type number and the treasures tied to it. The treasures
 * array uses the nested Part.Partitem, and ToString prints each entry after the scalar fields.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;


	public class Part {
		public Part() {}
		public int enemy_part_id {
			get;
			set;
		}
		public int type_num {
			get;
			set;
		}
		/// <summary>
		/// Inside Part, the name Partitem resolves to the nested class first, so this array holds
		/// Part.Partitem and not the top-level FFOAPI.Partitem; the two are not interchangeable.
		/// </summary>
		public Partitem[] treasures {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Part:\r\n";
			__ret = __ret + "enemy_part_id:" + enemy_part_id + "\r\n";
			__ret = __ret + "type_num:" + type_num + "\r\n";
			__ret += "treasures: + " + treasures == null ? "null" : "\r\n";
			// A null array prints nothing further; otherwise each item appears tab-indented with
			// its index.
			if(treasures != null)
			for(int __i=0;__i<treasures.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + treasures[__i] + "\r\n"; }

			return __ret;
		}
		/// <summary>
		/// Holds a share value and a treasure item id; the braces in its text mark where each array
		/// entry starts and ends.
		/// </summary>
		public class Partitem {
			public Partitem() {}
			public int share {
				get;
				set;
			}
			public int treasure_item_id {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Partitem:{\r\n";
				__ret = __ret + "share:" + share + "\r\n";
				__ret = __ret + "treasure_item_id:" + treasure_item_id + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
	}


}
