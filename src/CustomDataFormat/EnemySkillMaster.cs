/*
 * Holds one enemy skill row that adds a passive ability. It has skill kinds, a SkillBase timing
 * and target kind, and the ability name with a probability, a lifetime, eight general floats and
 * two effect names.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemySkillMaster
	{
		public string SkillName;
		public UserType SkillType;
		public SkillOffensiveType OffensiveType;
		public SkillDependState DependState;
		public SkillBase.PassiveAbirityAddTiming Timing;
		public SkillBase.PassiveAbirityAddCharKind TargetKind;
		public string AddPaName;
		/// <summary>
		/// Rows created with new start at 100 and 5 here. The ScriptableObject Data class with
		/// these fields has no initializers, so its rows start at 0.
		/// </summary>
		public float AddPaProb = 100;
		public float AddPaLifeTime = 5;
		public float AddPaGeneral1;
		public float AddPaGeneral2;
		public float AddPaGeneral3;
		public float AddPaGeneral4;
		public float AddPaGeneral5;
		public float AddPaGeneral6;
		public float AddPaGeneral7;
		public float AddPaGeneral8;
		public string AddPaActivateEffect;
		public string AddPaKeepEffect;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
