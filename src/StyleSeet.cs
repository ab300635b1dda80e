/*
 * A ScriptableObject asset holding Data rows with a single ExcelFileName string. Clone returns a
 * new row that holds the same string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class StyleSeet : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string ExcelFileName;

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
