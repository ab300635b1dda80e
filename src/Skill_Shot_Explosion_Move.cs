/*
 * Runs a projectile skill that flies straight forward and explodes on contact or when its flight
 * time runs out. GenerateStateInstance builds a per-use state object, numbering every descendant
 * of the skill transform and aligning particle rotation with the skill's yaw. StartSkillCR checks
 * the combo buff and cost, plays the motion, waits ColTiming, then shows the bullet, enables its
 * collider and starts the life timer that UpdateSkill reads while moving it each frame. Hit swaps
 * the bullet for the explosion. The skill object is destroyed by whichever of the effect-end or
 * motion-end paths finishes second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Shot_Explosion_Move : SkillBase
{
	[SerializeField]
	public string PlayMotionName;
	[SerializeField]
	public SkillGeneralType GeneralType;
	[SerializeField]
	public SkillEffectState[] EffectState;
	[SerializeField]
	public float MoveDist;
	/// <summary>
	/// Seconds after the motion starts before the bullet appears and its collider is enabled,
	/// divided by the caster's animation speed.
	/// </summary>
	[SerializeField]
	public float MoveTime;
	[SerializeField]
	public float ColTiming;
	/// <summary>
	/// Seconds of flight before UpdateSkill forces the explosion; also used to shorten the post-hit
	/// timer in Hit.
	/// </summary>
	[SerializeField]
	public float BulletLifeTime;
	[SerializeField]
	public float BulletSize;
	[SerializeField]
	public string ExplosionEffect;
	/// <summary>
	/// Sphere collider radius applied at the moment of the hit, replacing BulletSize.
	/// </summary>
	[SerializeField]
	public float ExplosionSize;
	[SerializeField]
	public string ExplosionSeName;
	[SerializeField]
	public float ExplosionSeDelay;
	[SerializeField]
	public float ExplosionSeEndTime;
	/// <summary>
	/// Follow-up skill in the combo; null marks this as the last normal attack and sends -1 to
	/// GoNextSkill.
	/// </summary>
	[SerializeField]
	private ActorSkill _NextAttackSkillActor;
	[SerializeField]
	public bool NonMotionFlag;
	[SerializeField]
	public bool NormalAttackFlag;
	/// <summary>
	/// Unscaled wait between handing over to the next skill and ending the motion.
	/// </summary>
	[SerializeField]
	public float EndDelay = 0.2f;
	/// <summary>
	/// Scaled by animation speed, and only waited when a follow-up skill exists.
	/// </summary>
	[SerializeField]
	public float ComboDelay = 0.5f;
	/// <summary>
	/// Local units per second along the skill's local forward axis.
	/// </summary>
	[SerializeField]
	public float BulletMoveSpd = 1f;
	/// <summary>
	/// Running key counter for TestDictAdd; reset to 0 per state so keys run 0 to n-1, which the
	/// index loops rely on.
	/// </summary>
	private int SkillExplodeTestNumber;
	public ActorSkill NextAttackSkillActor
	{
		get
		{
			return this._NextAttackSkillActor;
		}
	}

	/// <summary>
	/// Walks all descendants of _trans depth first, excluding _trans itself, giving each parent its
	/// key before its children.
	/// </summary>
	private void TestDictAdd(Skill_Shot_Explosion_Move_State _state, Transform _trans)
	{
		foreach (Transform transform in _trans)
		{
			_state.DictChildObj.Add(this.SkillExplodeTestNumber, transform.gameObject);
			this.SkillExplodeTestNumber++;
			this.TestDictAdd(_state, transform.gameObject.transform);
		}
	}

	/// <summary>
	/// Only player-owned skills load DB data; SetGeneral then writes into this skill's shared
	/// fields, so the values persist for later uses of the same skill.
	/// </summary>
	public override SkillStateBase GenerateStateInstance(SkillState _state)
	{
		Skill_Shot_Explosion_Move_State skill_Shot_Explosion_Move_State = new Skill_Shot_Explosion_Move_State();
		skill_Shot_Explosion_Move_State.SkillState = _state;
		skill_Shot_Explosion_Move_State.IsNormalAttackFlag = this.NormalAttackFlag;
		if (_state.UsedCharActor.GetActorPlayer != null)
		{
			skill_Shot_Explosion_Move_State.SkillState.SkillStateData = base.SetSkillDB<Skill_Shot_Explosion_Move_State>(skill_Shot_Explosion_Move_State);
			SkillGeneralType skillGeneralType = (SkillGeneralType)base.GetSkillDBPattern<Skill_Shot_Explosion_Move_State>(skill_Shot_Explosion_Move_State);
			// Only DB patterns ordered above NONE replace the serialized GeneralType.
			if (skillGeneralType > SkillGeneralType.NONE)
			{
				this.GeneralType = skillGeneralType;
			}
			this.SetGeneral(skill_Shot_Explosion_Move_State.SkillState, this.GeneralType);
		}
		// MySphereCollider stays null when the skill transform has no SphereCollider.
		SphereCollider component = _state.actSkill.Trans.GetComponent<SphereCollider>();
		if (component != null)
		{
			skill_Shot_Explosion_Move_State.MySphereCollider = component;
		}
		skill_Shot_Explosion_Move_State.DictChildObj = new Dictionary<int, GameObject>();
		Transform trans = _state.actSkill.Trans;
		this.SkillExplodeTestNumber = 0;
		this.TestDictAdd(skill_Shot_Explosion_Move_State, trans);
		skill_Shot_Explosion_Move_State.EffectEndFlag = false;
		skill_Shot_Explosion_Move_State.MotionEndFlag = false;
		skill_Shot_Explosion_Move_State.MagicHitFlag = false;
		trans.localPosition += new Vector3(0f, 0f, 0f);
		trans.localRotation *= Quaternion.AngleAxis(0f, Vector3.up);
		// Each child is deactivated while checked and then restored to its prior active state,
		// except that objects without a ParticleSystem are forced active.
		int count = skill_Shot_Explosion_Move_State.DictChildObj.Count;
		for (int i = 0; i < count; i++)
		{
			bool active = skill_Shot_Explosion_Move_State.DictChildObj[i].GetActive();
			skill_Shot_Explosion_Move_State.DictChildObj[i].SetActive(false);
			ParticleSystem component2 = skill_Shot_Explosion_Move_State.DictChildObj[i].GetComponent<ParticleSystem>();
			if (component2 == null)
			{
				active = true;
			}
			else
			{
				// Converts the skill's yaw in degrees to radians, e.g. 90 times 0.017453292 gives
				// about 1.5708.
				component2.startRotation = trans.eulerAngles.y * 0.017453292f;
			}
			skill_Shot_Explosion_Move_State.DictChildObj[i].SetActive(active);
		}
		return skill_Shot_Explosion_Move_State;
	}

	/// <summary>
	/// Three outcomes: missing combo buff or failed cost payment both end and destroy the skill at
	/// once; otherwise the full motion, bullet launch and combo hand-off run over several frames.
	/// </summary>
	public override IEnumerator StartSkillCR(SkillStateBase _state)
	{
		Skill_Shot_Explosion_Move_State State = (Skill_Shot_Explosion_Move_State)_state;
		if (!_state.SkillState.UsedCharActor.GetGoComboBuff(this.UsedBuff))
		{
			Debug.Log("使用するにはバフ( " + this.UsedBuff + " )が必要です。");
			_state.SkillState.UsedCharActor.EndSkill();
			_state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0f);
		}
		else if (!base.UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp))
		{
			_state.SkillState.UsedCharActor.EndSkill();
			_state.SkillState.UsedCharActor.SkillActive(false, false);
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0f);
		}
		else
		{
			base.SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);
			_state.SkillState.UsedCharActor.SkillActive(true, this.NormalAttackFlag);
			// Init is played and one frame yielded before the skill motion starts.
			_state.SkillState.UsedCharActor.AnimationPlay("Init", true, true);
			yield return null;
			_state.SkillState.UsedCharActor.AnimationPlay(this.PlayMotionName, true, true);
			// The collider starts at bullet size; Hit later enlarges it to ExplosionSize.
			State.MySphereCollider.radius = this.BulletSize;
			this.EffectStart(_state, this.EffectState);
			// For example, ColTiming 0.6 at animation speed 1.5 waits 0.4 seconds.
			yield return new WaitForSeconds(this.ColTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed());
			SkillBase.SkillVoiceStateType voiceState = SkillBase.SkillVoiceStateType.NONE;
			if (this.NormalAttackFlag)
			{
				if (this.NextAttackSkillActor == null)
				{
					voiceState = SkillBase.SkillVoiceStateType.LAST_NORMAL;
				}
				// Checked after the null test, so a COMBO_1 skill plays the first-normal voice
				// even with no follow-up.
				if (this.AddBuff == ActorCharComboStatusAilment.STATUS_KIND.COMBO_1)
				{
					voiceState = SkillBase.SkillVoiceStateType.FIRST_NORMAL;
				}
			}
			base.ActiveSkill(_state.SkillState, voiceState);
			// Showing the children, enabling the collider and stamping LifeTimeCount together
			// start the flight; UpdateSkill does nothing until the collider is enabled.
			int childLength = State.DictChildObj.Count;
			for (int i = 0; i < childLength; i++)
			{
				State.DictChildObj[i].SetActive(true);
			}
			_state.SkillState.actSkill.Col.enabled = true;
			State.LifeTimeCount = Time.time;
			if (this.NextAttackSkillActor != null)
			{
				yield return new WaitForSeconds(this.ComboDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());
			}
			_state.SkillState.UsedCharActor.AddComboBuffer(this.AddBuff);
			int NextSkillID = -1;
			if (this.NextAttackSkillActor != null)
			{
				NextSkillID = this.NextAttackSkillActor.SkillID;
			}
			_state.SkillState.UsedCharActor.GoNextSkill(NextSkillID);
			yield return new WaitForSeconds(this.EndDelay);
			// With the combo buff still held and motion allowed, the buff is released and the
			// caster's skill fully ended; otherwise only the motion-end flag is set.
			if (_state.SkillState.UsedCharActor.GetGoComboBuff(this.AddBuff) && !this.NonMotionFlag)
			{
				_state.SkillState.UsedCharActor.ReleaseComboBuffer(this.AddBuff);
				this.EndMotion(_state);
			}
			else
			{
				this.EndMotionSystem(_state);
			}
			while (State.MotionEndFlag || State.EffectEndFlag)
			{
				yield return null;
			}
		}
		yield break;
	}

	/// <summary>
	/// A null array spawns nothing. Each offset is rotated by the skill's rotation and added to the
	/// caster position, or, with UseParentNumber, passed alone with the player and parent index.
	/// </summary>
	public void EffectStart(SkillStateBase _state, SkillEffectState[] _eff)
	{
		if (_eff == null)
		{
			return;
		}
		Skill_Shot_Explosion_Move_State skill_Shot_Explosion_Move_State = (Skill_Shot_Explosion_Move_State)_state;
		float animationSpeed = _state.SkillState.UsedCharActor.GetAnimationSpeed();
		for (int i = 0; i < _eff.Length; i++)
		{
			Vector3 vector = _state.SkillState.actSkill.UseChar.GetTrans().position;
			Vector3 vector2 = skill_Shot_Explosion_Move_State.SkillState.actSkill.Trans.rotation * _eff[i].Offset;
			vector += vector2;
			ActorPlayer actorPlayer = null;
			int num = -1;
			if (_eff[i].UseParentNumber)
			{
				vector = vector2;
				actorPlayer = skill_Shot_Explosion_Move_State.SkillState.UsedCharActor.GetActorPlayer;
				num = (int)_eff[i].ParentNumber;
			}
			base.EffectDelay(_state, vector, _state.SkillState.actSkill.Trans.rotation, _eff[i].Name, _eff[i].Timing, animationSpeed, actorPlayer, num);
		}
	}

	/// <summary>
	/// Acts only while the collider is enabled. Timeout before a hit triggers Hit; timeout after a
	/// hit ends the effect. Movement stops once hit.
	/// </summary>
	public override void UpdateSkill(SkillStateBase _state)
	{
		Skill_Shot_Explosion_Move_State skill_Shot_Explosion_Move_State = (Skill_Shot_Explosion_Move_State)_state;
		if (!skill_Shot_Explosion_Move_State.SkillState.actSkill.Col.enabled)
		{
			return;
		}
		if (Time.time - skill_Shot_Explosion_Move_State.LifeTimeCount > this.BulletLifeTime)
		{
			if (!skill_Shot_Explosion_Move_State.MagicHitFlag)
			{
				this.Hit(_state);
			}
			else
			{
				this.EndEffect(_state);
			}
		}
		if (skill_Shot_Explosion_Move_State.MagicHitFlag)
		{
			return;
		}
		Transform trans = skill_Shot_Explosion_Move_State.SkillState.actSkill.Trans;
		// For example, BulletMoveSpd 1 at a 0.02 second frame moves 0.02 units forward.
		trans.localPosition += trans.localRotation * new Vector3(0f, 0f, this.BulletMoveSpd) * Time.deltaTime;
	}

	/// <summary>
	/// The motion always ends here, but the effect ends only when the collider is off, leaving a
	/// bullet in flight to finish on its own.
	/// </summary>
	public override void ReleaseSkillAliment(SkillStateBase _state)
	{
		this.EndMotion(_state);
		if (!_state.SkillState.actSkill.Col.enabled)
		{
			this.EndEffect(_state);
		}
	}

	/// <summary>
	/// Any collision explodes the bullet; the MagicHitFlag guard in Hit ignores later contacts.
	/// </summary>
	public override void HitSkill(SkillStateBase _state, Collider _other, IActor _iactor)
	{
		this.Hit(_state);
	}

	/// <summary>
	/// Runs once per state. Hides the bullet children, skipping destroyed ones, marks the hit and
	/// enlarges the sphere.
	/// </summary>
	private void Hit(SkillStateBase _state)
	{
		Skill_Shot_Explosion_Move_State skill_Shot_Explosion_Move_State = (Skill_Shot_Explosion_Move_State)_state;
		if (skill_Shot_Explosion_Move_State.MagicHitFlag)
		{
			return;
		}
		foreach (KeyValuePair<int, GameObject> keyValuePair in skill_Shot_Explosion_Move_State.DictChildObj)
		{
			if (keyValuePair.Value != null)
			{
				keyValuePair.Value.SetActive(false);
			}
		}
		skill_Shot_Explosion_Move_State.SkillState.actSkill.Col.enabled = false;
		skill_Shot_Explosion_Move_State.MagicHitFlag = true;
		skill_Shot_Explosion_Move_State.MySphereCollider.radius = this.ExplosionSize;
		if (this.ExplosionEffect != string.Empty)
		{
			// Backdates the timer so UpdateSkill times out 0.5 seconds later, e.g. BulletLifeTime
			// 3 sets it to now minus 2.5. The collider is re-enabled so the enlarged sphere can
			// hit during that window.
			skill_Shot_Explosion_Move_State.LifeTimeCount = Time.time;
			skill_Shot_Explosion_Move_State.LifeTimeCount -= this.BulletLifeTime - 0.5f;
			skill_Shot_Explosion_Move_State.SkillState.actSkill.Col.enabled = true;
			ActorEffectManager.SpawnEffect(_state.SkillState.actSkill.Trans.position, _state.SkillState.actSkill.Trans.rotation, this.ExplosionEffect, 0f, 1f, null, 255, false, -1);
			base.PlaySeSkill(skill_Shot_Explosion_Move_State.SkillState, this.ExplosionSeName, this.ExplosionSeDelay, this.ExplosionSeEndTime);
		}
		else
		{
			// With no explosion effect, the effect ends immediately.
			this.EndEffect(_state);
		}
	}

	private void DestroyThisSkill(SkillStateBase _state)
	{
		this.EndMotion(_state);
	}

	/// <summary>
	/// Idempotent; destroys the skill only if the motion already ended, otherwise EndMotionSystem
	/// does it later.
	/// </summary>
	private void EndEffect(SkillStateBase _state)
	{
		Skill_Shot_Explosion_Move_State skill_Shot_Explosion_Move_State = (Skill_Shot_Explosion_Move_State)_state;
		if (skill_Shot_Explosion_Move_State.EffectEndFlag)
		{
			return;
		}
		skill_Shot_Explosion_Move_State.SkillState.actSkill.Col.enabled = false;
		skill_Shot_Explosion_Move_State.EffectEndFlag = true;
		if (skill_Shot_Explosion_Move_State.MotionEndFlag)
		{
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0f);
		}
	}

	/// <summary>
	/// Same as EndEffect but leaves the collider untouched.
	/// </summary>
	private void EndEffectSystem(SkillStateBase _state)
	{
		Skill_Shot_Explosion_Move_State skill_Shot_Explosion_Move_State = (Skill_Shot_Explosion_Move_State)_state;
		if (skill_Shot_Explosion_Move_State.EffectEndFlag)
		{
			return;
		}
		skill_Shot_Explosion_Move_State.EffectEndFlag = true;
		if (skill_Shot_Explosion_Move_State.MotionEndFlag)
		{
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0f);
		}
	}

	/// <summary>
	/// Ends the caster's skill and clears its active state before marking the motion end.
	/// </summary>
	private void EndMotion(SkillStateBase _state)
	{
		Skill_Shot_Explosion_Move_State skill_Shot_Explosion_Move_State = (Skill_Shot_Explosion_Move_State)_state;
		if (skill_Shot_Explosion_Move_State.MotionEndFlag)
		{
			return;
		}
		_state.SkillState.UsedCharActor.EndSkill();
		_state.SkillState.UsedCharActor.SkillActive(false, this.NormalAttackFlag);
		this.EndMotionSystem(_state);
	}

	/// <summary>
	/// Counterpart of EndEffect: the flag guards prevent a second destroy when both paths run.
	/// </summary>
	private void EndMotionSystem(SkillStateBase _state)
	{
		Skill_Shot_Explosion_Move_State skill_Shot_Explosion_Move_State = (Skill_Shot_Explosion_Move_State)_state;
		if (skill_Shot_Explosion_Move_State.MotionEndFlag)
		{
			return;
		}
		skill_Shot_Explosion_Move_State.MotionEndFlag = true;
		if (skill_Shot_Explosion_Move_State.EffectEndFlag)
		{
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0f);
		}
	}

	/// <summary>
	/// DB values are in thousandths, e.g. General1 2500 gives BulletLifeTime 2.5 seconds. NONE
	/// changes nothing; other types only log.
	/// </summary>
	public override void SetGeneral(SkillState _state, SkillGeneralType _general)
	{
		switch (_general)
		{
		case SkillGeneralType.NONE:
			break;
		case SkillGeneralType.BASE_MAGIC:
			this.BulletLifeTime = _state.SkillStateData.SkillDBData.General1 / 1000f;
			this.BulletMoveSpd = _state.SkillStateData.SkillDBData.General2 / 1000f;
			this.ExplosionSize = _state.SkillStateData.SkillDBData.General3 / 1000f;
			break;
		default:
			Debug.Log("<color=yellow> DBに対応していません。:" + _general + " </color>");
			break;
		}
	}

	/// <summary>
	/// Returns every start effect name followed by the explosion effect name.
	/// </summary>
	public override List<string> GetSkillEffectName()
	{
		List<string> list = new List<string>();
		List<SkillBase.SkillEffectState> list2 = new List<SkillBase.SkillEffectState>(this.EffectState.Length);
		list2.AddRange(this.EffectState);
		foreach (SkillBase.SkillEffectState skillEffectState in list2)
		{
			list.Add(skillEffectState.Name);
		}
		list.Add(this.ExplosionEffect);
		return list;
	}

	/// <summary>
	/// Two names per passive entry, activation effect then keep effect.
	/// </summary>
	public override List<string> GetPassiveEffectName(string _skillID)
	{
		List<string> list = new List<string>();
		foreach (SkillBase.AddPassiveAbirityState addPassiveAbirityState in this.GetAddPassive)
		{
			list.Add(addPassiveAbirityState.AddPaActivateEffect);
			list.Add(addPassiveAbirityState.AddPaKeepEffect);
		}
		return list;
	}

	public override ActorSkill GetNexSkill()
	{
		return this.NextAttackSkillActor;
	}
}
