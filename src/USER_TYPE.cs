/// <summary>
/// 属性の数値（UserType と同じ値）
/// </summary>
public enum USER_TYPE
{
	FIRE = 1,
	ICE,
	THUNDER,
	WIND,
	EARTH,
	WATER,
	LIGHT,
	DARKNESS,
}
