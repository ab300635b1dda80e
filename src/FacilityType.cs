/// <summary>
/// 所持数を増やす施設（施設ID）
/// </summary>
public enum FacilityType
{
	FRIENDMAX = 1,		// 茶の間：フレンドの登録人数
	UNITMAX = 2,		// 宿屋：ユニットの所持数
	WEAPONMAX = 3,		// 武器庫
	ARMERMAX = 4,		// 防具庫
	ACCESERRYMAX = 5,	// 装飾庫
}
