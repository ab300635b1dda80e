/// <summary>
/// 種族
/// </summary>
public enum UserRace
{
	NORMAL,
}
