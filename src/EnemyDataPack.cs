using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy base data: name shown, parameters, sight distance and speeds.
/// </summary>
[System.Serializable]
public class EnemyDataPack : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.EnemyDataPack {
	}
}
