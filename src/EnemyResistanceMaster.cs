using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy resistances to each status ailment, and the least damage rate.
/// </summary>
[System.Serializable]
public class EnemyResistanceMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.EnemyResistanceMaster {
	}
}
