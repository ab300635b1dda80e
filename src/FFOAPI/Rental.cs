/*
 * Describes a rental unit offer: the owner's uid, name and rank, the lent Unit, and whether the
 * owner is a friend. ToString embeds the Unit's own multi-line text after its label.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Rental {
		public Rental() {}
		public int uid {
			get;
			set;
		}
		public string name {
			get;
			set;
		}
		public int rank {
			get;
			set;
		}
		public Unit unit {
			get;
			set;
		}
		public bool friend {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Rental:\r\n";
			__ret = __ret + "uid:" + uid + "\r\n";
			__ret = __ret + "name:" + name + "\r\n";
			__ret = __ret + "rank:" + rank + "\r\n";
			// A null unit prints as an empty value instead of throwing.
			__ret = __ret + "unit:" + unit + "\r\n";
			__ret = __ret + "friend:" + friend + "\r\n";
			return __ret;
		}

	}


}
