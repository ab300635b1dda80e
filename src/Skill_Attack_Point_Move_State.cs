/*
 * Per-use skill state that carries an optional sphere collider, child objects keyed by integer and
 * a boolean counter result.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill_Attack_Point_Move_State : SkillStateBase
{
	public SphereCollider MySphereCollider
	{
		get;
		set;
	}
	public Dictionary<int, GameObject> DictChildObj
	{
		get;
		set;
	}
	public bool CounterResult
	{
		get;
		set;
	}
}
