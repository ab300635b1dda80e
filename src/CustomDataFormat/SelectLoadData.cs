/*
 * Holds an int Id and four strings, Date, Title, Url and LoadDataSlot; Date is kept as text, not
 * as a date type.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class SelectLoadData
	{
		public int Id;
		public string Date;
		public string Title;
		public string Url;
		public string LoadDataSlot;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
