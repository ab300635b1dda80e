/*
 * Holds the base parameters of one enemy, keyed by DataName and UnitName. It uses base and size
 * kinds from ActorEnemyBase and int stats from hp to critical. It also has float tuning values for
 * blow resistance, timing, auto movement, and the NavMesh-prefixed and Rigidbody-prefixed
 * settings.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyDataPack
	{
		public string DataName;
		public bool makeActive;
		public string UnitName;
		public ActorEnemyBase.UnitBaseType UnitBase;
		public ActorEnemyBase.UnitSizeType UnitSize;
		public string DispName;
		public int hp;
		public int mp;
		public int str;
		public int def;
		public int mstr;
		public int mdef;
		public int luck;
		public int critical;
		public float BlowResist;
		public float AppealTime;
		public float AutoAttackInterval;
		public float AutoMoveDistance;
		public float NomalSpeed;
		public float NavMeshRadius;
		public float NavMeshHeight;
		public float NavMeshSpeed;
		public float Acceleration;
		public float RigidbodyMass;
		public float RigidbodyDrag;
		public float AngularDrag;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
