/*
 * Lets the motion-end and effect-end paths of the provocation skill each run once, and holds the
 * skill object's optional sphere collider.
 */
using UnityEngine;

public class Skill_Attack_Provocation_State : SkillStateBase
{
	public bool			MotionEndFlag
	{
		get;
		set;
	}
	public bool			EffectEndFlag
	{
		get;
		set;
	}
	public bool			AttackEndFlag
	{
		get;
		set;
	}
	public SphereCollider MySphereCollider
	{
		get;
		set;
	}
}
