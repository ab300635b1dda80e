/*
 * Runs a one-hit attack skill that can dash its user forward and pass into a combo.
 * GenerateStateInstance builds a per-use state holding the sphere collider and progress flags.
 * StartSkillCR then drives the use in order: buff and cost checks, effects and animation, movement
 * coroutines, attack start, a wait for the last movement, combo handoff, and teardown. Once the
 * attack has started, UpdateSkill re-arms the weapon collider on a timer and keeps the skill
 * object at the user's position. DestroyThisSkill is reached from StartSkillCR and from
 * ReleaseSkillAliment, and MotionEndFlag makes only the first of those calls do the teardown.
 */
using NORVIRIX;
using System.Collections;
using UnityEngine;


public class Skill_Attack_Once_Dash : SkillBase
{
    [SerializeField]
    public string PlayMotionName;
    [SerializeField]
    public SkillGeneralType GeneralType;
    [SerializeField]
    public SkillBase.SkillEffectState[] EffectState;
    [SerializeField]
    public SkillBase.SkillEffectState[] MoveEffectState;
    [SerializeField]
    public SkillBase.SkillMovementState[] MoveState;
    
    [SerializeField]
    public float ColTiming;
    [SerializeField]
    public float ComboDylay;
    [SerializeField]
    private ActorSkill _NextAttackSkillActor;
    public ActorSkill NextAttackSkillActor
    {
        get { return _NextAttackSkillActor; }
    }
    [SerializeField]
    public bool NormalAttackFlag;
    [SerializeField]
    public int CollNumber;
    [SerializeField]
    public Vector3 ColOffset =new Vector3();
    [SerializeField]
    public float ColSize = 1.0f;
    [SerializeField]
    public float ColHold = 0.5f;
    [SerializeField]
    public float AttackStartTiming = 0.5f;
    [SerializeField]
    public float EndDelay = 0.5f;

    public override SkillStateBase GenerateStateInstance(SkillState _state)
    {
        Skill_Attack_Once_Dash_State State = new Skill_Attack_Once_Dash_State();
        State.SkillState = _state;
        State.IsNormalAttackFlag = NormalAttackFlag;

        // Database-driven settings are applied only when the user has a player actor. SetGeneral
        // writes into this component's own fields, so every later use of this skill sees the
        // changed ColSize and MoveState.
        if (_state.UsedCharActor.GetActorPlayer != null)
        {
            State.SkillState.SkillStateData = SetSkillDB(State);
            SkillGeneralType ChengeType = (SkillGeneralType)GetSkillDBPattern(State);
            // A database pattern of zero or below keeps the serialized GeneralType.
            if (ChengeType > 0)
            {
                GeneralType = (SkillGeneralType)ChengeType;
            }
            SetGeneral(State.SkillState, GeneralType);
        }

        State.SkillState = _state;
        SphereCollider col = _state.actSkill.Trans.GetComponent<SphereCollider>();
        if (col != null)
        {
            State.MyCollider = col;
        }
        State.MotionEndFlag = false;
        State.AttackStartFlag = false;
        // Starts true so that a skill with no movement entries never waits for movement to finish.
        State.MoveEndFlag = true;
        // MaxValue is larger than any ColTiming, so the first UpdateSkill after the attack starts
        // fires the weapon collider at once.
        State.ColTimingCount = float.MaxValue;
        return State;
    }

    
    public override IEnumerator StartSkillCR(SkillStateBase _state)
    {
        Skill_Attack_Once_Dash_State State = _state as Skill_Attack_Once_Dash_State;
        // The user must hold the UsedBuff combo buff. Without it the skill object is released and
        // destroyed before anything else runs.
        if (!_state.SkillState.UsedCharActor.GetGoComboBuff(UsedBuff))
        {
            Debug.Log("使用するにはバフ( " + UsedBuff + " )が必要です。");
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
            yield break;
        }
        // The radius comes from ColSize, which SetGeneral may have replaced with a database value.
        // The collider starts disabled.
        State.MyCollider.radius = this.ColSize;
        _state.SkillState.UsedCharActor.SkillActive(true,false);
        State.MyCollider.enabled = false;
        // When UsedPrice fails for the definition's MP cost, the skill is switched back off and
        // destroyed, and no effect or animation starts.
        if (!UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp))
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false,false);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
            yield break;
        }
        SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);
        EffectStart(_state, EffectState);
        _state.SkillState.UsedCharActor.AnimationPlay("Init", true, true);
        //まあ少し待って
        yield return null;
        _state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, true, true);

        // Movement coroutines run on their own timers, so they overlap the attack start delay
        // below.
        if (MoveState.Length > 0)
        {
            State.MoveEndFlag = false;
            EffectStart(_state, MoveEffectState);
            MoveSet(_state);
        }

        // The delay is scaled by animation speed, so 0.5 at speed 2 waits 0.25 seconds.
        yield return new WaitForSeconds(AttackStartTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed());
        SkillVoiceStateType VoiceType = SkillVoiceStateType.NONE;
        // LAST_NORMAL is set when no follow-up skill exists. The COMBO_1 check runs after it, so a
        // first combo step with no follow-up still gets FIRST_NORMAL.
        if (NormalAttackFlag)
        {
            if (NextAttackSkillActor == null)
            {
                VoiceType = SkillVoiceStateType.LAST_NORMAL;
            }
            if (AddBuff == ActorCharComboStatusAilment.STATUS_KIND.COMBO_1)
            {
                VoiceType = SkillVoiceStateType.FIRST_NORMAL;
            }
        } 
        SkillAttackStart(_state,VoiceType);
        // Polls once per frame until the movement coroutine that MoveSet marked as last sets
        // MoveEndFlag. With no movement entries the loop is skipped.
        while (MoveState.Length > 0)
        {
            if (State.MoveEndFlag)
            {
                break;
            }
            yield return null;
        }

        _state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);
        yield return new WaitForSeconds(ComboDylay);
        // The AddBuff combo buff is granted before GoNextSkill, and -1 is passed when there is no
        // follow-up skill.
        _state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);
        int _number = -1;
        if (NextAttackSkillActor != null)
        {
            _number = NextAttackSkillActor.SkillID;
        }
        _state.SkillState.UsedCharActor.GoNextSkill(_number);
        yield return new WaitForSeconds(EndDelay);
        // The user's skill state is ended and the buff released only if AddBuff is still held
        // after EndDelay. In every case the skill object is released and destroyed.
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false, NormalAttackFlag);
            _state.SkillState.UsedCharActor.ReleaseComboBuffer(AddBuff);
        }
        _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
        DestroyThisSkill(_state);
        yield break;
    }
    /// <summary>
    /// Each effect is scheduled with its own offset and timing and zero rotation. The animation
    /// speed is read once, so a speed change during the loop is not seen.
    /// </summary>
    public void EffectStart(SkillStateBase _state ,SkillBase.SkillEffectState[] _eff)
    {
        if (_eff == null)
        {
            return;
        }
        int length = _eff.Length;
        ActorPlayer player = _state.SkillState.actSkill.UseChar.GetTrans().GetComponent<ActorPlayer>();
        float _animationSpeed = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        for (int i = 0; i < length; i++)
        {
            EffectDelay(_state,_eff[i].Offset, Quaternion.Euler(Vector3.zero), _eff[i].Name, _eff[i].Timing, _animationSpeed, player, -1);
        }
    }

    /// <summary>
    /// The skill object is shifted once by ColOffset rotated into its facing. From then on
    /// UpdateSkill places it relative to the user.
    /// </summary>
    public void SkillAttackStart(SkillStateBase _state,SkillVoiceStateType _voiceStateType)
    {
        Skill_Attack_Once_Dash_State State = _state as Skill_Attack_Once_Dash_State;
        Vector3 OffsetDire = State.SkillState.actSkill.Trans.rotation * ColOffset;
        State.SkillState.actSkill.Trans.position = State.SkillState.actSkill.Trans.position + OffsetDire;
        State.AttackStartFlag = true;
        ActiveSkill(_state.SkillState, _voiceStateType);
    }
    /// <summary>
    /// Does nothing until SkillAttackStart sets AttackStartFlag. After that the collider fires
    /// whenever the counter passes ColTiming. With ColTiming 0.2 it fires on the first frame and
    /// again on the first frame after more than 0.2 seconds have built up.
    /// </summary>
    public override void UpdateSkill(SkillStateBase _state)
    {
        Skill_Attack_Once_Dash_State State = _state as Skill_Attack_Once_Dash_State;
        if (!State.AttackStartFlag)
        {
            return;
        }
        if (ColTiming < State.ColTimingCount)
        {
            _state.SkillState.UsedCharActor.StartWeaponCol(State.MyCollider,ColHold, 0f);
            State.ColTimingCount = 0f;
        }
        State.ColTimingCount += Time.deltaTime;
        
        Vector3 OffsetDire = State.SkillState.actSkill.Trans.rotation * ColOffset;
        // The skill object follows the user each frame, at the user's position plus the rotated
        // ColOffset.
        State.SkillState.actSkill.Trans.position =  _state.SkillState.actSkill.UseChar.GetTrans().position + OffsetDire;

    }
    /// <summary>
    /// The user's skill state and first weapon collider are switched off only while AddBuff is
    /// still held. The skill itself is destroyed either way, and the MotionEndFlag guard in
    /// DestroyThisSkill stops a second teardown.
    /// </summary>
    public override void ReleaseSkillAliment(SkillStateBase _state)
    {
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false, NormalAttackFlag);
            // Only the first entry of the weapon collider array is turned off.
            Collider _col = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
            if (_col != null)
            {
                _col.enabled = false;
            }
        }
        DestroyThisSkill(_state); 
    }
    public override void HitSkill(SkillStateBase _state, Collider _other, IActor _iactor)
    {

    }
    private void DestroyThisSkill(SkillStateBase _state)
    {
        Skill_Attack_Once_Dash_State State = _state as Skill_Attack_Once_Dash_State;
        if (State.MotionEndFlag)
        {
            return;
        }
        State.MotionEndFlag = true;
        _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
        ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
    }
    public override void SetGeneral(SkillState _state, SkillGeneralType _general)
    {
        SkillGeneralType General = _general;
        switch (General)
        {
            // Database values are stored in thousandths. A General1 of 1500 gives a collider size
            // of 1.5.
            case SkillGeneralType.STANDARD_ATTACK:
                //コライダー
                ColSize = _state.SkillStateData.SkillDBData.General1 / 1000f;
                //移動状態
                if (MoveState == null || MoveState.Length == 0)
                {
                    // When no movement entry is configured, one default entry is created so the
                    // database values below have somewhere to go.
                    MoveState = new SkillMovementState[1];
                    MoveState[0] = new SkillMovementState();
                    MoveState[0].Name = string.Empty;
                    MoveState[0].Timing = 0f;
                    MoveState[0].Vec = new Vector3(0f, 0f, 1f);
                    MoveState[0].Dist = 1f;
                    MoveState[0].Time = 1f;
                }
                // Whatever the existing first entry held, it becomes a forward dash starting at
                // 0.5. A General2 of 3000 gives 3 units of distance, and a General4 of 400 gives
                // 0.4 seconds.
                MoveState[0].Timing = 0.5f;
                MoveState[0].Vec = new Vector3(0f, 0f, 1f);
                MoveState[0].Dist = _state.SkillStateData.SkillDBData.General2 / 1000f;
                MoveState[0].Time = _state.SkillStateData.SkillDBData.General4 / 1000f;
                break;
            default:
                Debug.Log("<color=yellow> DBに対応していません。 </color>");
                break;
        }
    }
    private void MoveSet(SkillStateBase _state)
    {
        if (MoveState == null)
        {
            return;
        }
        // The entry whose end time (Timing plus Time) is latest gets the end flag. Because the
        // test is <=, a tie goes to the later index. Entries ending at 1.5 and 1.5 pick index 1.
        int lastNumber = -1;
        float lastTime = -1;
        for (int i = 0; i < MoveState.Length; i++)
        {
            float ct = MoveState[i].Time + MoveState[i].Timing;
            if (lastTime <= ct)
            {
                lastTime = ct;
                lastNumber = i;
            }
        }
        for (int i = 0; i < MoveState.Length; i++)
        {
            bool flag = false;
            if (i == lastNumber)
            {
                flag = true;
            }
            MoveDelay(_state, MoveState[i], flag);
        }
    }
    /// <summary>
    /// Each entry runs in its own coroutine through CoroutineManager, so entries can overlap.
    /// </summary>
    private void MoveDelay(SkillStateBase _state,SkillMovementState _moveState, bool _flag)
    {
        CoroutineManager.StartCR(MoveDelayCR(_state,_moveState, _flag));
    }
    private IEnumerator MoveDelayCR(SkillStateBase _state, SkillMovementState _moveState,bool _endFlag)
	{
        // The skill may have been destroyed during the start delay. That is why actSkill is
        // checked before it is used.
        yield return new WaitForSeconds(_moveState.Timing / _state.SkillState.UsedCharActor.GetAnimationSpeed());
        if (_state.SkillState.actSkill == null)
        {
            yield break;
        }
        Skill_Attack_Once_Dash_State State = _state as Skill_Attack_Once_Dash_State;
        Vector3 FaceVector = _state.SkillState.actSkill.Trans.transform.rotation * _moveState.Vec;
        // The y part is dropped so the dash stays horizontal, and normalizing makes Dist the full
        // length of travel.
        FaceVector.y = 0.0f;
        FaceVector.Normalize();
        Vector3 target = FaceVector;
        ActorPlayer actPlayer = _state.SkillState.actSkill.UseChar as ActorPlayer;
        Vector3 targetPos = actPlayer != null ? actPlayer.Trans.localPosition : _state.SkillState.actSkill.UseChar.GetTrans().localPosition;
        Vector3 IdealDodgeTargetPosition = FaceVector * _moveState.Dist;
        Vector3 setTarget = target;
        // The returned value caps the fraction of the ideal path used below. With 0.6, the user
        // moves to 60% of Dist and stays there.
        float DodgeTargetMultiply = SearchAvailableNavMeshPosition(targetPos, IdealDodgeTargetPosition);
        
        if (_moveState.Directivity && actPlayer != null && actPlayer.TargetEnemy != null && actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget)
        {
            setTarget = actPlayer.TargetEnemy.Trans.position;
        }        
        float moveTime = 0.0f;
        int currentFrame = Time.frameCount;
        while (moveTime < _moveState.Time / _state.SkillState.UsedCharActor.GetAnimationSpeed())
		{
            if (_state.SkillState == null || _state.SkillState.actSkill == null)
            {
                yield break;
            }
            // t is the fraction of the scaled duration that has passed. With Time 0.4 at speed 1,
            // a moveTime of 0.2 gives t of 0.5.
            float t = moveTime / (_moveState.Time / _state.SkillState.UsedCharActor.GetAnimationSpeed());
            if (_moveState.Directivity)
            {
                if (actPlayer != null && actPlayer.TargetEnemy != null && actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget)
                {
                    setTarget = actPlayer.TargetEnemy.Trans.position;
                }
                else
                {
                    setTarget = target;
                }
            }
            if (setTarget != target)
            {
                Vector3 workTarget = setTarget - _state.SkillState.actSkill.UseChar.GetTrans().position;
                target = Vector3.Slerp(target, workTarget, Time.deltaTime * 2.0f);
                target.Normalize();
            }
            // Position is taken from the start point each step rather than added frame by frame,
            // so frame-rate jitter does not add up.
            if (t < DodgeTargetMultiply)
            {
                _state.SkillState.actSkill.UseChar.GetTrans().position = targetPos + IdealDodgeTargetPosition * t;
            }
            else
            {
                _state.SkillState.actSkill.UseChar.GetTrans().position = targetPos + IdealDodgeTargetPosition * DodgeTargetMultiply;
            }
            // At most one position step is made per rendered frame, and the elapsed time is added
            // only after that frame has passed.
            while (Time.frameCount == currentFrame)
            {
                yield return null;
            }
            currentFrame = Time.frameCount;
            moveTime += Time.deltaTime;
        }
        StopEffect(_state);

        // Only the entry marked by MoveSet releases the wait loop in StartSkillCR.
        if (_endFlag) State.MoveEndFlag = true;
        yield break;
    }

    public override System.Collections.Generic.List<string> GetSkillEffectName()
    {
        System.Collections.Generic.List<string> List = new System.Collections.Generic.List<string>();
        // The names from EffectState come first, followed by the names from MoveEffectState.
        var list = new System.Collections.Generic.List<SkillEffectState>(EffectState.Length + MoveEffectState.Length);
        list.AddRange(EffectState);
        list.AddRange(MoveEffectState);
        foreach (SkillBase.SkillEffectState each in list)
        {
            List.Add(each.Name);
        }
        return List;
    }
    public override System.Collections.Generic.List<string> GetPassiveEffectName(string _skillID)
    {
        System.Collections.Generic.List<string> List = new System.Collections.Generic.List<string>();
        // Two names are added per passive entry: the activation effect, then the keep effect.
        foreach (SkillBase.AddPassiveAbirityState each in GetAddPassive)
        {
            List.Add(each.AddPaActivateEffect);
            List.Add(each.AddPaKeepEffect);
        }
        return List;
    }
    public override ActorSkill GetNexSkill()
    {
        return NextAttackSkillActor;
    }
}
/// <summary>
/// Holds the per-use progress of one skill use, separate from the shared settings on the skill
/// component.
/// </summary>
public class Skill_Attack_Once_Dash_State : SkillStateBase
{
    /// <summary>
    /// Seconds since the weapon collider last fired. UpdateSkill adds frame time to it.
    /// </summary>
    public float ColTimingCount { get; set; }
    /// <summary>
    /// Set on first teardown so DestroyThisSkill runs its body only once.
    /// </summary>
    public bool MotionEndFlag { get; set; }
    /// <summary>
    /// Cleared while the final movement entry is running, and set by that entry's coroutine when it
    /// finishes.
    /// </summary>
    public bool MoveEndFlag { get; set; }
    public SphereCollider MyCollider { get; set; }
}
