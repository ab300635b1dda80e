/*
 * Gives, per UnitName, a weapon prefab, a WeaopnName and a ParentName. It adds Vector3 position,
 * rotation and centre, a radius and height, and a CapsuleColliderDirection.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;
using static MakeDataDefine;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyWeaponData
	{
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
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
