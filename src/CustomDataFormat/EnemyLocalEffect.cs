/*
 * Places one named effect object on a unit using a LocalEffectController effect type, a
 * ParentName, and position, rotation and scale given as Vector3 values.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyLocalEffect
	{
		public string UnitName;
		public string EffectName;
		public string EffectObject;
		public LocalEffectController.LocalEffectType EffectType;
		public string ParentName;
		public Vector3 EffectPos;
		public Vector3 EffectRotation;
		public Vector3 EffectScale;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
