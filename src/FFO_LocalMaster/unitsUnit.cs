/*
 * XmlSerializer shape of one unit row. Each field is read from a child element of the same name
 * and parsed by its declared type, so non-numeric text in an int field makes deserialization
 * throw. FriendScrollItem reads name from a row found by id.
 */
using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "unit" row of the units table.
	/// </summary>
	[Serializable]
	public class unitsUnit
	{
		public int id;
		public string name;
		public string kanji;
		public string cv;
		public int job_id;
		public int rarity;
		public string gender;
		public string body_type;
		public string thumbnail_id;
		public string cutin_image_filename;
		public int equipment_type_id;
		public int default_weapon_id;
		public string weapon_model_id;
		public string armor_model_id;
		public int unit_grow_id;
		public int release_point_base;
		public int hp;
		public int mp;
		public int str;
		public int def;
		public int mstr;
		public int mdef;
		public int base_hp;
		public int base_mp;
		public int base_str;
		public int base_def;
		public int base_mstr;
		public int base_mdef;
		public int max_lv_hp;
		public int max_lv_mp;
		public int max_lv_str;
		public int max_lv_def;
		public int max_lv_mstr;
		public int max_lv_mdef;
		public int critical;
		public int guard;
		public int luck;
		/// <summary>
		/// Each label child's text content becomes a unitsUnitLabel.Value.
		/// </summary>
		[XmlArrayItem( "label" )]
		public unitsUnitLabel[] labels;
	}
}
