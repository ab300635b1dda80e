/// <summary>
/// キャラクターにかかっている状態のビットフラグ（PlayerStateAliment。状態異常は SLOW から順のビット）とスキルの状態異常アイコン番号
/// </summary>
public class AbilityNames
{
	public enum ABILITY_NAMES
	{
		ABILITY_NON			= 0,		// 無し
		CANT_ATTACK			= 1 << 4,	// 戦闘禁止
		CANT_DEFFECE		= 1 << 5,	// 防御禁止
		CANT_CHANGE_CHAR	= 1 << 6,	// 交代不可（樽化け）
		STANDBY				= 1 << 12,	// 控え（戦闘に出ていない）
	}
}
