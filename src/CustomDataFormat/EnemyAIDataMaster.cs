/*
 * Links a StatusID and AIName to an ApplyDataName and ApplyUnitName string, with a makeActive
 * flag; it has no behaviour.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyAIDataMaster
	{
		public int StatusID;
		public string AIName;
		public bool makeActive;
		public string ApplyDataName;
		public string ApplyUnitName;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
