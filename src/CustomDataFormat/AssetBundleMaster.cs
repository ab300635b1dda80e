/*
 * Describes one entry by int DataID, DataName and int GroupID, plus a float VerID and two strings,
 * LINK and TypeID; it holds no logic.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class AssetBundleMaster
	{
		public int DataID;
		public string DataName;
		public int GroupID;
		public float VerID;
		public string LINK;
		public string TypeID;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
