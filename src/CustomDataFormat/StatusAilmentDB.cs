/*
 * Holds one status ailment row. It shares SkillDB's id, label, icon, job, weapon, motion, effect
 * and General1 to General8 fields, and adds statusailment_type, status_icon and hardcoating. It
 * lacks SkillDB's hate, loop, recast and element fields.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class StatusAilmentDB
	{
		public int skill_id;
		public string skill_label;
		public int icon_id;
		public string content;
		public string name;
		public int statusailment_type;
		public int status_icon;
		public int attack;
		public int mp;
		public int MightyStart;
		public int MightyEnd;
		public int job;
		public string jobComment;
		public int weapon;
		public string weaponComment;
		public bool is_passive;
		public int asterisk;
		public string skill_ontent;
		public string motion;
		public string effect;
		public int Pattern;
		public int General1;
		public int General2;
		public int General3;
		public int General4;
		public int General5;
		public int General6;
		public int General7;
		public int General8;
		public string Codicil;
		public string hardcoating;
		public string text;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
