using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 下級召喚獣用スキルState.
/// </summary>
public class Skill_Summon_State : SkillStateBase
{
    /// <summary>
    /// Per-instance progress flags and timers for the summoned creature's skill; they live on the
    /// state, not the shared behaviour.
    /// </summary>
    public bool EffectEndFlag { get; set; }
    public bool MagicHitFlag { get; set; }
    public float ColTimingCount { get; set; }
    /// <summary>
    /// スキル＆オブジェクト用 オブジェクト格納箇所
    /// </summary>
    public Dictionary<int, GameObject> DictChildObj { get; set; }
	/// <summary>
	/// 動作が終わったかどうかのフラグ
	/// </summary>
	public bool MotionEndFlag {get;set;} 
	/// <summary>
	/// ヒットボックスのコライダー
	/// </summary>
	public SphereCollider MyCollider {get;set;} 
	/// <summary>
    /// アニメーションのDICTINARYインスタンス
    /// </summary>
	public SummonBeastAnimation MySummonBeatAnimation { get; set; }
    /// <summary>
    /// Enemies already struck by this creature's skill, kept on the state so each skill instance
    /// tracks its own hits.
    /// </summary>
    public List<ActorEnemy> HitEnemy { get; set; }
}
