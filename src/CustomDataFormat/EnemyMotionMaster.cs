/*
 * Maps a unit's SetMotion to a state name and StateType. It adds float Duration, DurationCombo,
 * Offset and MotionRate, a MoveController TransType and an OpDataPath string.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyMotionMaster
	{
		public int StatusID;
		public string UnitName;
		public string SetMotion;
		public string StateName;
		public string StateType;
		public float Duration;
		public float DurationCombo;
		public float Offset;
		public float MotionRate;
		public MoveController.TransType TransType;
		public string OpDataPath;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
