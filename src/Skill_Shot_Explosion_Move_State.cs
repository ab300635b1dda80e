/*
 * Per-use runtime state for the moving explosion skill: end and hit flags, sphere collider, flight
 * start time, numbered child objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Skill_Shot_Explosion_Move_State : SkillStateBase
{
	public bool EffectEndFlag { get; set; }

	public bool MotionEndFlag { get; set; }

	public bool MagicHitFlag { get; set; }

	public SphereCollider MySphereCollider { get; set; }

	public float LifeTimeCount { get; set; }

	public Dictionary<int, GameObject> DictChildObj { get; set; }

	public Skill_Shot_Explosion_Move_State()
	{
	}
}
