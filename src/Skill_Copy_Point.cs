/*
 * Copies the caster's own active passive abilities onto other players hit by a short-lived sphere.
 * GenerateStateInstance applies DB values, records the skill object's children and disables the
 * sphere. StartSkillCR then runs the cast, pays MP and calls SkillAttackStart, which builds
 * WorkAddPassive from the caster's abilities that match CopyState, places and enables the sphere,
 * and starts the LifeTime clock checked by UpdateSkill. HitTargetUS damages players and applies
 * each copied ability. The skill object is destroyed only after both EndEffect and EndMotion have
 * run, in either order, as tracked by EffectEndFlag and MotionEndFlag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// スキル構築.
/// 自分が打ち出す手持ちのスキルを当てた相手にコピーさせる、というスキル.
/// </summary>
public class Skill_Copy_Point : SkillBase
{
	/// <summary>
	/// Seconds after SkillAttackStart before the attack-end trigger and EndMotion, divided by
	/// animation speed.
	/// </summary>
	[SerializeField]public float EndDelay = 0.2f;				// スキルの終了時間

	[SerializeField]public float ColLifeTime = 0.05f;          // コライダーの拡大時間
	[SerializeField]public float ColTiming = 0.1f;             // コライダー付与が始まる時間
	/// <summary>
	/// Seconds from SkillAttackStart until UpdateSkill calls EndEffect. SINGLE_EXPLOSION and
	/// TARGET_ONESELF take this value from the DB.
	/// </summary>
	[SerializeField]public float LifeTime = 0.5f;              // スキルの生存時間
	/// <summary>
	/// Radius given to the sphere in StartSkillCR. Any DB value set in GenerateStateInstance is
	/// already in place by then.
	/// </summary>
	[SerializeField]public float HitSize = 3.0f;				// 魔法の広がり

	[SerializeField]public float ShotSpeed = 20.0f;            // 発射速度

	/// <summary>
	/// Offset applied in SkillAttackStart after the skill is turned to the player's facing.
	/// SINGLE_EXPLOSION sets its z from General5.
	/// </summary>
	[SerializeField]public Vector3 ShotOffset = Vector3.zero;  // 出現時に向こうを向くので、マイナスの位置で出すことはやめます.


	[SerializeField]public string PlayMotionName;
	[SerializeField]public SkillGeneralType GeneralType;
	[SerializeField]public SkillEffectState[] EffectState;
	[SerializeField]public SkillEffectState[] LoopEffectState;
	/// <summary>
	/// Spawned after the cast ends, just before the AttackStartTiming wait. SINGLE_EXPLOSION
	/// rewrites every entry's Offset.z to match ShotOffset.z.
	/// </summary>
	[SerializeField]public SkillEffectState[] InvocationEffectState;

	/// <summary>
	/// Cast time in seconds, taken from the DB Loop value in milliseconds.
	/// </summary>
	[SerializeField]public float LoopTime;
	/// <summary>
	/// Seconds between the invocation effects and the MP payment, divided by animation speed.
	/// </summary>
	[SerializeField]public float AttackStartTiming;
	/// <summary>
	/// Filters that pick which of the caster's abilities get copied. An empty list copies none.
	/// </summary>
	[SerializeField] List<CopyPassive> _CopyState;
	/// <summary>
	/// The getter creates an empty list when the backing field is null, so reading it never yields
	/// null.
	/// </summary>
	public List<CopyPassive> CopyState { get {  if(_CopyState == null)_CopyState = new List<CopyPassive>(); return _CopyState; } set { if (_CopyState == null) _CopyState = new List<CopyPassive>();  _CopyState = value; } }

	/// <summary>
	/// Holds the copies built by the last SkillAttackStart. It lives on this component, not on the
	/// per-use state, and HitTargetUS reads it.
	/// </summary>
	List<AddPassiveAbirityState> WorkAddPassive = new List<AddPassiveAbirityState>();
	[HideInInspector]
	List<CopyPassiveData> _CopyDataState;
	public List<CopyPassiveData> CopyDataState { get { if (_CopyDataState == null) _CopyDataState = new List<CopyPassiveData>(); return _CopyDataState; } set { if (_CopyDataState == null) _CopyDataState = new List<CopyPassiveData>(); _CopyDataState = value; } }

	public class CopyPassiveData
	{
		public int SkillID;

		public float LifeTime;

		public int General1;
		public int General2;
		public int General3;
		public int General4;
		public int General5;
		public int General6;
		public int General7;
		public int General8;
	}
	/// <summary>
	/// A filter used by SetAddCopySkill. Category must equal the ability's
	/// PassiveAbirityData.Pattern and Pattern must equal its General1, while Target becomes the
	/// copy's TargetKind.
	/// </summary>
	[System.Serializable]
	public class CopyPassive
	{
		public ActorCharPassiveAbirity.PassiveAbirityCategory Category;
		public ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern Pattern;
		public PassiveAbirityAddCharKind Target;
	}


	/// <summary>
	/// Builds the per-use state. DB values are applied only when the actor has an ActorPlayer.
	/// </summary>
	public override SkillStateBase GenerateStateInstance(SkillState _state)
	{
		Skill_Copy_Point_State Work = new Skill_Copy_Point_State();
		Work.SkillState = _state;
		// 通常攻撃扱いかどうか.
		Work.IsNormalAttackFlag = false;

		// スキルDBデータを反映する.
		if (_state.UsedCharActor.GetActorPlayer != null)
		{
			Work.SkillState.SkillStateData = SetSkillDB<Skill_Copy_Point_State>(Work);
			SkillGeneralType GetSkillDBType = (SkillGeneralType)GetSkillDBPattern<Skill_Copy_Point_State>(Work);
			// A pattern of zero or below keeps the inspector GeneralType. A positive one is stored
			// on this component and stays for later uses.
			if (GetSkillDBType > 0)
			{
				GeneralType = GetSkillDBType;
			}

			// スキル効果の書き換え対応.
			SetGeneral(Work.SkillState, GeneralType);
			// スキル発動パラメータ反映.
			SetParameter(Work.SkillState);
		}


		// Direct children are stored under keys 0, 1, 2 and so on in transform order, so later
		// code can walk them by index.
		Work.DictChildObj = new Dictionary<int, GameObject>();
		Transform trans = _state.actSkill.Trans;
		int length = 0;
		foreach (Transform child in trans)
		{
			Work.DictChildObj.Add(length, child.gameObject);
			length++;
		}
		Work.SkillState = _state;

		// スキル当たり判定生成オブジェクトの設定図.
		SphereCollider MyCol = _state.actSkill.Trans.GetComponent<SphereCollider>();
		if (MyCol != null)
		{
			Work.MyCollider = MyCol;
			// The sphere starts off and is only turned on in SkillAttackStart.
			Work.MyCollider.enabled = false;
		}

		// 当たり判定オブジェクトが有効になっているかどうか.
		Work.AttackStartFlag = false;
		// エフェクトが終了している状態のフラグ.
		Work.EffectEndFlag = false;
		// スペルモーションが終了しているかのフラグ.
		Work.MotionEndFlag = false;
		// スキル解放状態かのフラグ.
		Work.ReleaseFlag = false;

		// 攻撃判定が開始されているかどうか.
		Work.AttackHitFlag = false;

		Work.ColTimingCount = float.MaxValue;
		return Work;
	}


	/// <summary>
	/// Runs one use. Children stay hidden and the sphere stays off until SkillAttackStart, which
	/// only runs after a successful UsedPrice. After that, the object stays alive until
	/// UpdateSkill's LifeTime check ends the effect.
	/// </summary>
	public override IEnumerator StartSkillCR(SkillStateBase _state)
	{
		Skill_Copy_Point_State State = _state as Skill_Copy_Point_State;
		
		// 発光スキル用.
		SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);

		int childLength = State.DictChildObj.Count;
		for (int i = 0; i < childLength; i++)
		{
			// Hidden so nothing shows before the attack timing.
			State.DictChildObj[i].SetActive(false);
		}

		// 当たり判定サイズを指定.
		State.MyCollider.radius = HitSize;

		// スキル発動.
		_state.SkillState.UsedCharActor.SkillActive(true);
		// スキル本体の当たり判定を無効にする.
		_state.SkillState.actSkill.Col.enabled = false;

		// スキルオブジェクトを出し分ける.
		Transform myTrans = _state.SkillState.actSkill.Trans;
		// オフセットを付与.
		myTrans.localPosition += new Vector3(0, 0, 0);

		// 回転で向きを補正する.
		myTrans.localRotation *= Quaternion.AngleAxis(0, Vector3.up);

		// エフェクト生成.
		EffectStart(_state, EffectState);
		//アニメション開始
		_state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, true, true);


		// 詠唱ディレイ処理に無詠唱攻撃スキルは発動しない.
		if (!_state.SkillState.UsedCharActor.GetPassiveAbiritySave().NonSpelMagicAbirity())
		{
			// 迅速な詠唱時の特性にて時間を少なくする.
			float speed_magni = _state.SkillState.UsedCharActor.GetPassiveAbiritySave().QuickSpelAbirity();
			// Example: LoopTime 1.2 with a quick-cast factor of 0.5 gives 0.6 s. The loop effects
			// and the wait only happen when that value reaches CAST_SPEL_CAT_TIME.
			float m_spel_time = LoopTime * speed_magni;

			// ループが必要ならば持続エフェクト.
			if (m_spel_time >= CAST_SPEL_CAT_TIME)
			{
				EffectStart(_state, LoopEffectState, speed_magni);

				// 詠唱中SEとキャラボイス再生.
				CastSpellEffect(_state, _state.SkillState.UsedCharActor.GetAnimationSpeed(), speed_magni);

				// ループタイム.
				if (m_spel_time / _state.SkillState.UsedCharActor.GetAnimationSpeed() > 0.0f)
				{
					yield return new WaitForSeconds(m_spel_time / _state.SkillState.UsedCharActor.GetAnimationSpeed());
				}
			}
		}

		//アニメション終了.
		yield return new WaitForSeconds(CAST_SPEL_CAT_TIME / _state.SkillState.UsedCharActor.GetAnimationSpeed());
		_state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);

		// 詠唱終了音とカット音の再生.
		CastSpellEnd(_state);

		// 1フレーム待つ.
		yield return null;

		// コピー用のエフェクトを付与.
		EffectStart(_state, InvocationEffectState);
		// The invocation effects start before this wait, so they lead the sphere by
		// AttackStartTiming.
		yield return new WaitForSeconds(AttackStartTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed());

		// 魔法使用MP処理.
		if (!UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp))
		{
			// スキル経過終了.
			_state.SkillState.UsedCharActor.EndSkill();
			// スキル発動解除.
			_state.SkillState.UsedCharActor.SkillActive(false);
			// スキル発動中IDを解除.
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);

			// On this path no children or sphere were enabled, and the skill is destroyed at once
			// without the flag handshake.
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill);

			yield break;
		}

		// Builds the copies, enables the sphere and starts the LifeTime clock.
		SkillAttackStart(_state);

		yield return new WaitForSeconds(EndDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());

		//攻撃判定解除.
		_state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", false, false);

		//スキル発動終了.
		_state.SkillState.UsedCharActor.EndSkill();
		_state.SkillState.UsedCharActor.SkillActive(false);

		// 終了状態.
		EndMotion(_state);

		// EndMotion sets MotionEndFlag, but the object stays until EndEffect also runs.
		yield break;
	}

	/// <summary>
	/// Adds one AddPassiveAbirityState to WorkAddPassive and returns true when the ability matches
	/// the filter or attribute is true. Because &amp;&amp; binds tighter than ||, attribute alone
	/// lets any ability be copied.
	/// </summary>
	bool SetAddCopySkill(ActorCharPassiveAbirity.CharAbirityData abirity, CopyPassive copy,bool attribute = false)
	{
		bool backFlag = false;
		if (abirity.PassiveAbirityData.Pattern == (int)copy.Category && abirity.PassiveAbirityData.General1 == (int)copy.Pattern || attribute)
		{
			AddPassiveAbirityState data = new AddPassiveAbirityState();
			data.Timing = PassiveAbirityAddTiming.CUSTOM;
			data.TargetKind = copy.Target;
			data.AddPaName = abirity.PassiveAbirityData.skill_label;
			// Copies always apply, with probability 100.
			data.AddPaProb = 100;
			// The lifetime is the time the caster's ability has left. Example: AbirityEndTime 30.0
			// at Time.time 25.5 gives 4.5 s.
			data.AddPaLifeTime = abirity.AbirityEndTime - Time.time;
			data.AddPaKeepEffect = abirity.AdditionalKeepSkillEffectLabel;
			data.AddPaGeneral1 = abirity.AbirityGeneral1;
			data.AddPaGeneral2 = abirity.AbirityGeneral2;
			data.AddPaGeneral3 = abirity.AbirityGeneral3;
			data.AddPaGeneral4 = abirity.AbirityGeneral4;
			data.AddPaGeneral5 = abirity.AbirityGeneral5;
			data.AddPaGeneral6 = abirity.AbirityGeneral6;
			data.AddPaGeneral7 = abirity.AbirityGeneral7;
			data.AddPaGeneral8 = abirity.AbirityGeneral8;
			WorkAddPassive.Add(data);
			backFlag = true;
		}

		return backFlag;
	}
	/// <summary>
	/// 当たり判定オブジェクトの有効化.
	/// </summary>
	public void SkillAttackStart(SkillStateBase _state)
	{
		Skill_Copy_Point_State State = _state as Skill_Copy_Point_State;

		// When the caster is missing or CopyState is empty, WorkAddPassive is left as it is.
		if (State.SkillState.UsedCharActor != null && CopyState.Count > 0)
		{
			WorkAddPassive = new List<SkillBase.AddPassiveAbirityState>();
			// Every CopyState entry is tested against every one of the caster's abilities, so one
			// ability can be copied once per matching entry.
			int AbirityCount = State.SkillState.UsedCharActor.GetPassiveAbiritySave().PassiveAbirityList.Count;
			for (int setPa = 0; setPa < CopyState.Count; setPa++)
			{
				for (int passive = 0; passive < AbirityCount; passive++)
				{
					if (SetAddCopySkill(State.SkillState.UsedCharActor.GetPassiveAbiritySave().PassiveAbirityList[passive], CopyState[setPa]))
					{
						// For an ADNORMALITY with ATTRIBUTE_ATTACK match, the first ability whose
						// pattern equals 28 is copied as well, bypassing the filter. This happens
						// once per matching ability, so that copy can appear more than once.
						if (CopyState[setPa].Category == ActorCharPassiveAbirity.PassiveAbirityCategory.ADNORMALITY
							&& CopyState[setPa].Pattern == ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.ATTRIBUTE_ATTACK)
						{
							for (int atr = 0; atr < AbirityCount; atr++)
							{
								if (State.SkillState.UsedCharActor.GetPassiveAbiritySave().PassiveAbirityList[atr].PassiveAbirityData.Pattern == 28)
								{
									SetAddCopySkill(State.SkillState.UsedCharActor.GetPassiveAbiritySave().PassiveAbirityList[atr], CopyState[setPa],true);
									break;
								}
							}
						}
					}

				}
			}

		}

		// 当たり判定オブジェクトを有効にする.
		if (State.MyCollider != null)
		{
			State.MyCollider.enabled = true;
		}

		if (State.SkillState != null && State.SkillState.UsedCharActor != null && State.SkillState.UsedCharActor.GetActorPlayer != null)
		{

			// 現在の移動方向に対する角度から回転量を求める.
			Transform Col = State.SkillState.actSkill.Trans;
			ActorPlayer Act = State.SkillState.UsedCharActor.GetActorPlayer;
			// The skill is turned to the player's facing before the offset below is applied.
			Col.rotation = Act.Trans.rotation;
		}

		// rotationまで設定してOffset移動したほうが期待通りの動きである.
		Vector3 offset = State.SkillState.actSkill.Trans.rotation * ShotOffset;
		// Example: a ShotOffset of (0, 0, 2), with the skill turned 90 degrees about up, moves it
		// 2 units along x.
		State.SkillState.actSkill.Trans.localPosition += offset;

		//子供等を発生させる
		for(int i =State.DictChildObj.Count,q=0; q < i; q++)
		{
			State.DictChildObj[q].SetActive(true);
		}

		// 起動開始時間を取得する.
		State.LifeTimeCount = Time.time;
		// LifeTimeCount is set before AttackStartFlag lets UpdateSkill compare against it.
		State.AttackStartFlag = true;

		// 詠唱音とスキル発動音.
		ActiveSkill(_state.SkillState);
	}

	/// <summary>
	/// スキル発動中の更新.
	/// </summary>
	public override void UpdateSkill(SkillStateBase _state)
	{
		Skill_Copy_Point_State State = _state as Skill_Copy_Point_State;
		// Before SkillAttackStart there is no clock to check.
		if (!State.AttackStartFlag)
		{
			return;
		}

		// スキル発動終了タイミング取得.
		if (Time.time - State.LifeTimeCount > LifeTime)
		{
			// Example: with LifeTime 0.5 and a start at 10.0, the effect ends on the first frame
			// after 10.5. Later calls return at once because EffectEndFlag is already set.
			EndEffect(_state);
		}
	}
	/// <summary>
	/// スキル発動中の更新.
	/// </summary>
	public override void FixedUpdateSkill(SkillStateBase _state)
	{
	}

	/// <summary>
	/// 物体が何かにヒットした.
	/// </summary>
	public override void HitSkill(SkillStateBase _state, Collider _other, IActor _iactor)
	{
		// 弾道型はピアッシング対応.
		HitTargetUS(_state, _other);
	}

	/// <summary>
	/// スキルが解除された.
	/// </summary>
	public override void ReleaseSkillAliment(SkillStateBase _state)
	{
		// モーション終了扱いにする.
		EndMotion(_state);

		// UpdateSkill does not end the effect while AttackStartFlag is false, so EndEffect runs
		// here and both flags lead to destruction.
		Skill_Copy_Point_State State = _state as Skill_Copy_Point_State;
		// 攻撃開始前ならエフェクトも終了させる.
		if (!State.AttackStartFlag)
		{
			EndEffect(_state);
		}
	}



	/// <summary>
	/// Runs once per use. The first call releases the skill ID and destroys the object only if
	/// EndMotion has already run.
	/// </summary>
	private void EndEffect(SkillStateBase _state)
	{
		Skill_Copy_Point_State State = _state as Skill_Copy_Point_State;

		//エフェクト終了したフラグ.
		if (State.EffectEndFlag) { return; }
		State.EffectEndFlag = true;

		// スキル発動中IDを解除.
		_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);

		// スペルが殺されて終了させることがある.
		if (State.MotionEndFlag)
		{
			// スキル発動中IDを解除.
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
		}
	}

	//モーションの終了の場合
	private void EndMotion(SkillStateBase _state)
	{
		// ReleaseFlag is set on every call, but everything after the MotionEndFlag check runs only
		// once, so EndSkill and SkillActive(false) are called from here a single time.
		Skill_Copy_Point_State State = _state as Skill_Copy_Point_State;

		// 解除がかかったのでフラグを立てる.
		State.ReleaseFlag = true;

		// 2回押された場合の待機する.
		if (State.MotionEndFlag)
		{
			return;
		}
		State.MotionEndFlag = true;
		// スキル発動終了.
		_state.SkillState.UsedCharActor.EndSkill();
		_state.SkillState.UsedCharActor.SkillActive(false);

		// スペルモーション前にエフェクトは終了したので削除する.
		if (State.EffectEndFlag)
		{
			// スキル発動中IDを解除.
			_state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
			ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
		}
	}

	/// <summary>
	/// 敵を捉えたとき.
	/// </summary>
	private void HitTargetUS(SkillStateBase _state, Collider _other)
	{
		Skill_Copy_Point_State State = _state as Skill_Copy_Point_State;

		// Only colliders with an ActorPlayer count, and the players damaged come from that
		// player's own PlayerCtrler.
		ActorPlayer target = _other.GetComponent<ActorPlayer>();
		if (target == null) { return; }

		// 自分にスキル発動してはならない.
		PlayerController pController = target.PlayerCtrler;
		var Self = State.SkillState.UsedCharActor.GetActorPlayer;
		// Every player of that controller except the caster is damaged and given every copied
		// ability. This repeats on each HitSkill call, since this class keeps no once-per-use
		// flag.
		for (int nPlayerIndex = 0; nPlayerIndex < pController.Players.Count; nPlayerIndex++)
		{
			if (pController.Players[nPlayerIndex] == Self)
			{
				continue;
			}

			// HIT時の処理.
			State.SkillState.actSkill.PlaySkillDef.HitDamage(State.SkillState, _other, null, false);
			pController.Players[nPlayerIndex].OnDamaged(State.SkillState);
			// WorkAddPassive is only rebuilt when CopyState is non-empty. With an empty CopyState
			// it stays empty, and a hit adds no copied ability.
			for (int add= 0; add< WorkAddPassive.Count; add++)
			{
				State.SkillState.actSkill.PlaySkillDef.PlayerSkillData.PassiveEffectCustom(State.SkillState.SkillStateData, WorkAddPassive[add], pController.Players[nPlayerIndex],
					SkillBase.PassiveAbirityAddTiming.CUSTOM);
			}
		}
	}


	// スキルエフェクト発動.
	public void EffectStart(SkillStateBase _state, SkillEffectState[] _eff, float _magni = 1.0f)
	{
		Skill_Copy_Point_State State = _state as Skill_Copy_Point_State;


		if (_eff == null) { return; }

		Vector3 Pos;
		float Speed = _state.SkillState.UsedCharActor.GetAnimationSpeed();
		for (int i = 0; i < _eff.Length; ++i)
		{
			// ParentNumber 0 places the effect at the skill's position. Any other value starts
			// from zero and uses only the rotated offset.
			if ((int)_eff[i].ParentNumber == 0)
			{
				Pos = State.SkillState.actSkill.Trans.localPosition;
			}
			else
			{
				Pos = Vector3.zero;
			}

			// The offset is turned by the skill's rotation, so it is relative to the skill's
			// facing.
			Vector3 offset = State.SkillState.actSkill.Trans.rotation * _eff[i].Offset;
			Pos += offset;
			ActorPlayer player = null;
			int player_magnifi = -1;
			// Without UseParentNumber, the effect gets no player and a parent number of -1.
			if (_eff[i].UseParentNumber)
			{
				player = State.SkillState.UsedCharActor.GetActorPlayer;
				player_magnifi = (int)_eff[i].ParentNumber;
			}

			// Timing is scaled by _magni, which is the quick-cast factor for loop effects and 1
			// otherwise.
			EffectDelay(_state, Pos, State.SkillState.actSkill.Trans.rotation, _eff[i].Name, _eff[i].Timing * _magni, Speed, player, player_magnifi);
		}
	}

	/// <summary>
	/// 数値を変更する.
	/// </summary>
	public void SetParameter(SkillState _state)
	{
		// Example: a DB Loop of 1500 gives a LoopTime of 1.5 s.
		LoopTime = _state.SkillStateData.SkillDBData.Loop / 1000.0f;
	}

	/// <summary>
	/// 一般的な魔法を設定する.
	/// </summary>
	public override void SetGeneral(SkillState _state, SkillGeneralType _general)
	{
		// DB general values are in thousandths. Each case writes to this component's fields, so
		// the values stay for later uses.
		switch (_general)
		{
			case SkillGeneralType.NONE: break;
			case SkillGeneralType.BASE_MAGIC: break;     // 基本魔法.
			case SkillGeneralType.SINGLE_EXPLOSION:	// 一定範囲爆発スキル.

				// Example: General1 3000 gives a radius of 3.0.
				HitSize = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
				LifeTime = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
				ShotSpeed = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
				ShotOffset.z = _state.SkillStateData.SkillDBData.General5 / 1000.0f;
				if(InvocationEffectState != null)
				{
					for(int eff=0;eff< InvocationEffectState.Length;eff++)
					{
						// Keeps the invocation effects at the same forward distance as
						// ShotOffset.z.
						InvocationEffectState[eff].Offset.z = _state.SkillStateData.SkillDBData.General5 / 1000.0f;
					}
				}
				break;
			
			case SkillGeneralType.TARGET_ONESELF:    // 自信に発動して即終了.
				// Here General1 is the lifetime and General2 the radius, the reverse of
				// SINGLE_EXPLOSION.
				LifeTime = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
				HitSize = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
				break;
			case SkillGeneralType.MAGIC_ATTRIBUTE:   // 属性付与魔法.
				// Every added passive of this skill is made certain, with its lifetime taken from
				// General1.
				for(int pasv=0; pasv<GetAddPassive.Length; pasv++)
				{
					GetAddPassive[pasv].AddPaProb = 100.0f;
					GetAddPassive[pasv].AddPaLifeTime = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
				}
				break;
			default:
				Debug.Log("<color=yellow> DBに対応していません。:" + _general + " </color>");
				break;
		}
	}

	/// <summary>
	/// エフェクトネーム取得.
	/// </summary>
	public override List<string> GetSkillEffectName()
	{
		List<string> Result = new List<string>();
		// Names come out as EffectState, then LoopEffectState, then InvocationEffectState. All
		// three arrays must be assigned.
		List<SkillEffectState> DataList = new List<SkillEffectState>(EffectState.Length + LoopEffectState.Length + InvocationEffectState.Length);
		DataList.AddRange(EffectState);
		DataList.AddRange(LoopEffectState);
		DataList.AddRange(InvocationEffectState);
		foreach (var Data in DataList)
		{
			Result.Add(Data.Name);
		}

		return Result;
	}

	/// <summary>
	/// エフェクトネーム取得.
	/// </summary>
	public override List<string> GetPassiveEffectName(string _skillID) {

		List<string> Result = new List<string>();
		// Adds two names per added passive: the activate effect, then the keep effect.
		foreach (var skilldata in GetAddPassive) { Result.Add(skilldata.AddPaActivateEffect); Result.Add(skilldata.AddPaKeepEffect); }

		return Result;
	}
}


// スキルProc管理ステート
public class Skill_Copy_Point_State : SkillStateBase
{
	/// <summary>
	/// Set by the first EndEffect. Together with MotionEndFlag, it decides which call destroys the
	/// skill.
	/// </summary>
	public bool EffectEndFlag { get; set; }      // 当たり判定オブジェクトが終了しているかフラグ.
	public float ColTimingCount { get; set; }    // 当たり判定オブジェクトが終了している判定計算.
	/// <summary>
	/// Time.time recorded at SkillAttackStart.
	/// </summary>
	public float LifeTimeCount { get; set; }     // ライフタイム計算用.

	/// <summary>
	/// Keys run from 0 up to the child count minus one and are filled in GenerateStateInstance.
	/// </summary>
	public Dictionary<int, GameObject> DictChildObj { get; set; }
	public List<Collider> DictColObj { get; set; }
	/// <summary>
	/// Set by the first EndMotion.
	/// </summary>
	public bool MotionEndFlag { get; set; } // スペルモーションが終了していたらtrue.

	/// <summary>
	/// Disabled at creation and enabled in SkillAttackStart. Its radius is set in StartSkillCR.
	/// </summary>
	public SphereCollider MyCollider { get; set; }  // スキルの当たり判定.
	public bool AttackHitFlag { get; set; }      // スキルの当たり判定が開始されたかのフラグ.
}
