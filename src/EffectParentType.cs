/// <summary>
/// エフェクトの親の指定（スキルの原点に置く）
/// </summary>
public static class EffectParentType
{
	/// <summary>
	/// Skill effects given this parent go at the ROOT weapon effect point.
	/// </summary>
	public const SkillBase.WeaponEffectPoint ORIGIN = SkillBase.WeaponEffectPoint.ROOT;
}
