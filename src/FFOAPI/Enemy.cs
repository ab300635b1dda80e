/*
 * Describes one enemy spawn: its ids, a count, the treasures it drops and its breakable parts.
 * ToString prints the scalar fields, then each drop, then each Part, whose own ToString lists that
 * part's treasures in turn. Treasuredrop is nested here, so outside code names it
 * Enemy.Treasuredrop.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;


	public class Enemy {
		public Enemy() {}
		public int spawn_id {
			get;
			set;
		}
		public int enemy_id {
			get;
			set;
		}
		public int spawnmaster_id {
			get;
			set;
		}
		public int count {
			get;
			set;
		}
		public Treasuredrop[] treasures {
			get;
			set;
		}
		public Part[] parts {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Enemy:\r\n";
			__ret = __ret + "spawn_id:" + spawn_id + "\r\n";
			__ret = __ret + "enemy_id:" + enemy_id + "\r\n";
			__ret = __ret + "spawnmaster_id:" + spawnmaster_id + "\r\n";
			__ret = __ret + "count:" + count + "\r\n";
			__ret += "treasures: + " + treasures == null ? "null" : "\r\n";
			// Skipped when treasures is null; otherwise each drop is written as a tab, its index
			// and its brace-wrapped text.
			if(treasures != null)
			for(int __i=0;__i<treasures.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + treasures[__i] + "\r\n"; }

			__ret += "parts: + " + parts == null ? "null" : "\r\n";
			// Same per-element layout for parts; each Part's multi-line text follows its index
			// prefix.
			if(parts != null)
			for(int __i=0;__i<parts.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + parts[__i] + "\r\n"; }

			return __ret;
		}
		/// <summary>
		/// Pairs a treasure item id with a drop count; its ToString wraps the fields in braces so
		/// array entries stay visually separate inside the enemy's output.
		/// </summary>
		public class Treasuredrop {
			public Treasuredrop() {}
			public int drop_count {
				get;
				set;
			}
			public int treasure_item_id {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "Treasuredrop:{\r\n";
				__ret = __ret + "drop_count:" + drop_count + "\r\n";
				__ret = __ret + "treasure_item_id:" + treasure_item_id + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
	}


}
