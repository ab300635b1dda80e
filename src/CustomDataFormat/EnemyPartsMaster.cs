/*
 * Describes one part of a unit by name, define, the parts to switch off and on, and a parent, with
 * a local position and rotation. It has two collider sets, one chosen by SetColliderType and one
 * by SetTouchColliderType, each with a height, centre and radius, plus an ActorEnemyParts part
 * type.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;
using static MakeDataDefine;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyPartsMaster
	{
		public string UnitName;
		public string PartsName;
		public string PartsDefine;
		public string OffParts;
		public string OnParts;
		public string ParentParts;
		public Vector3 LocalPos;
		public Vector3 LocalRotation;
		public SetColliderType ColliderType;
		public float ColliderHeight;
		public Vector3 ColliderCenter;
		public float ColliderRadius;
		public SetTouchColliderType TouchColliderType;
		public float TouchColliderHeight;
		public Vector3 TouchColliderCenter;
		public float TouchColliderRadius;
		public ActorEnemyParts.PartsTypes PartsType;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
