/*
 * Runs a targeted, cast-then-strike skill: it picks a target or ground point, plays a cast whose
 * length depends on the user's cast multiplier and animation speed, then either hits the chosen
 * enemy directly or plays the hit effect at the point. When ExplodeSize is positive it also moves
 * the skill object there and turns on a sphere trigger for ExplodeHold seconds.
 * GenerateStateInstance must run first, since it attaches the collider and settings that
 * StartSkillCR and CheckRange read. Each use's target and progress flags live on a
 * Skill_Shot_Point_Hit_State. Teardown runs from StartSkillCR's exit paths or, on interruption,
 * through the EndMotion/EndEffect flag handshake.
 */
using System.Collections;
using UnityEngine;

public class Skill_Shot_Point_Hit : SkillBase
{
    [SerializeField]
    public string PlayMotionName;				// 本体の使用モーション名
    [SerializeField]
    public SkillGeneralType GeneralType;		// 汎用性の種類
    [SerializeField]
    public SkillEffectState[] EffectState;		// 本体のエフェクトデータ(キャスト時)
    [SerializeField]
    public SkillEffectState[] LoopEffectState;	// 本体のエフェクトデータ(クールダウン時)
    [SerializeField]
    public float LoopTime;						// クールダウン時間
    [SerializeField]
    public SkillEffectState[] ExplodeEffect;	// 爆発エフェクトデータ
    [SerializeField]
    public float ExplodeSize = 0.0f;			// 爆発サイズ
    [SerializeField]
    public float ExplodeHold = 0.0f;			// 爆発維持時間
    [SerializeField]
    public float AttackStartTiming = 0.5f;		// 攻撃開始時間
    [SerializeField]
    public float EndDelay = 1.0f;               // 終了待機時間
    [SerializeField]
    public float HitDist = 5.0f;				// 攻撃判定距離

    /// <summary>
    /// Builds the per-use state. For player users it loads DB data and overwrites GeneralType,
    /// HitDist, ExplodeSize and LoopTime on this skill object itself, not on the returned state, so
    /// later uses of the same object see those values. Non-player users keep the inspector values.
    /// </summary>
    public override SkillStateBase GenerateStateInstance(SkillState _state)
    {
        Skill_Shot_Point_Hit_State returnState = new Skill_Shot_Point_Hit_State();

        returnState.SkillState = _state;

        //プレイヤーならデータを取得する
        if (_state.UsedCharActor.GetActorPlayer != null)
        {
            // SetGeneral and SetParameter below both read SkillStateData, so this assignment has
            // to come first.
            returnState.SkillState.SkillStateData = SetSkillDB<Skill_Shot_Point_Hit_State>(returnState);
            {
                SkillGeneralType cType = (SkillGeneralType)GetSkillDBPattern<Skill_Shot_Point_Hit_State>(returnState);
                // A DB pattern of 0 or less keeps the inspector's GeneralType; a positive value
                // replaces it for good on this object.
                if ((int)cType > 0)
                {
                    GeneralType = cType;
                }
            }
            SetGeneral(returnState.SkillState, GeneralType);
            SetParameter(returnState.SkillState);
        }

        // The sphere trigger starts disabled so that nothing is hit until SkillAttackStart turns
        // it on. If the skill object has no SphereCollider, MySphereCollider stays null.
        SphereCollider col = _state.actSkill.Trans.GetComponent<SphereCollider>();
        if (col != null)
        {
            returnState.MySphereCollider = col;
            returnState.MySphereCollider.enabled = false;
        }
        Transform playerTrans = _state.actSkill.Trans;
        // Clears the flags used by the EndMotion/EndEffect handshake and by ReleaseSkillAliment,
        // so a fresh state never counts as finished.
        returnState.EffectEndFlag = false;
        returnState.MotionEndFlag = false;
        returnState.AttackStartFlag = false;
        returnState.AttackEndFlag = false;

        returnState.ReleaseFlag = false;

        returnState.IsNormalAttackFlag = false;

        // スキル発動位置補正
        playerTrans.localPosition += new Vector3(0.0f, 0.0f, 0.0f);

        // スキル発動回転補正
        playerTrans.localRotation *= Quaternion.AngleAxis(0, Vector3.up);

        return returnState;
    }

    // スキル開始と同時にコルーチン登録
    public override IEnumerator StartSkillCR(SkillStateBase _state)
    {
        // Order of the coroutine: range and target check, buff check, cast effects and waits,
        // attack animation, wind-up wait, cost check, attack, explosion hold, end delay, cleanup.
        // Each early exit destroys the skill object immediately.
        Skill_Shot_Point_Hit_State State = _state as Skill_Shot_Point_Hit_State;

        // ウェポン攻撃判定一時OFF
        Collider myCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
        //　攻撃可能距離を先にチェック
        if (!CheckRange(_state, HitDist))
        {
            // CheckRange fails only when the user is not an ActorPlayer. In that case the skill is
            // dropped before any effect, animation or collider change.
            _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
            yield break;
        }

        if (myCol != null)
        {
            myCol.enabled = false;
        }
        // A missing UsedBuff combo buff aborts before any cost or effect. The weapon collider has
        // already been disabled at this point.
        if (!_state.SkillState.UsedCharActor.GetGoComboBuff(UsedBuff))
        {
            Debug.Log("使用するにはバフ( " + UsedBuff + " )が必要です。");
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
            yield break;
        }

        SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);
        _state.SkillState.UsedCharActor.SkillActive(true);
        _state.SkillState.actSkill.Col.enabled = false;

        EffectStart(_state, EffectState);

        _state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, true, true);

        // Users with the NonSpelMagicAbirity ability skip the loop effect and the variable cast
        // wait, and only the fixed CAST_SPEL_CAT_TIME wait below remains.
        if (!_state.SkillState.UsedCharActor.GetPassiveAbiritySave().NonSpelMagicAbirity())
        {
            float mag = _state.SkillState.UsedCharActor.GetPassiveAbiritySave().QuickSpelAbirity();
            // Example: LoopTime 2 and mag 0.5 give loopTime 1.0; at animation speed 2 the wait is
            // 1.0 / 2 = 0.5 s, provided 1.0 is at least CAST_SPEL_CAT_TIME. Below that threshold
            // no loop effect plays and no wait happens here.
            float loopTime = LoopTime * mag;
            if (loopTime >= CAST_SPEL_CAT_TIME)
            {
                EffectStart(_state, LoopEffectState, mag);

                CastSpellEffect(_state, _state.SkillState.UsedCharActor.GetAnimationSpeed(), mag);

                if ((loopTime / _state.SkillState.UsedCharActor.GetAnimationSpeed()) > 0)
                {
                    yield return new WaitForSeconds((loopTime / _state.SkillState.UsedCharActor.GetAnimationSpeed()));
                }
            }
        }

        // This fixed wait always runs, whether or not the variable cast wait above ran, and it is
        // also scaled by animation speed.
        yield return new WaitForSeconds(CAST_SPEL_CAT_TIME / _state.SkillState.UsedCharActor.GetAnimationSpeed());

        _state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true);

        CastSpellEnd(_state);

        // Wind-up between the attack animation and the hit, shortened at higher animation speeds.
        yield return new WaitForSeconds(AttackStartTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed());

        // The cost check comes only after the cast and wind-up waits. A cast can therefore play in
        // full and still be dropped here with no hit.
        if (!UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp))
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
            yield break;
        }

        SkillAttackStart(_state);

        // ExplodeHold is not scaled by animation speed, so the trigger stays active for the same
        // real time at any speed.
        yield return new WaitForSeconds(ExplodeHold);

        if (ExplodeSize > 0)
        {
            State.MySphereCollider.enabled = false;
        }

        // Brings the total time after the hit up to EndDelay / speed. Example: EndDelay 1, speed 1
        // and ExplodeHold 0.3 give 0.7 s more here, 1.0 s in total.
        yield return new WaitForSeconds(EndDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed() - ExplodeHold);

        // EndSkill is called on this path only when the AddBuff combo buff is present; the buff is
        // consumed when it is.
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            _state.SkillState.UsedCharActor.ReleaseComboBuffer(AddBuff);
            _state.SkillState.UsedCharActor.EndSkill();
        }

        _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
        _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
        ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
        yield break;
    }

    // スキル更新
    public override void UpdateSkill(SkillStateBase _state)
    {
    }

    // スキル判定が当たったときに呼ばれるメソッド
    public override void HitSkill(SkillStateBase _state, Collider _other, IActor _iactor)
    {
    }

    /// <summary>
    /// Called when the skill is cut off or started again. It always ends the motion, but it ends
    /// effects only if the hit has not happened yet.
    /// </summary>
    public override void ReleaseSkillAliment(SkillStateBase _state)
    {
        // スキル実行中の終了or同スキルの再実行
        EndMotion(_state);
        Skill_Shot_Point_Hit_State cState = _state as Skill_Shot_Point_Hit_State;
        if (!cState.AttackStartFlag)
        {
            EndEffect(_state);
        }
    }

    /// <summary>
    /// Returns false only for a non-player user; every other path stores a TargetPos, and
    /// TargetEnemy when one is chosen, and returns true. The player's current target comes first;
    /// breakable objects and treasure are ignored as targets. Next comes the nearest alive enemy
    /// within HitDist, and last a point straight ahead.
    /// </summary>
    public bool CheckRange(SkillStateBase _state, float _dist)
    {
        Skill_Shot_Point_Hit_State cState = _state as Skill_Shot_Point_Hit_State;
        ActorPlayer cPlayer = _state.SkillState.actSkill.UseChar as ActorPlayer;
        if (cPlayer == null)
        {
            return false;
        }

        // option1: しばらく最後にターゲットしたモンスターを狙う
        ActorEnemyBase cEnemy = cPlayer.TargetEnemy;
        if (cEnemy != null)
        {
            if (cEnemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Break_obj || cEnemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Treasure)
            {
                cEnemy = null;
            }
        }
        if (cEnemy == null)
        {
            // Passes HitDist squared, which fits a squared-distance search (5 becomes 25).
            ActorEnemy cNearestEnemy = ActorManager.GetNearestAliveEnemy(cPlayer.Trans.position, HitDist * HitDist);
            if(cNearestEnemy != null)
            {
                cState.TargetPos = cNearestEnemy.Trans.position;
                cState.TargetEnemy = cNearestEnemy;

                // Moves the skill object onto the target and sizes the trigger now. On the path
                // where the current target is kept, neither happens here, and SkillAttackStart
                // moves it later.
                if (ExplodeSize > 0)
                {
                    // 焦点を対象の足元にする
                    cState.SkillState.actSkill.Trans.position = cState.TargetPos;
                    cState.MySphereCollider.radius = ExplodeSize;
                }
                return true;
            }

            // ターゲットしてない
            // とりあえず前方に飛ばす
            Vector3 vFront = _state.SkillState.actSkill.Trans.rotation * Vector3.forward;
            // Flattening to the horizontal plane keeps the fallback point at the player's height
            // whatever the skill object's pitch.
            vFront.y = 0;
            vFront.Normalize();
            // 移動可能範囲まで補正
            Vector3 cPlayerPos = cPlayer.Trans.position;
            Vector3 cShotPos = vFront * HitDist;
            float avPer = SearchAvailableNavMeshPosition(cPlayerPos, cShotPos);
            // The NavMesh search gives a factor on the full shot vector. With HitDist 5, a factor
            // of 0.6 puts the point 3 units ahead.
            cState.TargetPos = cPlayerPos + cShotPos * avPer;
            cState.TargetEnemy = null;
            return true;
        }
        Vector3 cEnemyPos = cEnemy.Trans.position;
        // option2: 指定した距離以内にいなかったら別の対象を探す
        Vector3 vDist = cPlayer.Trans.position - cEnemyPos;
        // Compares squared lengths. With _dist 5, an enemy 6 units away gives 36 > 25 and is
        // treated as out of range.
        float dist = _dist * _dist;
        float cur_dist = vDist.sqrMagnitude;
        // モンスターが射程外にいる
        if (cur_dist > dist)
        {
            ActorEnemy cNearestEnemy = ActorManager.GetNearestAliveEnemy(cPlayer.Trans.position, HitDist * HitDist);
            if (cNearestEnemy != null)
            {
                cState.TargetPos = cNearestEnemy.Trans.position;
                cState.TargetEnemy = cNearestEnemy;

                if (ExplodeSize > 0)
                {
                    // 焦点を対象の足元にする
                    cState.SkillState.actSkill.Trans.position = cState.TargetPos;
                    cState.MySphereCollider.radius = ExplodeSize;
                }
                return true;
            }

            Vector3 vFront = _state.SkillState.actSkill.Trans.rotation * Vector3.forward;
            vFront.y = 0;
            vFront.Normalize();
            Vector3 cPlayerPos = cPlayer.Trans.position;
            Vector3 cShotPos = vFront * HitDist;
            float avPer = SearchAvailableNavMeshPosition(cPlayerPos, cShotPos);
            cState.TargetPos = cPlayerPos + cShotPos * avPer;
            cState.TargetEnemy = null;
            return true;
        }
        // The current target is in range, so it is kept as is.
        cState.TargetPos = cEnemyPos;
        cState.TargetEnemy = cEnemy;

        return true;
    }

    /// <summary>
    /// Resolves the strike. With an enemy, it passes that enemy's collider to the skill
    /// definition's HitSkill as a direct hit. Without one, it plays only the hit effect at
    /// TargetPos. Setting AttackStartFlag here stops ReleaseSkillAliment from ending effects after
    /// the hit.
    /// </summary>
    public void SkillAttackStart(SkillStateBase _state)
    {
        Skill_Shot_Point_Hit_State cState = _state as Skill_Shot_Point_Hit_State;
        if (cState.MySphereCollider != null)
        {
            // Turning the trigger off before turning it on again below makes the explosion
            // register as a new activation.
            cState.MySphereCollider.enabled = false;
        }
        cState.AttackStartFlag = true;

        if (cState.TargetEnemy != null)
        {
            _state.SkillState.actSkill.PlaySkillDef.HitSkill(_state.SkillState, cState.TargetEnemy.Col);
        }
        else
        {
            string effName = _state.SkillState.actSkill.PlaySkillDef.HitEfectiveName;
            // Effect with zero delay and a speed factor of 1, so animation speed does not change
            // it.
            EffectDelay(_state, cState.TargetPos, _state.SkillState.actSkill.Trans.rotation, effName, 0.0f, 1.0f);
        }

        // -----スキル動作
        if (ExplodeSize > 0)
        {
            // 焦点を対象の足元にする
            cState.SkillState.actSkill.Trans.position = cState.TargetPos;
            cState.MySphereCollider.enabled = true;
            EffectStart(_state, ExplodeEffect);
        }

        cState.AttackEndFlag = true;

        // 効果音
        ActiveSkill(_state.SkillState);
    }

    /// <summary>
    /// One half of a two-flag handshake with EndMotion. Whichever of the two runs second stops the
    /// effects and destroys the skill, and repeat calls return early.
    /// </summary>
    private void EndEffect(SkillStateBase _state)
    {
        Skill_Shot_Point_Hit_State cState = _state as Skill_Shot_Point_Hit_State;
        if (cState.EffectEndFlag)
        {
            return;
        }
        cState.EffectEndFlag = true;
        _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);

        if (cState.MotionEndFlag)
        {
            StopEffect(_state);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
        }
    }

    /// <summary>
    /// Sets ReleaseFlag on every call, even when the motion has already ended. EndSkill and
    /// SkillActive(false) run only once.
    /// </summary>
    private void EndMotion(SkillStateBase _state)
    {
        Skill_Shot_Point_Hit_State cState = _state as Skill_Shot_Point_Hit_State;
        cState.ReleaseFlag = true;
        if (cState.MotionEndFlag)
        {
            return;
        }
        cState.MotionEndFlag = true;

        _state.SkillState.UsedCharActor.EndSkill();
        _state.SkillState.UsedCharActor.SkillActive(false);

        if (cState.EffectEndFlag)
        {
            StopEffect(_state);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0.0f);
        }

    }

    // 指定したエフェクトデータを全てスタート
    public void EffectStart(SkillStateBase _state, SkillEffectState[] _eff, float _magni = 1.0f)
    {
        Skill_Shot_Point_Hit_State cState = _state as Skill_Shot_Point_Hit_State;
        if (_eff == null)
        {
            return;
        }

        float anim_speed = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        for (int i = 0; i < _eff.Length; i++)
        {
            // 親のオフセットと本体のオフセットの合成
            Vector3 newOffset;
            // ParentNumber 0 places the effect relative to the skill object's local position; any
            // other value uses only the rotated offset.
            if (_eff[i].ParentNumber == 0)
            {
                newOffset = cState.SkillState.actSkill.Trans.localPosition;
            }
            else
            {
                newOffset = Vector3.zero;
            }
            // Example: local position (0,1,0), offset (0,0,2) and a 90° turn about up give a
            // rotated offset of (2,0,0) and a result of (2,1,2).
            Vector3 effOffset = cState.SkillState.actSkill.Trans.rotation * _eff[i].Offset;
            newOffset += effOffset;

            // エフェクトのスタート
            EffectDelay(_state, newOffset, _state.SkillState.actSkill.Trans.rotation, _eff[i].Name, _eff[i].Timing * _magni, anim_speed);
        }
    }

    // その汎用性がどのスキルでどのように使われているのか
    public override void SetGeneral(SkillState _state, SkillGeneralType _general)
    {
        // DB values are stored in thousandths. A General2 of 5000 becomes HitDist 5.0. Each type
        // reads different General slots, and every AddPassive entry gets the same values.
        switch (_general)
        {
            case SkillGeneralType.NONE:
                break;
            case SkillGeneralType.HIT_TARGET_BUFF_RANGE:
                HitDist = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
                ExplodeSize = _state.SkillStateData.SkillDBData.General5 / 1000.0f;
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaProb = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General4 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General7 / 1000.0f;
                }
                break;
            // This type leaves HitDist at its current value.
            case SkillGeneralType.AUTO_HP_HEAL:
                ExplodeSize = _state.SkillStateData.SkillDBData.General5 / 1000.0f;
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaProb = _state.SkillStateData.SkillDBData.General1 / 1000.0f;
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral2 = SkillDefine.RejenePowerCal(_state, _state.SkillStateData.SkillDBData.General4 / 1000.0f);
                }
                break;
            case SkillGeneralType.POISON:
                HitDist = _state.SkillStateData.SkillDBData.General2 / 1000.0f;
                ExplodeSize = _state.SkillStateData.SkillDBData.General7 / 1000.0f;
                for (int i = 0; i < GetAddPassive.Length; i++)
                {
                    GetAddPassive[i].AddPaProb = _state.SkillStateData.SkillDBData.General3 / 1000.0f;
                    GetAddPassive[i].AddPaLifeTime = _state.SkillStateData.SkillDBData.General4 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral1 = _state.SkillStateData.SkillDBData.General5 / 1000.0f;
                    GetAddPassive[i].AddPaGeneral2 = SkillDefine.RejenePowerCal(_state, _state.SkillStateData.SkillDBData.General6 / 1000.0f);
                }
                break;
            // An unhandled type only logs and changes nothing.
            default:
                Debug.Log("<color=yellow> DBに対応していません。:" + _general + " </color>");
                break;
        }
    }

    public void SetParameter(SkillState _state)
    {
        // Same thousandths scale: a Loop of 1500 gives a LoopTime of 1.5 s.
        LoopTime = _state.SkillStateData.SkillDBData.Loop / 1000.0f;
    }

    /// <summary>
    /// アセットバンドルに含まれているパーティクルの名前をリストで返す関数
    /// </summary>
    /// <returns></returns>
    public override System.Collections.Generic.List<string> GetSkillEffectName()
    {
        // Names come in the order cast, loop, explode. All three arrays must be non-null, since
        // their lengths are read for the capacity.
        System.Collections.Generic.List<string> effectList = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<SkillEffectState> tmpList = new System.Collections.Generic.List<SkillEffectState>(EffectState.Length + LoopEffectState.Length + ExplodeEffect.Length);
        tmpList.AddRange(EffectState);
        tmpList.AddRange(LoopEffectState);
        tmpList.AddRange(ExplodeEffect);

        foreach (SkillEffectState eff in tmpList)
        {
            effectList.Add(eff.Name);
        }
        return effectList;
    }

    /// <summary>
    /// アセットバンドルに含まれているパーティクルの名前をリストで返す関数
    /// </summary>
    /// <returns></returns>
    public override System.Collections.Generic.List<string> GetPassiveEffectName(string _skillID)
    {
        System.Collections.Generic.List<string> effectList = new System.Collections.Generic.List<string>();

        // Adds two names per passive entry, the activate effect and then the keep effect.
        foreach (AddPassiveAbirityState eff in GetAddPassive)
        {
            // 自分だけ得られる
            {
                effectList.Add(eff.AddPaActivateEffect);
                effectList.Add(eff.AddPaKeepEffect);
            }
        }

        return effectList;
    }
}

/// <summary>
/// Per-use data for Skill_Shot_Point_Hit. CheckRange fills the target fields, the end flags drive
/// the EndMotion/EndEffect handshake, and AttackEndFlag is set right after the hit in
/// SkillAttackStart.
/// </summary>
public class Skill_Shot_Point_Hit_State : SkillStateBase
{
    // このスキルで利用するパラメータや変数が入っていれば書く

    // 当たり判定
    public SphereCollider MySphereCollider
    {
        set;
        get;
    }
    // ベースとなる当たり判定の中心場所
    public Vector3 TargetPos
    {
        set;
        get;
    }
    public ActorEnemyBase TargetEnemy
    {
        set;
        get;
    }


    // アニメーションが終了しているか
    public bool MotionEndFlag
    {
        set;
        get;
    }
    // エフェクトが終了しているか
    public bool EffectEndFlag
    {
        set;
        get;
    }
    // 攻撃判定が開始か終了か(over2で使用)
    public bool AttackEndFlag
    {
        set;
        get;
    }
}
