/*
 * Holds one skill row. It has a makeActive flag, a SkillMakeClass build type, bullet, class and
 * effect names, and skill kinds and attribute. It also holds power, blow power, MP use and timing
 * floats, six sound or effect names each paired with a float delay, a SkillDefine target layer
 * kind and a Combo count.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class SkillMaster
	{
		public string SkillName;
		public bool makeActive;
		public SkillMakeClass.MakeSkillType MakeSkillType;
		public string BulletName;
		public bool MakeSkillBase;
		public string UseClass;
		public string NestEffect;
		public UserType SkillType;
		public string SkillTypeAttribute;
		public SkillOffensiveType OffensiveType;
		public SkillDependState DependState;
		public float Power;
		public float BlowPower;
		public float UsedMp;
		public float ReactionDist;
		public float JustGuardTiming;
		public string PlaySe;
		public float PlaySeDelay;
		public string ActivateSe;
		public float ActivateSeDelay;
		public string HitSe;
		public float HitSeDelay;
		public string EnemHitSe;
		public float EnemHitSeDelay;
		public string EfectiveHitSe;
		public float EfectiveHitSeDelay;
		public string HitEfectiveName;
		public float HitEfectiveDelay;
		public SkillDefine.TargetLayerKind TargetLayer;
		public int Combo;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
