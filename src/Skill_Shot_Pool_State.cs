/*
 * Per-cast state for a pooled shot skill, holding its nest effect, bullet parameters, explosion
 * and magic-hit flags, and elapsed times since start and explosion.
 */
using UnityEngine;

/// <summary>
/// スキル側のステート
/// </summary>
[System.Serializable]
public class Skill_Shot_Pool_State : SkillStateBase
{
    public ActorEffect NestEffect { get; set; }
    public ActorEnemyBase.BulletParam Bullet { get; set; }
    public bool WithExplosion   { get; set; }
    public bool ExplosionEndFlag { get; set; }
    public bool MagicHitFlag    { get; set; }
    public float PastFromStartTime { get; set; }
    public float PastFromExplosionTime { get; set; }
}
