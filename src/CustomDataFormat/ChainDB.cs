/*
 * Holds two ints, Step and Combo, and two floats, Scale and Gain, as public fields with no
 * behaviour.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class ChainDB
	{
		public int Step;
		public int Combo;
		public float Scale;
		public float Gain;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
