/*
 * Describes one gacha: identity, kind, area and event, a limited flag, an open window,
 * sequential-draw and fixed-rarity settings, its cost and a list of pickup ids. ToString prints
 * each scalar on its own labelled line, embeds the consumes object's text and lists pickups one
 * per line.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Gacha {
		public Gacha() {}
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
		/// <summary>
		/// Stored as an int rather than a bool, so it prints as a number such as 0 or 1.
		/// </summary>
		public int is_limited {
			get;
			set;
		}
		/// <summary>
		/// start_at and close_at are unsigned 64-bit values printed as raw numbers; nothing here
		/// converts or compares them.
		/// </summary>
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
		/// Rendered through its own ToString; a null consumes prints as an empty value after the
		/// label.
		/// </summary>
		public GachaConsumes consumes {
			get;
			set;
		}
		public int[] pickups {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Gacha:\r\n";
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
			// Skipped for a null array; pickups {7, 9} add "\t0: 7" and "\t1: 9" lines.
			if(pickups != null)
			for(int __i=0;__i<pickups.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + pickups[__i] + "\r\n"; }

			return __ret;
		}

	}


}
