using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy base data: name shown, parameters, sight distance and speeds.
/// </summary>
[System.Serializable]
public class EnemyDataPack : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data {
		public string DispName;
		public int hp;
		public int str;
		public int def;
		public int mstr;
		public int mdef;
		public int luck;
		public int critical;
		public float AppealTime;
		public float AutoAttackInterval;
		public float AutoMoveDistance;
		public float NomalSpeed;
	}
}
