/*
 * Describes an enemy entry within a quest: a spawn id, count, parts number and boss flag.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Questenemy {
		public Questenemy() {}
		public int spawn_id {
			get;
			set;
		}
		public int count {
			get;
			set;
		}
		/// <summary>
		/// Unlike Enemy.parts, which is an array of Part, this is a single int.
		/// </summary>
		public int parts {
			get;
			set;
		}
		public bool is_boss {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Questenemy:\r\n";
			__ret = __ret + "spawn_id:" + spawn_id + "\r\n";
			__ret = __ret + "count:" + count + "\r\n";
			__ret = __ret + "parts:" + parts + "\r\n";
			__ret = __ret + "is_boss:" + is_boss + "\r\n";
			return __ret;
		}

	}


}
