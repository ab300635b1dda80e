/*
 * A ScriptableObject asset with a list of Data rows that match CustomDataFormat.SelectLoadData.
 * Every field is an int or string, so a row from Clone is independent of the original.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
#region 定義部分
public class SelectLoadData : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public int Id;
		public string Date;
		public string Title;
		public string Url;
		public string LoadDataSlot;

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
