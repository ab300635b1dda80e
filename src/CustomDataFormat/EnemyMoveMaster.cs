/*
 * Holds one enemy move row keyed by DataName and MoveName. It picks a MoveController mode, a
 * motion state name and a local effect with start and hold times. It carries the same turn, speed,
 * distance, height, MoveVec and Update fields as EnemyAttackMaster, plus a Threshold and a sound
 * with a delay.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyMoveMaster
	{
		public string DataName;
		public string MoveName;
		public MoveController.MoveModesBase moveModesBase;
		public string MotionStateName;
		public string LocalEffect;
		public float EffectStartTime;
		public float EffectHoldTime;
		public float AutoTurnAngle;
		public float AngleLimit;
		public float AutoTurnStartTime;
		public float AutoTurnHoldTime;
		public float MoveSpeed;
		public float Acceleration;
		public float AngularSpeed;
		public float StartTime;
		public float HoldTime;
		public float Distance;
		public float DistanceLimit;
		public float MAXHeight;
		public float EndHeight;
		public Vector3 MoveVec;
		public float Update;
		public float Threshold;
		public string PlaySe;
		public float PlaySeDelay;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
