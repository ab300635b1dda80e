/*
 * Holds one enemy attack row looked up by DataName and AttackName, with no behaviour of its own.
 * It groups weapon, bullet, skill and local-effect references, power values, and start and hold
 * time pairs. It has movement fields with the same names as those in EnemyMoveMaster, an
 * AttackController attack area with angle, radius and rectangle sizes, and sound names each paired
 * with a float delay.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyAttackMaster
	{
		public string DataName;
		public string AttackName;
		public string DispName;
		public int WeaponID;
		public AIController.WeaponTypes WeaponType;
		public string BulletName;
		public string UseSkillName;
		public string LocalEffect;
		public float Power;
		public float BlowPower;
		public float Suggest;
		public float SkillStartTime;
		public float ColliderStartTime;
		public float ColliderHoldTime;
		public float LocalEffectStartTime;
		public float LocalEffectHoldTime;
		public AIController.MoveType MoveType;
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
		/// <summary>
		/// Update is an ordinary float field here. This class is not a MonoBehaviour, so Unity
		/// never treats the name as its per-frame Update message.
		/// </summary>
		public float Update;
		public AttackController.AttackArea AttackArea;
		public float DispTime;
		public float Angle;
		public float Radius;
		public float RectX;
		public float RectY;
		public float RectW;
		public float RectH;
		public string Option_1;
		public string PlaySe;
		public float PlaySeDelay;
		public string HitSe;
		public float HitSeDelay;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
