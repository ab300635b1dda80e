/*
 * Holds one status row keyed by StatusID and AIName. It names the current and next act status and
 * holds int HPLess and AddDamage values. It also has eight int slots, PB_0 to PB_7, an int
 * PB_Count1 and a float EndTime.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyAIStatusMaster
	{
		public int StatusID;
		public string AIName;
		public string NowActStatus;
		public string NextActStatus;
		public int HPLess;
		public int AddDamage;
		public int PB_0;
		public int PB_1;
		public int PB_2;
		public int PB_3;
		public int PB_4;
		public int PB_5;
		public int PB_6;
		public int PB_7;
		public int PB_Count1;
		public float EndTime;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
