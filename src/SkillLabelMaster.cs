/*
 * A ScriptableObject asset listing Data rows that pair an int SkillID with a SkillLabel string.
 * Nothing enforces unique ids, and Data has no Clone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class SkillLabelMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public int SkillID;
		public string SkillLabel;

		public Data () {
		}

	}
	#endregion

}
#endregion
