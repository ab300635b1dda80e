/// <summary>
/// スキルの汎用処理タイプ。スキル DB の Pattern の数値と同じ並び
/// </summary>
public enum SkillGeneralType
{
	NONE					= 0,	// 指定無し
	STANDARD_ATTACK			= 1,	// 標準攻撃
	ROTATION_CUT			= 2,	// 回転斬り
	SHOT_MULTISTAGE_RANGE	= 3,	// ワンクリック多段射撃
	ATTACK_CONTINUATION		= 4,	// 体当たり
	BASE_MAGIC				= 5,	// 基本魔法
	SINGLE_EXPLOSION		= 6,	// 一定範囲爆発
	PENET_MAGIC				= 7,	// 貫通魔法
	TARGET_ONESELF			= 8,	// 自身に発動
	MAGIC_ATTRIBUTE			= 9,	// 属性付与魔法
	AUTO_HP_HEAL			= 10,	// 自動回復（プレイヤーにダメージ無し）
	HIT_TARGET_BUFF_RANGE	= 11,	// 着弾範囲バフ
	POISON					= 12,	// 毒
	STATUS_AILMENT			= 13,	// 状態異常付与
	MAGIC_POISON_SWORD		= 14,	// 魔法毒剣
	MAGIC_STATUS_AILMENTS	= 15,	// 魔法状態異常
	HATE_CONTROL			= 16,	// ヘイトコントロール
	SHINGAN					= 17,	// 心眼
}
