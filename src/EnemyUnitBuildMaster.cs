/*
 * A ScriptableObject asset whose dataList holds serializable Data rows with the same fields as
 * CustomDataFormat.EnemyUnitBuildMaster. The list starts empty rather than null, so a new asset
 * can be added to at once. Clone returns a shallow, field-by-field copy of one row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;
using static MakeDataDefine;

[System.Serializable]
#region 定義部分
public class EnemyUnitBuildMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string UnitName;
		public string PrefabName;
		public float UnitScale;
		public float BodyScale;
		public float Priority;
		public SetColliderType ColliderType;
		public float ColliderHeight;
		public Vector3 ColliderCenter;
		public float ColliderRadius;
		public Vector3 TouchColliderPos;
		public Vector3 TouchColliderCenter;
		public float TouchColliderRadius;
		public Vector3 BlobShadowPos;
		public Vector3 BlobShadowRotation;
		public Vector3 BlobShadowScale;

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
