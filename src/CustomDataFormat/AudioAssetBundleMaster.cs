/*
 * Has the same fields as AssetBundleMaster except TypeID: DataID, DataName, GroupID, a float VerID
 * and LINK.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class AudioAssetBundleMaster
	{
		public int DataID;
		public string DataName;
		public int GroupID;
		public float VerID;
		public string LINK;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
