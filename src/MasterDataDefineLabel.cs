
/// <summary>
/// マスターデータの定義ラベル
/// </summary>
public class MasterDataDefineLabel
{
	/// <summary>
	/// Item id of a "PARAMETER" reward: which of the user's parameters it raises.
	/// </summary>
	public enum PARAMETER_TYPE
	{
		GEM = 1,
		GIL = 2,
		MANA = 3,
		EXP = 4,
	}
}
