/*
 * Holds the data for one use of a skill. This covers its owner and target, the hit collider and
 * contact point, its DB-derived state, its enemy bullet or slash parameters, and its flags. It
 * also keeps a list of looping sound objects that is created when first needed.
 */
using UnityEngine;
using System.Collections.Generic;


public class SkillState
{
	public bool IsLocal { get; set; }

	public float SkillMagni { get; set; }
	public ActorSkill actSkill { get; set; }

	public IActor UsedCharActor { get; set; }
	public IActor TargetChar { get; set; }

	public Collider HitColSave { get; set; }
	public Vector3 HitContact { get; set; }

	public List<AudioObject> _LoopSeObjList; // 変化を通知させる用
	public List<AudioObject> LoopSeObjList
	{
		// When the list is first read it is created empty, so callers never see null. A null
		// assigned through the setter is also replaced by a new empty list on the next read.
		get
		{
			if(_LoopSeObjList == null) _LoopSeObjList = new List<AudioObject>();
			return _LoopSeObjList;
		}
		set
		{
			if(_LoopSeObjList == null) _LoopSeObjList = new List<AudioObject>();
			_LoopSeObjList = value;
		} 
	} // ループ用SE情報保存

	public SkillStateBase SkillStateData { get; set; }
	public ControllerBase.EnemySkill EnemyPoolSkillData { get; set; }
	public SkillBase.AddPassiveAbirityState[] AddPassive { get; set; }
	public bool BlowFlag { get; set; }
	public bool NonReactionFlag { get; set; }

	public UserType SkillType { get; set; }
	public SkillOffensiveType OffensiveType { get; set; }
	public SkillDependState DependState {get;set;}
	
	private bool _IsUseEnemy; 
	/// <summary>
	/// Plain wrapper over _IsUseEnemy with no extra logic.
	/// </summary>
	public bool IsUseEnemy 
	{
		get { return _IsUseEnemy; }
		set
		{
			_IsUseEnemy = value;
		} 
	}
	
	private bool _IsParabolicBullet; 
	public bool IsParabolicBullet 
	{
		get { return _IsParabolicBullet; }
		set
		{
			_IsParabolicBullet = value;
		} 
	}

	
	// 敵の弾発射
	public EnemyBulletMaster.Data BulletData { get; set; }

	// 敵の斬撃
	public ControllerBase.SlashParam SlashData { get; set; }

	public bool SkillDestroyFlag { get; set; }
}
