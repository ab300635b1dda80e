/*
 * Plain data holders for the results of payment, quest and map calls. Each top-level class
 * implements IFFOSession and carries a session id string sid and a hash_json_hash value, alongside
 * fields for its own call. All properties are public auto-properties with getters and setters and
 * no validation, so whatever code fills them decides what they hold. Each class overrides ToString
 * to build a multi-line dump: a type-name header, then one "name:value" line per field in
 * declaration order, with nested objects rendered by their own ToString and arrays expanded one
 * indexed line per element. No method here depends on another or on call order; the only link is
 * that a parent's dump embeds the dumps of its children.
 */
using System;
using FFOAPI;

namespace FFOAPI {

	/// <summary>
	/// Holds the result of a payment listing: the session fields plus an array of nested
	/// PaymentProduct entries.
	/// </summary>
	public class PaymentListReturn : IFFOSession {
		public string sid { get; set;}
		public HashJsonHash hash_json_hash { get; set;}
		public PaymentProduct[] payment_products { get; set;}

		/// <summary>
		/// Builds the dump by string concatenation, joining lines with \r\n. A null sid or
		/// hash_json_hash concatenates as an empty string, so that line reads just "sid:" instead
		/// of throwing.
		/// </summary>
		public override string ToString() {
			string str = "PaymentListReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			// The header line ends with the text "null" when the array is null and with a line
			// break otherwise. An empty array (length 0) therefore shows its header with nothing
			// under it, which tells it apart from a missing array.
			str += "payment_products: + " + (payment_products == null ? "null" : "\r\n");
			// Each element gets a tab, its zero-based index and its own ToString. For two products
			// the lines start "0: PaymentProduct:{" and "1: PaymentProduct:{". The element's dump
			// already ends with "}\r\n", so the extra \r\n here leaves a blank line after each
			// entry. A null element prints as just the index and colon.
			if (payment_products != null) {
				for (int i=0; i<payment_products.Length; i++) {
					str += "\t" + i + ": " + payment_products[i] + "\r\n";
				}
			}
			return str;
		}

		/// <summary>
		/// Holds one product entry. money, gem, gem_free and img_num are plain ints that default to
		/// 0 when never set, so a zero in the dump can mean a real zero or an unset field.
		/// </summary>
		public class PaymentProduct {
			public string product_id { get; set;}
			public string name { get; set;}
			public int money { get; set;}
			public int gem { get; set;}
			public int gem_free { get; set;}
			public int img_num { get; set;}

			/// <summary>
			/// Unlike the top-level dumps, nested entries wrap their fields in braces, from
			/// "PaymentProduct:{" to "}". This lets a reader see where one element ends inside a
			/// parent's list.
			/// </summary>
			public override string ToString() {
				string str = "PaymentProduct:{\r\n";
				str += "product_id:" + product_id + "\r\n";
				str += "name:" + name + "\r\n";
				str += "money:" + money + "\r\n";
				str += "gem:" + gem + "\r\n";
				str += "gem_free:" + gem_free + "\r\n";
				str += "img_num:" + img_num + "\r\n";
				str += "}\r\n";
				return str;
			}
		}
	}

	/// <summary>
	/// Holds two bool flags and an int payment_id. The bools default to false and payment_id to 0
	/// until set.
	/// </summary>
	public class PaymentCreateReturn : IFFOSession {
		public string sid { get; set;}
		public HashJsonHash hash_json_hash { get; set;}
		public Boolean is_birth_payment_over { get; set;}
		public int payment_id { get; set;}
		public Boolean is_success { get; set;}

		/// <summary>
		/// bool values concatenate through Boolean.ToString, so they appear as "True" or "False"
		/// with a capital first letter.
		/// </summary>
		public override string ToString() {
			string str = "PaymentCreateReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "is_birth_payment_over:" + is_birth_payment_over + "\r\n";
			str += "payment_id:" + payment_id + "\r\n";
			str += "is_success:" + is_success + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// Besides sid and hash_json_hash, this result carries a Header. Its line uses Header's own
	/// ToString, or stays empty after "header:" when the header is null.
	/// </summary>
	public class PaymentUpdateReturn : IFFOSession {
		public string sid { get; set;}
		public Header header { get; set;}
		public HashJsonHash hash_json_hash { get; set;}
		public Boolean is_success { get; set;}

		public override string ToString() {
			string str = "PaymentUpdateReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "header:" + header + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "is_success:" + is_success + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// Holds only the session fields and is_success. They are dumped in declaration order, which
	/// puts is_success before hash_json_hash.
	/// </summary>
	public class PaymentRetryReturn : IFFOSession {
		public string sid { get; set;}
		public Boolean is_success { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "PaymentRetryReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "is_success:" + is_success + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// error_type and birth are kept as raw strings. Nothing here parses or checks their format, so
	/// the dump shows them exactly as stored.
	/// </summary>
	public class PaymentSetBirthReturn : IFFOSession {
		public string sid { get; set;}
		public HashJsonHash hash_json_hash { get; set;}
		public string error_type { get; set;}
		public string birth { get; set;}

		public override string ToString() {
			string str = "PaymentSetBirthReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "error_type:" + error_type + "\r\n";
			str += "birth:" + birth + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// Has the same shape as the set-birth result without error_type; birth stays an unparsed
	/// string.
	/// </summary>
	public class PaymentCheckBirthReturn : IFFOSession {
		public string sid { get; set;}
		public HashJsonHash hash_json_hash { get; set;}
		public string birth { get; set;}

		public override string ToString() {
			string str = "PaymentCheckBirthReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "birth:" + birth + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// charge_this_month is an int, so it has the Int32 range and dumps as 0 when unset.
	/// is_age_limited is a separate bool, and nothing here ties it to birth.
	/// </summary>
	public class PaymentInfoThisMonthReturn : IFFOSession {
		public string sid { get; set;}
		public HashJsonHash hash_json_hash { get; set;}
		public string birth { get; set;}
		public Boolean is_age_limited { get; set;}
		public int charge_this_month { get; set;}

		public override string ToString() {
			string str = "PaymentInfoThisMonthReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "birth:" + birth + "\r\n";
			str += "is_age_limited:" + is_age_limited + "\r\n";
			str += "charge_this_month:" + charge_this_month + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// payment_id is an int and product_id a string. They are stored separately, and nothing here
	/// checks that they belong together.
	/// </summary>
	public class PaymentLastCreateReturn : IFFOSession {
		public string sid { get; set;}
		public int payment_id { get; set;}
		public string product_id { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "PaymentLastCreateReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "payment_id:" + payment_id + "\r\n";
			str += "product_id:" + product_id + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// Holds three arrays that are each dumped with the same null-or-indexed pattern, plus scalar
	/// fields and a nested maintenance notice.
	/// </summary>
	public class QuestListReturn : IFFOSession {
		public string sid { get; set;}
		public Header header { get; set;}
		public Party[] parties { get; set;}
		public Rental[] rentals { get; set;}
		public QuestArchetypes[] quest_archetypes { get; set;}
		public string pass_phrase { get; set;}
		public Boolean is_quest_non_cleared { get; set;}
		public MaintenanceBeforeInfo maintenance_before_info { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		/// <summary>
		/// Arrays are written in a fixed order: parties, rentals, then quest_archetypes, each with
		/// its own header line. A null array in the middle still yields its "null" header, and the
		/// later arrays follow unaffected.
		/// </summary>
		public override string ToString() {
			string str = "QuestListReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "header:" + header + "\r\n";
			str += "parties: + " + (parties == null ? "null" : "\r\n");
			if (parties != null) {
				for (int i=0; i<parties.Length; i++) {
					str += "\t" + i + ": " + parties[i] + "\r\n";
				}
			}
			str += "rentals: + " + (rentals == null ? "null" : "\r\n");
			if (rentals != null) {
				for (int i=0; i<rentals.Length; i++) {
					str += "\t" + i + ": " + rentals[i] + "\r\n";
				}
			}
			str += "quest_archetypes: + " + (quest_archetypes == null ? "null" : "\r\n");
			if (quest_archetypes != null) {
				for (int i=0; i<quest_archetypes.Length; i++) {
					str += "\t" + i + ": " + quest_archetypes[i] + "\r\n";
				}
			}
			str += "pass_phrase:" + pass_phrase + "\r\n";
			str += "is_quest_non_cleared:" + is_quest_non_cleared + "\r\n";
			str += "maintenance_before_info:" + maintenance_before_info + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}

		/// <summary>
		/// Because this type is nested here, it is separate from the identically shaped
		/// QuestViewReturn.QuestArchetypes. Changing one does not change the other, and elements of
		/// one cannot be stored in the other's array.
		/// </summary>
		public class QuestArchetypes {
			public int quest_archetype_id { get; set;}
			public Quest[] quests { get; set;}
			public Boolean exist_event_point { get; set;}

			public override string ToString() {
				string str = "QuestArchetypes:{\r\n";
				str += "quest_archetype_id:" + quest_archetype_id + "\r\n";
				str += "quests: + " + (quests == null ? "null" : "\r\n");
				if (quests != null) {
					for (int i=0; i<quests.Length; i++) {
						str += "\t" + i + ": " + quests[i] + "\r\n";
					}
				}
				str += "exist_event_point:" + exist_event_point + "\r\n";
				str += "}\r\n";
				return str;
			}
		}
		/// <summary>
		/// Holds two plain strings, message and url, dumped inside braces. QuestResultReturn
		/// declares its own type with the same name and shape, which is likewise a distinct type.
		/// </summary>
		public class MaintenanceBeforeInfo {
			public string message { get; set;}
			public string url { get; set;}

			public override string ToString() {
				string str = "MaintenanceBeforeInfo:{\r\n";
				str += "message:" + message + "\r\n";
				str += "url:" + url + "\r\n";
				str += "}\r\n";
				return str;
			}
		}
	}

	/// <summary>
	/// Mirrors QuestListReturn without is_quest_non_cleared and maintenance_before_info, and uses
	/// its own nested QuestArchetypes.
	/// </summary>
	public class QuestViewReturn : IFFOSession {
		public string sid { get; set;}
		public Header header { get; set;}
		public Party[] parties { get; set;}
		public Rental[] rentals { get; set;}
		public QuestArchetypes[] quest_archetypes { get; set;}
		public string pass_phrase { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "QuestViewReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "header:" + header + "\r\n";
			str += "parties: + " + (parties == null ? "null" : "\r\n");
			if (parties != null) {
				for (int i=0; i<parties.Length; i++) {
					str += "\t" + i + ": " + parties[i] + "\r\n";
				}
			}
			str += "rentals: + " + (rentals == null ? "null" : "\r\n");
			if (rentals != null) {
				for (int i=0; i<rentals.Length; i++) {
					str += "\t" + i + ": " + rentals[i] + "\r\n";
				}
			}
			str += "quest_archetypes: + " + (quest_archetypes == null ? "null" : "\r\n");
			if (quest_archetypes != null) {
				for (int i=0; i<quest_archetypes.Length; i++) {
					str += "\t" + i + ": " + quest_archetypes[i] + "\r\n";
				}
			}
			str += "pass_phrase:" + pass_phrase + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}

		/// <summary>
		/// The inner quests entries get a single tab, like the outer list's entries. Inside a
		/// parent dump both levels therefore start at the same indent, and only the braces show the
		/// nesting.
		/// </summary>
		public class QuestArchetypes {
			public int quest_archetype_id { get; set;}
			public Quest[] quests { get; set;}
			public Boolean exist_event_point { get; set;}

			public override string ToString() {
				string str = "QuestArchetypes:{\r\n";
				str += "quest_archetype_id:" + quest_archetype_id + "\r\n";
				str += "quests: + " + (quests == null ? "null" : "\r\n");
				if (quests != null) {
					for (int i=0; i<quests.Length; i++) {
						str += "\t" + i + ": " + quests[i] + "\r\n";
					}
				}
				str += "exist_event_point:" + exist_event_point + "\r\n";
				str += "}\r\n";
				return str;
			}
		}
	}

	/// <summary>
	/// Carries a Photon object besides the session fields. Its line is whatever Photon's ToString
	/// returns, or empty when null.
	/// </summary>
	public class QuestPhotonReture : IFFOSession {
		public string sid { get; set;}
		public Photon photon { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "QuestPhotonReture:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "photon:" + photon + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// room_key is a plain string and photon a Photon object. The dump follows declaration order:
	/// sid, header, room_key, hash_json_hash, then photon.
	/// </summary>
	public class QuestCreateReturn : IFFOSession {
		public string sid { get; set;}
		public Header header { get; set;}
		public string room_key { get; set;}
		public HashJsonHash hash_json_hash { get; set;}
		public Photon photon { get; set;}

		public override string ToString() {
			string str = "QuestCreateReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "header:" + header + "\r\n";
			str += "room_key:" + room_key + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "photon:" + photon + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// hash_json_hash is declared first, so this dump starts with that line instead of sid. The
	/// enemies, treasures and items arrays each use the null-or-indexed pattern.
	/// </summary>
	public class QuestStartReturn : IFFOSession {
		public HashJsonHash hash_json_hash { get; set;}
		public string sid { get; set;}
		public Header header { get; set;}
		public Enemy[] enemies { get; set;}
		public Treasure[] treasures { get; set;}
		public Treasureitems[] items { get; set;}

		public override string ToString() {
			string str = "QuestStartReturn:\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "sid:" + sid + "\r\n";
			str += "header:" + header + "\r\n";
			str += "enemies: + " + (enemies == null ? "null" : "\r\n");
			if (enemies != null) {
				for (int i=0; i<enemies.Length; i++) {
					str += "\t" + i + ": " + enemies[i] + "\r\n";
				}
			}
			str += "treasures: + " + (treasures == null ? "null" : "\r\n");
			if (treasures != null) {
				for (int i=0; i<treasures.Length; i++) {
					str += "\t" + i + ": " + treasures[i] + "\r\n";
				}
			}
			str += "items: + " + (items == null ? "null" : "\r\n");
			if (items != null) {
				for (int i=0; i<items.Length; i++) {
					str += "\t" + i + ": " + items[i] + "\r\n";
				}
			}
			return str;
		}

		/// <summary>
		/// Pairs a treasure_item_id int with a Treasureitem object. The id and the object are
		/// separate fields, and nothing here ties them together.
		/// </summary>
		public class Treasureitems {
			public int treasure_item_id { get; set;}
			public Treasureitem treasure_item { get; set;}

			public override string ToString() {
				string str = "Treasureitems:{\r\n";
				str += "treasure_item_id:" + treasure_item_id + "\r\n";
				str += "treasure_item:" + treasure_item + "\r\n";
				str += "}\r\n";
				return str;
			}
		}
	}

	/// <summary>
	/// Holds only the two session fields, so the dump is three lines: the header, sid and
	/// hash_json_hash.
	/// </summary>
	public class QuestGameoverReturn : IFFOSession {
		public string sid { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "QuestGameoverReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// Holds the session fields plus a Header, dumped in declaration order.
	/// </summary>
	public class QuestContinueReturn : IFFOSession {
		public string sid { get; set;}
		public Header header { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "QuestContinueReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "header:" + header + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// This is the widest result type. It holds int rewards (gil, mana, their bonus parts and exp),
	/// single Questitem objects, several arrays, and nested reward and maintenance types. Like
	/// QuestStartReturn, it dumps hash_json_hash first.
	/// </summary>
	public class QuestResultReturn : IFFOSession {
		public HashJsonHash hash_json_hash { get; set;}
		public string sid { get; set;}
		public Header header { get; set;}
		public int gil { get; set;}
		public int mana { get; set;}
		public int bonus_gil { get; set;}
		public int bonus_mana { get; set;}
		public int exp { get; set;}
		/// <summary>
		/// quests, items and parts are single Questitem objects, while points is a Questitem array.
		/// The first three each dump on one line, and points gets the indexed list.
		/// </summary>
		public Questitem quests { get; set;}
		public Questitem items { get; set;}
		public Questitem parts { get; set;}
		public Questitem[] points { get; set;}
		public UserPoint[] user_points { get; set;}
		public QuestMission[] missions { get; set;}
		/// <summary>
		/// Elements of this int array print as bare numbers. For example, {3, 7} gives the lines
		/// "\t0: 3" and "\t1: 7" with no blank line between them, since an int dump has no trailing
		/// break.
		/// </summary>
		public int[] clear_mission_ids { get; set;}
		public Rewards clear_items { get; set;}
		public int clear_time { get; set;}
		public int next_area_id { get; set;}
		public AchievementNotice[] achievement_notices { get; set;}
		public MaintenanceBeforeInfo maintenance_before_info { get; set;}
		public Boolean is_change_story_unit { get; set;}
		public Friend[] can_send_requests { get; set;}

		/// <summary>
		/// Scalars, single objects and arrays are interleaved in declaration order. Every array,
		/// including can_send_requests at the end, gets its own header line whether it is null or
		/// not.
		/// </summary>
		public override string ToString() {
			string str = "QuestResultReturn:\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "sid:" + sid + "\r\n";
			str += "header:" + header + "\r\n";
			str += "gil:" + gil + "\r\n";
			str += "mana:" + mana + "\r\n";
			str += "bonus_gil:" + bonus_gil + "\r\n";
			str += "bonus_mana:" + bonus_mana + "\r\n";
			str += "exp:" + exp + "\r\n";
			str += "quests:" + quests + "\r\n";
			str += "items:" + items + "\r\n";
			str += "parts:" + parts + "\r\n";
			str += "points: + " + (points == null ? "null" : "\r\n");
			if (points != null) {
				for (int i=0; i<points.Length; i++) {
					str += "\t" + i + ": " + points[i] + "\r\n";
				}
			}
			str += "user_points: + " + (user_points == null ? "null" : "\r\n");
			if (user_points != null) {
				for (int i=0; i<user_points.Length; i++) {
					str += "\t" + i + ": " + user_points[i] + "\r\n";
				}
			}
			str += "missions: + " + (missions == null ? "null" : "\r\n");
			if (missions != null) {
				for (int i=0; i<missions.Length; i++) {
					str += "\t" + i + ": " + missions[i] + "\r\n";
				}
			}
			// When clear_mission_ids is null, the line reads "null" and no entries follow.
			str += "clear_mission_ids: + " + (clear_mission_ids == null ? "null" : "\r\n");
			if (clear_mission_ids != null) {
				for (int i=0; i<clear_mission_ids.Length; i++) {
					str += "\t" + i + ": " + clear_mission_ids[i] + "\r\n";
				}
			}
			str += "clear_items:" + clear_items + "\r\n";
			str += "clear_time:" + clear_time + "\r\n";
			str += "next_area_id:" + next_area_id + "\r\n";
			str += "achievement_notices: + " + (achievement_notices == null ? "null" : "\r\n");
			if (achievement_notices != null) {
				for (int i=0; i<achievement_notices.Length; i++) {
					str += "\t" + i + ": " + achievement_notices[i] + "\r\n";
				}
			}
			str += "maintenance_before_info:" + maintenance_before_info + "\r\n";
			str += "is_change_story_unit:" + is_change_story_unit + "\r\n";
			str += "can_send_requests: + " + (can_send_requests == null ? "null" : "\r\n");
			if (can_send_requests != null) {
				for (int i=0; i<can_send_requests.Length; i++) {
					str += "\t" + i + ": " + can_send_requests[i] + "\r\n";
				}
			}
			return str;
		}

		/// <summary>
		/// point_id and count are independent ints, and nothing here enforces a link between them.
		/// </summary>
		public class UserPoint {
			public int point_id { get; set;}
			public int count { get; set;}

			public override string ToString() {
				string str = "UserPoint:{\r\n";
				str += "point_id:" + point_id + "\r\n";
				str += "count:" + count + "\r\n";
				str += "}\r\n";
				return str;
			}
		}
		/// <summary>
		/// Groups a single Firstclear with an Areaclear array. The array dump sits inside this
		/// object's braces, so in the full result its entries appear between "Rewards:{" and "}".
		/// </summary>
		public class Rewards {
			public Firstclear first_clear { get; set;}
			public Areaclear[] area_clear { get; set;}

			public override string ToString() {
				string str = "Rewards:{\r\n";
				str += "first_clear:" + first_clear + "\r\n";
				str += "area_clear: + " + (area_clear == null ? "null" : "\r\n");
				if (area_clear != null) {
					for (int i=0; i<area_clear.Length; i++) {
						str += "\t" + i + ": " + area_clear[i] + "\r\n";
					}
				}
				str += "}\r\n";
				return str;
			}

			/// <summary>
			/// Holds a single gem count, which dumps as 0 when unset.
			/// </summary>
			public class Firstclear {
				public int gem { get; set;}

				public override string ToString() {
					string str = "Firstclear:{\r\n";
					str += "gem:" + gem + "\r\n";
					str += "}\r\n";
					return str;
				}
			}
			/// <summary>
			/// kind is a free string alongside the ints item_id and count. Nothing here restricts
			/// which kind values appear.
			/// </summary>
			public class Areaclear {
				public string kind { get; set;}
				public int item_id { get; set;}
				public int count { get; set;}

				public override string ToString() {
					string str = "Areaclear:{\r\n";
					str += "kind:" + kind + "\r\n";
					str += "item_id:" + item_id + "\r\n";
					str += "count:" + count + "\r\n";
					str += "}\r\n";
					return str;
				}
			}
		}
		/// <summary>
		/// Has the same shape as QuestListReturn.MaintenanceBeforeInfo but is a separate nested
		/// type.
		/// </summary>
		public class MaintenanceBeforeInfo {
			public string message { get; set;}
			public string url { get; set;}

			public override string ToString() {
				string str = "MaintenanceBeforeInfo:{\r\n";
				str += "message:" + message + "\r\n";
				str += "url:" + url + "\r\n";
				str += "}\r\n";
				return str;
			}
		}
	}

	/// <summary>
	/// Holds the session fields plus an AreaList array, which dumps between sid and hash_json_hash.
	/// </summary>
	public class QuestAreaReturn : IFFOSession {
		public string sid { get; set;}
		public AreaList[] areas { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "QuestAreaReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "areas: + " + (areas == null ? "null" : "\r\n");
			if (areas != null) {
				for (int i=0; i<areas.Length; i++) {
					str += "\t" + i + ": " + areas[i] + "\r\n";
				}
			}
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}
		/// <summary>
		/// Per-area entry with two nested count objects. Each count object's own header, such as
		/// "questClearCount:{", lands on the same line as its label inside the area's braces.
		/// </summary>
		public class AreaList {
			public int area_id { get; set;}
			public questClearCount clear_quest_counts { get; set;}
			public missionClearCount clear_mission_counts { get; set;}
			public Boolean is_cleared { get; set;}

			public override string ToString() {
				string str = "AreaList:{\r\n";
				str += "area_id:" + area_id + "\r\n";
				str += "clear_quest_counts:" + clear_quest_counts + "\r\n";
				str += "clear_mission_counts:" + clear_mission_counts + "\r\n";
				str += "is_cleared:" + is_cleared + "\r\n";
				str += "}\r\n";
				return str;
			}
			/// <summary>
			/// Holds three int counters named NORMAL, HARD and EXTRA, each defaulting to 0.
			/// </summary>
			public class questClearCount {
				public int NORMAL { get; set;}
				public int HARD { get; set;}
				public int EXTRA { get; set;}

				public override string ToString() {
					string str = "questClearCount:{\r\n";
					str += "NORMAL:" + NORMAL + "\r\n";
					str += "HARD:" + HARD + "\r\n";
					str += "EXTRA:" + EXTRA + "\r\n";
					str += "}\r\n";
					return str;
				}
			}
			/// <summary>
			/// Has the same three counters as questClearCount but is a separate type, so its dump
			/// header carries a different name.
			/// </summary>
			public class missionClearCount {
				public int NORMAL { get; set;}
				public int HARD { get; set;}
				public int EXTRA { get; set;}

				public override string ToString() {
					string str = "missionClearCount:{\r\n";
					str += "NORMAL:" + NORMAL + "\r\n";
					str += "HARD:" + HARD + "\r\n";
					str += "EXTRA:" + EXTRA + "\r\n";
					str += "}\r\n";
					return str;
				}
			}
		}
	}

	/// <summary>
	/// Holds the session fields plus a QuestItemHistory array.
	/// </summary>
	public class QuestItemReturn : IFFOSession {
		public string sid { get; set;}
		public QuestItemHistory[] items { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "QuestItemReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "items: + " + (items == null ? "null" : "\r\n");
			if (items != null) {
				for (int i=0; i<items.Length; i++) {
					str += "\t" + i + ": " + items[i] + "\r\n";
				}
			}
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}

		/// <summary>
		/// Each history entry pairs an int id with a bool get, which dumps as "True" or "False".
		/// </summary>
		public class QuestItemHistory {
			public int id { get; set;}
			public Boolean get { get; set;}

			public override string ToString() {
				string str = "QuestItemHistory:{\r\n";
				str += "id:" + id + "\r\n";
				str += "get:" + get + "\r\n";
				str += "}\r\n";
				return str;
			}
		}
	}

	/// <summary>
	/// maps and sale are both MapQuest arrays, dumped as separate lists. The header, gil and mana
	/// lines follow them.
	/// </summary>
	public class QuestMapReturn : IFFOSession {
		public string sid { get; set;}
		public MapQuest[] maps { get; set;}
		public MapQuest[] sale { get; set;}
		public Header header { get; set;}
		public int gil { get; set;}
		public int mana { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "QuestMapReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "maps: + " + (maps == null ? "null" : "\r\n");
			if (maps != null) {
				for (int i=0; i<maps.Length; i++) {
					str += "\t" + i + ": " + maps[i] + "\r\n";
				}
			}
			str += "sale: + " + (sale == null ? "null" : "\r\n");
			if (sale != null) {
				for (int i=0; i<sale.Length; i++) {
					str += "\t" + i + ": " + sale[i] + "\r\n";
				}
			}
			str += "header:" + header + "\r\n";
			str += "gil:" + gil + "\r\n";
			str += "mana:" + mana + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// Has the same fields as QuestMapReturn without sale, but in a different order: header, gil
	/// and mana come before maps.
	/// </summary>
	public class MapSellReturn : IFFOSession {
		public string sid { get; set;}
		public Header header { get; set;}
		public int gil { get; set;}
		public int mana { get; set;}
		public MapQuest[] maps { get; set;}
		public HashJsonHash hash_json_hash { get; set;}

		public override string ToString() {
			string str = "MapSellReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "header:" + header + "\r\n";
			str += "gil:" + gil + "\r\n";
			str += "mana:" + mana + "\r\n";
			str += "maps: + " + (maps == null ? "null" : "\r\n");
			if (maps != null) {
				for (int i=0; i<maps.Length; i++) {
					str += "\t" + i + ": " + maps[i] + "\r\n";
				}
			}
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			return str;
		}
	}

	/// <summary>
	/// is_failed_send_push defaults to false when unset, so a dump showing False cannot tell an
	/// unset flag from an explicit false.
	/// </summary>
	public class QuestRequestReturn : IFFOSession {
		public string sid { get; set;}
		public HashJsonHash hash_json_hash { get; set;}
		public Boolean is_failed_send_push { get; set;}

		public override string ToString() {
			string str = "QuestRequestReturn:\r\n";
			str += "sid:" + sid + "\r\n";
			str += "hash_json_hash:" + hash_json_hash + "\r\n";
			str += "is_failed_send_push:" + is_failed_send_push + "\r\n";
			return str;
		}
	}


}
