/*
 * Pairs a spawn id with a treasure item id, printed as two labelled lines.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Treasure {
		public Treasure() {}
		public int spawn_id {
			get;
			set;
		}
		public int treasure_item_id {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Treasure:\r\n";
			__ret = __ret + "spawn_id:" + spawn_id + "\r\n";
			__ret = __ret + "treasure_item_id:" + treasure_item_id + "\r\n";
			return __ret;
		}

	}


}
