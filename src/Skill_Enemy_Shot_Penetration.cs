/*
 * Runs one enemy bullet or laser skill that passes through actors. GenerateStateInstance builds a
 * per-cast state that indexes every descendant object of the skill transform and picks its
 * collider. StartSkillCR pays the cost, plays the cast and loop timing, shows the effect children
 * and arms the shot through SkillAttackStart. UpdateSkill then moves it forward each frame,
 * stretches the laser capsule and ends it after LifeTime. The skill object is destroyed only after
 * both EndEffect and EndMotion have run, and whichever of the two runs second does the release and
 * destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Enemy_Shot_Penetration : SkillBase
{

	public enum BulletTypes{ NORMAL, LASER };

	[SerializeField]public float LifeTime = 0.5f;
	[SerializeField]public float MoveSpd = 20;
	[SerializeField]public string PlayMotionName;
	[SerializeField]public SkillGeneralType GeneralType;
	[SerializeField]public SkillEffectState[] EffectState;
	[SerializeField]public SkillEffectState[] LoopEffectState;
	[SerializeField]public SkillEffectState ShotEffectState;
	[SerializeField]public float LoopTime;
	[SerializeField]public float AttackPoint;
	[SerializeField]public float EndDelay;
	[SerializeField]public float ComboDelay = 0.5f;
	[SerializeField]public float ColliderSize;
	[SerializeField]private ActorSkill _NextAttackSkillActor;
	[SerializeField]public float StartHeight;
	[SerializeField]public float laserRad;
	//タイプ
	[SerializeField]public BulletTypes BulletType;
	//レーザー用
	public CapsuleCollider	capsule;
	//エフェクトを今まで通りに使うか
	[SerializeField]public bool RoteEffectStart = true;
	[SerializeField] public bool NonMotionFlag;
	[SerializeField] public bool NormalAttackFlag;

	private int SkillShotTestNumber = 0;


	public Skill_Enemy_Shot_Penetration(){
		
	}
	public ActorSkill NextAttackSkillActor{
		get{return _NextAttackSkillActor;}
	}
	/// <summary>
	/// Walks the hierarchy depth-first and numbers each descendant in visit order from the shared
	/// counter. For a root with children A (which has A1) and B, the keys are A=0, A1=1, B=2. The
	/// keys are contiguous, which lets the loops elsewhere index 0..Count-1.
	/// </summary>
	private void TestDictAdd(Skill_Enemy_Shot_Penetration_State _state,Transform _trans){
		
		foreach (Transform child in _trans) {
			_state.DictChildObj.Add (SkillShotTestNumber,child.gameObject);
			SkillShotTestNumber ++;
			TestDictAdd (_state, child.gameObject.transform);
		}
	}


	public override SkillStateBase GenerateStateInstance(SkillState _state){
		Skill_Enemy_Shot_Penetration_State state 	= new Skill_Enemy_Shot_Penetration_State();
		state.SkillState							= _state;
		state.DictChildObj							= new Dictionary<int, GameObject>();
		Transform localTrans = _state.actSkill.Trans;
		// The counter must restart at 0 for each new state; otherwise keys would not start at 0
		// and the index loops would miss them.
		SkillShotTestNumber = 0;
		TestDictAdd (state, localTrans);
		state.EffectEndFlag						= false;
		state.MotionEndFlag = false;
		state.AttackStartFlag = false;
		state.ReleaseFlag = false;
		state.NonMotionCast = NonMotionFlag;

		// Only player casts load database values, and SetGeneral and SetParameter write into this
		// shared skill object's fields rather than into the per-cast state. Enemy casts keep the
		// inspector values.
		_state.actSkill.Col.enabled = false;
		// A sphere collider takes priority. With a sphere, the capsule is only used for the laser length.
		var comS = _state.actSkill.Trans.GetComponent<SphereCollider>();
		if (comS != null) {
			state.MySphereCollider = comS;
			if (BulletType == BulletTypes.LASER) {
				state.MyCapsuleCollider = _state.actSkill.Trans.GetComponent<CapsuleCollider>();
			}
		} else {
			var comCap = _state.actSkill.Trans.GetComponent<CapsuleCollider>();
			if (comCap != null) {
				state.MyCapsuleCollider = comCap;
			}
		}
		if (_state.UsedCharActor.GetActorPlayer != null) {
			state.SkillState.SkillStateData		= SetSkillDB<Skill_Enemy_Shot_Penetration_State>(state); 
			SetGeneral(state.SkillState, GeneralType);
			SetParameter(state.SkillState);
		}

		return state;
	}

	/// <summary>
	/// If the combo check fails, the coroutine stops at once without any release or destroy.
	/// </summary>
	public override IEnumerator StartSkillCR(SkillStateBase _state){
		var state     = (_state as Skill_Enemy_Shot_Penetration_State);
		bool com = ComboBuffCheck (_state);
		if (!com) {
			yield break;
		}

		Transform tra = _state.SkillState.actSkill.Trans;
		// The starting local pose is saved here and written back just before the effects start.
		Vector3 useCharVec = tra.localPosition;
		Quaternion useCharRot = tra.localRotation;

		// Child skills skip the cost check and are always treated as motionless casts, so they
		// never drive the caster's animation or end its skill.
		if(!state.SkillState.actSkill.IsCreateChild) {
			if (!UsedPrice (_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp)) {

				//スキル終了
				_state.SkillState.UsedCharActor.EndSkill ();
				_state.SkillState.UsedCharActor.SkillActive (false, false);
				_state.SkillState.UsedCharActor.ReleaseSkillID (_state.SkillState.actSkill.ViewID);
				ActorSkillManager.DestroySkill (_state.SkillState.actSkill, 0);


				yield break;
			}
		} else {
			state.NonMotionCast = true;
		}

					// Hides every effect child during the cast; they are shown again when the shot
					// fires.
					int childLength = state.DictChildObj.Count;
					for (int i = 0; i < childLength; i++) {
						state.DictChildObj [i].SetActive (false);
					}
					if (state.MySphereCollider != null) {
						state.MySphereCollider.radius = ColliderSize;
					} else if (state.MyCapsuleCollider != null) {
						state.MyCapsuleCollider.radius = ColliderSize;
					}


					tra.localPosition = useCharVec;
					tra.localRotation = useCharRot * Quaternion.AngleAxis (0, Vector3.up);
					EffectStart (_state, EffectState);
					float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed ();

					//設置タイプの場合は長さを変更できるようにしておく
					if (BulletType == BulletTypes.LASER) {
						state.MyCapsuleCollider.height = CAST_SPEL_CAT_TIME;
					}

					if (!state.NonMotionCast) {
						_state.SkillState.UsedCharActor.SkillActive (true, NormalAttackFlag);
						yield return null;
						StartAttackAnim (_state, PlayMotionName);

						//詠唱中の硬直無効が着いている場合は詠唱部分を飛ばす
						if (_state.SkillState.UsedCharActor.GetPassiveAbiritySave ().NonSpelMagicAbirity ()) {
							StopEffect (_state);
							_state.SkillState.UsedCharActor.AnimationPlay ("IsAttackEnd", true, false);

						//通常通り処理をする
						} else {
							// The loop wait is scaled by the quick-cast multiplier and the
							// animation speed. For example, LoopTime 1.2, magni 0.5 and animSpd
							// 1.5 give a wait of 0.4 s. When the result is zero or less, the wait
							// is skipped.
							float magni = _state.SkillState.UsedCharActor.GetPassiveAbiritySave ().QuickSpelAbirity ();
							float loop = LoopTime * magni;
							EffectStart (_state, LoopEffectState, magni);
							if ((loop / animSpd) > 0) {
								yield return new WaitForSeconds (loop / animSpd);
							}
							_state.SkillState.UsedCharActor.AnimationPlay ("IsAttackEnd", true, false);

							StopEffect (_state);
						}
					}


					yield return new WaitForSeconds(AttackPoint / animSpd);

					// The skill may already have been ended during the waits (for example by
					// ReleaseSkillAliment), so the sound plays only if the effect is still live.
					if(!state.EffectEndFlag) {
						state.SkillState.actSkill.PlaySkillDef.ActivePlaySeSkill(state.SkillState);
					}

					if (ShotEffectState != null && ShotEffectState.UseParentNumber) {
						StartShotEffect (state.SkillState.SkillStateData, ShotEffectState);
					}



					// Each child is switched off, has its particle start rotation set to the
					// bullet's yaw converted to radians, and is switched back on. This makes
					// particles face the direction of travel when RoteEffectStart is set.
					for (int i = 0; i < childLength; i++) {
						state.DictChildObj [i].SetActive (false);
						var ps = state.DictChildObj[i].GetComponent<ParticleSystem>();
						if (ps != null && RoteEffectStart) {
							ps.startRotation = tra.eulerAngles.y * Mathf.Deg2Rad;
						}
						state.DictChildObj [i].SetActive (true);
					}
					SkillAttackStart(_state);
					// The combo delay is applied only when a follow-up skill exists. GoNextSkill
					// receives -1 when there is none.
					if (NextAttackSkillActor != null) {
						yield return new WaitForSeconds (ComboDelay/animSpd);
					}
					if (!state.NonMotionCast) {
						_state.SkillState.UsedCharActor.AddComboBuffer (AddBuff);
					}
					int id = -1;
					if (NextAttackSkillActor != null) {
						id = NextAttackSkillActor.SkillID;
					}
					_state.SkillState.UsedCharActor.GoNextSkill (id);
					// EndDelay is not divided by the animation speed, unlike the other waits.
					yield return new WaitForSeconds (EndDelay);
					if (!state.NonMotionCast) {
						_state.SkillState.UsedCharActor.EndSkill ();
						_state.SkillState.UsedCharActor.SkillActive (false, false);
					}

					// Ends only the motion side. The object survives until EndEffect also runs,
					// through lifetime expiry or a hit.
					EndMotion (_state);



	}
	/// <summary>
	/// Enables the sphere collider if there is one, otherwise the capsule. For motion casts by an
	/// enemy, it copies the caster's rotation so the shot leaves in the facing direction. Recording
	/// the start time and setting AttackStartFlag is what lets UpdateSkill begin moving the shot.
	/// </summary>
	public void SkillAttackStart(SkillStateBase _state){
		var state = (_state as Skill_Enemy_Shot_Penetration_State);
		if (state.MySphereCollider != null) {
			state.MySphereCollider.enabled = true;
		} else if (state.MyCapsuleCollider != null) {
			state.MyCapsuleCollider.enabled = true;
		}
		if (!state.NonMotionCast) {
			if (state.SkillState != null && state.SkillState.UsedCharActor != null && state.SkillState.UsedCharActor.GetActorEnemy != null) {
				Transform tra = state.SkillState.actSkill.Trans;
				var enemy = state.SkillState.UsedCharActor.GetActorEnemy;
				tra.rotation = enemy.Trans.rotation;
			}
		}
		int childLength = state.DictChildObj.Count;
		for (int i = 0; i < childLength; i++) {
			state.DictChildObj [i].SetActive (true);
		}
		state.LifeTimeCount						= Time.time;
		state.AttackStartFlag = true;
		ActiveSkill (_state.SkillState,SkillVoiceStateType.NONE);
	}
	public override void UpdateSkill(SkillStateBase _state){

		var state 							    = (_state as Skill_Enemy_Shot_Penetration_State);
		if (!state.SkillState.actSkill.Col.enabled) {
			return;
		}
		if (!state.AttackStartFlag) {
			return;
		}

		// Laser length grows linearly with elapsed time. The center is pulled back by half the
		// length minus laserRad, so the front end stays laserRad ahead of the origin. For example,
		// height 4 and laserRad 0.5 give center -1.5, spanning from -3.5 to 0.5.
		if (BulletType == BulletTypes.LASER) {
			float count = Time.time - state.LifeTimeCount;
			float spdMag = MoveSpd * CAST_SPEL_CAT_TIME;
			float nowLong = ((count * StartHeight) * spdMag);
			state.MyCapsuleCollider.height = nowLong;
			Vector3 add = new Vector3 (0, 0,  -(nowLong / 2) + laserRad);
			state.MyCapsuleCollider.center = add;
		}

		// Past LifeTime the effect ends, but the movement below still runs for this frame.
		if (Time.time - state.LifeTimeCount > LifeTime) {
			EndEffect (_state);
		}

		Transform tra 							= state.SkillState.actSkill.Trans;
		// Moves forward along the object's own rotation at MoveSpd units per second, in parent
		// space.
		tra.localPosition						+= tra.localRotation * new Vector3(0,0,MoveSpd) * Time.deltaTime;

	}
	/// <summary>
	/// Only colliders without an actor end the shot, and then only if they are not on the Player or
	/// Enemy layer. Other colliders, such as scenery, stop it while actors are passed through.
	/// </summary>
	public override void HitSkill(SkillStateBase _state,Collider _other,IActor _iactor){
		if (_iactor == null) {
			int layerPlayer = LayerMask.NameToLayer ("Player");
			int layerEnemy = LayerMask.NameToLayer ("Enemy");
			int use = _other.gameObject.layer;
			//プレイヤーの PhotonObject ではない かつ Enemy PhotonObject ではない
			if (use != layerPlayer && use != layerEnemy) {
				EndEffect (_state);
			}
		}

	}
	/// <summary>
	/// If the collider is still on, the shot keeps flying and is later ended by its lifetime or a
	/// hit. If it is off, the effect is ended here so the object gets destroyed.
	/// </summary>
	public override void ReleaseSkillAliment(SkillStateBase _state){

		EndMotion (_state);
		if(!_state.SkillState.actSkill.Col.enabled){
			EndEffect (_state);
		}
	}
	/// <summary>
	/// Runs at most once. It stops the collider, the sound and all children, and destroys the
	/// object only if the motion has already ended.
	/// </summary>
	private void EndEffect(SkillStateBase _state){
		var state 									= (_state as Skill_Enemy_Shot_Penetration_State);
		if (state.EffectEndFlag) {
			return;
		}
		state.EffectEndFlag = true;
		state.SkillState.actSkill.Col.enabled = false;
		state.SkillState.actSkill.PlaySkillDef.ActiveStopSeSkill (state.SkillState);
		int childLength = state.DictChildObj.Count;
		for (int i = 0; i < childLength; i++) {
			state.DictChildObj [i].SetActive (false);
		}
		if (state.MotionEndFlag) {
			_state.SkillState.UsedCharActor.ReleaseSkillID (_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill (_state.SkillState.actSkill, 0);
		}
	}
	/// <summary>
	/// Runs at most once. For motion casts it also ends the caster's skill state, and it destroys
	/// the object only if the effect has already ended.
	/// </summary>
	private void EndMotion(SkillStateBase _state){
		var state 									= (_state as Skill_Enemy_Shot_Penetration_State);
		if (state.MotionEndFlag) {
			return;
		}
		state.MotionEndFlag = true;
		if (!state.NonMotionCast) {
			_state.SkillState.UsedCharActor.EndSkill ();
			_state.SkillState.UsedCharActor.SkillActive (false, false);
			state.ReleaseFlag = true;
		}
		if (state.EffectEndFlag) {
			_state.SkillState.UsedCharActor.ReleaseSkillID (_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill (_state.SkillState.actSkill, 0);
		}
	}
	/// <summary>
	/// Same as EndMotion, but never touches the caster's skill or animation state.
	/// </summary>
	private void EndMotionSystem(SkillStateBase _state){
		var state 									= (_state as Skill_Enemy_Shot_Penetration_State);
		if (state.MotionEndFlag) {
			return;
		}
		state.MotionEndFlag = true;
		if (state.EffectEndFlag) {
			_state.SkillState.UsedCharActor.ReleaseSkillID (_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill (_state.SkillState.actSkill, 0);
		}
	}

	public void EffectStart(SkillStateBase _state,SkillEffectState[] _eff,float _magni = 1){
	}
	/// <summary>
	/// Database values are stored in thousandths. For example, General2 500 gives LifeTime 0.5 s,
	/// and General1 1500 gives ColliderSize 1.5. Both handled types read the same three values.
	/// </summary>
	public override void SetGeneral(SkillState _state,SkillGeneralType _general){
		switch(_general) {
		case SkillGeneralType.NONE:
			break;
		case SkillGeneralType.PENET_MAGIC:
			LifeTime = _state.SkillStateData.SkillDBData.General2 / 1000.0f;						//発射時間
			MoveSpd = _state.SkillStateData.SkillDBData.General3 / 1000.0f;							//移動速度
			ColliderSize = _state.SkillStateData.SkillDBData.General1 / 1000.0f;						//当たり判定

			break;
		case SkillGeneralType.SINGLE_EXPLOSION:
			ColliderSize = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
			LifeTime = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
			MoveSpd = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
		
			break;
		default:
			break;
		}
	}

	public void SetParameter(SkillState _state){
		// Without database data, the inspector LoopTime is kept.
		LoopTime = _state.SkillStateData.SkillDBData == null ? LoopTime : _state.SkillStateData.SkillDBData.Loop / 1000.0f;									//詠唱
	}

	/// <summary>
	/// Collects the effect names this skill uses: each added passive's activate and keep effects,
	/// then the cast effects, the loop effects and the shot effect, in that order.
	/// </summary>
	public override List<string> GetSkillEffectName(){
		List<string> tmp = new List<string>();

		foreach (var pa in GetAddPassive) {
			tmp.Add (pa.AddPaActivateEffect);
			tmp.Add (pa.AddPaKeepEffect);

		}
		List<SkillEffectState> sumEff = new List<SkillEffectState> (EffectState.Length + LoopEffectState.Length);
		sumEff.AddRange (EffectState);
		sumEff.AddRange (LoopEffectState);

		foreach (var eff in sumEff) {
			tmp.Add (eff.Name);	
		}
		tmp.Add (ShotEffectState.Name);

		return tmp;

	}
}

/// <summary>
/// Per-cast data. EffectEndFlag and MotionEndFlag together decide when the shared skill object may
/// be destroyed, and DictChildObj keys run from 0 to Count-1.
/// </summary>
public class Skill_Enemy_Shot_Penetration_State : SkillStateBase {
	public bool EffectEndFlag { get; set; }
	public float LifeTimeCount { get; set; }
	public Dictionary<int,GameObject> DictChildObj{ get; set; }
	public bool MotionEndFlag { get; set; }
	public CapsuleCollider Capsule{ get; set; }
	public SphereCollider MySphereCollider {get;set;}
	public CapsuleCollider MyCapsuleCollider {get;set;}
	public bool NonMotionCast { get; set; }
}
