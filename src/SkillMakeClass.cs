/*
 * A MonoBehaviour that only nests the MakeSkillType enum; members count up from NORMAL = 0, so
 * inserting a member shifts every later value.
 */
using UnityEngine;

public class SkillMakeClass : MonoBehaviour
{
	public enum MakeSkillType
	{
		/// <summary>通常</summary>
		NORMAL = 0,

		/// <summary>敵汎用</summary>
		ENEMY,

		/// <summary>弾</summary>
		ENEMY_BULLET,

		/// <summary>放物線弾（迫撃砲タイプ）</summary>
		ENEMY_PARABO_BULLET,

		/// <summary>多段射撃</summary>
		MANY_BULLET,

		/// <summary>パーティクルタイプの弾で使用、角度設定などができる</summary>
		ENEMY_P_BULLET,

		/// <summary>パーティクルタイプのレーザーの弾で使用、角度設定などができる</summary>
		ENEMY_P_LASER,

		/// <summary>複数ヒットするスキル（コンボ）用</summary>
		COMBO
	}
}
