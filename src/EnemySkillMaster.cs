/*
 * A ScriptableObject asset holding a list of Data rows for enemy skills. Each row is a
 * serializable class with the same fields as CustomDataFormat.EnemySkillMaster, but without its
 * defaults of 100 and 5. Clone copies one row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class EnemySkillMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
		public string SkillName;
		public UserType SkillType;
		public SkillOffensiveType OffensiveType;
		public SkillDependState DependState;
		public SkillBase.PassiveAbirityAddTiming Timing;
		public SkillBase.PassiveAbirityAddCharKind TargetKind;
		public string AddPaName;
		public float AddPaProb;
		public float AddPaLifeTime;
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

		public Data () {
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so any reference-typed field would be shared
		/// between the two rows.
		/// </summary>
		public Data Clone()
		{
			return (Data)MemberwiseClone();
		}

	}
	#endregion

}
#endregion
