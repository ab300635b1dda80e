/*
 * Drives a skill that fires several child skills one after another from a magazine of entries,
 * each with its own name, offset, direction and delay. GenerateStateInstance builds a per-use
 * Skill_Multiple_State. StartSkillCR then runs the cast as a coroutine: it starts effects and
 * motion, waits out an optional cast loop, charges MP, spawns the children and saves their local
 * IDs, and waits until none of them still exist. EndMotion, EndMotionSystem and DestroyThisSkill
 * share the state's flags so that each teardown step runs at most once, however many paths reach
 * it. Movement entries run as separate coroutines that shift the user over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Multiple : SkillBase
{
	[SerializeField]
	public string			PlayMotionName;
	[SerializeField]
	public SkillGeneralType	GeneralType;
	[SerializeField]
	public SkillMovementState[]	MoveState;
	[SerializeField]
	public SkillEffectState[]	EffectState;
	[SerializeField]
	public SkillEffectState[]	LoopEffectState;
	/// <summary>
	/// Child skills are fired in array order by StartSkillCR, and GetSkillChildren reports their
	/// names in the same order.
	/// </summary>
	[SerializeField]
	public SkillMultipleState[]	SkillMagazine;
	[SerializeField]
	public float				AttackTiming;
	/// <summary>
	/// Cast loop length in seconds before scaling; SetParameter overwrites it with the skill DB
	/// value divided by 1000, so 1500 becomes 1.5.
	/// </summary>
	[SerializeField]
	public float				LoopTime;
	[SerializeField]
	public float				ComboDelay;
	[SerializeField]
	public float				EndDelay;
	/// <summary>
	/// When true, GenerateStateInstance shuffles the SkillDirection values among the magazine
	/// entries in place, so the new order stays on this component's array.
	/// </summary>
	[SerializeField]
	public bool					isRandomShot;
	[SerializeField]
	private	ActorSkill			_NextAttackSkillActor;
	public ActorSkill			NextAttackSkillActor		{ get { return _NextAttackSkillActor; } }

	[SerializeField]
	public bool					NormalAttackFlag;
	
	/// <summary>
	/// Movement coroutines start only on the player path, and only when MoveState has at least one
	/// entry.
	/// </summary>
	[SerializeField]
	public bool					NewMoveFlag;
	
	
	
    //******************************
    //  スキル状態インスタンスの生成
    //******************************
	public override SkillStateBase GenerateStateInstance(SkillState _state)
	{
		Skill_Multiple_State State = new Skill_Multiple_State();
		State.SkillState				= _state;
		State.LocalSkillSave			= new List<int>();
		State.IsNormalAttackFlag		= NormalAttackFlag;

		// DB data, general type and parameters are loaded only when the user has a player actor;
		// other users keep the serialized values.
		if(_state.UsedCharActor.GetActorPlayer != null) {
			State.SkillState.SkillStateData = SetSkillDB<Skill_Multiple_State>(State);
			SkillGeneralType	skillGeneralType = (SkillGeneralType)GetSkillDBPattern<Skill_Multiple_State>(State);
			// A DB pattern of zero or below leaves the serialized GeneralType in place.
			if( (int)skillGeneralType > 0) {
				GeneralType = skillGeneralType;
			}
			SetGeneral(State.SkillState, GeneralType);
			SetParameter(State.SkillState);
		}
		State.EffectEndFlag				= false;
		State.MotionEndFlag				= false;
		State.ReleaseFlag				= false;
		
		if( isRandomShot == true) {
			float	angle = 0.0f;
			int		id = 0;
			// Each index swaps its direction with a randomly chosen index, which may be itself;
			// with three entries, i=0 and id=2 swaps the first and last directions.
			for(int i = 0; i < SkillMagazine.Length; i++) {
				id = Random.Range(0, SkillMagazine.Length);
				angle = SkillMagazine[i].SkillDirection;
				SkillMagazine[i].SkillDirection = SkillMagazine[id].SkillDirection;
				SkillMagazine[id].SkillDirection = angle;
			}
		}
		
		return State;
	}

    //******************************
    //  スキル動作開始
    //******************************
	public override IEnumerator StartSkillCR(SkillStateBase _state)
	{
		// A failed combo buff check ends the coroutine before any effect, motion or cost is
		// applied.
		if(!ComboBuffCheck(_state)) {
			yield break;
		}
		
		bool				usedPlayer = false;
		ActorPlayer			actPlayer = null;
		ActorEnemy			actEnemy = null;
		ActorEnemy			actUse = _state.SkillState.UsedCharActor.GetTrans().GetComponent<ActorEnemy>();
		
		// Roles follow which component the user carries: a player user targets an enemy, and an
		// enemy user targets a player; either target stays null when there is no TargetChar.
		actPlayer = _state.SkillState.UsedCharActor.GetTrans().GetComponent<ActorPlayer>();
		if(actPlayer != null) {
			usedPlayer = true;
			if(_state.SkillState.TargetChar != null) {
				actEnemy = _state.SkillState.TargetChar.GetTrans().GetComponent<ActorEnemy>();				
			}
		}
		else {
			actEnemy = _state.SkillState.UsedCharActor.GetTrans().GetComponent<ActorEnemy>();
			if( actEnemy != null) {
				usedPlayer = false;
				
				if(_state.SkillState.TargetChar != null) {
					actPlayer = _state.SkillState.TargetChar.GetTrans().GetComponent<ActorPlayer>();
				}
			}
		}
		
		SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);

        // エフェクト動作開始
		EffectStart(_state, EffectState);

        // ステータス設定（UI用）
        // 動作準備
		_state.SkillState.UsedCharActor.SkillActive(true, NormalAttackFlag);
		
        // モーション開始（音声再生とか）
		StartAttackAnim(_state, PlayMotionName);
		
		// Users with the no-spell ability skip the cast loop. Otherwise its length is scaled by
		// the quick-spell factor and played only when it reaches CAST_SPEL_CAT_TIME; LoopTime 2
		// with factor 0.5 gives 1 second, which at animation speed 2 waits 0.5 seconds.
		if( !_state.SkillState.UsedCharActor.GetPassiveAbiritySave().NonSpelMagicAbirity()) {
			float	magni = _state.SkillState.UsedCharActor.GetPassiveAbiritySave().QuickSpelAbirity();
			float	loop = LoopTime * magni;
			if( loop >= CAST_SPEL_CAT_TIME) {
				EffectStart(_state, LoopEffectState, magni);
				CastSpellEffect(_state, _state.SkillState.UsedCharActor.GetAnimationSpeed(), magni);
			
				// 待機
				yield return new WaitForSeconds(loop / _state.SkillState.UsedCharActor.GetAnimationSpeed());
			}
		}

		// This fixed wait runs even when the loop was skipped, and it is also divided by animation
		// speed.
		yield return new WaitForSeconds(CAST_SPEL_CAT_TIME / _state.SkillState.UsedCharActor.GetAnimationSpeed());
		
        // 終了条件
		_state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);
		
		CastSpellEnd(_state);

		// チャージャレル類は壊れる仕様だと2フレーム目に消える
		yield return null;
		
		//	消費Mpチェック
		if(UsedPrice(	_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp) == false) {
			// When the MP cost cannot be paid, the user's skill state is reset and the skill
			// destroyed directly, without going through EndMotion or the state flags.
			_state.SkillState.UsedCharActor.EndSkill();
			_state.SkillState.UsedCharActor.SkillActive(false, NormalAttackFlag);
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0f);
			yield break;
		}

		// LocalSkillSave on this state collects the spawned child IDs that the final wait polls.
		Skill_Multiple_State	State = _state as Skill_Multiple_State;
		int						myID	= State.SkillState.actSkill.SkillID;


		// 発動
		if ( usedPlayer) {
		Vector3			saveDir = actPlayer.Trans.eulerAngles;
		Vector3			pos = Vector3.zero;
		Vector3			vec = Vector3.zero;


			// Movement starts before the AttackTiming wait, so each MoveState timing counts from
			// the same moment as the attack timing.
			if( NewMoveFlag == true && MoveState.Length > 0) {
				MoveSet(_state);			
			}

			yield return new WaitForSeconds(AttackTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed());
			

			SkillVoiceStateType		SkillVoiceStateType = SkillVoiceStateType.NONE;
			// A normal attack with no follow-up gets the last-normal voice, but a COMBO_1 buff
			// marks it as the first, overriding because it is checked second.
			if(NormalAttackFlag == true) {
				if(NextAttackSkillActor == null) {
					SkillVoiceStateType = SkillVoiceStateType.LAST_NORMAL;
				}
				if(AddBuff == ActorCharComboStatusAilment.STATUS_KIND.COMBO_1) {
					SkillVoiceStateType = SkillVoiceStateType.FIRST_NORMAL;
				}
			}
			ActiveSkill( State.SkillState, SkillVoiceStateType);

			int localSkillID = -1;
			for( int i = 0; i < SkillMagazine.Length; i++) {
				// 位置計算
				pos = actPlayer.Trans.localPosition;
				// The parent position replaces the actor position only when the parent index lies
				// inside EffectParentTrans; indexes out of range fall back to the actor's local
				// position.
				if( SkillMagazine[i].UseParentNumber == true && (int)SkillMagazine[i].ParentNumber < actPlayer.EffectParentTrans.Count && (int)SkillMagazine[i].ParentNumber >= 0) {
					pos = actPlayer.EffectParentTrans[(int)SkillMagazine[i].ParentNumber].position;
				}
				
				vec = Vector3.zero;
				Vector3		vecRot = saveDir;
				// The entry's SkillDirection is added to the yaw captured before the waits, so
				// each shot's direction is relative to the facing at that moment.
				vecRot += new Vector3(0f, SkillMagazine[i].SkillDirection, 0f);
				// The offset is rotated by the skill object's rotation, not by vecRot, so
				// SkillDirection changes the aim but not the spawn point.
				vec = State.SkillState.actSkill.Trans.rotation  * SkillMagazine[i].SkillOffset;

				pos += vec;
				// 発射
				int skillNum;
				skillNum = ActorSkillManager.GetSkillChildIDByName(SkillMagazine[i].SkillName);
				localSkillID = ActorSkillManager.SpawnSkillIsLocal(pos, Quaternion.Euler(vecRot), actPlayer, actEnemy, skillNum, State.SkillState.actSkill.GObj.name, myID, false, false);
				State.LocalSkillSave.Add(localSkillID);

				// 次弾待ち
				yield return new WaitForSeconds(SkillMagazine[i].AttackDelay);
				
				// The attack-end animation flag is set again after every shot.
				_state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);
			}
			if(NextAttackSkillActor != null) {
				yield return new WaitForSeconds(ComboDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());
			}
			
			// The combo buffer is updated before control passes to the next skill ID, which is -1
			// when there is no follow-up.
			_state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);
			int nextSkillID = -1;
			if(NextAttackSkillActor != null) {
				nextSkillID = NextAttackSkillActor.SkillID;
			}
			_state.SkillState.UsedCharActor.GoNextSkill(nextSkillID);
		}
		else {
		Vector3			saveDir = actEnemy.Trans.eulerAngles;
		Vector3			pos = Vector3.zero;
		Vector3			vec = Vector3.zero;


			yield return new WaitForSeconds(AttackTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed());
			
			int localSkillID = -1;
			for( int i = 0; i < SkillMagazine.Length; i++) {
				// 位置計算
				pos = actEnemy.Trans.position;
				
				vec = Vector3.zero;
				Vector3		vecRot = saveDir;
				vecRot += new Vector3(0f, SkillMagazine[i].SkillDirection, 0f);
				vec = State.SkillState.actSkill.Trans.rotation  * SkillMagazine[i].SkillOffset;

				pos += vec;

				int skillNum;
				// The enemy path looks the child up with GetSkillIDByName, starts from the world
				// position and ignores parent numbers.
				skillNum = ActorSkillManager.GetSkillIDByName(SkillMagazine[i].SkillName);
				localSkillID = ActorSkillManager.SpawnSkillIsLocal(pos, Quaternion.Euler(vecRot), actEnemy, actPlayer, skillNum, State.SkillState.actSkill.GObj.name, myID, false);
				State.LocalSkillSave.Add(localSkillID);

				// 次弾待ち
				yield return new WaitForSeconds(SkillMagazine[i].AttackDelay);
			}
		}

		// After the end delay, the coroutine polls once per frame until no saved child skill
		// exists, so the skill outlives its shots.
		yield return new WaitForSeconds(EndDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());
		
		while(IsExistenceLocalSkills(State.LocalSkillSave)) {
			yield return null;
		}

		// If the combo buffer for AddBuff is still set, it is released and the full EndMotion
		// runs; otherwise EndMotionSystem only destroys the skill. The final EndMotion then
		// returns at once if either branch already set MotionEndFlag.
		if( _state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff)) {
			_state.SkillState.UsedCharActor.ReleaseComboBuffer(AddBuff);
			EndMotion(_state);
		}
		else {
			EndMotionSystem(_state);
		}

		EndMotion(_state);
	}

    //******************************
    //  スキル動作中
    //******************************
	public override void UpdateSkill(SkillStateBase _state)
	{
	}
	
    //******************************
    //  スキル破棄
    //******************************
	public override void ReleaseSkillAliment(SkillStateBase _state)
	{
		// Resets the user's skill state, then destroys the skill through the guarded path, so a
		// later DestroyThisSkill call does nothing.
		_state.SkillState.UsedCharActor.EndSkill();
		_state.SkillState.UsedCharActor.SkillActive(false, NormalAttackFlag);
		
		DestroyThisSkill(_state);
	}

    //******************************
    //  敵接触時
    //******************************
	public override void HitSkill(SkillStateBase _state, Collider _other, IActor _iactor)
	{
	}
	public override void SetGeneral(SkillState _state, SkillGeneralType _general)
	{
		// Only NONE is handled, and it sets nothing.
		switch(_general) {
			case SkillGeneralType.NONE:
			break;
		}
	}

    //******************************
    //  スキル構造取得
    //******************************
	public override string[] GetSkillChildren()
	{
		// Names come in magazine order, and duplicates are kept.
		List<string>		_result = new List<string>();
		
		for( int i = 0; i < SkillMagazine.Length; i++) {
			_result.Add(SkillMagazine[i].SkillName);
		}
		
		return _result.ToArray();
	}
	
	public void EffectStart(SkillStateBase _state, SkillEffectState[] _eff, float _magni = 1.0f)
	{
	Skill_Multiple_State	State = _state as Skill_Multiple_State;

		if(_eff == null) {
			return;
		}
        
		Vector3		Pos, RotOffset;
		float		_sp = 1.0f;
		_sp = _state.SkillState.UsedCharActor.GetAnimationSpeed();
		ActorPlayer	 p = null;
		int			parentID = -1;
		for(int i = 0; i < _eff.Length; i++) {
			// Entries without a parent number are placed at the skill's position. With a parent
			// number, the position starts at zero and the player and parent index are passed to
			// EffectDelay; parentID -1 marks no parent.
			if(!_eff[i].UseParentNumber) {
				Pos = State.SkillState.actSkill.Trans.position;
				parentID = -1;
			}
			else {
				Pos = Vector3.zero;
				p = _state.SkillState.UsedCharActor.GetActorPlayer;
				parentID = (int)_eff[i].ParentNumber;
			}
			RotOffset = State.SkillState.actSkill.Trans.rotation * _eff[i].Offset;
			Pos += RotOffset;
			// The returned effect ID is stored on the array entry for EffectStop to match against
			// EffectIdSave; timing is scaled by _magni, so loop effects follow the quick-spell
			// factor.
			_eff[i].EffectID = EffectDelay(
            	_state,
                Pos,
                _state.SkillState.actSkill.Trans.rotation,
                _eff[i].Name,
                _eff[i].Timing * _magni,
                _sp,
                p,
                parentID);
		}
	}
	
	public void EffectStop(SkillStateBase _state, SkillEffectState[] _eff)
	{
		// Destroys each listed effect whose stored ID appears in the state's EffectIdSave.
		for(int i = 0; i < _eff.Length; i++) {
		int effectID;
			for(int index = 0; index < _state.EffectIdSave.Count; index++) {
				effectID = _state.EffectIdSave[index];
				if(effectID == _eff[i].EffectID) {
					ActorEffectManager.DestroyEffect(_eff[i].EffectID);
				}
			}
		}
	}
	
				
	private void EndMotion(SkillStateBase _state)
	{
	Skill_Multiple_State	State = _state as Skill_Multiple_State;
		
		// MotionEndFlag, shared with EndMotionSystem, makes this run at most once per state.
		if( State.MotionEndFlag == true) {
			return;
		}
		
		State.MotionEndFlag = true;
			
		_state.SkillState.UsedCharActor.EndSkill();
		_state.SkillState.UsedCharActor.SkillActive(false, NormalAttackFlag);
		State.ReleaseFlag = true;
		DestroyThisSkill(_state);
	}
				
	private void EndMotionSystem(SkillStateBase _state)
	{
	Skill_Multiple_State	State = _state as Skill_Multiple_State;
		
		if( State.MotionEndFlag == true) {
			return;
		}
		
		State.MotionEndFlag = true;
			
		DestroyThisSkill(_state);
	}
	
	
	private void	DestroyThisSkill(SkillStateBase _state)
	{
	Skill_Multiple_State	State = _state as Skill_Multiple_State;
		
		// EffectEndFlag makes the view ID release and the destruction happen at most once.
		if( State.EffectEndFlag == true) {
			return;
		}
		
		State.EffectEndFlag = true;
		
		_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
		ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0f);
	}
	
	
	
	//	移動制御
	private void	MoveSet(SkillStateBase _state)
	{
		if(MoveState == null) {
			return;
		}
		
		for(int i = 0; i < MoveState.Length; i++) {
			MoveDelay(_state, MoveState[i]);
		}
	}
		
	private void	MoveDelay(SkillStateBase _state, SkillMovementState _moveState)
	{
		// Each movement runs in its own coroutine, so entries with different timings overlap and
		// go on independently of StartSkillCR.
		NORVIRIX.CoroutineManager.StartCR(MoveDelayCR(_state, _moveState));
	}
		
	private IEnumerator MoveDelayCR(SkillStateBase _state, SkillMovementState _moveState)
	{
		yield return new WaitForSeconds(_moveState.Timing / _state.SkillState.UsedCharActor.GetAnimationSpeed());
		
		// Stops if the skill was destroyed during the delay.
		if(_state.SkillState.actSkill == null) {
			yield break;
		}
		
		Skill_Attack_Once_State		State = _state as Skill_Attack_Once_State;
		
		//	回避
		// 初期の方向、位置を保存
		Vector3 FaceVector = _state.SkillState.actSkill.Trans.rotation * _moveState.Vec;
		// The direction is flattened to the horizontal plane before normalizing.
		FaceVector.y = 0.0f;
		FaceVector.Normalize();
		Vector3	target = FaceVector;
		ActorPlayer		actPlayer = _state.SkillState.actSkill.UseChar as ActorPlayer;
		Vector3 targetPos = actPlayer.Trans.localPosition;
		Vector3 IdealDodgeTargetPosition = FaceVector * _moveState.Dist;
		// The returned value is the fraction of the ideal displacement that can be used, and
		// movement stops at that fraction.
		float DodgeTargetMultiply = SearchAvailableNavMeshPosition(targetPos, IdealDodgeTargetPosition);
		Vector3	setTarget = target;
			
		if(
			_moveState.Directivity && 
			actPlayer.TargetEnemy != null && 
			actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget) {
			setTarget = actPlayer.TargetEnemy.Trans.position;
		}
		
		float	moveTime = 0.0f;
		int lastFrame = Time.frameCount;
		float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed();
		while(
			moveTime < _moveState.Time / animSpd) {
			animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed();
			if(_state.SkillState == null || _state.SkillState.actSkill == null) {
				yield break;
			}
			// Progress f rises from 0 toward 1 over Time divided by the current animation speed.
			// The position is targetPos plus the ideal offset times f, capped at
			// DodgeTargetMultiply; with Dist 4 and a multiplier of 0.5, the user slides 2 units
			// and then holds.
			float f = moveTime / (_moveState.Time / animSpd);
			
			if(_moveState.Directivity) {
				if(
					actPlayer.TargetEnemy != null && 
					actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget
				) {
					setTarget = actPlayer.TargetEnemy.Trans.position;
				}
				else {
					setTarget = target;
				}
			}
			
			// The steering direction turns toward the locked enemy at twice the frame time per
			// frame.
			if(setTarget != target) {
				Vector3 workTarget = setTarget - actPlayer.Trans.position;

				target = Vector3.Slerp(target, workTarget, Time.deltaTime * 2.0f);
				target.Normalize();
			}
			if (f < DodgeTargetMultiply) {
				_state.SkillState.actSkill.UseChar.GetTrans().position = targetPos + IdealDodgeTargetPosition * f;
			} else {
				_state.SkillState.actSkill.UseChar.GetTrans().position = targetPos + IdealDodgeTargetPosition * DodgeTargetMultiply;
			}
			// Waits until the frame number changes, so moveTime advances by one deltaTime per
			// frame.
			while(lastFrame == Time.frameCount) {
				yield return null;
			}
			lastFrame = Time.frameCount;
			moveTime += Time.deltaTime;
		}
	}
	
	public void	SetParameter(SkillState _state)
	{
		// Without DB data, LoopTime keeps its serialized value.
		if( _state.SkillStateData.SkillDBData != null) {
			LoopTime = _state.SkillStateData.SkillDBData.Loop / 1000f;
		}
	}
	public override List<string> GetSkillEffectName()
	{
		List<string>		EffectNames = new List<string>();
		
		// Names from EffectState come first, then those from LoopEffectState.
		foreach(SkillEffectState skillEffect in EffectState) {
			EffectNames.Add(skillEffect.Name);
		}
		foreach(SkillEffectState skillEffect in LoopEffectState) {
			EffectNames.Add(skillEffect.Name);
		}
		
		return EffectNames;
	}

	
	public override List<string> GetPassiveEffectName(string _skillID)
	{
		List<string>		EffectNames = new List<string>();
		// Two names are added for each added passive: the activation effect, then the keep effect.
		foreach(SkillBase.AddPassiveAbirityState _AddPassiveAbirityState in GetAddPassive) {
			EffectNames.Add(_AddPassiveAbirityState.AddPaActivateEffect);
			EffectNames.Add(_AddPassiveAbirityState.AddPaKeepEffect);
		}
		
		return EffectNames;
	}

	public override ActorSkill GetNexSkill()
	{
		return NextAttackSkillActor;
	}
}



/// <summary>
/// The flags guard one-time teardown, and LocalSkillSave holds the IDs of spawned child skills.
/// </summary>
public class	Skill_Multiple_State : SkillStateBase
{
	public	bool					EffectEndFlag { get; set; }
	public	bool					MotionEndFlag { get; set; }
	public	List<int>			LocalSkillSave { get; set; }
}
