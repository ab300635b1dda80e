/*
 * Configures and runs a provocation skill that pulls enemy hate onto its caster.
 * GenerateStateInstance builds the per-use state and, for player users, loads hate, radius and
 * loop time from the skill DB into this component's own fields, so every later use sees them.
 * StartSkillCR then checks the combo buff and MP cost, plays the motion and effects, waits for
 * times divided by animation speed, and calls SkillAttackStart. That method forces hate from
 * nearby living enemies onto the caster on the local instance, and HitEffect spawns the hit effect
 * on living enemies. ReleaseSkillAliment, EndMotion and EndEffect use the state's end flags so
 * each cleanup path runs once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Attack_Provocation : SkillBase
{
	[SerializeField]
	public string	PlayMotionName;
	
	/// <summary>
	/// Seconds from the end of the loop to SkillAttackStart, divided by animation speed: 0.5 at
	/// speed 2 waits 0.25.
	/// </summary>
	[SerializeField]
	public float	AttackStartTiming = 0.5f;
	[SerializeField]
	public float	EndDelay = 1.0f;
	[SerializeField]
	public SkillGeneralType GeneralType;
	/// <summary>
	/// Radius for both the skill's sphere collider and the enemy search; under HATE_CONTROL it
	/// becomes General4 / 1000, so 5000 gives 5.0.
	/// </summary>
	[SerializeField]
	public float	HitSize = 5.0f;
	/// <summary>
	/// Action hate added for the caster in SkillAttackStart; under HATE_CONTROL it becomes General3
	/// / 1000.
	/// </summary>
	[SerializeField]
	public float	UpHate;
	[SerializeField]
	public float	AddBuffProb = 100.0f;
	[SerializeField]
	public float 	AddBuffLifeTime = 5.0f;
	[SerializeField]
	public SkillEffectState[]	EffectState;
	[SerializeField]
	public SkillEffectState[]	LoopEffectState;
	/// <summary>
	/// Loop wait in seconds, set to the DB Loop value / 1000 for player users only.
	/// </summary>
	[SerializeField]
	public float	LoopTime;



	[SerializeField]
	public string AddPassiveAbirityName;

	public override SkillStateBase GenerateStateInstance( SkillState _state )
	{
		Skill_Attack_Provocation_State State = new Skill_Attack_Provocation_State();
		State.SkillState = _state;
		State.IsNormalAttackFlag = false;

		// Only player actors read DB data; any other user keeps the inspector values.
		if (_state.UsedCharActor.GetActorPlayer != null)
		{
			State.SkillState.SkillStateData = SetSkillDB<Skill_Attack_Provocation_State>(State);

			SkillGeneralType DBgeneralType = (SkillGeneralType)GetSkillDBPattern<Skill_Attack_Provocation_State>(State);
			// A zero pattern keeps the inspector GeneralType, while a positive one overwrites it
			// on this component for later uses too.
			if (DBgeneralType > 0)
			{
				this.GeneralType = DBgeneralType;
			}
			SetGeneral(State.SkillState, this.GeneralType);
			SetParameter(State.SkillState);
		}
		// MySphereCollider stays null when the skill object has no SphereCollider, and
		// StartSkillCR later sets its radius only when it is present.
		SphereCollider		mySphereCollider = _state.actSkill.Trans.GetComponent<SphereCollider>();
		
		if (mySphereCollider != null)
		{
			State.MySphereCollider = mySphereCollider;
		}
		// ローカル変数
		Transform myTransform = _state.actSkill.Trans;
		
		State.EffectEndFlag			= false;
		State.MotionEndFlag			= false;
		State.AttackStartFlag		= false;
		State.AttackEndFlag			= false;
		myTransform.localPosition += new Vector3( 0.0f, 0.0f, 0.0f );
		myTransform.localRotation *= Quaternion.AngleAxis( 0.0f, Vector3.up );
		return State;
	}
	public override IEnumerator StartSkillCR( SkillStateBase _state )
	{
		Skill_Attack_Provocation_State	State = _state as Skill_Attack_Provocation_State;
		// Uses the first weapon collider and turns it off for the length of the skill.
		Collider				myCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
		
		if ( myCol != null )
		{
			myCol.enabled = false;
		}
		
		// Without the required UsedBuff in the combo buffer, the skill is ended and destroyed
		// before any MP is charged.
		if(!_state.SkillState.UsedCharActor.GetGoComboBuff(UsedBuff)) 
		{
			Debug.Log ("使用するにはバフ( " + UsedBuff + " )が必要です。");
			_state.SkillState.UsedCharActor.EndSkill();
			_state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill( _state.SkillState.actSkill, 0.0f );
			yield break;
		}
		
		// If the MP price cannot be paid, the actor leaves skill mode and the skill is destroyed.
		if(!UsedPrice( _state, _state.SkillState.actSkill.PlaySkillDef.UsedMp )) 
		{
			_state.SkillState.UsedCharActor.EndSkill();
			_state.SkillState.UsedCharActor.SkillActive( false, false );
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill( _state.SkillState.actSkill, 0.0f );
			yield break;
		}
		
		SkillActiveEffect( _state, _state.SkillState.actSkill.PlaySkillDef.UsedMp );
		
		if ( State.MySphereCollider != null )
			State.MySphereCollider.radius = HitSize;

		_state.SkillState.UsedCharActor.SkillActive( true, false );	
		// 当たり判定のオフ
		_state.SkillState.actSkill.Col.enabled = false;
		
		EffectStart(_state,EffectState);

		_state.SkillState.UsedCharActor.AnimationPlay( PlayMotionName, true, true ); 
		
		// When this passive check is true, the first effects are stopped and the attack-end motion
		// plays at once; the loop effects and waits still follow.
		if (_state.SkillState.UsedCharActor.GetPassiveAbiritySave().NonSpelMagicAbirity()) {
			StopEffect(_state);

			_state.SkillState.UsedCharActor.AnimationPlay( "IsAttackEnd", true, false );
		}

		// ループエフェクト
		EffectStart(_state,LoopEffectState);
				
		// A zero LoopTime skips the wait: LoopTime 2 at speed 1 waits 2 seconds, and LoopTime 0
		// does not wait.
		if (LoopTime / _state.SkillState.UsedCharActor.GetAnimationSpeed () > 0.0f)
		{
			yield return new WaitForSeconds( (LoopTime / _state.SkillState.UsedCharActor.GetAnimationSpeed ()) );
		}

		_state.SkillState.UsedCharActor.AnimationPlay( "IsAttackEnd", true, false );	

		StopEffect (_state);

		yield return new WaitForSeconds( (AttackStartTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed()) );

		// AddBuff goes into the combo buffer before the attack, so a follow-up skill can see it
		// during EndDelay.
		_state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);

		SkillAttackStart(_state);
		
		yield return new WaitForSeconds( (EndDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed()) );

		// 次スキルへ移動
		if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
		{

			_state.SkillState.UsedCharActor.EndSkill();
			
			_state.SkillState.UsedCharActor.ReleaseComboBuffer(AddBuff);
		}

		// This is the normal teardown, where the object and the ID are released and the skill is
		// destroyed.
		_state.SkillState.UsedCharActor.ReleaseSkillObj( _state.SkillState.actSkill.ViewID );
		_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
		ActorSkillManager.DestroySkill( _state.SkillState.actSkill, 0.0f );
		yield break;
	}
	
	public override void UpdateSkill( SkillStateBase _state )
	{
	}
	
	public override void HitSkill( SkillStateBase _state, Collider _other, IActor _iactor )
	{
	}
	
	// スキル攻撃開始
	public void SkillAttackStart( SkillStateBase _state )
	{
		// Setting AttackStartFlag stops ReleaseSkillAliment from running EndEffect after the
		// attack has begun.
		Skill_Attack_Provocation_State	State = _state as Skill_Attack_Provocation_State;
		
		if ( State.MySphereCollider != null )
		{
			State.MySphereCollider.enabled = false;
		}
		
		State.AttackStartFlag = true;

		int 				atkPlayerPhotonID = _state.SkillState.actSkill.UseChar.GetCtrPView();

		// Hate changes run only where the skill is local; the sound, hit effect and ActiveSkill
		// run on every instance.
		if (State.SkillState.IsLocal)
		{
			// Enemies within HitSize of the caster.
			List<ActorEnemy> HateEnemies = ActorManager.FindEnemyInSight(State.SkillState.UsedCharActor.GetTrans(), -1, HitSize);
			PlayerController atkPlayer = ActorManager.FindPlayerControllerFromPhotonID(atkPlayerPhotonID);
			
			foreach (ActorEnemy ene in HateEnemies) {
				if (ene.IsAlive == false) {
					continue;
				}
				// Each living enemy in range gets forced hate of 0 for the caster, and then the
				// skill adds UpHate action hate once.
				ene.EneState.ForceAddHate(atkPlayer, 0.0f);
			}
	
			
			_state.SkillState.actSkill.PlaySkillDef.AddActionHate(atkPlayer, UpHate);
		}


		HitPlaySeSkill( _state.SkillState );
		HitEffect(_state, atkPlayerPhotonID);
		ActiveSkill( _state.SkillState, SkillVoiceStateType.NONE );
	}

	/// <summary>
	/// Uses the skill's HitEfectiveName unless it is empty or "None", in which case nothing is
	/// spawned.
	/// </summary>
	public void HitEffect(SkillStateBase _state, int _atkPlayerPhotonID) {
		string hitEffectName = string.Empty;
		
		// ヒットエフェクト登録があれば、ヒットエフェクトを優先して使用
		if ( !string.IsNullOrEmpty(_state.SkillState.actSkill.PlaySkillDef.HitEfectiveName) 
		  && _state.SkillState.actSkill.PlaySkillDef.HitEfectiveName != "None" )
		{
			hitEffectName = _state.SkillState.actSkill.PlaySkillDef.HitEfectiveName;
		}
		
		if (string.IsNullOrEmpty(hitEffectName)) {
			return;
		}
		
		float animeSpeed = _state.SkillState.UsedCharActor.GetAnimationSpeed ();
		PlayerController atkPlayer = ActorManager.FindPlayerControllerFromPhotonID(_atkPlayerPhotonID);

		// Loops over every enemy in ActorManager.Enemies, not only those within HitSize, and skips
		// dead ones.
		foreach (KeyValuePair<int, ActorEnemy> skv in ActorManager.Enemies) {
			if (skv.Value.IsAlive == false) {
				continue;
			}
			skv.Value.EneState.HasPlayerHate(atkPlayer);

			ActorEffectManager.SpawnEffect( Vector3.zero, Quaternion.Euler( Vector3.zero ), hitEffectName, animeSpeed, skv.Value, 255, false );
		}
	}

	/// <summary>
	/// The motion always ends, and the effect side is closed only if the attack never started.
	/// </summary>
	public override void ReleaseSkillAliment( SkillStateBase _state )
	{
		EndMotion( _state );
		Skill_Attack_Provocation_State	State = _state as Skill_Attack_Provocation_State;
		if ( !State.AttackStartFlag )
			EndEffect( _state );
	}
	
	/// <summary>
	/// A null array is ignored. FIELD effects start at the skill's local position, others at zero,
	/// and each adds its offset rotated by the skill: offset (0,0,1) with a 90° Y turn becomes
	/// (1,0,0).
	/// </summary>
	public void EffectStart(SkillStateBase _state,SkillEffectState[] _eff)
	{
		Skill_Attack_Provocation_State	State = _state as Skill_Attack_Provocation_State;
		
		if( _eff == null)
		{
			return;
		}
		
		Vector3		effectPos;
		Vector3		offsetPos;
		float		animeSpeed = _state.SkillState.UsedCharActor.GetAnimationSpeed ();

		for (int i = 0; i < _eff.Length; i++)
		{
			if( _eff[i].ParentNumber == ActorSkillEffectParent.FIELD )
			{
				effectPos = State.SkillState.actSkill.Trans.localPosition;
			}
			else
			{
				effectPos = Vector3.zero;
			}
					
			offsetPos		= State.SkillState.actSkill.Trans.rotation * _eff[i].Offset;
			effectPos		+= offsetPos;
					
			// Each effect is delayed by its own Timing and scaled by animation speed.
			EffectDelay(_state,
								effectPos,
								_state.SkillState.actSkill.Trans.rotation,
								_eff[i].Name,
								_eff[i].Timing,
								animeSpeed,
								(ActorPlayer)null, -1);
		}
	}
	
	// スキルモーションの終了
	private void EndMotion( SkillStateBase _state )
	{
		Skill_Attack_Provocation_State	State = _state as Skill_Attack_Provocation_State;
		if ( State.MotionEndFlag )
			return;
		
		State.MotionEndFlag = true;
		
		_state.SkillState.UsedCharActor.EndSkill();
				
		// 移動ステータスに戻す
		_state.SkillState.UsedCharActor.SkillActive( false, false );
		
		// 両方のエンドが通ったら、スキルが終了されたと見なし、IDを開放する
		if ( State.EffectEndFlag )
		{
			_state.SkillState.UsedCharActor.ReleaseSkillID( _state.SkillState.actSkill.ViewID );
			ActorSkillManager.DestroySkill( _state.SkillState.actSkill, 0.0f );
		}
	}
	
	// スキルエフェクトの終了
	private void EndEffect( SkillStateBase _state )
	{
		// EffectEndFlag makes this run once; the ID is released at once, and released again and
		// destroyed if the motion has already ended.
		Skill_Attack_Provocation_State	State = _state as Skill_Attack_Provocation_State;
		
		if ( State.EffectEndFlag )
			return;
		
		State.EffectEndFlag = true;
		
		// スキルエフェクトのIDは勝手に開放する
		_state.SkillState.UsedCharActor.ReleaseSkillID( _state.SkillState.actSkill.ViewID );
		
		if ( State.MotionEndFlag )
		{
			_state.SkillState.UsedCharActor.ReleaseSkillID( _state.SkillState.actSkill.ViewID );
			ActorSkillManager.DestroySkill( _state.SkillState.actSkill, 0.0f );
		}
	}


	/// <summary>
	/// HATE_CONTROL writes UpHate and HitSize onto this component, NONE changes nothing, and any
	/// other type only logs.
	/// </summary>
	public override void SetGeneral( SkillState _state, SkillGeneralType _general )
	{		
		switch (_general)
		{
		case SkillGeneralType.NONE:
		
		break;
		case SkillGeneralType.HATE_CONTROL:
			UpHate = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
			HitSize =  _state.SkillStateData.SkillDBData.General4 / 1000.0f;
		break;
		default:
			Debug.Log( "<color=yellow> DBに対応していません。:" + _general + " </color>" );
		break;
		}
	}

	public void SetParameter( SkillState _state )
	{
		// DB value / 1000: 1500 gives a 1.5 second loop.
		LoopTime = _state.SkillStateData.SkillDBData.Loop / 1000.0f;
	}

	/// <summary>
	/// Effect names listed in EffectState order, then LoopEffectState order; both arrays must be
	/// non-null here, unlike in EffectStart.
	/// </summary>
	public override List<string> GetSkillEffectName() {
		List<string>		effectNameList = new List<string>();
		
		List<SkillEffectState> states = new List<SkillEffectState>(EffectState.Length + LoopEffectState.Length);
		states.AddRange(EffectState);
		states.AddRange(LoopEffectState);
		
		foreach( SkillEffectState p in states ) {
			effectNameList.Add(p.Name);
		}
		return effectNameList;
	}
	/// <summary>
	/// Ignores _skillID and adds two names for each added passive, the activate effect and then the
	/// keep effect.
	/// </summary>
	public override List<string> GetPassiveEffectName(string _skillID)
	{
		List<string> ret = new List<string>();
		
		foreach(AddPassiveAbirityState addPassive in GetAddPassive) {
			ret.Add(addPassive.AddPaActivateEffect);
			ret.Add(addPassive.AddPaKeepEffect);
		}
		return ret;
	}
}
