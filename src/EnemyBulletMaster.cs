using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy bullets: how each shot of a bullet attack flies.
/// </summary>
[System.Serializable]
public class EnemyBulletMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data {
		public AttackController.BulletType BulletType;
		public Vector3 LocalPos;
		public float AttackDelay;
		public float SkillDirection;
		public float VHSpeedRate;
		public float gravity;
		public float Following;
		public float Randomizer;
	}
}
