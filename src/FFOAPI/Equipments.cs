/*
 * Plain record of one equipped item with its equipment id, category number, type id and user-owned
 * id, printed one field per line.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Equipments {
		public Equipments() {}
		public int equipment_id {
			get;
			set;
		}
		public int category {
			get;
			set;
		}
		public int equipment_type_id {
			get;
			set;
		}
		public int user_equipment_id {
			get;
			set;
		}
		/// <summary>
		/// Each field is an int, so unset values show as 0 rather than being omitted.
		/// </summary>
		public override string ToString(){
			string __ret = "Equipments:\r\n";
			__ret = __ret + "equipment_id:" + equipment_id + "\r\n";
			__ret = __ret + "category:" + category + "\r\n";
			__ret = __ret + "equipment_type_id:" + equipment_type_id + "\r\n";
			__ret = __ret + "user_equipment_id:" + user_equipment_id + "\r\n";
			return __ret;
		}

	}


}
