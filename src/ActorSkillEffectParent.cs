/// <summary>
/// スキルエフェクトの親の指定（フィールド上に置く）
/// </summary>
public static class ActorSkillEffectParent
{
	/// <summary>
	/// FIELD is only another name for the ROOT weapon effect point.
	/// </summary>
	public const SkillBase.WeaponEffectPoint FIELD = SkillBase.WeaponEffectPoint.ROOT;
}
