/*
 * Pairs a SkillName with an int Combo count and a float Duration; it has no behaviour.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class SkillComboMaster
	{
		public string SkillName;
		public int Combo;
		public float Duration;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
