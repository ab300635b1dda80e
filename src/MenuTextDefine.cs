/*
 * A ScriptableObject asset holding Key and Value string pairs as Data rows in a list that starts
 * empty. Nothing prevents two rows from having the same Key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
#region 定義部分
public class MenuTextDefine : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string Key;
		public string Value;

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
