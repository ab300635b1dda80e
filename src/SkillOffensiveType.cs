/// <summary>
/// スキルの攻撃種別。スキル DB の SOType の数値と同じ並び
/// </summary>
public enum SkillOffensiveType
{
	UNDEFINED		= 0,	// 未定義
	PHYSICS			= 1,	// 物理
	MAGIC			= 2,	// 魔法
	BREAK_PHYSICS	= 3,	// ブレイク物理
	BREAK_MAGIC		= 4,	// ブレイク魔法
	FIXED_DALMAGE	= 5,	// 固定ダメージ
	PERSENT_DAMAGE	= 6,	// 現在HP割合ダメージ
}
