/*
 * Per-cast runtime state of the point-move shot: the completion flags that gate destruction,
 * collision and lifetime timers, indexed child objects and the hit sphere.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill_Shot_Point_Move_State : SkillStateBase
{
    public bool EffectEndFlag { get; set; }
    public float ColTimingCount { get; set; }
    public float LifeTimeCount { get; set; }
    public Dictionary<int, GameObject> DictChildObj  { get; set; }
    public bool MotionEndFlag { get; set; }
    public bool MoveEndFlag { get; set; }
    public SphereCollider MyCollider { get; set; }
}
