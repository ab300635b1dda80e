using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy base data: name shown and sight distance.
/// </summary>
[System.Serializable]
public class EnemyDataPack : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data {
		public string DispName;
		public float AutoMoveDistance;
	}
}
