using UnityEngine;

/// <summary>
/// GameObject の補助
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// 自身のアクティブ設定（親に関係なく）
	/// </summary>
	public static bool GetActive(this GameObject _obj)
	{
		return _obj.activeSelf;
	}
}
