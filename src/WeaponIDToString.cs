/*
 * A ScriptableObject asset of Data rows that map a string ID to a string Value. The ID is held as
 * text, not as an int.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class WeaponIDToString : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string ID;
		public string Value;

		public Data () {
		}

	}
	#endregion

}
#endregion
