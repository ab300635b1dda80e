/*
 * A ScriptableObject asset with a list of serializable Data rows that match
 * CustomDataFormat.EnemyWeaponData, including the WeaopnName spelling. Unity stores each field by
 * name, and Clone gives a shallow copy of one row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;
using static MakeDataDefine;

[System.Serializable]
#region 定義部分
public class EnemyWeaponData : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string UnitName;
		public string PrefabName;
		public string WeaopnName;
		public string ParentName;
		public Vector3 WeaponPos;
		public Vector3 WeaponRotation;
		public Vector3 WeaponCenter;
		public float WeaponRadius;
		public float WeaponHeight;
		public CapsuleColliderDirection WeaponDirection;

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
