/// <summary>
/// Constants are copied into callers at compile time, so rebuild dependents after changing them.
/// </summary>
static public class AchievemetRes
{
	public const string achievement_ = "ACHIEVEMENT_ID_PLACEHOLDER_0";
	public const string achievement_1 = "ACHIEVEMENT_ID_PLACEHOLDER_1";
}
