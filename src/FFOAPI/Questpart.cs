/*
 * Links a quest spawn to an enemy part id with a share value, printed as three labelled lines.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Questpart {
		public Questpart() {}
		public int spawn_id {
			get;
			set;
		}
		public int enemy_part_id {
			get;
			set;
		}
		public int share {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Questpart:\r\n";
			__ret = __ret + "spawn_id:" + spawn_id + "\r\n";
			__ret = __ret + "enemy_part_id:" + enemy_part_id + "\r\n";
			__ret = __ret + "share:" + share + "\r\n";
			return __ret;
		}

	}


}
