/*
 * Plain data types: each class is a bag of get/set properties with a ToString override that builds
 * a multi-line text dump, one "name:value" pair per line, each ended by "\r\n". The three *Return
 * classes implement IFFOSession and each carries sid and hash_json_hash. AsteriskSetReturn also
 * holds a Header and a Unit array, Header holds two Boost values, and Unit holds a Weapon. Dumps
 * nest because each object field is concatenated, which calls its own ToString, so a full
 * AsteriskSetReturn dump walks Header, each Unit and each Unit's Weapon in turn.
 */
using UnityEngine;
using System;
using Ionic.Zlib;

namespace FFOAPI
{
	/// <summary>
	/// アチーブメント受取り
	/// </summary>
	public class AchivementNoticeSentReturn : IFFOSession
	{
		public string sid { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		
		/// <summary>
		/// A null field adds nothing after its label, because string concatenation treats null as
		/// empty.
		/// </summary>
		public override String ToString ()
		{
			String r = "AchivementNoticeSentReturn:\r\n";
			r += "sid:" + sid + "\r\n";
			r += "hash_json_hash:" + hash_json_hash + "\r\n";
			return r;
		}
	}
}

namespace FFOAPI
{
	/// <summary>
	/// 星を付替え
	/// </summary>
	public class AsteriskSetReturn : IFFOSession
	{
		public Header header { get; set; }
		public string sid { get; set; }
		public Unit[] units { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public AchievementNotice[] achievement_notices { get; set; }
		
		public override String ToString ()
		{
			String r = "AsteriskSetReturn:\r\n";
			r += "header:" + header + "\r\n";
			r += "sid:" + sid + "\r\n";
			// Array fields follow one pattern: the label, then the text "null" for a null array or
			// a line break otherwise, then one tab-indented "index: value" line per element; an
			// empty array gives the label and line break with no entries. With two units the dump
			// reads "units: + ", a line break, then "\t0: " and "\t1: ", each followed by a whole
			// Unit dump.
			r += "units: + " + 
				(units == null ? "null" : "\r\n" );
			if (units != null) {
				for (int i = 0; i < units.Length; i++) {
					// Each Unit dump already ends in "\r\n", so the extra line break here leaves a
					// blank line between elements.
					r += "\t" + i + ": " + units [i] + "\r\n";
				}
			}
			r += "hash_json_hash:" + hash_json_hash + "\r\n";
			r += "achievement_notices: + " + 
				(achievement_notices == null ? "null" : "\r\n" );
			if (achievement_notices != null) {
				for (int i = 0; i < achievement_notices.Length; i++) {
					r += "\t" + i + ": " + achievement_notices [i] + "\r\n";
				}
			}
			return r;
		}
	}
}




namespace FFOAPI
{
	/// <summary>
	/// お知らせ
	/// </summary>
	public class InformationsReturn : IFFOSession
	{
		public string sid { get; set; }
		public HashJsonHash hash_json_hash { get; set; }
		public Banner[] banners { get; set; }
		
		public override String ToString ()
		{
			String r = "InformationsReturn:\r\n";
			r += "sid:" + sid + "\r\n";
			r += "hash_json_hash:" + hash_json_hash + "\r\n";
			r += "banners: + " + 
				(banners == null ? "null" : "\r\n" );
			if (banners != null) {
				for (int i = 0; i < banners.Length; i++) {
					r += "\t" + i + ": " + banners [i] + "\r\n";
				}
			}
			return r;
		}
	}
}

namespace FFOAPI
{
	/// <summary>
	/// セッション内ユーザー情報
	/// </summary>
	public class Header
	{
		public string title { get; set; }
		public string name { get; set; }
		public int rank { get; set; }
		public int exp { get; set; }
		public int gil { get; set; }
		public int mana { get; set; }
		public int gem { get; set; }
		/// <summary>
		/// item_boost and board_boost share the Boost type; a null one prints nothing after its
		/// label, and a set one prints a full Boost dump starting on the same line as the label.
		/// </summary>
		public Boost item_boost { get; set; }
		public Boost board_boost { get; set; }
		public int die_id { get; set; }
		public int quest_request_count { get; set; }
		public int mailbox_present_count { get; set; }
		public int mailbox_vault_count { get; set; }
		public int mailbox_unnei_count { get; set; }
		public int friend_request_count { get; set; }
		public int sugoroku_point { get; set; }
		public int map_pos_count { get; set; }
		/// <summary>
		/// Nested type, so outside code names it Header.InsideMissionCounts; its dump is wrapped in
		/// braces so it stands apart inside the Header dump.
		/// </summary>
		public class InsideMissionCounts {

			public int normal { get; set; }
			public int campaign { get; set; }
			public int daily { get; set; }

			public override String ToString ()
			{
				String r = "InsideMissionCounts:{\r\n";
				r += "normal:" + normal + "\r\n";
				r += "campaign:" + campaign + "\r\n";
				r += "daily:" + daily + "\r\n";
				r += "}\r\n";
				return r;
			}
		}
		public InsideMissionCounts inside_mission_counts { get; set; }
		public int coop_request { get; set; }
		public override String ToString ()
		{
			String r = "Header:\r\n";
			r += "title:" + title + "\r\n";
			r += "name:" + name + "\r\n";
			r += "rank:" + rank + "\r\n";
			r += "exp:" + exp + "\r\n";
			r += "gil:" + gil + "\r\n";
			r += "mana:" + mana + "\r\n";
			r += "gem:" + gem + "\r\n";
			r += "item_boost:" + item_boost + "\r\n";
			r += "board_boost:" + board_boost + "\r\n";
			r += "die_id:" + die_id + "\r\n";
			r += "quest_request_count:" + quest_request_count + "\r\n";
			r += "mailbox_present_count:" + mailbox_present_count + "\r\n";
			r += "mailbox_vault_count:" + mailbox_vault_count + "\r\n";
			r += "mailbox_unnei_count:" + mailbox_unnei_count + "\r\n";
			r += "friend_request_count:" + friend_request_count + "\r\n";
			r += "sugoroku_point:" + sugoroku_point + "\r\n";
			r += "map_pos_count:" + map_pos_count + "\r\n";
			// A single object, not an array, but printed with the same null-or-line-break lead;
			// the "\t: " prefix has no index because there is only one value.
			r += "inside_mission_counts: + " + 
				(inside_mission_counts == null ? "null" : "\r\n" );
			if (inside_mission_counts != null) {
				r += "\t: " + inside_mission_counts + "\r\n";
			}
			r += "coop_request:" + coop_request + "\r\n";
			return r;
		}
	}
}


namespace FFOAPI
{
	/// <summary>
	/// Every field is a string or an int, so this dump never recurses; only type can print as
	/// empty.
	/// </summary>
	public class Boost
	{
		public string type { get; set; }
		public int rate { get; set; }
		public int close_ts { get; set; }
		public int now_ts { get; set; }
		public int sec { get; set; }
		public int supplement_id { get; set; }

		public override String ToString ()
		{
			String r = "Boost:\r\n";
			r += "type:" + type + "\r\n";
			r += "rate:" + rate + "\r\n";
			r += "close_ts:" + close_ts + "\r\n";
			r += "now_ts:" + now_ts + "\r\n";
			r += "sec:" + sec + "\r\n";
			r += "supplement_id:" + supplement_id + "\r\n";
			return r;
		}

	}
}

namespace FFOAPI
{
	/// <summary>
	/// ユニット
	/// </summary>
	public class Unit
	{
		/// <summary>
		/// Weapon also carries user_id and user_unit_id, so the same numbers can appear twice in a
		/// nested Unit dump.
		/// </summary>
		public int id { get; set; }
		public int lv_hp { get; set; }
		public int lv_mp { get; set; }
		public int lv_str { get; set; }
		public int lv_def { get; set; }
		public int lv_mstr { get; set; }
		public int lv_mdef { get; set; }
		public int user_id { get; set; }
		public int user_unit_id { get; set; }
		public Weapon weapon { get; set; }
		public Armor armor { get; set; }
		public Accessoryset accessories { get; set; }
		public int ability_id { get; set; }
		public int limitover { get; set; }
		public int create_ts { get; set; }
		
		public override String ToString ()
		{
			String r = "Unit:\r\n";
			r += "id:" + id + "\r\n";
			r += "lv_hp:" + lv_hp + "\r\n";
			r += "lv_mp:" + lv_mp + "\r\n";
			r += "lv_str:" + lv_str + "\r\n";
			r += "lv_def:" + lv_def + "\r\n";
			r += "lv_mstr:" + lv_mstr + "\r\n";
			r += "lv_mdef:" + lv_mdef + "\r\n";
			r += "user_id:" + user_id + "\r\n";
			r += "user_unit_id:" + user_unit_id + "\r\n";
			// weapon, armor and accessories are concatenated, so each prints its own ToString dump
			// right after the label, or nothing when null.
			r += "weapon:" + weapon + "\r\n";
			r += "armor:" + armor + "\r\n";
			r += "accessories:" + accessories + "\r\n";
			r += "ability_id:" + ability_id + "\r\n";
			r += "limitover:" + limitover + "\r\n";
			r += "create_ts:" + create_ts + "\r\n";
			return r;
		}
	}
}

namespace FFOAPI
{
	/// <summary>
	/// アビリティ
	/// </summary>
	public class Ability
	{
		/// <summary>
		/// Both are int arrays printed with the array pattern; an int element cannot be null, so
		/// each entry shows as a number.
		/// </summary>
		public int[] active { get; set; }
		public int[] passive { get; set; }
		
		public override String ToString ()
		{
			String r = "Ability:\r\n";
			r += "active: + " + 
				(active == null ? "null" : "\r\n" );
			if (active != null) {
				for (int i = 0; i < active.Length; i++) {
					r += "\t" + i + ": " + active [i] + "\r\n";
				}
			}
			r += "passive: + " + 
				(passive == null ? "null" : "\r\n" );
			if (passive != null) {
				for (int i = 0; i < passive.Length; i++) {
					r += "\t" + i + ": " + passive [i] + "\r\n";
				}
			}
			return r;
		}
	}
}

namespace FFOAPI
{
	/// <summary>
	/// ジョブ毎の専用アクセサリー
	/// </summary>
	public class Accessoryid
	{
		public int neck { get; set; }
		public int finger { get; set; }
		public int wrist { get; set; }
		public int ear { get; set; }
		
		public override String ToString ()
		{
			String r = "Accessoryid:\r\n";
			r += "neck:" + neck + "\r\n";
			r += "finger:" + finger + "\r\n";
			r += "wrist:" + wrist + "\r\n";
			r += "ear:" + ear + "\r\n";
			return r;
		}
	}
}

namespace FFOAPI
{
	/// <summary>
	/// 武器
	/// </summary>
	public class Weapon
	{
		public int user_weapon_id { get; set; }
		public int id { get; set; }
		public int user_id { get; set; }
		public int user_unit_id { get; set; }
		public int exp { get; set; }
		/// <summary>
		/// The only string array in these types; a null element prints as an empty value after its
		/// index.
		/// </summary>
		public string[] labels { get; set; }
		public int create_ts { get; set; }
		
		public override String ToString ()
		{
			String r = "Weapon:\r\n";
			r += "user_weapon_id:" + user_weapon_id + "\r\n";
			r += "id:" + id + "\r\n";
			r += "user_id:" + user_id + "\r\n";
			r += "user_unit_id:" + user_unit_id + "\r\n";
			r += "exp:" + exp + "\r\n";
			r += "labels: + " + 
				(labels == null ? "null" : "\r\n" );
			if (labels != null) {
				for (int i = 0; i < labels.Length; i++) {
					r += "\t" + i + ": " + labels [i] + "\r\n";
				}
			}
			r += "create_ts:" + create_ts + "\r\n";
			return r;
		}
	}
}
