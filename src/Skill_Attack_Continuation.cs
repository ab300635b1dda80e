/*
 * A chained melee attack stage. GenerateStateInstance builds the per-use state: it indexes the
 * skill object's children and, for player characters, loads DB values and lets SetGeneral derive
 * the collider fields. StartSkillCR then charges the cost, plays the motion and effects, and waits
 * AttackPoint. Next it opens the weapon collider at ColTiming intervals while moving the
 * character, waits ComboDelay, stores the combo buffer and calls GoNextSkill with the next stage.
 * Finally it waits EndDelay and destroys itself. SetGeneral writes the component's own serialized
 * fields, so values it derives stay in place for every later use of this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 二段,三段攻撃に　よく使われる。
/// えんやらっと　二連撃、三連撃。
/// </summary>
public class Skill_Attack_Continuation : SkillBase
{
	
	/// <summary>
	/// When null, this is the final stage of the chain: GoNextSkill receives -1, and a normal
	/// attack gets the LAST_NORMAL voice.
	/// </summary>
	[SerializeField]
	private ActorSkill _NextAttackSkillActor = null; // 次スキル
	
	[SerializeField]
	public SkillBase.SkillEffectState[] EffectState = null;
	[SerializeField]
	public SkillGeneralType GeneralType = SkillGeneralType.NONE;
	
	
	[SerializeField]
	public SkillBase.SkillMovementState[] MoveState = null; // 攻撃時の移動

	/// <summary>
	/// Delay in seconds before the first hit. It is divided by the actor's animation speed.
	/// </summary>
	[SerializeField]
	public float AttackPoint;
	/// <summary>
	/// Gap between weapon collider openings in the single-stage loop. SetGeneral may overwrite it.
	/// </summary>
	[SerializeField]
	public float ColTiming;
	/// <summary>
	/// Duration passed to StartWeaponCol for each opening in the single-stage loop.
	/// </summary>
	[SerializeField]
	public float ColSaving = 0.05f;
	[SerializeField]
	public float ColSize = 5f; // ものの大きさ
	
	[SerializeField]
	public float MoveDist = 1f; // 移動距離
	[SerializeField]
	public float MoveTime = 0.2f ; // 移動の速さ
	
	[SerializeField]
	public SkillBase.SkillContinuationState[] ContinuationState = null;
	[SerializeField]
	public float ComboDelay;
	[SerializeField]
	public float SetBuffTime = 5f;
	[SerializeField]
	public float EndDelay;
	[SerializeField]
	public string PlayMotionName;
	[SerializeField]
	public float MoveRatio = 1f;
	
	[SerializeField]
	public bool NormalAttackFlag;
	[SerializeField]
	public bool TestDistForSpdFlag;
	[SerializeField]
	public bool WeponEraseFlag;
	
	[SerializeField]
	public bool NewMoveFlag;
	
	/// <summary>
	/// Read only by the NONE case of SetGeneral, where it splits MoveTime into equal collider
	/// intervals.
	/// </summary>
	[SerializeField]
	public int  Count;
	/// <summary>
	/// 次に出せるスキル実態取得用
	/// </summary>
	public ActorSkill NextAttackSkillActor
	{
		get
		{
			return _NextAttackSkillActor;
		}
	}
	
	/// <summary>
	/// Children of the skill transform are stored under the keys 0..n-1 in their sibling order, so
	/// later loops can read them by index. Each child is expected to carry a ParticleSystem.
	/// </summary>
	public override SkillStateBase GenerateStateInstance(SkillState _state)
	{
		var sk_at_st = new Skill_Attack_Continuation_State();
		sk_at_st.SkillState = _state;
		sk_at_st.IsNormalAttackFlag = NormalAttackFlag;
		
		// コライダー取得
		var myCol = _state.actSkill.Trans.GetComponent<SphereCollider>();
		if(myCol != null)
		{
			sk_at_st.MySphereCollider = myCol;
		}
		
		sk_at_st.DictChildObj = new Dictionary<int, GameObject>();
		var myTrans = _state.actSkill.Trans;
		
		// 戦闘用のエフェクト等を格納したい
		int length = 0;
		foreach (Transform child in myTrans)
		{
		    sk_at_st.DictChildObj.Add(length,child.gameObject);
		    length++;
		}
		
		myTrans.localPosition += new Vector3(0 , 0 , 0);
		myTrans.localRotation *= Quaternion.AngleAxis(0, Vector3.up);
		
		
		int childLength = sk_at_st.DictChildObj.Count;
		
		// 自分のキャラクターだ
		if(_state.UsedCharActor.GetActorPlayer != null)
		{
			sk_at_st.SkillState.SkillStateData = SetSkillDB<Skill_Attack_Continuation_State>(sk_at_st);
			SkillGeneralType t_type = (SkillGeneralType)GetSkillDBPattern<Skill_Attack_Continuation_State>(sk_at_st);
			if(t_type > 0)
			{
				GeneralType = t_type;
				
			}
			SetGeneral(sk_at_st.SkillState,GeneralType);
		}
		
		// 子要素は用意しなきゃー
		for(int count = 0 ; count < childLength ; count++)
		{	
			// A child that was active is switched off while its particle start rotation is set to
			// the skill's yaw in radians, then switched back on. Inactive children stay inactive.
			bool t_start = GameObjectExtensions.GetActive(sk_at_st.DictChildObj[count]);
			if(t_start)
			{
				sk_at_st.DictChildObj[count].SetActive(false);
			}
						
		    sk_at_st.DictChildObj[count].GetComponent<ParticleSystem>().startRotation = (myTrans.eulerAngles.y) * Mathf.Deg2Rad;

			if(t_start)
			{
				sk_at_st.DictChildObj[count].SetActive(true);
			}

		}
		
		return sk_at_st;
	}
	
	public override System.Collections.IEnumerator StartSkillCR(SkillStateBase _state)
	{
		
		var State = _state as Skill_Attack_Continuation_State;
		
		
		// The first weapon collider stays disabled until StartWeaponCol opens it.
		var myCol= _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
		
		
		if(myCol != null)
		{
		    myCol.enabled = false;
		}
		
		
		
		
		// 次にコマンド格納
		if(ComboBuffCheck(_state) == false)
		{
			yield break;
		}
		
		if(UsedPrice(_state,State.SkillState.actSkill.PlaySkillDef.UsedMp) == false)
		{
			_state.SkillState.UsedCharActor.EndSkill();
			_state.SkillState.UsedCharActor.SkillActive(false);
			
			
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
			
			yield break;
		}
		
		
		SkillActiveEffect(_state,State.SkillState.actSkill.PlaySkillDef.UsedMp);
		
		
		_state.SkillState.UsedCharActor.SkillActive(true,NormalAttackFlag);

		

		// SkillActorは位置関係をリセットさせる
		
		_state.SkillState.actSkill.Trans.parent = _state.SkillState.actSkill.UseChar.GetTrans();
		
		
		State.MySphereCollider.radius = ColSize;


		// 0フレえんがいないと　エフェクトが表示されない
		yield return null;
		
		
		// 攻撃開始
		StartAttackAnim(_state,PlayMotionName);
		
		// エフェクト開始
		EffectStart(_state,EffectState);
		
		// 移動設定
		if(NewMoveFlag == true)
		{
			if(MoveState.Length > 0)
			{
				MoveSet(_state);
			}
		}
		
		
	
		// 発生までの待ち
		float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed(); // アニメーションのスピード調整用
		
		// Example: AttackPoint 0.3 with animation speed 1.5 waits 0.2 seconds.
		yield return new WaitForSeconds(AttackPoint / animSpd);

		// ボイスステート格納
		SkillVoiceStateType VoiceState = SkillVoiceStateType.NONE;
		
		//　攻撃ボイスステートセット
		
		if(NormalAttackFlag)
		{
			if(NextAttackSkillActor == null)
			{
				VoiceState = SkillVoiceStateType.LAST_NORMAL;
			}
			
			// 最初の攻撃
			
			if(AddBuff == ActorCharComboStatusAilment.STATUS_KIND.COMBO_1)
			{
				VoiceState = SkillVoiceStateType.FIRST_NORMAL;
			}
		}
		
	
		
		
		
		
		
		ActiveSkill(_state.SkillState,VoiceState);
		
		
		// 武器関係の削除を追加
		if(WeponEraseFlag)
		{
			if(myCol != null)
			{
				myCol.gameObject.SetActive(false);
			}
		}
		
		
		// 持っているObj設定
		int childLength = State.DictChildObj.Count;
		for(int count = 0 ; count < childLength;count++)
		{	
		   State.DictChildObj[count].SetActive(true);
		}
		
		
		
		// Fixed-distance mode moves along the facing direction as far as the NavMesh allows. The
		// other mode steers toward a targeted enemy at a steady speed.
		if(!TestDistForSpdFlag)
		{
			
		
			// 攻撃向きを取得させる
			Vector3 FaceVector = _state.SkillState.actSkill.Trans.rotation * Vector3.forward;
			FaceVector.y = 0;
			FaceVector.Normalize();
			
			// NavMeshに当たり判定を確認しながら移動する
			Vector3 InitPosition = _state.SkillState.actSkill.UseChar.GetTrans().position;
			Vector3 IdealDodgeTargetPosition = FaceVector * MoveDist;
			// Gives the fraction of IdealDodgeTargetPosition that can be travelled on the NavMesh,
			// and position is capped at that fraction.
			float DodgeTargetMultiply = SearchAvailableNavMeshPosition(InitPosition, IdealDodgeTargetPosition);
			
			
			// 動いている時間
			float moveTime = 0f;
			
			// フレーム数保存
			int currentFrame = Time.frameCount;
			
			// 後半だけしかコリジョンつけないとかためにオフにするとき用
			float colTimingCount = float.MaxValue;
			
			if(ContinuationState.Length > 0)
			{
				colTimingCount = 0f;
			}
			
			// 攻撃の続きのステート
			SkillContinuationState ContinueState = null;
			int colCount = 0;
			
			bool NextFlag = false;
			// 移動開始
			while(moveTime < MoveTime / animSpd)
			{
				// 移動割合
				float t2 = moveTime / (MoveTime / animSpd);
				
				
				
				// 続き用ステート格納
				if(ContinuationState.Length > 0)
				{
				
					// colCount selects the current stage. It only moves forward after a stage has
					// fired.
					ContinueState = ContinuationState[colCount];
					
					// 攻撃処理
					if(ContinueState.ColTiming / animSpd < colTimingCount)
				    {
						
						if(ContinueState.UsePower)
						{
							_state.SkillState.actSkill.PlaySkillDef.Power = ContinueState.Power;
						}
						
						if(ContinueState.UseBlowPower)
						{
							_state.SkillState.actSkill.PlaySkillDef.BlowPower = ContinueState.BlowPower;
						}
						
						_state.SkillState.actSkill.PlaySkillDef.SetBlowFlag(ContinueState.UseBlowFlag);
						
						// The collider stays open for half of the stage's scaled timing. For
						// example, timing 0.4 at speed 1 keeps it open for 0.2 seconds.
						float time = (ContinueState.ColTiming / animSpd)*0.5f;
						NextFlag = true;
					    _state.SkillState.UsedCharActor.StartWeaponCol(State.MySphereCollider,time);
				        colTimingCount = 0;
				    }
				}
				else
				{
					
					if(ColTiming / animSpd < colTimingCount)
					{
						_state.SkillState.UsedCharActor.StartWeaponCol(State.MySphereCollider,ColSaving);
						colTimingCount = 0;
					}
					
				}
				  
				
				// NavMeshチェックしながら移動
				if(NewMoveFlag == true)
				{
					// t2 is the share of the move time elapsed. Example: MoveTime 0.4, speed 1,
					// elapsed 0.1 gives t2 0.25. With a multiply of 0.5, the character is held at
					// half the path once t2 passes 0.5.
					if(t2 < DodgeTargetMultiply)
					{
						_state.SkillState.actSkill.UseChar.GetTrans().position = InitPosition + IdealDodgeTargetPosition * t2;
					}
					else
					{
						_state.SkillState.actSkill.UseChar.GetTrans().position = InitPosition + IdealDodgeTargetPosition * DodgeTargetMultiply;
					}
				}
				
				
				// 次フレまで待つ
				while(Time.frameCount == currentFrame)
				{
					yield return null;
				}
				
				// フレーム数保存
				currentFrame = Time.frameCount;
				
				// 移動タイム足し算
				moveTime += Time.deltaTime;
				
				colTimingCount += Time.deltaTime;
				
				// In this branch add is always 0, so after each hit colCount advances. The loop
				// breaks once every stage has fired. For example, 3 stages fire at indexes 0, 1
				// and 2, and the break comes when colCount reaches 3.
				if(ContinueState != null)
				{
					
					if(NextFlag)
					{
						NextFlag = false;
					
						float add = 1f;
						if(ContinuationState.Length > 0)
						{
							add = 0f;
						}
						
						if(ContinuationState.Length - add > colCount)
						{
							// ステートの参照カウントをつける
							colCount++;
							if(colCount >= ContinuationState.Length) break;
							
						}
						else
						{
							if(myCol != null)
							{
						    	myCol.enabled = false;
							}
							
							break;
						}
					}
				  
				}
			}
		}
		else
		{
			// 移動範囲が不明瞭なもの
			_state.SkillState.UsedCharActor.MoveStance(true,MoveRatio);

			// 攻撃向きを取得させる
			Vector3 FaceVector = _state.SkillState.actSkill.Trans.rotation * Vector3.forward;
			FaceVector.y = 0;
			FaceVector.Normalize();
			
			float spd = MoveDist;
			
			Vector3 target = FaceVector;

			// This branch requires the user to be an ActorPlayer, since actPlayer is read without
			// a null check.
			ActorPlayer actPlayer = _state.SkillState.actSkill.UseChar as ActorPlayer;
			Vector3 setTarget = target;
			if(actPlayer.TargetEnemy != null && actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget)
			{
				setTarget = actPlayer.TargetEnemy.Trans.position;
			}



			// 動いている時間
			float moveTime = 0f;
			
			// フレーム数保存
			int currentFrame = Time.frameCount;
			
			
			// 後半だけしかコリジョンつけないとかためにオフにするとき用
			float colTimingCount = float.MaxValue;
			
			// 移動開始
			while(moveTime < MoveTime / animSpd)
			{
				
				// 攻撃処理
				if(ColTiming / animSpd < colTimingCount)
				{
					_state.SkillState.UsedCharActor.StartWeaponCol(State.MySphereCollider,ColSaving);
					colTimingCount = 0;
				}
				
				if(actPlayer.TargetEnemy != null && actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget)
				{
					setTarget = actPlayer.TargetEnemy.Trans.position;
				}
				else
				{
					setTarget = target;
				}

				// Turns the heading toward the locked enemy by a Slerp factor of deltaTime × 2 per
				// frame. Without a lock, target is kept as it is.
				if(setTarget != target)
				{
					Vector3 workTarget = setTarget - actPlayer.Trans.position;
					target = Vector3.Slerp( target, workTarget, Time.deltaTime * 2f );
					target.Normalize();
				}

				// NavMeshチェックしながら移動
				if(NewMoveFlag == true)
				{
					// Moves MoveDist units per second along the current heading.
					_state.SkillState.actSkill.UseChar.GetTrans().position += target * spd * Time.deltaTime;
				}
				
				
				// 次フレまで待つ
				while(Time.frameCount == currentFrame)
				{
					yield return null;
				}
				
				// フレーム数保存
				currentFrame = Time.frameCount;
				
				// 移動タイム足し算
				moveTime += Time.deltaTime;
				
				colTimingCount += Time.deltaTime;
			}
			// The stance is reset and effects are stopped only in this mode.
			_state.SkillState.UsedCharActor.MoveStance(false,1f);
			StopEffect(_state);
		}
	
		
		// 持っているObj設定
		for(int count = 0 ; count < childLength;count++)
		{	
		    State.DictChildObj[count].SetActive(false);
			
			
		}
		
		
		
		// アニメーション戻す
		_state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd",true,false);
		
		// 連撃が続かなかったら解除
		yield return new WaitForSeconds(ComboDelay / animSpd);
		
		
		
		
		// 次に攻撃できるコマンド格納
		_state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);
		// 次を壊した時のために先に格納する
		// 次の技を見つけ出す。
		int id = -1;
		if(NextAttackSkillActor != null)
		{
			id = NextAttackSkillActor.SkillID;
		}
		
		// -1 tells the actor that no further stage follows.
		_state.SkillState.UsedCharActor.GoNextSkill(id);
		
		// 次攻撃できる武器奪い つけなおし
		if(WeponEraseFlag)
		{
			if(myCol != null)
			{
				myCol.gameObject.SetActive(true);
			}
		}


		
		// 攻撃ボタンを押しっ放しで硬直無しで攻撃、止めた時からスキル持続
		yield return new WaitForSeconds(EndDelay / animSpd);
		
		
		// When a pending combo buffer for AddBuff is reported, it is released and the actor's
		// skill state is ended. Otherwise only this skill object is released and destroyed.
		if(_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
		{
			_state.SkillState.UsedCharActor.ReleaseComboBuffer(AddBuff);
			_state.SkillState.UsedCharActor.EndSkill();
			
			_state.SkillState.UsedCharActor.SkillActive(false,NormalAttackFlag);
		
			
			
		}
		
		
		
		
		
		_state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
	
		// 自分をデストロイースキル
		DestroyThisSkill(_state);
		
		yield break;
	}
	
	/// <summary>
	/// Plays each listed effect after its timing: on a player at its Offset (local to the player),
	/// otherwise at a world position (ParentNumber 0 from the skill's position, others from a zero
	/// origin). Null list does nothing.
	/// </summary>
	public void EffectStart(SkillStateBase _state,SkillEffectState[] _eff)
	{
		var State = _state as Skill_Attack_Continuation_State;
		
		if(_eff == null) return;
		float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed(); // アニメーションのスピード調整用;

		for(int i = 0 ; i < _eff.Length ; i++)
		{
			Vector3 pos;
			if(_eff[i].ParentNumber == 0)
			{
				pos = State.SkillState.actSkill.Trans.position;
			}
			else
			{
				pos = Vector3.zero;
			}

		    Vector3 addVec =  State.SkillState.actSkill.Trans.rotation * _eff[i].Offset; 
		    
			// 位置だけ加算
		    pos += addVec;
		    
		    // For a player the raw Offset is passed, so the effect is placed relative to the
		    // player rather than at the computed world position.
		    var actPlayer = _state.SkillState.actSkill.UseChar.GetTrans().GetComponent<ActorPlayer>();
		    EffectDelay(_state,actPlayer != null ? _eff[i].Offset : pos,Quaternion.Euler(Vector3.zero),_eff[i].Name,_eff[i].Timing,animSpd,actPlayer);
		}
	}
	
	public override void UpdateSkill (SkillStateBase _state)
	{
	}
	
	/// <summary>
	/// Releases the skill aliment.
	/// </summary>
	/// <param name='_state'>
	/// _state.
	/// </param>
	public override void ReleaseSkillAliment(SkillStateBase _state)
	{
		
		if(_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
		{
			_state.SkillState.UsedCharActor.EndSkill();
			
			_state.SkillState.UsedCharActor.SkillActive(false,NormalAttackFlag);
			
			var mycol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
		
		
		    if(mycol != null)
			{
				mycol.enabled = false;
			}
			
			
		}
		
		DestroyThisSkill(_state);
	}
	
	public override void HitSkill(SkillStateBase _state,Collider _other,IActor _iactor)
	{
		
	}
	
	/// <summary>
	/// 自分のスキルを破壊する時に使用
	/// </summary>
	/// <param name='_state'>
	/// _state.
	/// </param>
	private void DestroyThisSkill(SkillStateBase _state)
	{
		StopEffect(_state); // 音停止
		
		_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
		
		ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
	}

	public override void SetGeneral(SkillState _state,SkillGeneralType _general)
	{	
		// DB General values are stored in thousandths; for example, General1 5000 gives ColSize 5.
		// NONE with Count 3 and MoveTime 0.6 gives ColTiming 0.2 and ColSaving 0.1.
		switch(_general)
		{	
		case SkillGeneralType.NONE:
				if(Count > 1)
				{
					ColTiming = MoveTime / Count;
					ColSaving = ColTiming / 2f;
				}
				else
				{
					ColTiming = MoveTime;
					ColSaving = 0.05f;
				}
				break;
		case SkillGeneralType.STANDARD_ATTACK:
			ColSize  = _state.SkillStateData.SkillDBData.General1 / 1000f;
			MoveDist = _state.SkillStateData.SkillDBData.General2 / 1000f;
			MoveTime = _state.SkillStateData.SkillDBData.General4 / 1000f;
			int  t = _state.SkillStateData.SkillDBData.General3 / 1000;
			
			// With continuation stages, the stage count replaces the DB count and MoveTime is set
			// to 10. For example, 4 stages give ColTiming 2.5.
			if(ContinuationState.Length > 0)
			{
				t = ContinuationState.Length;
				MoveTime = 10f;
				
			}
				
				if(t > 1)
				{
					ColTiming = MoveTime / t;
					ColSaving = ColTiming / 2f;
				}
				else
				{
					ColTiming = MoveTime;
					ColSaving = 0.05f;
				}
				break;
		// This case leaves ColSaving at its current value.
		case SkillGeneralType.ROTATION_CUT:
			ColSize = _state.SkillStateData.SkillDBData.General1 / 1000f;
			MoveTime = _state.SkillStateData.SkillDBData.General2 / 1000f;
			ColTiming = _state.SkillStateData.SkillDBData.General3 / 1000f;
			break;
			
		case SkillGeneralType.SHOT_MULTISTAGE_RANGE:
				//  ワンクリック多段射撃範囲広め
				ColSize = _state.SkillStateData.SkillDBData.General1 / 1000f;
				MoveTime = _state.SkillStateData.SkillDBData.General3 / 1000f;
				// General2 is divided as an integer, so 2500 gives 2 shots.
				int  count  = _state.SkillStateData.SkillDBData.General2 / 1000;
				
				if(count > 0)
				{
					ColTiming = MoveTime / count;
					ColSaving = ColTiming / 2f;
				}
				else
				{
					ColTiming = MoveTime;
					ColSaving = 0.04f;
				}
				
				// The generated single stage replaces the field array. Later uses of this
				// component therefore take the continuation path with that stage.
				if(ContinuationState.Length <= 0)
				{
					// わたされていないstateを自分で生成する
					var state = new SkillContinuationState();
					state.ColTiming   = ColTiming;
					state.UsePower    = true;
					state.Power       = _state.SkillStateData.SkillDBData.General4 / 1000f;
					state.UseBlowPower = false;
					
					ContinuationState = new SkillContinuationState[] {state};
					
					
				}

				break;
			
		// An unhandled type only logs a message and leaves every field unchanged.
		default:
				Debug.Log("<color=yellow> DBに対応していません。 </color>");
			break;
		}	
		
	}
	
	/// <summary>
	/// Each movement entry runs as its own coroutine, alongside StartSkillCR.
	/// </summary>
	private void MoveSet(SkillStateBase _state)
	{
		if(MoveState == null) return;
			for(int i = 0 ; i < MoveState.Length ; i++)
			{
				MoveDelay(_state,MoveState[i]);
			}
	}
	
	
	private void MoveDelay(SkillStateBase _state,SkillMovementState _moveState)
	{
		NORVIRIX.CoroutineManager.StartCR(MoveDelayCR(_state,_moveState));
	}
	
	private IEnumerator MoveDelayCR(SkillStateBase _state,SkillMovementState _moveState)
	{
		float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed(); // アニメーションのスピード調整用
		yield return new WaitForSeconds(_moveState.Timing / animSpd);
		
		// After the timing delay the skill may already be destroyed, so the movement is dropped.
		if(_state.SkillState.actSkill == null)
		{
			yield break;
		}
		
		// ワンクリック一定距離先まで移動後終了
		
		var State = _state as Skill_Attack_Once_State;
		
		// 攻撃向きを取得させる
		Vector3 FaceVector = _state.SkillState.actSkill.Trans.rotation * _moveState.Vec;
		FaceVector.y = 0;
		FaceVector.Normalize();
		

		Vector3 target;
		
		target = FaceVector;
		ActorPlayer actPlayer = _state.SkillState.actSkill.UseChar as ActorPlayer;
		
		Vector3 targetPos = _state.SkillState.actSkill.UseChar.GetTrans().localPosition;
		
		// NavMeshに当たり判定を確認しながら移動する
		Vector3 InitPosition = targetPos;
		Vector3 IdealDodgeTargetPosition = FaceVector * _moveState.Dist;
		float DodgeTargetMultiply = SearchAvailableNavMeshPosition(InitPosition,IdealDodgeTargetPosition);

		
		Vector3 setTarget = target;
		if(_moveState.Directivity && actPlayer != null && actPlayer.TargetEnemy != null && actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget)
		{
			setTarget = actPlayer.TargetEnemy.Trans.position;
		}

		// 動いている時間
		float moveTime = 0f;
	
		// フレーム数保存
		int currentFrame = Time.frameCount;
		
		// The animation speed is read again on every pass, so a speed change partway through
		// stretches or shortens the movement.
		while(moveTime < _moveState.Time / _state.SkillState.UsedCharActor.GetAnimationSpeed())
		{
			if(_state.SkillState == null || _state.SkillState.actSkill == null) // Exeption Error のためのヌルチェック
			{
				yield break;
			}
			
			float t2 = moveTime / (_moveState.Time / _state.SkillState.UsedCharActor.GetAnimationSpeed());

			
			
			
			
			if(_moveState.Directivity)
			{
				if(actPlayer != null && actPlayer.TargetEnemy != null && actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget)
				{
					setTarget = actPlayer.TargetEnemy.Trans.position;
				}
				else
				{
					setTarget = target;
				}
			}

			if(setTarget != target)
			{
				Vector3 workTarget = setTarget - actPlayer.Trans.position;
				target = Vector3.Slerp( target, workTarget, Time.deltaTime * 2f );
				target.Normalize();
			}
			
			// Like the fixed-distance attack loop, position follows t2 along the path but stops at
			// the NavMesh-limited fraction.
			if(t2 < DodgeTargetMultiply)
			{
				_state.SkillState.actSkill.UseChar.GetTrans().position = targetPos + IdealDodgeTargetPosition * t2;
			}
			else
			{
				_state.SkillState.actSkill.UseChar.GetTrans().position = targetPos + IdealDodgeTargetPosition * DodgeTargetMultiply;
			}

			
			
			// 次フレまで待つ
			while(Time.frameCount == currentFrame)
			{
				yield return null;
			}
			
			// フレーム数保存
			currentFrame = Time.frameCount;
			
			// 移動タイム足し算
			moveTime += Time.deltaTime;
		}
		
		yield break;
	}
	
	/// <summary>
	/// Returns the effect names in the order of EffectState. EffectState must be non-null.
	/// </summary>
	public override List<string> GetSkillEffectName()
	{
		List<string> effList = new List<string>();
		
		var list = new List<SkillBase.SkillEffectState>(EffectState.Length);
		list.AddRange(EffectState);
		
		foreach(var eff in list)
		{
			effList.Add(eff.Name);
		}
		
		return effList;
	}
	
	/// <summary>
	/// Adds two names for each passive, the activate effect and then the keep effect. _skillID is
	/// not read.
	/// </summary>
	public override List<string> GetPassiveEffectName(string _skillID)
	{
		List<string> effList = new List<string>();
		
		foreach(var pa in GetAddPassive)
		{
			effList.Add(pa.AddPaActivateEffect);
			effList.Add(pa.AddPaKeepEffect);
		}
		
		return effList;
	}
	
	/// <summary>
	/// Returns the same object as NextAttackSkillActor.
	/// </summary>
	public override ActorSkill GetNexSkill()
	{
		return NextAttackSkillActor;
	}
}
