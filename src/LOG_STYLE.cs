/// <summary>
/// バトルログの種類（RPC で数値を送る。文言は TextManager.GetInGameTextByID）
/// </summary>
public enum LOG_STYLE
{
	ANNIHILATION,			// 全滅
	CONTINUE,				// コンティニュー
	IT_CONTINUE,			// 仲間をコンティニュー
	ATTRIBUTE_ATTACK,		// 属性攻撃付与
	ADNORMALITY_ATTACK,		// 状態異常付与
	SOUL,					// ソウル獲得

	HASTE,					// 時短
	SUPER_ARMOR,			// スーパーアーマー
	REGENERATE,				// 再生
	THIRD_EYE,				// 第三の眼
	MP_REDUCTION,			// MP消費減少
	NON_SPEL_MAGIC,			// 無詠唱魔法
	HATE_CONTROL,			// 偏り注意
	ATTRACT_ATTENTION,		// ヘイト独占
	MAJIC_REFREC,			// 魔法反射
	DAMAGE_AVOID,			// 被ダメ回避
	ADNORMALITY_AVOID,		// 状態異常回避
	DEATH_ENDURE,			// テコでも動かぬ
	STATE_ATK_UP,			// 攻撃力上昇
	STATE_DEF_UP,			// 防御力上昇
	STATE_MATK_UP,			// 魔法攻撃力上昇
	STATE_MDEF_UP,			// 魔法防御力上昇
	ALL_STATUIS_UP,			// 全ステータス上昇

	SLOW,					// 鈍足
	STOP,					// 停止
	SWOON,					// 気絶
	POISON,					// 毒
	CANT_ATTACK,			// 攻撃禁止
	CANT_DEFFECE,			// 防御禁止
	CANT_PT_CHANGE,			// 樽化け
	MAJIC_DEATH,			// 魔法死亡
	BLIND,					// 盲目
	STATE_ATK_DOWN,			// 攻撃力低下
	STATE_DEF_DOWN,			// 防御力低下
	STATE_MATK_DOWN,		// 魔法攻撃力低下
	STATE_MDEF_DOWN,		// 魔法防御力低下
	ALL_STATUS_DOWN,		// 全ステータス低下
}
