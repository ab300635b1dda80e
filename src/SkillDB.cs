/*
 * A ScriptableObject asset holding a list of Data rows with the same fields as
 * CustomDataFormat.SkillDB. Unity stores each public field by its name, so renaming a field such
 * as skill_ontent or DamegeHateCoefficient drops the values already saved under that name in
 * existing assets.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
#region 定義部分
public class SkillDB : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string upday;
		public int skill_id;
		public string skill_label;
		public int icon_id;
		public int abnormal_id;
		public string content;
		public string name;
		public int SOType;
		public int SOorigin;
		public int attack;
		public int mp;
		public int ActionHate;
		public int ActionHateCoefficient;
		public int DamegeHateCoefficient;
		public int MightyStart;
		public int MightyEnd;
		public int Loop;
		public int Recast;
		public int job;
		public string jobComment;
		public int weapon;
		public string weaponComment;
		public int element;
		public int crystallize;
		public bool is_passive;
		public int asterisk;
		public string skill_ontent;
		public string motion;
		public string effect;
		public int StrongSkill;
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
		public int ABType;
		public string text;
		public int Category;

		public Data () {
		}

		/// <summary>
		/// Every field is an int, bool or string, so this shallow copy can be changed without
		/// affecting the row it came from.
		/// </summary>
		public Data Clone()
		{
			return (Data)MemberwiseClone();
		}

	}
	#endregion

}
#endregion
