/*
 * A ScriptableObject asset listing Data rows of three ints, FromPatternID, ToPatternID and
 * Category. Clone copies all three values into a new instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class StatusAilmentMatrixDB : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public int FromPatternID;
		public int ToPatternID;
		public int Category;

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
