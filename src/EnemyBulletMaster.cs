using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy bullets: how each shot of a bullet attack flies.
/// </summary>
[System.Serializable]
public class EnemyBulletMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.EnemyBulletMaster {
	}
}
