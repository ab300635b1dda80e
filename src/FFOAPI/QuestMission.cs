/*
 * Holds one quest mission: an id, string type and kind, an int parameter, an item id, a gem value,
 * a user count and a cleared flag, printed one labelled line each.
 */
namespace FFOAPI {
	using System.Runtime.Serialization.Formatters.Binary;



	public class QuestMission {
		public QuestMission() {}
		public int id {
			get;
			set;
		}
		public string type {
			get;
			set;
		}
		public int param {
			get;
			set;
		}
		public string kind {
			get;
			set;
		}
		public int item_id {
			get;
			set;
		}
		public int gem {
			get;
			set;
		}
		public int user_count {
			get;
			set;
		}
		public bool is_cleared {
			get;
			set;
		}
		/// <summary>
		/// String fields that are null print as empty; booleans print as "True" or "False".
		/// </summary>
		public override string ToString(){
			string __ret = "QuestMission:\r\n";
			__ret = __ret + "id:" + id + "\r\n";
			__ret = __ret + "type:" + type + "\r\n";
			__ret = __ret + "param:" + param + "\r\n";
			__ret = __ret + "kind:" + kind + "\r\n";
			__ret = __ret + "item_id:" + item_id + "\r\n";
			__ret = __ret + "gem:" + gem + "\r\n";
			__ret = __ret + "user_count:" + user_count + "\r\n";
			__ret = __ret + "is_cleared:" + is_cleared + "\r\n";
			return __ret;
		}

	}


}
