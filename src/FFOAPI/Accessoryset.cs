/*
 * Holds a unit's four accessory slots and the record kept for each equipped accessory, and renders
 * both as labelled text lines. Accessoryset.ToString calls Accessory.ToString for each slot, so
 * the nested record's own lines appear right after the slot label.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;


	/// <summary>
	/// One Accessory reference per slot; any slot may be null, and nothing here requires a slot to
	/// be filled.
	/// </summary>
	public class Accessoryset {
		public Accessoryset() {}
		public Accessory neck {
			get;
			set;
		}
		public Accessory finger {
			get;
			set;
		}
		public Accessory wrist {
			get;
			set;
		}
		public Accessory ear {
			get;
			set;
		}
		/// <summary>
		/// Concatenating a null slot yields an empty string in C#, so an empty neck slot prints as
		/// "neck:" followed by a line break rather than throwing.
		/// </summary>
		public override string ToString(){
			string __ret = "Accessoryset:\r\n";
			__ret = __ret + "neck:" + neck + "\r\n";
			__ret = __ret + "finger:" + finger + "\r\n";
			__ret = __ret + "wrist:" + wrist + "\r\n";
			__ret = __ret + "ear:" + ear + "\r\n";
			return __ret;
		}

	}


	/// <summary>
	/// Links a user-owned accessory (user_accessory_id) to its definition (id), its owner (user_id)
	/// and the unit wearing it (user_unit_id).
	/// </summary>
	public class Accessory {
		public Accessory() {}
		public int user_accessory_id {
			get;
			set;
		}
		public int id {
			get;
			set;
		}
		public int user_id {
			get;
			set;
		}
		public int user_unit_id {
			get;
			set;
		}
		public int create_ts {
			get;
			set;
		}
		/// <summary>
		/// Every value is an int, so unset fields print as 0; create_ts is printed as its raw
		/// number.
		/// </summary>
		public override string ToString(){
			string __ret = "Accessory:\r\n";
			__ret = __ret + "user_accessory_id:" + user_accessory_id + "\r\n";
			__ret = __ret + "id:" + id + "\r\n";
			__ret = __ret + "user_id:" + user_id + "\r\n";
			__ret = __ret + "user_unit_id:" + user_unit_id + "\r\n";
			__ret = __ret + "create_ts:" + create_ts + "\r\n";
			return __ret;
		}

	}


}
