/*
 * Groups a party's units with its summon and renders them as text, listing each unit on an indexed
 * line and then the summon's own text.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Party {
		public Party() {}
		public Unit[] units {
			get;
			set;
		}
		public Summon summon {
			get;
			set;
		}
		public override string ToString(){
			string __ret = "Party:\r\n";
			__ret += "units: + " + units == null ? "null" : "\r\n";
			// A null units array is skipped; each non-null Unit supplies its own text after the
			// "\tN: " prefix.
			if(units != null)
			for(int __i=0;__i<units.Length;__i++)
			{ __ret = __ret + "\t" + __i + ": " + units[__i] + "\r\n"; }

			__ret = __ret + "summon:" + summon + "\r\n";
			return __ret;
		}

	}


}
