/*
 * Holds one record per AdditionalId with no behaviour. Each effect is a name plus a Vector3
 * offset, and each sound is a name plus a float delay, next to an int IconId.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class AdditionalEffectDB
	{
		public int AdditionalId;
		public string AdditionalLabel;
		public string HitEffect;
		public Vector3 HitEffectOffset;
		public string HitSound;
		public float HitSoundDelay;
		public string AdditionalEffect;
		public Vector3 AdditionalEffectOffset;
		public string AdditionalSound;
		public float AdditionalSoundDelay;
		public int IconId;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
