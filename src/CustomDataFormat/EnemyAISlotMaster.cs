/*
 * Holds four public fields, StatusID, AIName, StatusName and CardName, with no logic.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyAISlotMaster
	{
		public int StatusID;
		public string AIName;
		public string StatusName;
		public string CardName;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
