/*
 * A top-level record holding a share and a treasure item id; it matches Part.Partitem field for
 * field but is a distinct type and prints without braces.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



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
			string __ret = "Partitem:\r\n";
			__ret = __ret + "share:" + share + "\r\n";
			__ret = __ret + "treasure_item_id:" + treasure_item_id + "\r\n";
			return __ret;
		}

	}


}
