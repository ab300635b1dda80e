/*
 * Holds one card row keyed by StatusID and AIName. It names the attack and move to use, a
 * NextCard, a StateType, an int Odds and an int LRDir. It also has paired Less and Greater float
 * bounds for angle and distance.
 */
using UnityEngine;
using CustomDataFormat;
using CustomDataFormatMaster;


namespace CustomDataFormat
{
	#region 定義部分
	public class EnemyAICardMaster
	{
		public int StatusID;
		public string AIName;
		public string CardName;
		public string UseAttackName;
		public string UseMoveName;
		public float NextInterval;
		public string StateType;
		public string NextCard;
		public int Odds;
		public int LRDir;
		public float AngleLess;
		public float AngleGreater;
		public float Dis_Less;
		public float Dis_Greater;
    }
	#endregion //----------<< 定義部分 end >>----------

	#region データクラス
	#endregion //----------<< データクラス >>----------

}
