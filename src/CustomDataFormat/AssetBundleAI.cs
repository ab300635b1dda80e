/*
 * Holds four public fields and no logic: an int DataID, a DataName string, an int GroupID and an
 * Active flag.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class AssetBundleAI
	{
		public int DataID;
		public string DataName;
		public int GroupID;
		public bool Active;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
