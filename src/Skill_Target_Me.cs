/*
 * Defines a skill aimed at the user itself or its party, together with the per-use state it runs
 * on. GenerateStateInstance builds a Skill_Target_Me_State; for a player user it also loads
 * database values into shared fields (GeneralType, LoopTime, HitColSize and the passive entries)
 * through SetGeneral and SetParameter. StartSkillCR then runs the whole use as one coroutine:
 * combo-buff check, motion, optional cast wait, effects, MP payment, activation and cleanup. Every
 * wait is divided by the user's current animation speed. HitSkill forwards collisions to
 * HitTargetUS, which applies the skill once per use to the other local party players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バフ、ヒール
/// </summary>
public class Skill_Target_Me : SkillBase
{
    /// <summary>
    /// 再生するモーション(純新規)
    /// </summary>
    [SerializeField]
    public string PlayMotionName;
    /// <summary>
    /// 一般化スキルタイプ
    /// </summary>
    [SerializeField]
    public SkillGeneralType GeneralType;
    /// <summary>
    /// スキルエフェクト情報
    /// </summary>
    [SerializeField]
    public SkillBase.SkillEffectState[] EffectState;
    /// <summary>
    /// ループ中のエフェクト
    /// </summary>
    [SerializeField]
    public SkillBase.SkillEffectState[] LoopEffectState;
    /// <summary>
    /// シャウトキャスト時間(ms)
    /// </summary>
    [SerializeField]
    public float LoopTime;
    /// <summary>
    /// Seconds waited after the main effects start before the MP cost is paid and the skill
    /// activates, divided by animation speed.
    /// </summary>
    [SerializeField]
    public float AttackPoint;
    /// <summary>
    /// Extra seconds waited after the fixed 0.5 second post-activation wait, before the weapon is
    /// restored and the skill is removed.
    /// </summary>
    [SerializeField]
    public float EndDelay;

	/// <summary>
	/// 武器を消すのかどうかのフラグ
	/// </summary>
	[SerializeField]
	public bool WeponEraseFlag;

	/// <summary>
	/// Set only in the AUTO_HP_HEAL case, as database General5 / 1000; for example, 2500 becomes
	/// 2.5.
	/// </summary>
	public float HitColSize;
	
    /// <summary>
    /// The returned state carries the hit collider and the once-per-use flag that StartSkillCR and
    /// HitTargetUS read. It must therefore exist before the coroutine starts.
    /// </summary>
    public override SkillStateBase GenerateStateInstance(SkillState _state)
    {
        Skill_Target_Me_State rvState = new Skill_Target_Me_State();
	
		rvState.SkillState = _state;

		// Only player users read the database; other actors keep the serialized GeneralType and
		// LoopTime.
		if(_state.UsedCharActor.GetActorPlayer != null)
		{
            rvState.SkillState.SkillStateData = SetSkillDB<Skill_Target_Me_State>(rvState);
			//  一般化ステート
            int skillPattern = (int)GetSkillDBPattern<Skill_Target_Me_State>(rvState);
            // A pattern of zero or less keeps the GeneralType set in the inspector.
            if (skillPattern > 0)
            {
                GeneralType = (SkillGeneralType)skillPattern;
            }

			SetGeneral(rvState.SkillState,GeneralType);
			SetParameter(rvState.SkillState);
		}
		// A collider is looked up only when the skill has a target layer. If the lookup finds
		// none, MySphereCollider stays at its default of null.
		if (rvState.SkillState.actSkill.PlaySkillDef.TargetLayer != SkillDefine.TargetLayerKind.NONE)
		{
			SphereCollider col = _state.actSkill.Trans.GetComponent<SphereCollider>();
			if(col != null)
			{
				rvState.MySphereCollider = col;
			}
		}
		else
		{
			rvState.MySphereCollider = null;
		}
		// AttackStartFlag starts false so that HitTargetUS can fire exactly once for this use.
		rvState.AttackStartFlag = false;
		rvState.IsNormalAttackFlag = false;
        return rvState;
	}

    public override IEnumerator StartSkillCR(SkillStateBase _state)
	{

		Skill_Target_Me_State State = _state as Skill_Target_Me_State;
        Collider weaponCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];

        if (weaponCol != null)
        {
            weaponCol.enabled = false;
        }

		// Without the required combo buff the skill ends at once, with no effects, no motion and
		// no MP spent.
		if (!_state.SkillState.UsedCharActor.GetGoComboBuff(UsedBuff))
		{
            Debug.Log("使用するにはバフ( " + UsedBuff + " )が必要です。");
			_state.SkillState.UsedCharActor.EndSkill();
			_state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
			yield break;
		}

        // The required buff is consumed before anything plays, so a use that fails later does not
        // give it back.
        _state.SkillState.UsedCharActor.ReleaseComboBuffer(UsedBuff);
        SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);

        _state.SkillState.UsedCharActor.AnimationPlay("Init", true, true);      //  未初期化ステートの回避

        // A one-frame yield lets the "Init" motion take effect before PlayMotionName starts.
        yield return null;
        _state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, false, true);
        _state.SkillState.UsedCharActor.SkillActive(true,false);

        // The weapon object is hidden only after the motion starts, and it is shown again at normal
        // end, when the cost cannot be paid, and in ReleaseSkillAliment.
        if (WeponEraseFlag && weaponCol != null)
        {
            weaponCol.gameObject.SetActive(false);
        }

        
        float AnimationAdjust = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        #region  詠唱スキルアビリティ

        // When the no-spell ability is active, the whole cast wait and the loop effects are
        // skipped.
        if (!_state.SkillState.UsedCharActor.GetPassiveAbiritySave().NonSpelMagicAbirity())
        {
            float Magni = _state.SkillState.UsedCharActor.GetPassiveAbiritySave().QuickSpelAbirity();

            // Example: Loop 2000 in the database gives LoopTime 2.0; with Magni 0.5, cast is 1.0.
            // If that reaches CAST_SPEL_CAT_TIME, loop effect timings are scaled by 0.5 and the
            // wait is 1.0 / speed, so 0.5 s at speed 2. Below the threshold there is no loop
            // effect and no wait.
            float cast = LoopTime * Magni;


            if (cast >= CAST_SPEL_CAT_TIME)
            {
                AnimationAdjust = _state.SkillState.UsedCharActor.GetAnimationSpeed();
                EffectStart(_state, LoopEffectState, Magni);
                CastSpellEffect(_state, AnimationAdjust, Magni);
                if (cast / AnimationAdjust > 0)
                {
                    yield return new WaitForSeconds(cast / AnimationAdjust);
                }
            }
        }
        #endregion

        AnimationAdjust = _state.SkillState.UsedCharActor.GetAnimationSpeed();

        // This fixed wait always happens, even when the cast wait was skipped.
        yield return new WaitForSeconds(CAST_SPEL_CAT_TIME / AnimationAdjust);
        _state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);
        #region  詠唱スキルエフェクト
        CastSpellEnd(_state);

        yield return null;
        #endregion
        // Main effect timings are not scaled by the cast multiplier.
        EffectStart(_state, EffectState, 1.0f);
        AnimationAdjust = _state.SkillState.UsedCharActor.GetAnimationSpeed();

        yield return new WaitForSeconds(AttackPoint / AnimationAdjust);
        #region スキルアクティブ
        // The cost is paid only at AttackPoint. If payment fails, the weapon is restored, effects
        // stop and the skill is destroyed without activating or adding AddBuff.
        if (!UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp))
        {
            if (WeponEraseFlag && weaponCol != null)
            {
                weaponCol.gameObject.SetActive(true);
            }
            StopEffect(_state);
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false, false);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
            yield break;
        }

        ActiveSkill(_state.SkillState, SkillBase.SkillVoiceStateType.NONE);

		// Opens the hit sphere with an argument of 0.3. MySphereCollider is null when the skill
		// has no target layer.
		_state.SkillState.UsedCharActor.StartWeaponCol(State.MySphereCollider, 0.3f);
        // Adding AddBuff lets a later skill whose UsedBuff matches pass the combo check at the
        // start of StartSkillCR.
        _state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);
        PassiveEffect(_state, null, SkillBase.PassiveAbirityAddTiming.CUSTOM);
        // パッシブにアニメーション再生時のスピードが乗るので取得しなおす
        AnimationAdjust = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        #endregion

        yield return new WaitForSeconds(0.5f / AnimationAdjust);
        AnimationAdjust = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        yield return new WaitForSeconds(EndDelay / AnimationAdjust);

		if(WeponEraseFlag)
		{
			if(weaponCol != null)
			{
				weaponCol.gameObject.SetActive(true);
			}
		}

        #region オブジェクト消去

        // ReleaseSkillObj runs before DestroyThisSkill, which stops the effects again and also
        // releases the skill ID.
        StopEffect(_state);
        _state.SkillState.UsedCharActor.EndSkill();
        _state.SkillState.UsedCharActor.SkillActive(false, false);
        _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);

        DestroyThisSkill(_state);
        #endregion
	}

    /// <summary>
    /// エフェクトを出す関数
    /// </summary>
    /// <param name="_state"></param>
    public void EffectStart(SkillStateBase _state, SkillEffectState[] _eff, float _magni = 1.0f)
    {
        // A null array is allowed and plays nothing; this covers an unset LoopEffectState.
        if (_eff == null)
        {
            return;
        }

        // The animation speed is read once, so every entry in one call is scheduled with the same
        // speed.
        float AnimationAdjust = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        for (int i = 0; i < _eff.Length; i++)
        {
            ActorPlayer Playerref = _state.SkillState.actSkill.UseChar.GetTrans().GetComponent<ActorPlayer>();
            // Each effect uses its own offset, its own parent slot and its timing multiplied by
            // _magni, with no rotation.
            EffectDelay(_state, _eff[i].Offset, Quaternion.Euler(Vector3.zero), _eff[i].Name, _eff[i].Timing * _magni, AnimationAdjust, Playerref, (int)_eff[i].ParentNumber);
        }
    }

	/// <summary>
	/// Nothing happens per frame; all timing lives in StartSkillCR.
	/// </summary>
	public override void UpdateSkill(SkillStateBase _state)
    {

    }
	
    /// <summary>
    /// Interrupt path: restores the hidden weapon object, ends the skill, stops effects and
    /// destroys the skill object immediately.
    /// </summary>
    public override void ReleaseSkillAliment(SkillStateBase _state)
    {
		if(WeponEraseFlag)
		{
            Collider weaponCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
			if(weaponCol != null)
			{
				weaponCol.gameObject.SetActive(true);
			}
		}
        _state.SkillState.UsedCharActor.EndSkill();
        _state.SkillState.UsedCharActor.SkillActive(false, false);
        StopEffect(_state);
        ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
    }

	//	当たり判定
    public override void HitSkill(SkillStateBase _state, Collider _other,IActor _iactor)
    {
		// All handling lives in HitTargetUS; _iactor is not used.
		HitTargetUS(_state, _other);
    }
	
    /// <summary>
    /// 消すよ
    /// </summary>
    /// <param name="_state"></param>
    private void DestroyThisSkill(SkillStateBase _state)
    {
        // Stops the effects, releases the skill ID and destroys the skill with no delay.
        StopEffect(_state);

        _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);

        ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
    }

	private void HitTargetUS(SkillStateBase _state, Collider _other)
	{
		Skill_Target_Me_State State = _state as Skill_Target_Me_State;
		//味方に当たるかどうかのフラグ
		if(_state.SkillState.actSkill.PlaySkillDef.IsTargetUS == false)
		{
			return;
		}
		if(State.AttackStartFlag)
		{
			return;
		}
		ActorPlayer UsedPlayer = _state.SkillState.UsedCharActor as ActorPlayer;
		if(UsedPlayer == null)
		{
			return;
		}
		//リモートプレイヤーのスキルでは反応しないようにする
		if(UsedPlayer != ActorManager.MyPlayerController.CurrentActivePlayer)
		{
			return;
		}
		
		// The flag is set before the loop, so any further collisions during the same use return
		// early.
		State.AttackStartFlag = true;
		PlayerController pControll = ActorManager.MyPlayerController;

		// Example: a party of three including the user gives two OnDamaged calls. HitDamage is
		// called with the same _other collider before each one.
		for(int Cnt = 0; Cnt < pControll.Players.Count; ++Cnt)
		{
			//キャラが自分だったらダメージを受けない
			if(UsedPlayer == pControll.Players[Cnt])
			{
				continue;
			}
			_state.SkillState.actSkill.PlaySkillDef.HitDamage(_state.SkillState, _other, null, false);
			pControll.Players[Cnt].OnDamaged(_state.SkillState);
		}
	
	}

	public void SetParameter(SkillState _state)
	{
		// Converts the database Loop value in milliseconds to seconds; for example, 1500 becomes
		// 1.5.
		LoopTime = _state.SkillStateData.SkillDBData.Loop / 1000f;
	}

    /// <summary>
    /// スキルデータベースから値を取得する共通スキルの処理群
    /// </summary>
    /// <param name="_state"></param>
    /// <param name="_general"></param>
    public override void SetGeneral(SkillState _state, SkillGeneralType _general)
    {
        // Copies database General values into every entry of GetAddPassive according to the type.
        // Most values are divided by 1000; for example, 500 becomes 0.5. A few are copied raw, and
        // some types fix AddPaProb at 100.
        switch (_general)
        {
            case SkillGeneralType.NONE:
                break;
            //  状態異常用スキル
            case SkillGeneralType.STATUS_AILMENT:
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaProb = _state.SkillStateData.SkillDBData.General1/1000.0f;
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General2/1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General3/1000.0f;
                }
                break;
            //  自分自身ターゲット
            case SkillGeneralType.TARGET_ONESELF:
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
                }
                break;
            //  属性魔法
            case SkillGeneralType.MAGIC_ATTRIBUTE:
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaProb = 100.0f;
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
                }
                break;
            //  自動HP回復魔法
            case SkillGeneralType.AUTO_HP_HEAL:
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaProb = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General3 / 1000.0f;           //  HP効果%
                    // The regen strength is not stored directly; it is worked out by
                    // RejenePowerCal from General4 / 1000.
                    GetAddPassive[i].AddPaGeneral2 = SkillDefine.RejenePowerCal(_state, (_state.SkillStateData.SkillDBData.General4 / 1000.0f));
                }
                HitColSize = _state.SkillStateData.SkillDBData.General5 / 1000.0f;
                break;
            //  足止めスタン魔法
            case SkillGeneralType.MAGIC_POISON_SWORD:
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaProb = 100.0f;
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
                    // General7 and General8 are stored without the 1000 divisor, unlike the values
                    // around them.
                    GetAddPassive[i].AddPaGeneral2 = _state.SkillStateData.SkillDBData.General7;
                    GetAddPassive[i].AddPaGeneral3 = _state.SkillStateData.SkillDBData.General8;
                    GetAddPassive[i].AddPaGeneral4 = _state.SkillStateData.SkillDBData.General3 / 1000.0f;          //  与えるダメージ%
                    GetAddPassive[i].AddPaGeneral5 = _state.SkillStateData.SkillDBData.General4 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral6 = _state.SkillStateData.SkillDBData.General5 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral7 = SkillDefine.RejenePowerCal(_state, (_state.SkillStateData.SkillDBData.General6 / 1000.0f));
                }
                break;
            //  状態異常用スキル
            case SkillGeneralType.MAGIC_STATUS_AILMENTS:
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaProb = 100.0f;
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral2 = _state.SkillStateData.SkillDBData.General5;
                    GetAddPassive[i].AddPaGeneral3 = _state.SkillStateData.SkillDBData.General6;
                    GetAddPassive[i].AddPaGeneral4 = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral5 = _state.SkillStateData.SkillDBData.General4 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral6 = _state.SkillStateData.SkillDBData.General7 / 1000.0f;
                }
                break;
            case SkillGeneralType.HATE_CONTROL:
				// With no passive list, this type leaves everything unchanged.
				if(GetAddPassive == null)
				{
					break;
				}
				float life_time = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
				foreach(var Passive in GetAddPassive)
				{
                    Passive.AddPaProb = 100.0f;
					Passive.AddPaLifeTime = life_time;
                    // Only the two named passives receive General8, copied raw; the others get
                    // only the probability and lifetime.
                    if (Passive.AddPaName == "PA_SA_IN_000_08" || Passive.AddPaName == "PA_SA_IN_000_09")
                    {
                        Passive.AddPaGeneral8 = _state.SkillStateData.SkillDBData.General2;
                    }
				}
                break;
			case SkillGeneralType.SHINGAN:
				for(int i = 0; i < GetAddPassive.Length; i++)
				{
					//	バフ効果値
					GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
				}
			break;
		// Any other type is logged and changes nothing.
		default:
			Debug.Log("<color=yellow> DBに対応していません。:" +_general+" </color>");
			break;
        }
    }
    //使用する可能性の有るエフェクト名を登録する
    public override List<string> GetSkillEffectName()
    {
        List<string> rvEffectList = new List<string>();
        // Both effect arrays must be assigned, since their lengths are read here. Names come out
        // in order: main effects first, then loop effects.
        List<SkillEffectState> effList = new List<SkillEffectState>(EffectState.Length + LoopEffectState.Length);
        effList.AddRange(EffectState);
        effList.AddRange(LoopEffectState);

        foreach (var effState in effList)
        {
            rvEffectList.Add(effState.Name);
        }
        return rvEffectList;
    }
    //使用する可能性の有るエフェクト名を登録する
    public override List<string> GetPassiveEffectName(string _skillID)
    {
        // Each passive adds its activation and keep effect names. The extra names for patterns 12
        // and 27 are then added once per passive, because the lookup repeats inside the loop.
        List<string> rvEffectList = new List<string>();
        //  自分にかかるバフケア
        foreach (var passive in GetAddPassive)
        {
            //  buf付与エフェクト
            rvEffectList.Add(passive.AddPaActivateEffect);
            //  buf効果エフェクト
            rvEffectList.Add(passive.AddPaKeepEffect);

            SkillDB.Data skillData = null;
            skillData = SingletonMonoBehaviourFast<DataSocket>.Instance.GetSkillData(_skillID);
            // A missing database entry skips only the extra names; the two base names have already
            // been added.
            if(skillData == null)continue;
            if (skillData.Pattern == 12)
            {
                rvEffectList.AddRange(SingletonMonoBehaviourFast<DataSocket>.Instance.GetAdditionalEffectName(skillData.General6));
            }
            if (skillData.Pattern == 27)
            {
                rvEffectList.AddRange(SingletonMonoBehaviourFast<DataSocket>.Instance.GetAdditionalEffectName(skillData.General8));
            }
                
        }
        return rvEffectList;
    }
}

/// <summary>
/// Per-use state. Apart from the hit sphere, it relies on the base class for AttackStartFlag and
/// IsNormalAttackFlag.
/// </summary>
public class Skill_Target_Me_State : SkillStateBase
{
    public SphereCollider MySphereCollider
	{
		get;
		set;
	}
}
