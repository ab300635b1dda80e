/// <summary>
/// 装備の属性（名前が attribute 文字列）
/// </summary>
public enum AttributeType
{
	NONE,		// 無
	FIRE,
	ICE,
	THUNDER,
	WIND,
	EARTH,
	WATER,
	LIGHT,
	DARKNESS,
	REFERENCE,	// 武器依存
}
