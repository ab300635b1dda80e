/*
 * A ScriptableObject asset holding Data rows with the same fields as
 * CustomDataFormat.QuestEnemyMaster. Every field is an int, bool or immutable string, so a row
 * from Clone can be edited without changing the original.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class QuestEnemyMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public int ID;
		public int EnemyID;
		public bool Active;
		public string UnitName;
		public string EnemyPrefab;
		public string SetDataPack;
		public string SetAnimator;
		public string SetAI;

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
