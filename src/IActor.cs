/*
 * Defines the contract that actors share for combat. It covers skill activation and invincibility,
 * weapon colliders, HP and MP changes, combo buffers, passive abilities, animation speed, stance
 * and rigidbody access. Code holding an IActor can reach the concrete player, enemy, enemy base or
 * enemy part through the matching getters, and IsPlayer reports which kind it is.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IActor
{
	bool IsPlayer { get; }
	ActorPlayer GetActorPlayer { get; }
    ActorEnemy GetActorEnemy { get;}
    ActorEnemyBase GetActorEnemyBase { get;}
    ActorEnemyParts GetActorEnemyParts { get;}

	bool IsAlive { get;}
	
	void SetActorSkill(ActorSkill _actSkill);
	/// <summary>
	/// Overload that also takes a specific collider alongside the skill.
	/// </summary>
	void SetActorSkill(Collider _col, ActorSkill _actSkill);
	void SkillActive(bool _isActive, bool _isNormalAttack = false);
	void SkillInvincible(bool _isActive);
	bool GetInvincible();
	
	List<Collider> GetWeaponCol();
	/// <summary>
	/// Callers that omit _startTime pass 0.
	/// </summary>
	void StartWeaponCol(Collider _col, float _holdTime, float _startTime = 0);
	
	
	bool SkillUsedPrice(float _point);
	/// <summary>
	/// Only _point is required; by default _isSyncHP is true and the other two flags are false.
	/// </summary>
	void DirectHPControl(float _point, bool _isSyncHP = true, bool _isDirectHP = false, bool _isSync = false);
	void DirectMPControl(float _point, bool _isDirectMP = false, bool _isSync = false);
	
	void AddComboBuffer(ActorCharComboStatusAilment.STATUS_KIND _kind);
	void ReleaseComboBuffer(ActorCharComboStatusAilment.STATUS_KIND _kind);
	void GoNextSkill(int _nextSkill);
	bool GetGoComboBuff(ActorCharComboStatusAilment.STATUS_KIND _buff);
	
	void ReleaseSkillID(int _id);
	void ReleaseSkillObj(int _id);
	bool EndSkill();
	
	int GetCtrPView();
	
	void AnimationPlay(string _motionName, bool _flag = false, bool _directPlay = true);
	Animator GetMyAnimator();
	
	Transform GetTrans();
	Transform GetTrans(int _num);
	
	ActorCharStatus GetStates();
	
	ActorCharPassiveAbirity GetPassiveAbiritySave();
	bool AddPassiveAbiritySaveCheck(int _abirityID, float _magni);
	/// <summary>
	/// The passive-ability check accepts the ID as an int or as a string, but release takes only
	/// the string form.
	/// </summary>
	bool AddPassiveAbiritySaveCheck(string _abirityID, float _magni);
	void AddPassiveAbiritySave(SkillBase.AddPassiveAbirityState _pa, IActor _target, float _activateEffScale, float _hitEffScale);
	void ReleasePassiveAbirity(string _abirityID);
	
	int GetWeaponID();
	
	void SkillInvocation();
	
	/// <summary>
	/// SetAnimationSpeed and RevertAnimationSpeed both take an optional reserved flag that defaults
	/// to false.
	/// </summary>
	void SetAnimationSpeed(float ratio, bool reserved = false);
	float GetAnimationSpeed();
	void RevertAnimationSpeed(bool reserved = false);
		
	void SetInvinsibleSpeed(float _magni);
	float GetInvinsibleSpeed();
	
	void SetCharSwoonState(bool _on);

    Rigidbody GetRigidbody();
    float GetRigidbodyMass();

    void SkillCounter(bool _start);
    /// <summary>
    /// SkillCounter is overloaded as a call taking _start and as a bool-returning query.
    /// GetSkillCounterFlag is a separate query.
    /// </summary>
    bool SkillCounter();
	bool GetSkillCounterFlag();

    void SkillRecast(int _index, float _recast);
	
	void MoveStance(bool _move, float _ratio);
	
}
