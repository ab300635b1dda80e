using UnityEngine;

/// <summary>
/// 武器の定義。武器モデルIDごとのデータ（WeaponDefines/モデルID）
/// </summary>
public class WeaponBundle : ScriptableObject
{
	/// <summary>
	/// 武器を持つ手
	/// </summary>
	public enum EquipPositions
	{
		RightHand,
		LeftHand,
		BothHands,
	}

	public int WeaponCategoryID;			// 武器カテゴリ（通常攻撃とモーションの種類）
	public EquipPositions EquipPosition;	// 持つ手
	public string WeaponPrefabName;			// 武器モデルのプレハブ名
}
