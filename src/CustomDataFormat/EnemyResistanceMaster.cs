/*
 * Holds float resistances for one UnitName, one per ailment name from slow to parameter-down. It
 * adds a critical probability, a critical multiplier and a minimum-damage multiplier.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyResistanceMaster
	{
		public string UnitName;
		public float ResistSlow;
		public float ResistStop;
		public float ResistSwoon;
		public float ResistPoison;
		public float ResistCantAttack;
		public float ResistCantDeffence;
		public float ResistCantPtChange;
		public float ResistMajicDeath;
		public float ResistBlind;
		public float ResistParametersDown;
		public float CritProbability;
		public float CritMagni;
		public float MinimamDamageMagni;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
