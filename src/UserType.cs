/// <summary>
/// 属性（スキル・攻撃・防御のタイプ）。数値はマスターデータの element と同じ並び、
/// 名前は装備の attribute 文字列と同じ
/// </summary>
public enum UserType
{
	NORMAL,			// 無属性
	FIRE,			// 火
	ICE,			// 氷
	THUNDER,		// 雷
	WIND,			// 風
	EARTH,			// 土
	WATER,			// 水
	LIGHT,			// 光
	DARKNESS,		// 闇
	REFERENCE,		// 武器依存
	MELEE,			// 近接
	SYNCHRO_MELEE,	// 同期近接
}
