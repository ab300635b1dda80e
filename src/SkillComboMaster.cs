/*
 * A ScriptableObject asset listing Data rows of SkillName, int Combo and float Duration. Clone
 * returns a copy that shares no mutable state with the original.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class SkillComboMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string SkillName;
		public int Combo;
		public float Duration;

		public Data () {
		}

		public Data Clone()
		{
			return (Data)MemberwiseClone();
		}

	}
	#endregion

}
#endregion
