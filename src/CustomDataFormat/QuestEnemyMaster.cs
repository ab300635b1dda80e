/*
 * Links an int ID and EnemyID to a unit, prefab, data pack, animator and AI name, with an Active
 * flag and no methods.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class QuestEnemyMaster
	{
		public int ID;
		public int EnemyID;
		public bool Active;
		public string UnitName;
		public string EnemyPrefab;
		public string SetDataPack;
		public string SetAnimator;
		public string SetAI;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
