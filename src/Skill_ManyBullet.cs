/*
 * Fires a burst of Count child skills after a cast animation. Each shot is rotated by its own yaw
 * offset from SkillDirection. Player casts spawn at the caster's saved pose; enemy casts aim at
 * the enemy's target point with per-shot offsets, random spread and start delays. The IDs of the
 * spawned skills are collected in the state, and the parent skill waits until none of them still
 * exist before ending the caster's skill and destroying itself. For player casts, SetGeneral
 * builds the shot count and the fan of angles from database values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Skill_カオス砲.
/// </summary>
public class Skill_ManyBullet : SkillBase
{
	[SerializeField] [Space(30)] public string	PlayMotionName;		// 再生するモーション名
	[SerializeField] public SkillGeneralType	GeneralType;		// SkillGeneralType
	[SerializeField] public SkillEffectState[]	EffectState;		// エフェクトステート
	[SerializeField] public SkillEffectState[]	LoopEffectState;	// ループの時に発生するエフェクトのステート

	// Skill Parameter
	[SerializeField] public float				AttackTiming;
	[SerializeField] public float				AttackDelay;
	[SerializeField] public float				EndDelay;
	[SerializeField] public float				LoopTime;
	[SerializeField] public float[]				SkillDirection;
	[SerializeField] public Vector3[]			SkillStartPos;
	[SerializeField] public float[]				SkillStartTime;
	[SerializeField] public string				SkillName;
	[SerializeField] public int					Count = 2;



	#region 初期段回

	public Skill_ManyBullet () {}

	///// <summary>
	///// SkillVariableを継承する事で、各スキルパラメータ用のステートのインスタンスを作っている.
	///// </summary>
	public override SkillStateBase GenerateStateInstance (SkillState _state) {
		// Only player casts load database values, which overwrite this shared skill object's
		// Count, SkillDirection and LoopTime.
		Skill_ManyBullet_State state 				= new Skill_ManyBullet_State ();
		state.SkillState 							= _state;
		state.LocalSkillSave						= new List<int>();


		// プレイヤーが使っている場合
		if (_state.UsedCharActor.GetActorPlayer != null) {
			state.SkillState.SkillStateData			= SetSkillDB<Skill_ManyBullet_State> (state); //  パラメータをカテゴリ別で上書き
			SetGeneral (state.SkillState, GeneralType);
			SetParameter (state.SkillState);
		}
		return state;

	}
	#endregion

	/// <summary>
	/// スキルの初期化.
	/// </summary>
	public override IEnumerator StartSkillCR (SkillStateBase _state) {

		bool usedPlayer = false;
		ActorPlayer actPlayer = null;
		ActorEnemy actEnemy = null;
		_state.SkillState.UsedCharActor.GetTrans ().GetComponent<ActorEnemy> ();
		// A player caster targets an ActorEnemy, and an enemy caster targets an ActorPlayer. The
		// target side stays null when there is no target character.
		actPlayer	= _state.SkillState.UsedCharActor.GetTrans ().GetComponent<ActorPlayer> ();
		if (actPlayer != null) {
			usedPlayer = true;
			if (_state.SkillState.TargetChar != null) {
				actEnemy = _state.SkillState.TargetChar.GetTrans ().GetComponent<ActorEnemy> ();
			}
		} else {
			//プレイヤーが null ならエネミーで
			actEnemy	= _state.SkillState.UsedCharActor.GetTrans ().GetComponent<ActorEnemy> ();
			if (actEnemy != null) {
				usedPlayer = false;
				if (_state.SkillState.TargetChar != null) {
					actPlayer = _state.SkillState.TargetChar.GetTrans ().GetComponent<ActorPlayer> ();
				}
			}
		}


		if (!UsedPrice(_state,_state.SkillState.actSkill.PlaySkillDef.UsedMp)) 
		{
			//ここでリリース処理をしないと NowSkillがもう一回は言って二回消費されてしまう

			//スキル終了
			_state.SkillState.UsedCharActor.EndSkill ();
			_state.SkillState.UsedCharActor.SkillActive (false, false);
			_state.SkillState.UsedCharActor.ReleaseSkillID (_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill (_state.SkillState.actSkill, 0);


			yield break;
		}
		EffectStart (_state, EffectState);

		_state.SkillState.UsedCharActor.SkillActive (true,false);

		_state.SkillState.UsedCharActor.AnimationPlay ("Init", true, true);

		yield return null;

		_state.SkillState.UsedCharActor.AnimationPlay (PlayMotionName,true,true);
		// 詠唱
		float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed();

		if (_state.SkillState.UsedCharActor.GetPassiveAbiritySave ().NonSpelMagicAbirity ()) {
			StopEffect(_state);
			_state.SkillState.UsedCharActor.AnimationPlay ("IsAttackEnd", true,false);
		} else {
			EffectStart(_state, LoopEffectState);
			// For example, LoopTime 2 with animSpd 1.25 gives 1.6 s.
			yield return new WaitForSeconds (LoopTime / animSpd);
			StopEffect (_state);
			_state.SkillState.UsedCharActor.AnimationPlay ("IsAttackEnd", true,false);
		}

		int i = 0;
		float [] workSkillDirection = null;
			// Copies the first Count angles, so SkillDirection must hold at least Count entries.
			workSkillDirection = new float [Count];
			for (i = 0; i < Count; i++) {
				workSkillDirection [i] = SkillDirection [i];
			}
		Skill_ManyBullet_State state = _state as Skill_ManyBullet_State;



		int myID	= state.SkillState.actSkill.SkillID; 




		int localSkillID = -1;

		//PlayerCharが使用
		if (usedPlayer) {
			
			// The pose is captured before the AttackTiming wait, so every shot uses where the
			// player stood and faced at that moment.
			Vector3 saveDir = actPlayer.Trans.eulerAngles;
			Vector3 pos = actPlayer.Trans.localPosition;
			//射撃するときにプレイヤーの位置　角度を保存する

			yield return new WaitForSeconds (AttackTiming / animSpd);
			//実際に出す
			ActiveSkill (_state.SkillState,SkillVoiceStateType.NONE);

			// Each shot adds its yaw offset to the saved facing and spawns the child skill by
			// name. The shots are spaced AttackDelay / animSpd seconds apart.
			for (i = 0; i < Count; i ++) {
				Vector3 vecRot = saveDir;
				vecRot += new Vector3 (0, workSkillDirection [i], 0);
				//生成する
				int skillNum = ActorSkillManager.GetSkillChildIDByName (SkillName);
				localSkillID = ActorSkillManager.SpawnSkillIsLocal (pos, Quaternion.Euler (vecRot), actPlayer, actEnemy, skillNum, _state.SkillState.actSkill.GObj.name, myID, false, false);
				state.LocalSkillSave.Add (localSkillID);

				yield return new WaitForSeconds (AttackDelay / animSpd);
			}
		} else {
			Vector3 saveDir = actEnemy.Trans.eulerAngles;
			Vector3 pos = actEnemy.Trans.position;
			//射撃するときにプレイヤーの位置　角度を保存する

			yield return new WaitForSeconds (AttackTiming / animSpd);


			for (i = 0; i < Count; i ++) {

				float startHight = actEnemy.Bullet.StartHeight;
				if (actEnemy.Bullet.BulletType == AttackController.BulletType.PARABO) {
					startHight += -0.5f;
				}
				//出現位置を決定する
				Vector3 enemyFwd = actEnemy.Trans.forward;
				Vector3 enemyR = actEnemy.Trans.right;
				Vector3 posOffset = Vector3.zero;
				if (SkillStartPos.Length > 0) {
					// The offset is read in the enemy's own frame: z forward, x right, y up. For
					// example, (1, 0, 2) places the shot 2 ahead and 1 to the right. When the
					// array is empty there is no offset; otherwise it needs Count entries.
					posOffset = (enemyFwd) * SkillStartPos[i].z + (enemyR) * SkillStartPos[i].x + Vector3.up * SkillStartPos[i].y;
				}
				pos = actEnemy.Trans.position + posOffset;
				Vector3 vecRot = saveDir;
				vecRot += new Vector3 (0, workSkillDirection [i], 0);
				//生成する
				int skillNum = ActorSkillManager.GetSkillIDByName (SkillName);

				// Both points are flattened to y = 0, so the aim is purely horizontal.
				Vector3 targetVec = actEnemy.Bullet.TargetPoint;
				targetVec.y = 0;
				Vector3 startVec = actEnemy.Trans.position;
				startVec.y = 0;

				float randNumber = 0;
				if (actEnemy.Bullet.Randomizer != 0) {
					// Random.Range with integers returns 0 to 29, so the spread is -15 to 14 times
					// Randomizer. For example, Randomizer 0.5 gives -7.5 to 7 degrees.
					randNumber = ((UnityEngine.Random.Range (0, 30) - 15) * actEnemy.Bullet.Randomizer);
				}

				//ターゲット地点に向けた矢を生成する => 回転もさせる
				var fwdVect = Quaternion.LookRotation ((targetVec - startVec).normalized) * Quaternion.AngleAxis (workSkillDirection [i], Vector3.up) * Quaternion.AngleAxis (randNumber, Vector3.up);

				// Position and aim are fixed before this per-shot delay, which is not scaled by
				// the animation speed.
				yield return new WaitForSeconds(SkillStartTime [i]);

				localSkillID = ActorSkillManager.SpawnSkillIsLocal (pos, fwdVect, actEnemy, actPlayer, skillNum, _state.SkillState.actSkill.GObj.name, myID, false);
				state.LocalSkillSave.Add (localSkillID);

				yield return new WaitForSeconds (AttackDelay / animSpd);
			}
		}
		yield return new WaitForSeconds(EndDelay/animSpd);
		// After EndDelay, polls every frame until none of the spawned child skills still exist.
		while (IsExistenceLocalSkills (state.LocalSkillSave)) {
			yield return null;
		}
	

		//スキル終了
		_state.SkillState.UsedCharActor.EndSkill ();
		_state.SkillState.UsedCharActor.SkillActive (false, false);
		_state.SkillState.UsedCharActor.ReleaseSkillObj (_state.SkillState.actSkill.ViewID);
		DestroyThisSkill (_state);
	}

	/// <summary>
	/// 詠唱中時に発生する演出.
	/// </summary>
	public void EffectStart (SkillStateBase _state, SkillEffectState[] _eff) {
		Skill_ManyBullet_State state = _state as Skill_ManyBullet_State;
		if (_eff == null) {
			return;
		}

		float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed ();
		for (int i = 0; i < _eff.Length; i++) {
			Vector3 generatePos;
			// Effects with ParentNumber 0 start at the skill's world position; others start from
			// the world origin. Either way, the offset is rotated by the skill's rotation.
			if ((int)_eff [i].ParentNumber == 0) {
				generatePos = state.SkillState.actSkill.Trans.position;
			} else {
				generatePos = Vector3.zero;
			}

			Vector3 pos = state.SkillState.actSkill.Trans.rotation * _eff [i].Offset;
			generatePos += pos;
			EffectDelay (_state, generatePos,_state.SkillState.actSkill.Trans.rotation, _eff [i].Name, _eff [i].Timing,animSpd,(ActorPlayer)null,-1);
		}
	}

	/// <summary>
	/// スキル演出更新時.
	/// </summary>
	public override void UpdateSkill (SkillStateBase _state) {
		Transform tra 										= _state.SkillState.actSkill.Trans;
		// The skill object keeps following the caster's position each frame.
		if (_state.SkillState.UsedCharActor.GetActorEnemy != null) {
			// The enemy caster is checked first. The world position is written into localPosition.
			tra.localPosition								= _state.SkillState.UsedCharActor.GetActorEnemy.Trans.position;
		} else if (_state.SkillState.UsedCharActor.GetActorPlayer != null) {
			tra.localPosition								= _state.SkillState.UsedCharActor.GetActorPlayer.Trans.position;
		}
	}


	/// <summary>
	/// 途中でスキルが放棄された場合.
	/// </summary>
	public override void ReleaseSkillAliment (SkillStateBase _state) {

		// Ends immediately without waiting for the already spawned shots.
		_state.SkillState.UsedCharActor.EndSkill ();
		_state.SkillState.UsedCharActor.SkillActive (false, false);
		DestroyThisSkill (_state);

	}

	/// <summary>
	/// コリジョンがヒットした場合.
	/// </summary>
	public override void HitSkill (SkillStateBase _state, Collider _other, IActor _iactor ) {
	}

	private void DestroyThisSkill(SkillStateBase _state){
		_state.SkillState.UsedCharActor.ReleaseSkillID (_state.SkillState.actSkill.ViewID);
		ActorSkillManager.DestroySkill (_state.SkillState.actSkill, 0);
	}

	public override void SetGeneral (SkillState _state, SkillGeneralType _general) {

		switch(_general) {
		case SkillGeneralType.NONE:
			break;
		case SkillGeneralType.PENET_MAGIC:
			// Integer division, so General5 3500 gives 3 shots. A count of zero or less leaves
			// SkillDirection unchanged.
			Count = _state.SkillStateData.SkillDBData.General5 / 1000;                      //残像・分身の数
			if (Count <= 0) {
				break;
			}
			SkillDirection = new float[Count];
			// An even count fans out in pairs: -1, +1, -2, +2 steps. For example, Count 4 with
			// General4 15000 gives -15, 15, -30, 30 degrees.
			if (Count % 2 == 0) {
				for (int tmp = 0; tmp < Count; tmp++) {
					float workFloat = 1;
					if (tmp % 2 == 0) {
						workFloat = -1;
					}
					float dirWork = (tmp / 2) + 1;
					workFloat *= dirWork;
					SkillDirection[tmp] = (_state.SkillStateData.SkillDBData.General4 / 1000.0f) * workFloat;                     //角度
				}
			} else {
				// An odd count puts one shot straight ahead, then pairs outward. For example,
				// Count 3 with a step of 15 gives 0, -15, 15.
				SkillDirection[0] = 0;
				for (int tmp = 0; tmp < Count - 1; tmp++) {
					float workFloat = 1;
					if (tmp % 2 == 0) {
						workFloat = -1;
					}
					float dirWork = (tmp / 2) + 1;
					workFloat *= dirWork;
					SkillDirection[tmp + 1] = (_state.SkillStateData.SkillDBData.General4 / 1000.0f) * workFloat;                     //角度
				}
			}
			break;
		default:
			break;
		}
	}


	/// <summary>
	/// 攻撃範囲内の敵に攻撃を仕掛ける変数
	/// </summary>
	[Serializable]
	public struct LocalBulletData {
		//射撃開始までの時間
		public float bulletStartTime;
		//射撃方向の度数（X,Y,Z)
		public Vector3 bulletDirection;
	}


	#region データベースに乗せるのはここから

	//スキルを生成する時に、どんなスキルのこのアクターのチャイルドスキルを見るか
	public override string[] GetSkillChildren() {
		// A single-element array naming the one child skill the burst spawns.
		string[] tmp = new string[]
			{
				SkillName
			};
		return tmp;
	}

	public void SetParameter(SkillState _state){
		// There is no null check here. Loop 1500 gives a cast time of 1.5 s.
		LoopTime = _state.SkillStateData.SkillDBData.Loop / 1000.0f; //詠唱
	}
	#endregion
}

/// <summary>
/// Skill_カオス砲のステート情報.
/// </summary>
public class Skill_ManyBullet_State : SkillStateBase {

	/// <summary>
	/// IDs returned by SpawnSkillIsLocal for each shot, polled before the parent skill tears down.
	/// </summary>
	public List<int> LocalSkillSave { get; set; }


}
