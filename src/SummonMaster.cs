/*
 * A ScriptableObject asset listing Data rows of SkillName and int Combo, the same as
 * SkillComboMaster without Duration; Data has no Clone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class SummonMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string SkillName;
		public int Combo;

		public Data () {
		}

	}
	#endregion

}
#endregion
