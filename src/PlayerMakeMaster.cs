/*
 * A ScriptableObject asset with a list of Data rows, each a MecanimName and MecanimPath string;
 * Data has no Clone method.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class PlayerMakeMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string MecanimName;
		public string MecanimPath;

		public Data () {
		}

	}
	#endregion

}
#endregion
