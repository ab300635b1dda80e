/*
 * Summon parameters in thousandths. The cheer buff is looked up by cheer count and held to the
 * bounds of the table.
 */
using System.Collections.Generic;

/// <summary>
/// プレイヤーの召喚のパラメータ（千分率）
/// </summary>
[System.Serializable]
public class SummonInfo
{
	// 召喚の攻撃力
	public float power = 1000f;

	// 応援回数ごとの応援バフ（応援回数が表の数を超えたら最後の値）
	public List<float> cheer1 = new List<float>();

	/// <summary>
	/// 応援回数に応じた応援バフ
	/// </summary>
	public float GetCheerParameterCheer1(int _cheerCount)
	{
		// With an empty table the result is 1000, which is 1.0x, so the buff changes nothing.
		if (cheer1.Count == 0)
		{
			return 1000f;
		}
		if (_cheerCount < 0)
		{
			_cheerCount = 0;
		}
		// With the table [1000, 1100, 1200], a count of 5 gives index 2 and returns 1200, and a
		// count of -3 returns 1000.
		if (_cheerCount >= cheer1.Count)
		{
			_cheerCount = cheer1.Count - 1;
		}
		return cheer1[_cheerCount];
	}
}
