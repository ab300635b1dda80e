/*
 * Base ScriptableObject for skills: subclasses implement the lifecycle hooks (state creation,
 * start coroutine, per-frame update, hit, passive release), and the shared helpers here cover
 * combo-buff gating, cost and recast, copying database values into the skill's PlaySkillDef,
 * movement clamping, delayed effect spawning, SE and voice forwarding, passive application with
 * chained entries, and trap bookkeeping. Per-use data travels in the SkillStateBase or SkillState
 * passed to each method. Spawned effect IDs are added to that state's EffectIdSave list, and the
 * StopEffect overloads can only destroy IDs already in that list. The asset itself holds
 * serialized configuration plus the two chant effect IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using NORVIRIX;

public abstract class SkillBase : ScriptableObject
{
    /// <summary>
    /// 魔法チャンター遅延
    /// </summary>
    public const float CAST_SPEL_CAT_TIME = 0.1f;
    // 魔法チャンター開始SE名
    private const string CAST_BLACK_SPELL_SE_NAME       = "Ability_AA_Cast";
    // 魔法チャンター開始SE名
    private const string CAST_WHITE_SPELL_SE_NAME       = "Battle_AA_LightCast";

    /// <summary>
    /// Combo buff that ComboBuffCheck requires from the user and then consumes.
    /// </summary>
    [SerializeField]
    public ActorCharComboStatusAilment.STATUS_KIND UsedBuff;
    /// <summary>
    /// When not NONE, StartAttackAnim plays the combo animation selected by this buff instead of
    /// the named motion.
    /// </summary>
    [SerializeField]
    public ActorCharComboStatusAilment.STATUS_KIND AddBuff;

    /// <summary>
    /// スキルフラグ
    /// true:スキルは黒魔法（属性がarkなど）
    /// false:スキルは白魔法（属性がheroなど）
    /// </summary>
    [SerializeField]
    public bool BenignMagicFlag;

    /// <summary>
    /// Passive entries used when the skill is not used by an enemy; PassiveEffect matches them by
    /// Timing, and CHAIN entries refer to other entries by index in this array.
    /// </summary>
    [SerializeField]
    public AddPassiveAbirityState[] AddPassive = null;


    /// <summary>
    /// 詠唱SE再生ID
    /// </summary>
    private int CastSpelStrID;

    /// <summary>
    /// 詠唱SE再生ループID
    /// </summary>
    private int CastSpelLopID;

    public AddPassiveAbirityState[] GetAddPassive
    {
        get{ return AddPassive; }
        set { AddPassive = value;}
    }

    /// <summary>
    /// Enemy-used skills take their passive list from the SkillState, so the same asset can carry
    /// different passives per enemy use; every passive loop below goes through this method.
    /// </summary>
    public AddPassiveAbirityState[] GetAddPassiveWithState(SkillStateBase _state)
    {
        if (_state.SkillState.IsUseEnemy)
        {
            return _state.SkillState.AddPassive;
        }
        else
        {
            return GetAddPassive;
        }
    }

    //コンボバフ判定
    public bool ComboBuffCheck(SkillStateBase _state)
    {
        // The skill is cancelled only when all three hold: the user lacks the buff, play is not
        // co-op, and this is the local copy.
        if (!_state.SkillState.UsedCharActor.GetGoComboBuff(this.UsedBuff) &&
            !FFO.IsCoopPlay &&
            _state.SkillState.IsLocal)
        {//発動できない
            // Tear-down runs in this order: end the skill, release the object and the ID
            // registered under the view ID, destroy the skill, and force-end it on a player.
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
        
            if (_state.SkillState.UsedCharActor is ActorPlayer)
            {
                ((ActorPlayer)_state.SkillState.UsedCharActor).ForceEndSkill();
            }
            return false;
        }
        else
        {
            // Reached in every other case, including co-op and non-local copies, so the buff is
            // released even when the user had none.
            _state.SkillState.UsedCharActor.ReleaseComboBuffer(this.UsedBuff);
        }
        return true;
    }

    #region Abstract Method

    /// <summary>
    /// スキルを生成する前に呼ばれる
    /// </summary>
    public abstract SkillStateBase GenerateStateInstance (SkillState _state);

    /// <summary>
    /// スキルが発動した時に1度呼ばれる
    /// </summary>
    public abstract System.Collections.IEnumerator StartSkillCR (SkillStateBase _state);

    /// <summary>
    /// スキルが発動している間毎フレーム呼ばれる
    /// </summary>
    public abstract void UpdateSkill (SkillStateBase _state);

    /// <summary>
    /// 当たり判定
    /// </summary>
    public abstract void HitSkill(SkillStateBase _state, Collider _other, IActor _actor);

    /// <summary>
    /// スキルで付与したパッシブを消す
    /// </summary>
    /// <param name="_state"></param>
    public abstract void ReleaseSkillAliment(SkillStateBase _state);
    #endregion


    /// <summary>
    /// Default does nothing; only subclasses that need physics-step work override it.
    /// </summary>
    public virtual void FixedUpdateSkill(SkillStateBase _state)
    {
        return;
    }

    /// <summary>
    /// 連撃の発動タイミング取得
    /// </summary>
    public virtual ActorSkill GetNexSkill()
    {
        return null;
    }

    /// <summary>
    /// スキル発動時の共通エフェクト
    /// </summary>
    /// <param name="_state"></param>
    /// <param name="_point"></param>
    public void SkillActiveEffect(SkillStateBase _state, float _point)
    {
        // スキル名表示
        if (_state.SkillState.IsLocal)
        {
            var SkStatData = _state;
            if (SkStatData.SkillDBData != null)
            {
                InGameHUDSkillNamePrint.SkillNamePrint(SkStatData.SkillDBData.name);
            }
        }

        // スキル発動時のボイス再生
        ActivePlayVoiceSkill(_state.SkillState, SkillVoiceStateType.SKILL);

        // The common start effect is spawned at the user's position and rotation only when _point
        // is positive, at the user's animation speed.
        if (_point > 0) { EffectDelay(_state, _state.SkillState.actSkill.UseChar.GetTrans().position, _state.SkillState.actSkill.UseChar.GetTrans().rotation, "eff_skill_start", 0f, _state.SkillState.actSkill.UseChar.GetAnimationSpeed()); };
    }



    /// <summary>
    /// スキル利用時に消費物を消費する処理
    /// </summary>
    /// <param name="_state"></param>
    /// <param name="_point"></param>
    public bool UsedPrice(SkillStateBase _state, float _point)
    {
        // Child skills cost nothing and return true without setting a recast or playing the
        // attack-end animation.
        if (_state.SkillState.actSkill.IsCreateChild) { return true; };

        // チュートリアルMPを消費しないチェック
        if (IngameTutorialManager.IsTutorial)
        {
            // In the tutorial the cost is zeroed but SkillUsedPrice is still called, so recast
            // still follows its result.
            _point = 0f;
        }

        // MP消費
        bool result = _state.SkillState.UsedCharActor.SkillUsedPrice(_point);

        // リキャストIDセット
        if (result)
        {
            // Recast is the defined time scaled by the quick-recast rate, e.g. 10 s × 0.8 = 8 s;
            // the attack-end animation below runs whether or not the price was paid.
            int _sId = _state.SkillState.actSkill.SkillIndex;
            float _quikRate = _state.SkillState.UsedCharActor.GetPassiveAbiritySave().QuickRecastAbirity();
            float _recast = _state.SkillState.actSkill.PlaySkillDef.RecastTime;
            _state.SkillState.UsedCharActor.SkillRecast(_sId , _recast * _quikRate);
        }
        // 攻撃終了のアニメーションを発動する
        _state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", false , false);
        return result;
    }
    

    /// <summary>
    /// Returns 0 for child skills or when no database row is attached, otherwise that row's
    /// Pattern.
    /// </summary>
    public int GetSkillDBPattern<T>(T _state)
    {

        SkillStateBase stateBase = _state as SkillStateBase;
        int DBPattern = 0;
        if (!stateBase.SkillState.actSkill.IsCreateChild && stateBase.SkillState.SkillStateData.SkillDBData != null)
        {
            DBPattern = stateBase.SkillState.SkillStateData.SkillDBData.Pattern;
        }
        return DBPattern;
    }

    /// <summary>
    /// Loads the skill's database row and writes its values into PlaySkillDef in place, so later
    /// reads of PlaySkillDef see database values scaled to game units.
    /// </summary>
    public SkillStateBase SetSkillDB<T>(T _state)
    {
        SkillStateBase stateBase = _state as SkillStateBase;
        stateBase.SkillDBData = DataSocket.Instance.GetSkillDataByID(stateBase.SkillState.actSkill.SkillID);

        // With no database row, the existing hate coefficients are scaled by (1 +
        // HateControlAbirity/100); e.g. 2 with ability 25 gives 2 + 2×0.25 = 2.5. The write-back
        // is in place, so a second call scales again (2.5 becomes 3.125).
        if (stateBase.SkillDBData == null)
        {
            float _hateC = stateBase.SkillState.UsedCharActor.GetPassiveAbiritySave().HateControlAbirity() / 100f;
            float _hC = stateBase.SkillState.actSkill.PlaySkillDef.ActionHateCoefficient;
            _hC += (_hC * _hateC);
            // A coefficient of zero or less, e.g. ability −100 turning 2 into 0, is replaced with
            // 0.1.
            if (_hC <= 0)
            {
                _hC = CAST_SPEL_CAT_TIME;
            }
            stateBase.SkillState.actSkill.PlaySkillDef.ActionHateCoefficient = _hC;
            _hC = stateBase.SkillState.actSkill.PlaySkillDef.DamegeHateCoefficient;
            _hC += (_hC * _hateC);
            if (_hC <= 0)
            {
                _hC = CAST_SPEL_CAT_TIME;
            }
            stateBase.SkillState.actSkill.PlaySkillDef.DamegeHateCoefficient = _hC;

            return stateBase;
        }


        // 子スキルの時の設定
        if(stateBase.SkillState.actSkill.IsCreateChild)
        {
            // Child skills take type, dependency and power from the row but zero MP and all hate
            // values; the offensive type is not set on this path.
            stateBase.SkillState.actSkill.PlaySkillDef.SetSkillType(stateBase.SkillState.actSkill, (UserType)stateBase.SkillDBData.element);
            if (!stateBase.SkillState.actSkill.PlaySkillDef.DbTypeNotUsedFlag)
            {
                stateBase.SkillState.actSkill.PlaySkillDef.SetDependState(stateBase.SkillState.actSkill, (SkillDependState)stateBase.SkillDBData.SOorigin);
                stateBase.SkillState.actSkill.PlaySkillDef.Power = stateBase.SkillDBData.attack / 1000f;
            }
            stateBase.SkillState.actSkill.PlaySkillDef.UsedMp = 0f;
            stateBase.SkillState.actSkill.PlaySkillDef.RecastTime = stateBase.SkillDBData.Recast / 1000f;
            stateBase.SkillState.actSkill.PlaySkillDef.ActionHate = 0f;
            stateBase.SkillState.actSkill.PlaySkillDef.ActionHateCoefficient = 0f;
            stateBase.SkillState.actSkill.PlaySkillDef.DamegeHateCoefficient = 0f;
            stateBase.SkillState.actSkill.PlaySkillDef.SkillKind = (SkillDefine.SkillAttackKind)stateBase.SkillDBData.Category;
            stateBase.SkillState.actSkill.PlaySkillDef.ABType = stateBase.SkillDBData.ABType;
            return stateBase;
        }

        // スキルデータ登録
        stateBase.SkillState.actSkill.PlaySkillDef.SetSkillType(stateBase.SkillState.actSkill, (UserType)stateBase.SkillDBData.element);
        // When DbTypeNotUsedFlag is set, the asset keeps its own offensive type, dependency and
        // power and only the costs and hate come from the row.
        if (!stateBase.SkillState.actSkill.PlaySkillDef.DbTypeNotUsedFlag)
        {
            stateBase.SkillState.actSkill.PlaySkillDef.SetOffensiveType(stateBase.SkillState.actSkill, (SkillOffensiveType)stateBase.SkillDBData.SOType);
            stateBase.SkillState.actSkill.PlaySkillDef.SetDependState(stateBase.SkillState.actSkill, (SkillDependState)stateBase.SkillDBData.SOorigin);
            stateBase.SkillState.actSkill.PlaySkillDef.Power = stateBase.SkillDBData.attack / 1000f;
        }
        // Database values are stored in thousandths: mp 1500 becomes 1.5, Recast 8000 becomes 8
        // seconds.
        stateBase.SkillState.actSkill.PlaySkillDef.UsedMp = stateBase.SkillDBData.mp / 1000f;
        stateBase.SkillState.actSkill.PlaySkillDef.RecastTime = stateBase.SkillDBData.Recast / 1000f;
        stateBase.SkillState.actSkill.PlaySkillDef.ActionHate = stateBase.SkillDBData.ActionHate / 1000f;

        // Same scaling and 0.1 floor as the no-row path, but starting from the row's values, e.g.
        // 2000/1000 = 2, then 2.5 with ability 25.
        float _newHateC = stateBase.SkillState.UsedCharActor.GetPassiveAbiritySave().HateControlAbirity() / 100f;
        float _hC1 = stateBase.SkillDBData.ActionHateCoefficient / 1000f;
        _hC1 += (_hC1 * _newHateC);
        if (_hC1 <= 0)
        {
            _hC1 = CAST_SPEL_CAT_TIME;
        }
        stateBase.SkillState.actSkill.PlaySkillDef.ActionHateCoefficient = _hC1;
        _hC1 = stateBase.SkillDBData.DamegeHateCoefficient / 1000f;
        _hC1 += (_hC1 * _newHateC);
        if (_hC1 <= 0)
        {
            _hC1 = CAST_SPEL_CAT_TIME;
        }
        stateBase.SkillState.actSkill.PlaySkillDef.DamegeHateCoefficient = _hC1;

        stateBase.SkillState.actSkill.PlaySkillDef.SkillKind = (SkillDefine.SkillAttackKind)stateBase.SkillDBData.Category;

        return stateBase;
    }

    public void StartAttackAnim(SkillStateBase _state, string _PlayMotionName)
    {
        if (this.AddBuff != ActorCharComboStatusAilment.STATUS_KIND.NONE)
        {//コンボバフ
            // The animator's ComboID is the buff's enum value minus one, e.g. value 3 sets ComboID
            // 2, before the ComboAttack trigger fires.
            _state.SkillState.UsedCharActor.GetMyAnimator().SetInteger("ComboID", ((int)AddBuff) - 1);
            _state.SkillState.UsedCharActor.GetMyAnimator().SetTrigger("ComboAttack");
        }
        else
        {
            _state.SkillState.UsedCharActor.AnimationPlay(_PlayMotionName, true, true);
        }
    }

    /// <summary>
    /// Child skills and states without an ActorSkill leave the user's invincibility unchanged.
    /// </summary>
    public virtual void SetInvincible(SkillStateBase _state, bool _isActive)
    {
        if (_state.SkillState.actSkill != null && !_state.SkillState.actSkill.IsChildSkill)
        {
            _state.SkillState.UsedCharActor.SkillInvincible(_isActive);
        }
    }

    /// <summary>
    /// スキル再生時の共通要素
    /// </summary>
    /// <param name="_state"></param>
    public virtual void SetGeneral(SkillState _state, SkillGeneralType _general)
    {
    }

    /// <summary>
    /// 指定した移動量が移動可能かナビメッシュを調べる
    /// </summary>
    /// <param name="_origin">使用者の座標</param>
    /// <param name="_targetVector">n移動座標</param>
    /// <returns>移動距離割合</returns>
    public float SearchAvailableNavMeshPosition(Vector3 _origin, Vector3 _targetVector)
    {
        NavMeshHit _navMeshhit;
        // Walks along the move in 5% steps and returns the first fraction at which no NavMesh
        // point lies within 0.1 units of the sample; e.g. if samples pass up to 0.30 and fail at
        // 0.35, it returns 0.35. If every step passes, the loop stops once the fraction goes past
        // 1.
        float posMagni = 0f;
        bool checkPosBool = true;
        while (checkPosBool)
        {
            posMagni += 0.05f;
            if (posMagni > 1f) { break; }
            checkPosBool = NavMesh.SamplePosition((_origin + (_targetVector * posMagni)), out _navMeshhit, 0.1f, NavMesh.AllAreas);
        }
        return posMagni;
    }

    /// <summary>
    /// 指定した移動量が移動可能かレイキャストで調べる　Wall用
    /// </summary>
    /// <param name="_origin">使用者の座標</param>
    /// <param name="_targetVector">移動座標</param>
    /// <returns>移動距離割合</returns>
    public float SearchAvailableColPosition(Vector3 _origin, Vector3 _targetVector)
    {
        // Returns 1 when no wall blocks the move; otherwise the fraction of the move that stops 1
        // unit short of the wall, clamped to 0 through 1.
        float posMagni = 1f;
        // _targetVector is the move from _origin, as in SearchAvailableNavMeshPosition.
        _targetVector += _origin;
        _targetVector.y = _origin.y;
        RaycastHit _raycastHit;
        Vector3 distVec = _targetVector - _origin;
        distVec.Normalize();
        // The cast length is the distance between the two points, as in the enemy variant.
        float _distance = Vector3.Distance(_targetVector, _origin);
        int _mask = LayerMask.GetMask("AttackWall");
        // Only colliders on the AttackWall layer are tested, within the length of the flattened
        // move.
        if (Physics.Raycast(_origin, distVec, out _raycastHit, _distance, _mask))
        {
            // E.g. move length 10 with a hit 6 units away gives (6−1)/10 = 0.5; a hit closer than
            // 1 unit gives 0.
            float _pos = Vector3.Distance(_raycastHit.point, _origin) - 1f;
            if (_pos < 0) { _pos = 0; } else if (_pos > _distance) { _pos = _distance; }
            posMagni = _pos / _distance;
        }

        return posMagni;
    }
        
    /// <summary>
    /// 指定した移動量が移動可能かレイキャストで調べる　Enemy用
    /// </summary>
    /// <param name="_origin">使用者の座標</param>
    /// <param name="_targetVector">移動座標</param>
    /// <returns>移動距離割合</returns>
    public float SearchAvailableEnemyPosition(Vector3 _origin, Vector3 _targetVector, IActor _actor)
    {
        // Returns −1 when there is no enemy actor or the enemy is a ZAKO unit, so callers must
        // treat a negative result as "no clamp" rather than as a fraction.
        if (_actor == null || _actor.GetActorEnemyBase == null) { return -1f; }
        ActorEnemyBase enemyActor = _actor.GetActorEnemyBase;
        if (enemyActor == null || enemyActor.UnitBase == ActorEnemyBase.UnitBaseType.ZAKO) { return -1f; }

        float posMagni = 1f;
        // Unlike the wall variant, _targetVector is treated here as a point, flattened to the
        // origin's height.
        _targetVector.y = _origin.y;
        RaycastHit _raycastHit;
        Vector3 distVec = _targetVector - _origin;
        distVec.Normalize();
        float _distance = Vector3.Distance(_targetVector, _origin);
        int _mask = LayerMask.GetMask("Enemy");
        // The ray starts at world height 1, while the hit distance is still measured from the
        // original origin.
        Vector3 newOrigin = _origin;
        // 地面がめり込むパターンがあるので少し位置を上げる
        newOrigin.y = 1f;
        if (Physics.Raycast(newOrigin, distVec, out _raycastHit, _distance, _mask))
        {
            // Stops 1.5 units short of the enemy; e.g. length 8 with a hit 5 units away gives
            // (5−1.5)/8 = 0.4375.
            float _pos = Vector3.Distance(_raycastHit.point, _origin) - 1.5f;
            if (_pos < 0) { _pos = 0; } else if (_pos > _distance) { _pos = _distance; }
            posMagni = _pos / _distance;
        }

        return posMagni;
    }

        
    // Skillで使われるエフェクト関数
    public void CastSpellEffect(SkillStateBase _state , float _animSpd , float _magni)
    {
        Vector3 _owner = _state.SkillState.actSkill.Trans.position;

        Vector3 _targetPos = Vector3.zero;
        Quaternion _rot = _state.SkillState.actSkill.Trans.rotation;
        _targetPos = _rot * (new Vector3(0.0f, 0.0f, 0.0f));
        _owner += _targetPos;

        string _strName = "eff_magic_chant_lp";
        string _lopName = "eff_magic_chant_st";
        string _sseName = CAST_WHITE_SPELL_SE_NAME;

        // The same flag selects the SE in CastSpellEnd, so both methods must agree for the stop
        // call to target the SE started here.
        if (this.BenignMagicFlag)
        {
            _strName = "eff_skill_kuroma_dmg_tame_st";
            _lopName = "eff_skill_kuroma_dmg_tame_lp";
            _sseName = CAST_BLACK_SPELL_SE_NAME;
        }

        // The two IDs live on this asset, so each call replaces the IDs that the next CastSpellEnd
        // stops; the second effect waits 0.25 × _magni seconds.
        CastSpelStrID = EffectDelay(_state , _owner, _rot, _strName, 0f * _magni, _animSpd);
        CastSpelLopID = EffectDelay(_state , _owner, _rot, _lopName, 0.25f * _magni, _animSpd);

        // 詠唱開始SEを鳴らす
        PlaySeSkill(_state.SkillState, _sseName, 0f, 0f);
    }

    public void CastSpellEnd(SkillStateBase _state)
    {
        string _sseName;

        if (this.BenignMagicFlag)
        {
            _sseName = CAST_BLACK_SPELL_SE_NAME;
        }
        else
        {
            _sseName = CAST_WHITE_SPELL_SE_NAME;
        }

        // 詠唱SEを止める
        StopSeSkill(_state.SkillState, _sseName);

        // Only IDs already added to EffectIdSave are destroyed, so an effect still waiting out its
        // delay is not stopped here.
        StopEffect(_state, CastSpelStrID);
        StopEffect(_state, CastSpelLopID);
    }
        

    /// <summary>
    /// The view ID is allocated before the coroutine starts, so the caller gets it at once; the
    /// coroutine releases it again on every early-exit path.
    /// </summary>
    public int EffectDelay(SkillStateBase _state, Vector3 _pos, Quaternion _rot, string _name, float _delay, float _animSpd, ActorPlayer _parent = null, int _num = -1)
    {
        int viewid = ActorEffectManager.AllocateSpawnEffectID(_name);

        CoroutineManager.StartCR(StartSkillCR(_state , _pos, _rot, _name, _delay, _animSpd, _parent, _num, viewid));

        return viewid;
    }

    /// <summary>
    /// Same flow as the position overload, but the coroutine reads the transform's position and
    /// rotation only after the delay.
    /// </summary>
    public int EffectDelay(SkillStateBase _state, Transform _trans, string _name, float _delay, float _animSpd, ActorPlayer _parent = null, int _num = -1)
    {
        int viewid = ActorEffectManager.AllocateSpawnEffectID(_name);

        CoroutineManager.StartCR(StartSkillCR(_state, _trans, _name, _delay, _animSpd, _parent, _num, viewid));

        return viewid;
    }

    /// <summary>
    /// Spawns one effect after an optional delay and records its ID in the state so StopEffect can
    /// later destroy it.
    /// </summary>
    public IEnumerator StartSkillCR(SkillStateBase _state, Vector3 _pos, Quaternion _rot, string _name, float _delay, float _animSpd = 1f, ActorPlayer _parent = null, int _num = -1, int _viewID = -1)
    {
        // The wait is scaled by animation speed, e.g. 0.25 s at speed 0.5 waits 0.5 s; no wait at
        // all when the delay is zero.
        if(_delay > 0f)
        {
            yield return new WaitForSeconds(_delay / _animSpd);
        }
        
        // Aborts and frees the ID when the skill has ended during the wait.
        if(_state.SkillState.actSkill == null)
        {
            if (_viewID != -1)
            {
                ActorEffectManager.UnAllocateSpawnEffectID(_viewID);
            }
            yield break;
        }

        // A parent index without a parent player cannot be attached, so the effect is dropped.
        if(_num != -1 && _parent == null)
        {
            if (_viewID != -1)
            {
                ActorEffectManager.UnAllocateSpawnEffectID(_viewID);
            }
            yield break;
        }

        // A skill flagged for destruction also drops the pending effect.
        if (_state.SkillState.SkillDestroyFlag)
        {
            if (_viewID != -1)
            {
                ActorEffectManager.UnAllocateSpawnEffectID(_viewID);
            }
            yield break;
        }

        // This overload always spawns as a local effect.
        bool isLocalEff = true;
        Debug.Log("<color=yellow> effect:" + _name + " </color>");
        ActorEffectManager.SpawnEffectNonDelay(_pos, _rot, _name, _animSpd, _parent, _num, isLocalEff, _viewID);
        // Recorded before the null re-check so that the StopEffect call below can find it.
        _state.EffectIdSave.Add(_viewID);

        // Covers the skill ending between spawn and this check: the effect is destroyed and its ID
        // freed.
        if (_state.SkillState.actSkill == null)
        {
            StopEffect(_state, _viewID);
            ActorEffectManager.UnAllocateSpawnEffectID(_viewID);
        }

        yield break;
    }

    public IEnumerator StartSkillCR(SkillStateBase _state, Transform _trans, string _name, float _delay, float _animSpd, ActorPlayer _parent = null, int _num = -1, int _viewID = -1)
    {
        // Here the delay is not scaled by animation speed.
        yield return new WaitForSeconds(_delay);
        
        if(_state.SkillState.actSkill == null)
        {
            if (_viewID != -1)
            {
                ActorEffectManager.UnAllocateSpawnEffectID(_viewID);
            }
            yield break;
        }

        if (_num != -1 && _parent == null)
        {
            if (_viewID != -1)
            {
                ActorEffectManager.UnAllocateSpawnEffectID(_viewID);
            }
            yield break;
        }

        // The effect is marked local only when the user is a player whose PhotonView belongs to
        // this client.
        bool isLocalEff = false;
        ActorPlayer act = _state.SkillState.UsedCharActor.GetActorPlayer;
        if (act != null && act.PView.isMine)
        {
            isLocalEff = true;
        }

        // Position and rotation are read now, so the effect appears wherever the transform is
        // after the delay.
        ActorEffectManager.SpawnEffect(_trans.position, _trans.rotation, _name, 0f, _animSpd, _parent, _num, isLocalEff, _viewID);
        _state.EffectIdSave.Add(_viewID);

        //１・生成した直後にスキル終了した場合を回避
        if (_state.SkillState.actSkill == null)
        {
            StopEffect(_state, _viewID);
            ActorEffectManager.UnAllocateSpawnEffectID(_viewID);
        }

        yield break;
    }
    
    /// <summary>
    /// Destroys every recorded effect; the list is not cleared, so its IDs remain recorded.
    /// </summary>
    public void StopEffect(SkillStateBase _state)
    {   
        foreach(var effectId in _state.EffectIdSave)
        {
            ActorEffectManager.DestroyEffect(effectId);
        }
    }

    /// <summary>
    /// Destroys the ID only if it was recorded, stopping at the first match.
    /// </summary>
    public void StopEffect(SkillStateBase _state, int _id)
    {
        foreach(var effectId in _state.EffectIdSave)
        {
            if(effectId == _id)
            {
                ActorEffectManager.DestroyEffect(effectId);
                break;
            }
        }

    }

    /// <summary>
    /// Enemy-parent variant: no ID is allocated up front and nothing is returned; the spawn call's
    /// own result is recorded instead.
    /// </summary>
    public void EffectDelay(SkillStateBase _state, Vector3 _pos, Quaternion _rot, string _name, float _delay, float _animSpd, ActorEnemy _parent, int _num = -1)
    {
        CoroutineManager.StartCR(StartSkillEnemyCR(_state , _pos, _rot, _name, _delay, _animSpd, _parent, _num));
    }

    // delay
    public IEnumerator StartSkillEnemyCR(SkillStateBase _state, Vector3 _pos, Quaternion _rot, string _name, float _delay, float _animSpd, ActorEnemy _parent = null, int _num = -1)
    {
        yield return new WaitForSeconds(_delay);
        if(_state.SkillState.actSkill == null)
            yield break;

        if(_state.ReleaseFlag)
            yield break;

        // Also stops if the state has been released during the wait, and always spawns as
        // non-local.
        var id =  ActorEffectManager.SpawnEffect(_pos, _rot, _name, _animSpd, _parent, _num, false);
        _state.EffectIdSave.Add(id);

        if(_state.SkillState.actSkill == null)
        {
            StopEffect(_state, id);
            ActorEffectManager.UnAllocateSpawnEffectID(id);
        }
        yield break;
    }

    /// <summary>
    /// Scale factor for effects on enemies: LARGE 3, MIDDLE 1, SMALL 0.7, any other size 1.
    /// </summary>
    public static float GetEnemyEffectSize(ActorEnemyBase.UnitSizeType _type)
    {
        float effSize = 1f;

        switch (_type)
        {
            case ActorEnemyBase.UnitSizeType.LARGE:
                effSize = 3f;
                break;
            case ActorEnemyBase.UnitSizeType.MIDDLE:
                effSize = 1f;
                break;
            case ActorEnemyBase.UnitSizeType.SMALL:
                effSize = 0.7f;
                break;
            default:
                break;
        }
        return effSize;
    }

    /// <summary>
    /// 発射エフェクトの位置合わせ
    /// </summary>
    public void StartShotEffect(SkillStateBase _state, SkillEffectState _shotEffect, GameObject[] _childObj = null, System.Action _callBack = null)
    {
        CoroutineManager.StartCR(StartShotEffectCR(_state, _shotEffect, _childObj, _callBack));
    }

    /// <summary>
    /// Snaps the named child effect to its parent, then moves the skill transform to a weapon point
    /// plus an offset after the configured delay.
    /// </summary>
    public IEnumerator StartShotEffectCR(SkillStateBase _state, SkillEffectState _shotEffect, GameObject[] _childObj, System.Action _callBack = null)
    {
        if (_state == null)
            yield break;

        if (_state.SkillState == null)
            yield break;

        if (_shotEffect == null)
            yield break;

        ActorSkill actSkill = _state.SkillState.actSkill;
        if (actSkill == null)
            yield break;

        if (string.IsNullOrEmpty(_shotEffect.Name))
            yield break;

        // Effects with UseParentNumber off are skipped entirely, and the callback is not invoked.
        if (!_shotEffect.UseParentNumber)
            yield break;

        yield return new WaitForSeconds(_shotEffect.Timing);

        // Without an explicit list, the first direct child of the skill transform with a matching
        // name is reset to local zero.
        if (_childObj == null)
        {
            Transform chidTrans = actSkill.Trans;
            for (int i = 0; i < chidTrans.childCount; i++)
            {
                if (chidTrans.GetChild(i).name == _shotEffect.Name)
                {
                    chidTrans.GetChild(i).localPosition = Vector3.zero;
                    break;
                }
            }
        }
        else
        {
            // The skill's own GameObject is skipped so that only the named child is reset.
            for (int i = 0; i < _childObj.Length; i++)
            {
                if (actSkill.gameObject == _childObj[i])
                {
                    continue;
                }
                if (_childObj[i].name == _shotEffect.Name)
                {
                    _childObj[i].transform.localPosition = Vector3.zero;
                    break;
                }
            }
        }

        // Positioning applies only when the user is a player; an out-of-range ParentNumber keeps
        // the current position but still adds the offset.
        if (actSkill.UseChar != null && actSkill.UseChar.GetActorPlayer != null)
        {
            Transform myTrans = actSkill.Trans;
            ActorPlayer act = _state.SkillState.UsedCharActor.GetActorPlayer;
            int parentNum = (int)_shotEffect.ParentNumber;
            if (parentNum < act.EffectParentTrans.Count && parentNum >= 0)
            {
                myTrans.position = act.EffectParentTrans[parentNum].position;
            }
            // The offset is in the skill's local frame: Offset (0,0,1) on a skill facing +X adds
            // (1,0,0).
            Vector3 vec = myTrans.rotation * _shotEffect.Offset;
            myTrans.position += vec;
        }

        // Runs after positioning so the callback sees the final transform.
        if (_callBack != null)
        {
            _callBack();
        }
        yield break;
    }

    #region SE/Voice

    /// <summary>
    /// The SE helpers forward to PlaySkillDef; the stop, active-play and hit variants skip the call
    /// when PlaySkillDef is null, while the others call it directly.
    /// </summary>
    public void PlaySeSkill(SkillState _state)
    {
        _state.actSkill.PlaySkillDef.PlaySeSkill(_state);
    }

    public void StopSeSkill(SkillState _state)
    {
        if (_state.actSkill.PlaySkillDef != null)
        {
            _state.actSkill.PlaySkillDef.StopSeSkill(_state);
        }
    }

    public void ActivePlaySeSkill(SkillState _state)
    {
        if (_state.actSkill.PlaySkillDef != null)
        {
            _state.actSkill.PlaySkillDef.ActivePlaySeSkill(_state);
        }
    }

    public void ActiveStopSeSkill(SkillState _state)
    {
        _state.actSkill.PlaySkillDef.ActiveStopSeSkill(_state);
    }

    public void BombPlaySeSkill(SkillState _state)
    {
        _state.actSkill.PlaySkillDef.BombPlaySeSkill(_state);
    }

    public void BombStopSeSkill(SkillState _state)
    {
        _state.actSkill.PlaySkillDef.BombStopSeSkill(_state);
    }

    public void HitPlaySeSkill(SkillState _state)
    {
        if (_state.actSkill.PlaySkillDef != null)
        {
            _state.actSkill.PlaySkillDef.HitPlaySeSkill(_state);
        }
    }

    public void HitStopSeSkill(SkillState _state)
    {
        if (_state.actSkill.PlaySkillDef != null)
        {
            _state.actSkill.PlaySkillDef.HitStopSeSkill(_state);
        }
    }

    public void PlaySeSkill(SkillState _state, string _name, float _delay, float _end)
    {
        _state.actSkill.PlaySkillDef.PlaySeSkill(_state, _name, _delay, _end);
    }

    public void StopSeSkill(SkillState _state, string _name)
    {
        _state.actSkill.PlaySkillDef.StopSe(_state, _name);
    }

    /// <summary>
    /// スキル発動時のボイス再生
    /// </summary>
    private void ActivePlayVoiceSkill(SkillState _state, SkillVoiceStateType _voiceState)
    {
        // Voices play only for player users and never for child skills.
        ActorPlayer player = _state.UsedCharActor.GetActorPlayer;
        if (player == null) { return; }
        if (_state.actSkill.IsCreateChild) { return; }

        switch (_voiceState)
        {
            case SkillVoiceStateType.NONE:
                break;
            case SkillVoiceStateType.SKILL:
                if (_state.SkillStateData.SkillDBData == null) { return; }
                PlaySkillVoice(_state.SkillStateData.SkillDBData.ABType, player.UnitInfo.id);
                break;
            case SkillVoiceStateType.FIRST_NORMAL:
                // The opening and closing normal-attack voices pass 50 and 100 respectively as the
                // third argument.
                FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_000, player.UnitInfo.id, 50);
                break;
            case SkillVoiceStateType.LAST_NORMAL:
                FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_001, player.UnitInfo.id, 100);
                break;
        }
    }

    /// <summary>
    /// 属性ごとのボイス再生
    /// </summary>
    private void PlaySkillVoice(int _abType, int _unitId)
    {
        // ABType 1 through 6 map to Action_005 through Action_010; 0 and any other value play
        // nothing.
        switch (_abType)
        {
            case 0:
                break;
            case 1:
                FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_005, _unitId, 100);
                break;
            case 2:
                FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_006, _unitId, 100);
                break;
            case 3:
                FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_007, _unitId, 100);
                break;
            case 4:
                FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_008, _unitId, 100);
                break;
            case 5:
                FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_009, _unitId, 100);
                break;
            case 6:
                FFOAudio.PlayVoice(FFOAudio.VoicePattern.Action_010, _unitId, 100);
                break;
        }
    }

    #endregion

    /// <summary>
    /// スキル発動時の共通処理
    /// </summary>
    public void ActiveSkill(SkillState _state, SkillVoiceStateType _voiceState = SkillVoiceStateType.NONE)
    {
        // Enemy-used skills skip all of this.
        if (_state.IsUseEnemy) { return; }

        ActivePlaySeSkill(_state);
        ActivePlayVoiceSkill(_state, _voiceState);
        // Applies passives with ACTIVE timing and no hit target.
        PassiveEffect(_state.SkillStateData, null, PassiveAbirityAddTiming.ACTIVE);

        if (_state.actSkill.PlaySkillDef.SkillKind != SkillDefine.SkillAttackKind.TRAP)
        {
            ReleaseSkillTrap(_state);
        }
    }

    public virtual string[] GetSkillChildren()
    {
        return null;
    }

    public virtual List<string> GetSkillEffectName()
    {
        return null;
    }

    public virtual List<string> GetPassiveEffectName(string _skillID)
    {
        return null;
    }

    public float InvincibleStartTimeChangeMagni()
    {
        return 1f;
    }

    public float InvincibleEndTimeChangeMagni()
    {
        return 1f;
    }

    /// <summary>
    /// Applies a single entry when its Timing equals the given timing; passing −1 as the index
    /// means only CHAIN entries with ChainPassiveNum −1 follow it.
    /// </summary>
    public void PassiveEffectCustom(SkillStateBase _state, AddPassiveAbirityState _pa, IActor _hitChar, PassiveAbirityAddTiming _timing)
    {
        if (_pa.Timing == _timing)
        {
            PassiveEffect(_state, _hitChar, _pa, -1);
        }
    }

    /// <summary>
    /// 指定タイミングのパッシブを付与する
    /// </summary>
    public void PassiveEffect(SkillStateBase _state, IActor _hitChar, PassiveAbirityAddTiming _timing)
    {
        // Missing user, skill or local controller only logs a message and applies nothing.
        if (_state.SkillState == null ||
            _state.SkillState.UsedCharActor == null ||
            _state.SkillState.actSkill == null ||
            ActorManager.MyPlayerController == null)
        {
            Debug.Log("スキルでエラーが発生しました。");
            return;
        }

        // In online play, for another client's player, passives targeting MY or NONE are applied
        // only when that player's SelfAutoModeChaeck returns true.
        if (FFOPhotonClient.IsOnlinePlaying &&
            _state.SkillState.UsedCharActor.GetCtrPView() != ActorManager.MyPlayerController.PView.viewID &&
            _state.SkillState.UsedCharActor.GetActorPlayer != null)
        {
            if (_state.SkillState.actSkill.PlaySkillDef.TargetLayer == SkillDefine.TargetLayerKind.MY ||
                _state.SkillState.actSkill.PlaySkillDef.TargetLayer == SkillDefine.TargetLayerKind.NONE)
            {
                if (!_state.SkillState.UsedCharActor.GetActorPlayer.SelfAutoModeChaeck())
                {
                    return;
                }
            }
        }

        // Each entry's index is passed on so CHAIN entries naming it can follow.
        for (int i = 0; i < GetAddPassiveWithState(_state).Length; i++)
        {
            if (GetAddPassiveWithState(_state)[i].Timing == _timing)
            {
                PassiveEffect(_state, _hitChar, GetAddPassiveWithState(_state)[i], i);
            }
        }
    }

    /// <summary>
    /// パッシブを付与する
    /// </summary>
    public void PassiveEffect(SkillStateBase _state, IActor _hitChar, AddPassiveAbirityState _pa, int _num)
    {
        // Applies one passive entry to its target, optionally to the target's party, then
        // recursively applies CHAIN entries that name this entry's index.
        if (_pa == null) { return; }

        float effSize = 1f;
        if (_hitChar != null)
        {
            ActorEnemy enemy = _hitChar as ActorEnemy;
            if (enemy != null)
            {
                effSize = GetEnemyEffectSize(enemy.UnitSize);
                // Breakable objects and treasures never receive passives, and their chained
                // entries are not applied either.
                if (enemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Break_obj ||
                    enemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Treasure)
                {
                    return;
                }
            }
        }

        IActor target = _hitChar;
        // USE_CHAR and PT_CHAR target the user; TARGET_CHAR the skill's target; the hit kinds and
        // NONE keep the hit character.
        switch (_pa.TargetKind)
        {
            case PassiveAbirityAddCharKind.USE_CHAR:
            case PassiveAbirityAddCharKind.PT_CHAR:
                target = _state.SkillState.UsedCharActor;
                break;
            case PassiveAbirityAddCharKind.TARGET_CHAR:
                target = _state.SkillState.TargetChar;
                break;
            case PassiveAbirityAddCharKind.HIT_CHAR:
            case PassiveAbirityAddCharKind.HIT_PT_CHAR:
                target = _hitChar;
                break;
        }

        // An unknown passive name applies nothing.
        StatusAilmentDB.Data ailmentData = DataSocket.Instance.GetStatusAilmentSkillData(_pa.AddPaName);
        if (ailmentData == null) { return; }

        bool isSelfExclude = false;
        // For this ailment pattern the user's controller view ID is written into AddPaGeneral8 on
        // the shared entry, and the user is excluded when the user is the hit character.
        if (ailmentData.Pattern == 29 && ailmentData.General1 == 19)
        {
            isSelfExclude = true;
            _pa.AddPaGeneral8 = _state.SkillState.UsedCharActor.GetCtrPView();
        }

        // The save check receives the entry's probability; when it fails, neither the party copies
        // nor the chain are applied.
        if (target != null && target.AddPassiveAbiritySaveCheck(_pa.AddPaName, _pa.AddPaProb))
        {
            // The exclusion compares the hit character, not the resolved target, with the user.
            if (!isSelfExclude || _hitChar != _state.SkillState.UsedCharActor)
            {
                target.AddPassiveAbiritySave(_pa, target, effSize, effSize);
            }

            // パーティメンバーにも付与
            if (_pa.TargetKind == PassiveAbirityAddCharKind.HIT_PT_CHAR || _pa.TargetKind == PassiveAbirityAddCharKind.PT_CHAR)
            {
                // Party copies come from the target's player controller and pass 0 instead of the
                // effect size as the last argument.
                PlayerController ctrl = target.GetActorPlayer.PlayerCtrler;
                if (ctrl != null)
                {
                    for (int i = 0; i < ctrl.Players.Count; i++)
                    {
                        if (ctrl.Players[i] == target.GetActorPlayer)
                        {
                            continue;
                        }
                        ctrl.Players[i].AddPassiveAbiritySave(_pa, ctrl.Players[i], effSize, 0f);
                    }
                }
            }

            // 追従するパッシブを付与
            for (int i = 0; i < GetAddPassiveWithState(_state).Length; i++)
            {
                // Chains recurse with the same hit character; e.g. entry 2 with ChainPassiveNum 0
                // follows entry 0, and entries naming 2 then follow entry 2.
                if (GetAddPassiveWithState(_state)[i].Timing == PassiveAbirityAddTiming.CHAIN &&
                    GetAddPassiveWithState(_state)[i].ChainPassiveNum == _num)
                {
                    PassiveEffect(_state, _hitChar, GetAddPassiveWithState(_state)[i], i);
                }
            }
        }
    }

    public void SkillScreenShake()
    {
    }

    /// <summary>
    /// True if any view ID in the list belongs to a live skill; null or empty lists give false.
    /// </summary>
    public bool IsExistenceLocalSkills(List<int> _viewIDs)
    {
        if (_viewIDs != null && _viewIDs.Count != 0)
        {
            for (int i = 0; i < _viewIDs.Count; i++)
            {
                if (IsExistenceLocalSkill(_viewIDs[i]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// −1 marks "no skill" and is never looked up.
    /// </summary>
    public bool IsExistenceLocalSkill(int _viewID)
    {
        if (_viewID != -1 && ActorSkillManager.Skills != null)
        {
            return ActorSkillManager.Skills.ContainsKey(_viewID);
        }
        return false;
    }

    #region Trap

    /// <summary>
    /// For TRAP skills of a player, an existing trap entry of the same kind is released before this
    /// skill's view ID is registered.
    /// </summary>
    public void UsedSkillTrap(SkillState _state)
    {
        if (_state.actSkill.PlaySkillDef.SkillKind != SkillDefine.SkillAttackKind.TRAP) { return; }

        ActorPlayer player = _state.UsedCharActor.GetActorPlayer;
        if (player != null)
        {
            int trapIndex = player.CheckSkillTrap((int)_state.actSkill.PlaySkillDef.SkillKind);
            if (trapIndex >= 0)
            {
                player.ReleaseSkillTrapObj(trapIndex);
            }
            player.AddSkillTrap(_state.actSkill.photonView.viewID, (int)_state.actSkill.PlaySkillDef.SkillKind);
        }
    }

    /// <summary>
    /// Releases the trap object of this kind without registering anything new.
    /// </summary>
    public void ReleaseSkillTrapObj(SkillState _state)
    {
        if (_state.actSkill.PlaySkillDef.SkillKind != SkillDefine.SkillAttackKind.TRAP) { return; }

        ActorPlayer player = _state.UsedCharActor.GetActorPlayer;
        if (player != null)
        {
            int trapIndex = player.CheckSkillTrap((int)_state.actSkill.PlaySkillDef.SkillKind);
            if (trapIndex >= 0)
            {
                player.ReleaseSkillTrapObj(trapIndex);
            }
        }
    }

    /// <summary>
    /// Same lookup as above, but releases the trap ID instead of the object.
    /// </summary>
    public void ReleaseSkillTrap(SkillState _state)
    {
        if (_state.actSkill.PlaySkillDef.SkillKind != SkillDefine.SkillAttackKind.TRAP) { return; }

        ActorPlayer player = _state.UsedCharActor.GetActorPlayer;
        if (player != null)
        {
            int trapIndex = player.CheckSkillTrap((int)_state.actSkill.PlaySkillDef.SkillKind);
            if (trapIndex >= 0)
            {
                player.ReleaseSkillTrapID(trapIndex);
            }
        }
    }

    #endregion


    #region SkillEffect/AddPassive

    /// <summary>
    /// Settings read by StartShotEffectCR: Name finds the child, Timing is the wait in seconds,
    /// Offset is applied in the skill's local frame.
    /// </summary>
    [System.Serializable]
    public class SkillEffectState
    {
        public string Name;
        [Tooltip("出現タイミング")]
        public float Timing;
        [Tooltip("位置オフセット")]
        public Vector3 Offset;
        [Tooltip("親番号を使用するか")]
        public bool UseParentNumber;
        /// <summary>
        /// Cast to int and used as an index into the player's EffectParentTrans; out-of-range
        /// values are ignored.
        /// </summary>
        [Tooltip("親番号")]
        public WeaponEffectPoint ParentNumber;
        private int _EffectID;
        public int EffectID
        {
            set { _EffectID = value; }
            get { return _EffectID; }
        }
    }

    // スキル用Collisionの追加
    [System.Serializable]
    public class SkillWeponCollisionState
    {
        public string Name;
        [Tooltip("出現タイミング")]
        public float StartTime;
        [Tooltip("出現時間")]
        public float LifeTime;
        [Tooltip("親番号")]
        public int ParentNumber;
    }

    [System.Serializable]
    public class SkillMultipleState
    {
        public string SkillName;
        public float SkillDirection;
        public bool UseParentNumber;
        public WeaponEffectPoint ParentNumber;
        public Vector3 SkillOffset;
        public float AttackDelay;
    }

    [System.Serializable]
    public class SkillContinuationState
    {
        public float ColTiming;
        public bool UsePower;
        public float Power;
        public bool UseBlowPower;
        public float BlowPower;
        public bool UseBlowFlag;
    }

    /// <summary>
    /// Weapon attachment points; StartShotEffectCR uses the numeric value as a list index, so the
    /// values must match the order of the player's EffectParentTrans.
    /// </summary>
    [System.Serializable]
    public enum WeaponEffectPoint
    {
        ROOT        = 0,
        HAND_1      = 1,
        TIP_1       = 2,
        END_1       = 3,
        HAND_2      = 4,
        TIP_2       = 5,
        END_2 = 6,
    };

    /// <summary>
    /// ACTIVE entries are applied by ActiveSkill; CHAIN entries are applied only after the entry
    /// they name passes its check.
    /// </summary>
    [System.Serializable]
    public enum PassiveAbirityAddTiming
    {
        NONE        =0,                  
        ACTIVE      =1,
        HIT         =2,
        CUSTOM      =3,
        CHAIN       =4,
    }

    /// <summary>
    /// Selects who receives a passive in PassiveEffect; the PT kinds also copy it to the rest of
    /// the target's party.
    /// </summary>
    [System.Serializable]
    public enum PassiveAbirityAddCharKind
    {
        NONE                =0,
        USE_CHAR            =1,
        TARGET_CHAR         =2,
        HIT_CHAR            =3,
        PT_CHAR             =4,
        HIT_PT_CHAR         =5,
    }

    [System.Serializable]
    public class AddPassiveAbirityState
    {
        /// <summary>
        /// Passed with AddPaName to the target's save check, which decides whether the passive is
        /// applied.
        /// </summary>
        [Tooltip("パッシブの付与確率")]
        public float AddPaProb = 100;               // 付与確率
        [Tooltip("パッシブ付与タイミング")]
        public PassiveAbirityAddTiming Timing;      // 付与タイミング
        [Tooltip("パッシブ付与対象")]
        public PassiveAbirityAddCharKind TargetKind;// 付与対象
        [Tooltip("付与パッシブ名")]
        public string AddPaName;                    // 付与パッシブ名
        [Tooltip("パッシブ持続時間")]
        public float AddPaLifeTime = 5;             // パッシブ持続時間。5秒をデフォルトとして置く
        [Tooltip("パッシブが発動した際のエフェクト")]
        public string AddPaActivateEffect;          // 発動時エフェクト        
        [Tooltip("エフェクトオフセット")]
        public Vector3 AddPaActivateOffset;         // 発動時エフェクトのオフセット
        [Tooltip("パッシブの継続エフェクト")]
        public string AddPaKeepEffect;              // 継続エフェクト
        [Tooltip("エフェクトオフセット")]
        public Vector3 AddPaKeepOffset;             // 継続エフェクトのオフセット
        [Tooltip("エフェクトペアレント")]
        public int AddEffectParentNum;              // エフェクト親子付け番号
        /// <summary>
        /// Index in the same passive array of the entry this CHAIN entry follows.
        /// </summary>
        [Tooltip("追従する親番号")]
        public int ChainPassiveNum;                  // 追従する親番号

        [Tooltip("発動時SE")]
        public string PaActivateSE;                 // 発動時のSE
        [Tooltip("継続SE")]
        public string PaLoopSE;                     // 継続時のSE

        // 汎用 floatを使用するのでここからそのパッシブで使用する
        public float AddPaGeneral1;                 // 汎用
        public float AddPaGeneral2;                 // 汎用
        public float AddPaGeneral3;                 // 汎用
        public float AddPaGeneral4;                 // 汎用
        public float AddPaGeneral5;                 // 汎用
        public float AddPaGeneral6;                 // 汎用
        public float AddPaGeneral7;                 // 汎用
        /// <summary>
        /// Overwritten at runtime with the user's controller view ID for the self-excluding ailment
        /// pattern.
        /// </summary>
        public float AddPaGeneral8;                 // 汎用
    }

    #endregion


    /// <summary>
    /// 追加コリジョン用構造体
    /// </summary>
    [System.Serializable]
    public struct SkillAddCollisionState
    {
        public string Name;
        public float Size;
        [Tooltip("出現タイミング")]
        public float Timing;
        [Tooltip("コライダを保持する時間")]
        public float LifeTime;
        [Tooltip("コライダを再起動するまでの時間")]
        public float DelayTime;
        [Tooltip("どれだけの時間コライダを操作するか")]
        public float RevolveTime;
        public Vector3 Offset;
        [Tooltip("親番号")]
        public int ParentNumber;
    }

    /// <summary>
    /// アイテム当たり判定 生成用構造体
    /// </summary>
    [System.Serializable]
    public struct SkillExplosionState
    {
        public string Name;
        public float Timing;
        public Vector3 Offset;
        public float rotAngle;
    }

    /// <summary>
    /// モーションコマンド
    /// </summary>
    [System.Serializable]
    public struct SkillMotionState
    {
        public string Name;
        [Tooltip("出現タイミング")]
        public float Timing;
    }

    /// <summary>
    /// 移動処理コマンド
    /// </summary>
    [System.Serializable]
    public struct SkillMovementState
    {
        public string Name;
        public float Timing;
        public Vector3 Vec;
        public float Dist;
        public float Time;

        [Tooltip("使用者の位置に関係なく生成する：true")]
        public bool Directivity;
    }

    /// <summary>
    /// Selects which voice ActivePlayVoiceSkill plays; SKILL picks by the skill's ABType.
    /// </summary>
    public enum SkillVoiceStateType
    {
        NONE,            // 再生しない
        SKILL,           // 属性ボイス
        FIRST_NORMAL,    // 通常(はじめ)
        LAST_NORMAL,     // 通常(おわり)
    }
}
