/*
 * Holds three ints: FromPatternID, ToPatternID and Category.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class StatusAilmentMatrixDB
	{
		public int FromPatternID;
		public int ToPatternID;
		public int Category;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
