/*
 * Has the same four fields, with the same names and types, as AssetBundleAI and AssetBundleMotion,
 * and has no behaviour.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class AssetBundleDataPack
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
