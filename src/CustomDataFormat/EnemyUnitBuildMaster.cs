/*
 * Builds one unit from a prefab using unit and body scale and a Priority. It has a collider chosen
 * by SetColliderType with height, centre and radius, a touch collider position, centre and radius,
 * and a blob shadow position, rotation and scale.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;
using static MakeDataDefine;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyUnitBuildMaster
	{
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
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
