/// <summary>
/// ユニットのカスタマイズ：どのカスタマイズ画面から来たか（MainMenu.CustmizePhase）
/// </summary>
public class UnitCustmizeManager
{
	public enum Phase
	{
		EQUIPMENT,	// 装備の変更
	}
}
