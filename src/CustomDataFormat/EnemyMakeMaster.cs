/*
 * Holds one row per UnitName with makeActive, Data3DExist and SetParts flags and a PrefabName. It
 * names the data pack, animator, define and AI to set, and has three path strings for motion,
 * model and texture.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyMakeMaster
	{
		public string UnitName;
		public bool makeActive;
		public bool Data3DExist;
		public string PrefabName;
		public bool SetParts;
		public string SetDataPack;
		public string SetAnimator;
		public string SetDefine;
		public string SetAI;
		public string SetMotionPath;
		public string ModelPath;
		public string TexturePath;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
