/// <summary>
/// ヒットエフェクトの名前
/// </summary>
public class GetHitEffect
{
	public enum EffectName
	{
		None,	// エフェクト無し
	}
}
