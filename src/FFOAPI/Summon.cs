/*
 * Records one user-owned summon: its definition id, owner, user summon id, level and mana, printed
 * as labelled lines.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class Summon {
		public Summon() {}
		public int summon_id {
			get;
			set;
		}
		public int user_id {
			get;
			set;
		}
		public int user_summon_id {
			get;
			set;
		}
		public int lv {
			get;
			set;
		}
		public int mana {
			get;
			set;
		}
		/// <summary>
		/// All fields are ints, so an unset summon prints with zeros rather than blanks.
		/// </summary>
		public override string ToString(){
			string __ret = "Summon:\r\n";
			__ret = __ret + "summon_id:" + summon_id + "\r\n";
			__ret = __ret + "user_id:" + user_id + "\r\n";
			__ret = __ret + "user_summon_id:" + user_summon_id + "\r\n";
			__ret = __ret + "lv:" + lv + "\r\n";
			__ret = __ret + "mana:" + mana + "\r\n";
			return __ret;
		}

	}


}
