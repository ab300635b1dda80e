/// <summary>
/// スキルの威力の算出に使うステータス。スキル DB の SOorigin の数値と同じ並び
/// </summary>
public enum SkillDependState
{
	NONE			= 0,	// 無し（ダメージ無し）
	STR				= 1,	// ちから
	MSTR			= 2,	// ちから（魔法攻撃）
	DEF				= 3,	// みのまもり
	MDEF			= 4,	// みのまもり（魔法防御）
	NOT_DEPENDENT	= 5,	// ステータスに依存しない（威力そのまま）
}
