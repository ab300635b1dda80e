/*
 * Holds one bullet row keyed by BulletName, the same field name EnemyAttackMaster uses. It gives
 * move speed and separate lifetimes for effect and collider, and explosion settings with an
 * offset, size and lifetimes. The collider shape is chosen by MakeDataDefine's SetColliderType,
 * and it ends with trajectory floats such as gravity, Following and Randomizer.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;
using static MakeDataDefine;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyBulletMaster
	{
		public string BulletName;
		public AttackController.BulletType BulletType;
		public float MoveSpeed;
		public float EffectLifeTime;
		public float ColliderLifeTime;
		public float BulletSize;
		public float FadeOutTime;
		public string NestEffect;
		public string ExplosionEffect;
		public Vector3 ExplosionEffectOffset;
		public float ExplosionSize;
		public float ExplosionEffectLifeTime;
		public float ExplosionColliderLifeTime;
		public Vector3 LocalPos;
		public Vector3 ColliderCenter;
		public float ColliderLong;
		public float StartLong;
		public SetColliderType ColliderType;
		public Vector3 EffectCenter;
		public float AttackDelay;
		public float SkillDirection;
		public float VHSpeedRate;
		public float gravity;
		public float Following;
		public float Randomizer;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
