/*
 * Runs a projectile skill: GenerateStateInstance builds per-cast state, StartSkillCR plays the
 * cast and launches the shot, UpdateSkill moves it forward each frame, and HitSkill or the
 * lifetime ends it. The state holds every descendant object of the skill transform under
 * consecutive integer keys, so the effect children can be hidden, re-aimed and shown as a group.
 * Ending is split into two halves. EndEffect ends the shot, EndMotion or EndMotionSystem ends the
 * caster's motion, and each sets its own flag; whichever half finishes second releases the skill
 * ID and destroys the skill. Waits are seconds divided by the caster's animation speed, and DB
 * values arrive in thousandths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Shot_Penetration : SkillBase
{
	[SerializeField]
	public string PlayMotionName;
	[SerializeField]
	public SkillGeneralType GeneralType;

	[SerializeField]
	public SkillEffectState[] EffectState;
	[SerializeField]
	public SkillEffectState[] LoopEffectState;
	[SerializeField]
	public SkillEffectState ShotEffectState;


	/// <summary>
	/// Seconds after SkillAttackStart before UpdateSkill ends the shot; SetGeneral may overwrite it
	/// from the DB.
	/// </summary>
	[SerializeField]
	public float LifeTime = 0.5f;
	/// <summary>
	/// Forward speed in units per second, applied along the skill's local rotation in UpdateSkill.
	/// </summary>
	[SerializeField]
	public float MoveSpd = 20.0f;
	/// <summary>
	/// Cast loop seconds, scaled by the quick-spell multiplier and then divided by animation speed
	/// before waiting.
	/// </summary>
	[SerializeField]
	public float LoopTime;
	/// <summary>ダメージモーション終了秒数</summary>
	[SerializeField]
	public float AttackPoint;
	/// <summary>エフェクト終了までの待機秒数</summary>
	[SerializeField]
	public float EndDelay;
	/// <summary>当たり判定の大きさ</summary>
	[SerializeField]
	public float ColliderSize;
	/// <summary>
	/// Extra wait before chaining, used only when NextAttackSkillActor is set.
	/// </summary>
	[SerializeField]
	public float ComboDelay = 0.5f;
	/// <summary>次に出る攻撃スキル(コンボを作りたい場合)</summary>
	[SerializeField]
	private ActorSkill _NextAttackSkillActor;
	public ActorSkill NextAttackSkillActor{get{return _NextAttackSkillActor;}}
	/// <summary>モーションを再生するかどうか</summary>
	[SerializeField]
	public bool NonMotionFlag;
	/// <summary>通常攻撃フラグ</summary>
	[SerializeField]
	public bool NormalAttackFlag;
	/// <summary>エフェクト生成停止</summary>
	[SerializeField]
	public bool EffectStopThrough;
	/// <summary>武器を消すか</summary>
	[SerializeField]
	public bool WeponEraseFlag;
	/// <summary>スキルショットのテスト用</summary>
	private int SkillShotTestNumber;
	
	
	/// <summary>
	/// Walks the hierarchy depth first and gives each descendant the next counter value as its key.
	/// Keys therefore run from 0 to count-1 with no gaps, so the index loops elsewhere reach every
	/// entry. Example: a root with child A (which has child A1) and child B yields A=0, A1=1, B=2.
	/// </summary>
	void TestDictAdd(Skill_Shot_Penetration_State _state , Transform _trans)
	{
		foreach(Transform child in _trans)
		{
			_state.DictChildObj.Add(SkillShotTestNumber , child.gameObject);
			++SkillShotTestNumber;
			TestDictAdd(_state , child.gameObject.transform);
		}
	}
	
	//			スキルスクリプトセットアップ
	//----------------------------------
	public override SkillStateBase GenerateStateInstance ( SkillState _state )
	{
		var state = new Skill_Shot_Penetration_State ();
		state.SkillState = _state;

		// GameObjectの階層構造をDictionaryの中に入れる
		state.DictChildObj =  new Dictionary<int , GameObject>();
		// SkillShotTestNumberを階層番号を見やすくするためにリセットする
		Transform trans = _state.actSkill.Trans;
		// The counter lives on the component, so it must be reset here for each cast's keys to
		// start at 0.
		SkillShotTestNumber = 0;
		TestDictAdd(state , trans);

		state.EffectEndFlag = false;
		state.MotionEndFlag = false;
		state.AttackStartFlag = false;
		state.ReleaseFlag = false;
		state.NonMotionCast = NonMotionFlag;

		state.IsNormalAttackFlag = NormalAttackFlag;

		//当たり判定無効化
		state.SkillState.actSkill.Col.enabled = false;

        // Only one hit shape is cached: a sphere takes precedence, and a capsule is looked up only
        // when no sphere exists. With neither, resizing and enabling are skipped.
        var mySphereCollider = _state.actSkill.Trans.GetComponent<SphereCollider>();
        if(mySphereCollider!=null)
        {
            state.MySphereCollider = mySphereCollider;
        }
        else
        {
            var myCapsuleCollider = _state.actSkill.Trans.GetComponent<CapsuleCollider>();
            if(myCapsuleCollider!=null)
            {
                state.MyCapsuleCollider = myCapsuleCollider;
            }
        }

		//プレイヤキャラ限定
		if(_state.UsedCharActor.GetActorPlayer != null)
		{
			//　初期状態のスキルステータスをDBとマージ
			state.SkillState.SkillStateData = SetSkillDB<Skill_Shot_Penetration_State> (state);
			// A DB pattern of zero or less keeps the serialized GeneralType. A positive one
			// replaces it on the component itself, so the new value stays for later casts.
			SkillGeneralType _generalType = (SkillGeneralType)GetSkillDBPattern<Skill_Shot_Penetration_State> (state);
			if (_generalType > 0)
			{
				GeneralType = _generalType;
			}
			SetGeneral (state.SkillState, GeneralType);
			//　それぞれのパラメータセット
			SetParameter (state.SkillState);
		}
		return state;
	}
	
	//			コルーチンで処理
	//----------------------------------
	public override IEnumerator StartSkillCR ( SkillStateBase _state )
	{		
		var State = _state as Skill_Shot_Penetration_State;

		// Only the first entry of the weapon collider list is handled.
		Collider weaponCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
		if(weaponCol!=null)
		{
			weaponCol.enabled = false;
		}

//				コンボバフ処理
		if (!ComboBuffCheck(_state))
		{
			yield break;
		}
		
		Transform myTrans = _state.SkillState.actSkill.Trans;
		
		Vector3 UseCharVec = myTrans.localPosition;
		Quaternion UseCharRot = myTrans.localRotation;

		// Child skills skip the activation effect here and the cost check later, and they always
		// cast without motion.
		if(!State.SkillState.actSkill.IsCreateChild)
		{
			SkillActiveEffect(_state,_state.SkillState.actSkill.PlaySkillDef.UsedMp);
		}

		if(State.SkillState.actSkill.IsCreateChild)
		{
			// A child skill never plays the cast motion; only this cast is marked.
			State.NonMotionCast = true;
		}

		int childLength = State.DictChildObj.Count;
		for(int i=0;i<childLength;++i)
		{
			// Hides every effect child until the shot is released after AttackPoint.
			State.DictChildObj[i].SetActive(false);
		}

        // ColliderSize becomes the radius of whichever shape was cached.
        if(State.MySphereCollider!=null)
        {
            State.MySphereCollider.radius = ColliderSize;
        }
        else if(State.MyCapsuleCollider!=null)
        {
            State.MyCapsuleCollider.radius = ColliderSize;
        }

		myTrans.localPosition = UseCharVec;
		myTrans.localRotation = UseCharRot * Quaternion.AngleAxis (0.0f, Vector3.up);

		EffectStart(_state, EffectState);

//				モーションを再生させるか、させないか
		if(!State.NonMotionCast)
		{
			//　スキル起動中フラグ
			_state.SkillState.UsedCharActor.SkillActive(true , NormalAttackFlag);

			yield return null;

			StartAttackAnim(_state, PlayMotionName);

			if (!_state.SkillState.UsedCharActor.GetPassiveAbiritySave().NonSpelMagicAbirity())
			{
				float magni = _state.SkillState.UsedCharActor.GetPassiveAbiritySave().QuickSpelAbirity();
				float loop = (LoopTime * magni);
				
				// Loop effects, cast sounds and the extra wait happen only when the scaled loop
				// time reaches CAST_SPEL_CAT_TIME. Example: LoopTime 2 with multiplier 0.5 gives
				// 1; at animation speed 2 the wait is 0.5 seconds.
				if (loop >= CAST_SPEL_CAT_TIME)
				{
					EffectStart(_state, LoopEffectState, magni);

					CastSpellEffect(_state, _state.SkillState.UsedCharActor.GetAnimationSpeed(), magni);		//詠唱音、ループ音

					float time = loop / _state.SkillState.UsedCharActor.GetAnimationSpeed();
					
					if (time > 0)
					{
						yield return new WaitForSeconds(time);
					}
				}
			}

			//動きの終わり
			yield return new WaitForSeconds(CAST_SPEL_CAT_TIME / _state.SkillState.UsedCharActor.GetAnimationSpeed());

			//停止時のアニメーションを再生
			_state.SkillState.UsedCharActor.AnimationPlay ("IsAttackEnd", true, false);

			//コンボ前にエフェクトのループ止める
			if (!EffectStopThrough)
			{
				CastSpellEnd(_state);
			}
		}

		

		//スキル使用時に武器を消す
		if(WeponEraseFlag && weaponCol!=null)
		{
			weaponCol.gameObject.SetActive(false);
		}

		// Waits until the attack point, then charges the cost. If payment fails, the weapon is
		// restored, the caster's skill flags are cleared and the skill is destroyed at once
		// without firing.
		yield return new WaitForSeconds(AttackPoint / _state.SkillState.UsedCharActor.GetAnimationSpeed());

		if(!State.SkillState.actSkill.IsCreateChild)
		{
			if(!UsedPrice(_state , _state.SkillState.actSkill.PlaySkillDef.UsedMp))
			{
				if(WeponEraseFlag && weaponCol!=null)
				{
					weaponCol.gameObject.SetActive(true);
				}

				//　スキル起動中フラグ
				_state.SkillState.UsedCharActor.EndSkill();
				
				_state.SkillState.UsedCharActor.SkillActive (false , false);

				_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
				
				ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
				yield break;
			}
		}

		// EffectEndFlag may already be set if ReleaseSkillAliment ended the effect during the
		// waits; in that case no sound starts.
		if (!State.EffectEndFlag)
		{
			State.SkillState.actSkill.PlaySkillDef.ActivePlaySeSkill(State.SkillState);
		}

		if (ShotEffectState != null && ShotEffectState.UseParentNumber)
		{
			StartShotEffect(State.SkillState.SkillStateData, ShotEffectState, null, null);
		}
		
		// Each child is switched off, given a start rotation equal to the skill's yaw in radians,
		// and switched on again, so it goes through activation with the new angle. Example: a yaw
		// of 90 degrees gives about 1.571.
		for(int i=0;i<childLength;++i)
		{
			State.DictChildObj[i].SetActive(false);
			
			var ps = State.DictChildObj[i].GetComponent<ParticleSystem>();
			if (ps != null)
			{
				ps.startRotation = myTrans.eulerAngles.y * Mathf.Deg2Rad;
			}
			
			State.DictChildObj[i].SetActive(true);
		}

		SkillAttackStart(_state);

		if(NextAttackSkillActor!=null)
		{
			//コンボ感を追加するためにディレイ　「コンボの禁断症状」とかの時に使ってください
			yield return new WaitForSeconds(ComboDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());
		}
		

		//動きが入っているなら
		if(!State.NonMotionCast)
		{
			//　スキル終了時にコンボを停止させるバフ付与 (コンボ終了バフ)
			_state.SkillState.UsedCharActor.AddComboBuffer ( AddBuff );
		}
	
		//　次のコンボ
		int id = -1;
		// -1 is passed when there is no follow-up skill.
		if(NextAttackSkillActor != null)
		{
			id = NextAttackSkillActor.SkillID;
		}
		_state.SkillState.UsedCharActor.GoNextSkill(id);
		
		yield return new WaitForSeconds (EndDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());
		
		
		//スキル使用時に武器を消す
		if(WeponEraseFlag && weaponCol!=null)
		{
			weaponCol.gameObject.SetActive(true);
		}
		
		//　コンボ終了時にコンボバフ解除チェック
		if (_state.SkillState.UsedCharActor.GetGoComboBuff ( AddBuff ) && !State.NonMotionCast)
		{
			//　コンボ終了時にコンボ停止バフ解除
			_state.SkillState.UsedCharActor.ReleaseComboBuffer ( AddBuff );
			
			EndMotion(_state);
		}
		//動きが入っていないならはいってないなりの処理
		else
		{
			EndMotionSystem(_state);
		}
		
		if(!State.NonMotionCast)
		{
			//　スキル起動中フラグ
			_state.SkillState.UsedCharActor.EndSkill();
			
			_state.SkillState.UsedCharActor.SkillActive (false , false);
		}
		
		// If the branch above already set MotionEndFlag, this call returns at once.
		EndMotion(_state);
	}
	
//				アタック開始時の処理
	public void SkillAttackStart( SkillStateBase _state )
	{
		// Enables the hit shape and, on motion casts, aligns the shot with the player's rotation.
		// It then shows the children and stamps the start time that UpdateSkill compares with
		// LifeTime. Setting AttackStartFlag is what lets UpdateSkill start moving the shot.
		var State = _state as Skill_Shot_Penetration_State;

		if(State.MySphereCollider!=null)
		{
			State.MySphereCollider.enabled = true;
		}
		else if(State.MyCapsuleCollider!=null)
		{
			State.MyCapsuleCollider.enabled = true;
		}

		//動きが入っているなら
		if(!State.NonMotionCast)
		{
			if(State.SkillState != null && State.SkillState.UsedCharActor != null  && State.SkillState.UsedCharActor.GetActorPlayer != null )
			{
				Transform ActorTrans = State.SkillState.actSkill.Trans;
				ActorPlayer ActorPlayer = State.SkillState.UsedCharActor.GetActorPlayer;
				
				ActorTrans.rotation = ActorPlayer.Trans.rotation;
			}
		}

		int childLength = State.DictChildObj.Count;
		for(int i=0;i<childLength;++i)
		{
			State.DictChildObj[i].SetActive(true);
		}
		
		State.LifeTimeCount = Time.time;
		State.AttackStartFlag = true;

		var _voiceStateType = SkillVoiceStateType.NONE;
		// LAST_NORMAL is chosen for a normal attack with no follow-up. COMBO_1 is checked
		// afterwards and wins, so a COMBO_1 attack with no follow-up gets FIRST_NORMAL.
		if(NormalAttackFlag){
			if(NextAttackSkillActor == null)
				_voiceStateType = SkillVoiceStateType.LAST_NORMAL;
			if(AddBuff == ActorCharComboStatusAilment.STATUS_KIND.COMBO_1)
				_voiceStateType = SkillVoiceStateType.FIRST_NORMAL;
		}
		ActiveSkill(_state.SkillState, _voiceStateType);

	}
	
	
	/// <summary>
	/// Moves the shot each frame once it has started and while its collider is enabled. EndEffect
	/// disables that collider, so movement and the lifetime check stop after the effect ends.
	/// Example: MoveSpd 20 at 60 frames per second moves about 0.33 units per frame along local
	/// forward.
	/// </summary>
	public override void UpdateSkill ( SkillStateBase _state )
	{
		var State = _state as Skill_Shot_Penetration_State;
		
		if(!State.SkillState.actSkill.Col.enabled)
		{
			return;
		}
		
		if(!State.AttackStartFlag)
		{
			return;
		}

//				エフェクト終了
		if(Time.time - State.LifeTimeCount > LifeTime)
		{
			//　エフェクト停止
			EndEffect(_state);
		}
		
		Transform _trans = State.SkillState.actSkill.Trans;
		
		_trans.localPosition += _trans.localRotation * new Vector3(0.0f , 0.0f , MoveSpd) * Time.deltaTime;
	}

//				当たったときの処理
	public override void HitSkill (SkillStateBase _state, Collider _other, IActor _iactor)
	{
        // Only hits without an actor can end the shot, and only when the object's layer is neither
        // Player nor Enemy. Actors and objects on those layers are passed through.
        if( _iactor == null )
        {
            var playerLayer = LayerMask.NameToLayer("Player");
            var enemyLayer = LayerMask.NameToLayer("Enemy");
            var layer = _other.gameObject.layer;
            if (layer != playerLayer && layer != enemyLayer)
            {
                EndEffect(_state);
            }
        }
	}

//				状態異常発生
	public override void ReleaseSkillAliment ( SkillStateBase _state )
	{
//				武器を消す処理
		if(WeponEraseFlag)
		{
			Collider weaponCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
			if(weaponCol!=null)
			{
				weaponCol.gameObject.SetActive(true);
			}
		}
		
		EndMotion(_state);

		// After the motion ends, a shot whose collider is still enabled keeps flying; its later
		// EndEffect sees MotionEndFlag and destroys it. Otherwise the effect ends now.
		if(_state.SkillState.actSkill.Col.enabled)
		{
			return;
		}

		EndEffect (_state);
	}

//				エフェクト停止
	void EndEffect(SkillStateBase _state)
	{
		var State = _state as Skill_Shot_Penetration_State;

		// This guard makes sure the lifetime check, hits and aliments end the effect only once.
		if(State.EffectEndFlag)
		{
			return;
		}
		
		State.EffectEndFlag = true;
		State.SkillState.actSkill.Col.enabled = false;
		State.SkillState.actSkill.PlaySkillDef.ActiveStopSeSkill(State.SkillState);
		int childLength = State.DictChildObj.Count;
		for(int i=0;i<childLength;++i)
		{
			State.DictChildObj[i].SetActive(false);
		}
		
		// Destroys the skill only if the motion half has already finished; otherwise EndMotion or
		// EndMotionSystem does it later.
		if(State.MotionEndFlag)
		{
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
		}
	}

//				動きを終了させる
	void EndMotion(SkillStateBase _state)
	{
		var State = _state as Skill_Shot_Penetration_State;

		if(State.MotionEndFlag)
		{
			return;
		}
		
		State.MotionEndFlag = true;
		
		// The caster's skill flags are cleared and ReleaseFlag is set only for motion casts.
		if(!State.NonMotionCast)
		{
			_state.SkillState.UsedCharActor.EndSkill();
			
			_state.SkillState.UsedCharActor.SkillActive (false , false);
			
			State.ReleaseFlag = true;
		}
		
		if(State.EffectEndFlag)
		{
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
		}
	}

	/// <summary>
	/// Same two-flag handshake as EndMotion, but it leaves the caster's skill flags alone.
	/// </summary>
	void EndMotionSystem(SkillStateBase _state)
	{
		var State = _state as Skill_Shot_Penetration_State;

		if(State.MotionEndFlag)
		{
			return;
		}
		
		State.MotionEndFlag = true;
		
		if(State.EffectEndFlag)
		{
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
		}
	}
	
	public void EffectStart (SkillStateBase _state, SkillEffectState [] _eff, float _magni = 1.0f)
	{

		if (_eff == null)
		{
			return;
		}
		
		//アニメーション速度
		float animeSpeed = _state.SkillState.UsedCharActor.GetAnimationSpeed ();
		
		for (int i=0; i<_eff.Length; i++)
		{
			//遅延発生
			ActorPlayer actorPlayer = _state.SkillState.actSkill.UseChar.GetTrans ().GetComponent<ActorPlayer> ();
			
			// Each effect's delay is its Timing scaled by _magni, so the quick-spell multiplier
			// shortens or lengthens the loop effects.
			EffectDelay(_state , _eff[i].Offset, Quaternion.Euler(Vector3.zero), _eff[i].Name, _eff[i].Timing * _magni, animeSpeed , actorPlayer, -1);
		}
	}

	public override void SetGeneral ( SkillState _state, SkillGeneralType _general)
	{
		// DB General values are in thousandths: a General2 of 500 gives a LifeTime of 0.5 seconds.
		// PENET_MAGIC and SINGLE_EXPLOSION fill the same three fields in the same way; other types
		// only log.
		switch (_general)
		{
		case SkillGeneralType.NONE:
			//汎用しない
			break;
		case SkillGeneralType.PENET_MAGIC:
			LifeTime = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
			MoveSpd = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
			ColliderSize = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
			break;
		case SkillGeneralType.SINGLE_EXPLOSION:
			ColliderSize = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
			LifeTime = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
			MoveSpd = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
			break;
		default:
			Debug.Log("<color=yellow> DBに対応していません。:" + _general + " </color>");
			break;
		}
	}

	//				独自変数上書き
	public void SetParameter ( SkillState _state )
	{
		// Loop is also in thousandths; without DB data the serialized LoopTime stays.
		LoopTime = _state.SkillStateData.SkillDBData == null ? LoopTime: _state.SkillStateData.SkillDBData.Loop / 1000.0f;
	}

//				スキルエフェクト名の取得
	public override List<string> GetSkillEffectName()
	{
		List<string> nameList = new List<string>();

		// Expects both arrays and ShotEffectState to be assigned; the shot effect's name comes
		// last.
		List<SkillEffectState> skiilEffectList = new List<SkillEffectState>(EffectState.Length + LoopEffectState.Length);
		skiilEffectList.AddRange(EffectState);
		skiilEffectList.AddRange(LoopEffectState);

		foreach( var skillEffectState in skiilEffectList )
		{
			nameList.Add(skillEffectState.Name);
		}

		nameList.Add(ShotEffectState.Name);
		return nameList;
	}

//				パッシブスキルエフェクト名の取得
	public override List<string> GetPassiveEffectName( string _skillID )
	{
		var nameList = new List<string>();
		// Adds two names per passive: the activation effect first, then the keep effect.
		foreach(var passive in this.GetAddPassive)
		{
			nameList.Add( passive.AddPaActivateEffect );
			nameList.Add( passive.AddPaKeepEffect );
		}

		return nameList;
	}

//				次のスキルアクター
	public override ActorSkill GetNexSkill()
	{
		return NextAttackSkillActor;
	}
}
