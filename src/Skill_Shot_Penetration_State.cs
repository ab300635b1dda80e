/*
 * Per-cast state for the penetrating shot: completion flags for the shot and motion halves, launch
 * time, indexed effect children, the cached hit shape and the no-motion flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill_Shot_Penetration_State : SkillStateBase
{
    public bool EffectEndFlag { get; set;}

    public float LifeTimeCount { get; set;}

	public Dictionary <int, GameObject> DictChildObj { get; set;}

    public bool MotionEndFlag { get; set;}
    
    public SphereCollider MySphereCollider { get; set; }
    public CapsuleCollider MyCapsuleCollider { get; set; }
    public bool NonMotionCast { get; set; }
}
