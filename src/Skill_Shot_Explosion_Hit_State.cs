/// <summary>
/// Holds per-use data for a skill: a sphere collider, a target position and enemy, and three end
/// flags, all plain settable properties.
/// </summary>
public class Skill_Shot_Explosion_Hit_State : SkillStateBase
{
	public UnityEngine.SphereCollider MySphereCollider { get; set; }
	public UnityEngine.Vector3 TargetPos { get; set; }
	public ActorEnemyBase TargetEnemy { get; set; }
	public bool MotionEndFlag { get; set; }
	public bool EffectEndFlag { get; set; }
	public bool AttackEndFlag { get; set; }

	public Skill_Shot_Explosion_Hit_State()
	{
	}
}
