/*
 * Describes one treasure entry: a string kind, an item id and a count; a null kind prints as an
 * empty value.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Treasureitem {
		public Treasureitem() {}
		public string kind {
			get;
			set;
		}
		public int item_id {
			get;
			set;
		}
		public int count {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Treasureitem:\r\n";
			__ret = __ret + "kind:" + kind + "\r\n";
			__ret = __ret + "item_id:" + item_id + "\r\n";
			__ret = __ret + "count:" + count + "\r\n";
			return __ret;
		}

	}


}
