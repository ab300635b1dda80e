/*
 * Describes one quest: its ids, the previous archetype it follows, difficulty, rank, missions,
 * clear and playable flags, a rental-NPC flag, map ids and a closing value. ToString writes the
 * scalar fields in declaration order, listing missions and map_ids as indexed lines where they
 * appear.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Quest {
		public Quest() {}
		public int id {
			get;
			set;
		}
		public int quest_archetype_id {
			get;
			set;
		}
		public int prev_quest_archetype_id {
			get;
			set;
		}
		public string difficulty {
			get;
			set;
		}
		public int rank {
			get;
			set;
		}
		/// <summary>
		/// Each element is a QuestMission; a null array simply produces no mission lines.
		/// </summary>
		public QuestMission[] missions {
			get;
			set;
		}
		public bool is_cleared {
			get;
			set;
		}
		public bool is_playable {
			get;
			set;
		}
		public bool is_rental_npc {
			get;
			set;
		}
		public int[] map_ids {
			get;
			set;
		}
		/// <summary>
		/// Held as an unsigned 64-bit number and printed raw; no conversion happens here.
		/// </summary>
		public ulong close_at {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Quest:\r\n";
			__ret = __ret + "id:" + id + "\r\n";
			__ret = __ret + "quest_archetype_id:" + quest_archetype_id + "\r\n";
			__ret = __ret + "prev_quest_archetype_id:" + prev_quest_archetype_id + "\r\n";
			__ret = __ret + "difficulty:" + difficulty + "\r\n";
			__ret = __ret + "rank:" + rank + "\r\n";
			__ret += "missions: + " + missions == null ? "null" : "\r\n";
			// Each mission's multi-line text follows its "\tN: " prefix.
			if(missions != null)
			for(int __i=0;__i<missions.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + missions[__i] + "\r\n"; }

			__ret = __ret + "is_cleared:" + is_cleared + "\r\n";
			__ret = __ret + "is_playable:" + is_playable + "\r\n";
			__ret = __ret + "is_rental_npc:" + is_rental_npc + "\r\n";
			__ret += "map_ids: + " + map_ids == null ? "null" : "\r\n";
			// map_ids {3, 4} add "\t0: 3" and "\t1: 4", each followed by a line break.
			if(map_ids != null)
			for(int __i=0;__i<map_ids.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + map_ids[__i] + "\r\n"; }

			__ret = __ret + "close_at:" + close_at + "\r\n";
			return __ret;
		}

	}


}
