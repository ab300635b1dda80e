/*
 * Tracks which combo buffers a character holds as a set, so adding one twice or releasing one that
 * is absent has no effect. NONE is never stored and always counts as held, so a combo step that
 * needs no buffer is always allowed.
 */
using System.Collections.Generic;

/// <summary>
/// コンボバッファー（連撃で次のスキルへ進める状態）の管理クラス
/// </summary>
public class ActorCharComboStatusAilment
{
	public enum STATUS_KIND
	{
		NONE = 0,	// バッファー無し（常に進める）
		COMBO_1,
		COMBO_2,
		COMBO_3,
		COMBO_4,
		COMBO_5,
		COMBO_6,
		COMBO_7,
		COMBO_8,
	}

	// 付与中のバッファー
	HashSet<STATUS_KIND> ComboBuffer = new HashSet<STATUS_KIND>();

	/// <summary>
	/// バッファーを付与する
	/// </summary>
	public void AddBuffer(STATUS_KIND _kind)
	{
		if (_kind == STATUS_KIND.NONE)
		{
			return;
		}
		ComboBuffer.Add(_kind);
	}

	/// <summary>
	/// バッファーを解除する
	/// </summary>
	public void ReleaseBuffer(STATUS_KIND _kind)
	{
		ComboBuffer.Remove(_kind);
	}

	/// <summary>
	/// バッファーが付与されているか（NONE は常に true）
	/// </summary>
	public bool IsBuffer(STATUS_KIND _kind)
	{
		return _kind == STATUS_KIND.NONE || ComboBuffer.Contains(_kind);
	}

	public void ClearBuffer()
	{
		ComboBuffer.Clear();
	}
}
