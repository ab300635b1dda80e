/*
 * Groups six stat entries (hp, mp, str, def, mstr, mdef), each a Statusinfo, and prints each
 * entry's full text under its label.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Status {
		public Status() {}
		public Statusinfo hp {
			get;
			set;
		}
		public Statusinfo mp {
			get;
			set;
		}
		public Statusinfo str {
			get;
			set;
		}
		public Statusinfo def {
			get;
			set;
		}
		public Statusinfo mstr {
			get;
			set;
		}
		public Statusinfo mdef {
			get;
			set;
		}
		/// <summary>
		/// Each Statusinfo carries many lines of its own, so the output is long even though Status
		/// has only six fields.
		/// </summary>
		public override string ToString(){
			string __ret = "Status:\r\n";
			__ret = __ret + "hp:" + hp + "\r\n";
			__ret = __ret + "mp:" + mp + "\r\n";
			__ret = __ret + "str:" + str + "\r\n";
			__ret = __ret + "def:" + def + "\r\n";
			__ret = __ret + "mstr:" + mstr + "\r\n";
			__ret = __ret + "mdef:" + mdef + "\r\n";
			return __ret;
		}

	}


}
