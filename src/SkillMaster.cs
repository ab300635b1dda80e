/*
 * A ScriptableObject asset holding a list of Data rows with the same fields as
 * CustomDataFormat.SkillMaster; Unity serializes them as part of the asset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class SkillMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	#region データクラス
	[System.Serializable]
	public class Data {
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

		public Data () {
		}

		/// <summary>
		/// MemberwiseClone copies each field once. Strings are shared but immutable, while fields
		/// of types such as SkillMakeClass.MakeSkillType or SkillDefine.TargetLayerKind would also
		/// be shared if those are reference types.
		/// </summary>
		public Data Clone()
		{
			return (Data)MemberwiseClone();
		}

	}
	#endregion

}
#endregion
