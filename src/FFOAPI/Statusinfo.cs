/*
 * Holds one stat entry: gem and mana amounts, per-soul counts, and a set of fields that match
 * Gacha's exactly. ToString prints gem and mana, each SoulStatus on an indexed line, and then the
 * Gacha-shaped fields and pickups in declaration order.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Statusinfo {
		public Statusinfo() {}
		public int gem {
			get;
			set;
		}
		public int mana {
			get;
			set;
		}
		/// <summary>
		/// Elements are the nested Statusinfo.SoulStatus, which adds user_count next to count.
		/// </summary>
		public SoulStatus[] souls {
			get;
			set;
		}
		/// <summary>
		/// From id through pickups the names and types repeat Gacha's, but the two classes are
		/// separate types and cannot be assigned to one another.
		/// </summary>
		public int id {
			get;
			set;
		}
		public string name {
			get;
			set;
		}
		public string gacha_kind {
			get;
			set;
		}
		public int area_id {
			get;
			set;
		}
		public int event_id {
			get;
			set;
		}
		public int is_limited {
			get;
			set;
		}
		public ulong start_at {
			get;
			set;
		}
		public ulong close_at {
			get;
			set;
		}
		public int enable_sequential {
			get;
			set;
		}
		public int sequence_count {
			get;
			set;
		}
		public int fixed_rarity {
			get;
			set;
		}
		public int fixed_count {
			get;
			set;
		}
		/// <summary>
		/// Printed through its own ToString; null prints as empty.
		/// </summary>
		public GachaConsumes consumes {
			get;
			set;
		}
		public int[] pickups {
			get;
			set;
		}
		/// <summary>
		/// A null souls or pickups array adds no element lines, and the remaining fields still
		/// print.
		/// </summary>
		public override string ToString(){
			string __ret = "Statusinfo:\r\n";
			__ret = __ret + "gem:" + gem + "\r\n";
			__ret = __ret + "mana:" + mana + "\r\n";
			__ret += "souls: + " + souls == null ? "null" : "\r\n";
			// Each soul's braced text follows a "\tN: " prefix, so two souls add index 0 and index
			// 1 lines.
			if(souls != null)
			for(int __i=0;__i<souls.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + souls[__i] + "\r\n"; }

			__ret = __ret + "id:" + id + "\r\n";
			__ret = __ret + "name:" + name + "\r\n";
			__ret = __ret + "gacha_kind:" + gacha_kind + "\r\n";
			__ret = __ret + "area_id:" + area_id + "\r\n";
			__ret = __ret + "event_id:" + event_id + "\r\n";
			__ret = __ret + "is_limited:" + is_limited + "\r\n";
			__ret = __ret + "start_at:" + start_at + "\r\n";
			__ret = __ret + "close_at:" + close_at + "\r\n";
			__ret = __ret + "enable_sequential:" + enable_sequential + "\r\n";
			__ret = __ret + "sequence_count:" + sequence_count + "\r\n";
			__ret = __ret + "fixed_rarity:" + fixed_rarity + "\r\n";
			__ret = __ret + "fixed_count:" + fixed_count + "\r\n";
			__ret = __ret + "consumes:" + consumes + "\r\n";
			__ret += "pickups: + " + pickups == null ? "null" : "\r\n";
			// pickups {5} adds a single "\t0: 5" line.
			if(pickups != null)
			for(int __i=0;__i<pickups.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + pickups[__i] + "\r\n"; }

			return __ret;
		}
		/// <summary>
		/// Records a soul id with two separate counts, count and user_count, which are printed side
		/// by side and never combined.
		/// </summary>
		public class SoulStatus {
			public SoulStatus() {}
			public int soul_id {
				get;
				set;
			}
			public int count {
				get;
				set;
			}
			public int user_count {
				get;
				set;
			}
			public override string ToString(){
				string __ret = "SoulStatus:{\r\n";
				__ret = __ret + "soul_id:" + soul_id + "\r\n";
				__ret = __ret + "count:" + count + "\r\n";
				__ret = __ret + "user_count:" + user_count + "\r\n";
				__ret = __ret + "}\r\n";
				return __ret;
			}
		}
	}


}
