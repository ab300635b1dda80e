/*
 * Runs a projectile skill. When cast, it pays its cost, plays the user's motion and any dash
 * movements, and after a delay releases the skill object. The released shot flies forward and
 * pulses its weapon collider until its lifetime ends. StartSkillCR drives the cast as a coroutine,
 * UpdateSkill moves the shot each frame, and HitSkill can drag hit actors toward it. Teardown is
 * split between EndMotion and EndEffect, and whichever of the two runs second destroys the skill
 * object. Tuning values live on this shared object, and SetGeneral can overwrite them from
 * database data for player casts.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Skill_Shot_Point_Move : SkillBase
{
    [SerializeField]
    public string PlayMotionName;
    [SerializeField]
    public SkillGeneralType GeneralType;
    [SerializeField]
    public SkillEffectState[] EffectState;
    [SerializeField]
    public SkillMovementState[] MoveState;
    /// <summary>
    /// Seconds before the shot is released, divided by the user's animation speed; e.g. 0.3 at
    /// speed 1.5 waits 0.2 s.
    /// </summary>
    [SerializeField]
    public float AttackStartTiming;
    /// <summary>
    /// Speed in units per second at which hit actors are pulled toward the shot; 0 or less disables
    /// the pull.
    /// </summary>
    [SerializeField]
    public float DrawSpd;
    [SerializeField]
    public float EndDelay = 0.2f;
    /// <summary>
    /// How long each collider pulse stays active, passed to StartWeaponCol.
    /// </summary>
    [SerializeField]
    public float ColLifeTime = 0.05f;
    /// <summary>
    /// Interval in seconds between collider pulses while the shot lives.
    /// </summary>
    [SerializeField]
    public float ColTiming = 0.1f;
    /// <summary>
    /// Seconds after release before UpdateSkill calls EndEffect.
    /// </summary>
    [SerializeField]
    public float LifeTime = 0.5f;
    /// <summary>
    /// Radius given to the skill's sphere collider at cast start.
    /// </summary>
    [SerializeField]
    public float HitSize = 3.0f;
    /// <summary>
    /// Forward speed in units per second along the shot's local rotation.
    /// </summary>
    [SerializeField]
    public float ShotSpeed = 20.0f;
    /// <summary>
    /// Offset applied once at release, rotated by the shot's world rotation.
    /// </summary>
    [SerializeField]
    public Vector3 ShotOffset = Vector3.zero;

    /// <summary>
    /// スキルの内部ステートの生成
    /// </summary>
    public override SkillStateBase GenerateStateInstance( SkillState _state )
    {
        Skill_Shot_Point_Move_State state = new Skill_Shot_Point_Move_State();

        state.SkillState = _state;
        //プレイヤーのみ処理をする
        if(_state.UsedCharActor.GetActorPlayer != null)
        {
            state.SkillState.SkillStateData = SetSkillDB<Skill_Shot_Point_Move_State>(state);
            // A positive pattern replaces GeneralType on this shared object, so later casts
            // inherit it; zero or negative keeps the serialized value.
            SkillGeneralType GType = (SkillGeneralType)GetSkillDBPattern<Skill_Shot_Point_Move_State>(state);
            if( GType > 0 )
            {
                GeneralType = GType;
            }
            SetGeneral(state.SkillState,GeneralType);
        }

        // Children are keyed 0..n-1 in transform order so StartSkillCR and SkillAttackStart can
        // hide and show them by index.
        state.DictChildObj = new Dictionary<int, GameObject>();
        Transform ObjTrans = _state.actSkill.Trans;
        int ChildCount = 0;
        foreach( Transform child in ObjTrans )
        {
            state.DictChildObj.Add(ChildCount, child.gameObject);
            ChildCount ++;
        }

        state.SkillState = _state;

		// MyCollider is left unset if the skill has no SphereCollider.
		SphereCollider Col = _state.actSkill.Trans.GetComponent<SphereCollider>();
		if(Col != null)
		{
			state.MyCollider = Col;
		}

        state.EffectEndFlag = false;
        state.MotionEndFlag = false;
        state.AttackStartFlag = false;
        // MoveEndFlag starts true so a skill with no MoveState entries never waits on movement in
        // StartSkillCR.
        state.MoveEndFlag = true;
        state.IsNormalAttackFlag = false;
		// MaxValue makes the first UpdateSkill after release exceed ColTiming, so the first
		// collider pulse fires immediately.
		state.ColTimingCount = float.MaxValue;

        return state;
    }

    /// <summary>
    /// スキル発動開始時に呼ばれる
    /// </summary>
    /// <returns>The skill C.</returns>
    /// <param name="_state">State.</param>
    public override IEnumerator StartSkillCR(SkillStateBase _state)
    {
        Skill_Shot_Point_Move_State State = _state as Skill_Shot_Point_Move_State;

        // If the cost can't be paid, the skill is ended, its ID released and the object destroyed
        // before anything is shown.
        if( UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp) == false )
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
            yield break;
        }

        SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);
        _state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", false, false );

        // Children stay hidden until SkillAttackStart reveals them at release.
        int childLength = State.DictChildObj.Count;
        for(int i = 0 ;i < childLength; i ++)
        {
            State.DictChildObj[i].SetActive(false);
        }

        State.MyCollider.radius = HitSize;

        _state.SkillState.UsedCharActor.SkillActive(true, false);
        // The skill's own collider stays off; hits come from StartWeaponCol pulses in UpdateSkill.
        _state.SkillState.actSkill.Col.enabled = false;

        //位置を調整;
        Transform myTrans   = _state.SkillState.actSkill.Trans;

        myTrans.localPosition += new Vector3(0, 0, 0);
        myTrans.localRotation             *= Quaternion.AngleAxis(0, Vector3.up);

        EffectStart(_state, EffectState);

        //モーション再生;
        _state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, true, true);

        // MoveEndFlag is cleared before the move coroutines start; only the last-ending one sets
        // it back, which releases the wait below.
        if( MoveState.Length > 0 )
        {
            State.MoveEndFlag = false;
            MoveSet(_state);
        }

        StopEffect(_state);
        // Dividing by animation speed keeps the release in step with the motion.
        yield return new WaitForSeconds(AttackStartTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed());

        SkillAttackStart(_state);

        // Waits until the movement has finished.
        while(!State.MoveEndFlag)
        {
            yield return null;
        }

        _state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);

        // After movement ends, the end motion plays and EndDelay passes, scaled the same way,
        // before EndMotion; the shot object lives on until EndEffect also runs.
        yield return new WaitForSeconds( EndDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());

        _state.SkillState.UsedCharActor.EndSkill();
        _state.SkillState.UsedCharActor.SkillActive(false , false );

        EndMotion(_state);

        yield break;
    }

    public void SkillAttackStart(SkillStateBase _state)
    {
        Skill_Shot_Point_Move_State State = _state as Skill_Shot_Point_Move_State;

        Vector3 ShotOffsetPos = State.SkillState.actSkill.Trans.rotation * ShotOffset;
        State.SkillState.actSkill.Trans.localPosition += ShotOffsetPos;
        State.AttackStartFlag = true;

        int childLength = State.DictChildObj.Count;
        for(int i = 0 ;i < childLength; i ++)
        {
            State.DictChildObj[i].SetActive(true);
        }

        // Release time is the reference that UpdateSkill measures LifeTime from.
        State.LifeTimeCount = Time.time;

        ActiveSkill(_state.SkillState,SkillVoiceStateType.NONE);
    }

    /// <summary>
    /// スキル発動中をずっと呼び出す
    /// </summary>
    /// <param name="_state">State.</param>
    public override void UpdateSkill(SkillStateBase _state)
    {
        Skill_Shot_Point_Move_State State = _state as Skill_Shot_Point_Move_State;

        // Nothing happens before release, so the shot doesn't move during the wind-up.
        if(State.AttackStartFlag == false) return;

        // Once LifeTime has passed since release, EndEffect runs; its flag guard makes the
        // repeated per-frame calls do nothing, and collider pulses stop.
        if(Time.time - State.LifeTimeCount > LifeTime)
        {
            EndEffect(_state);
        }
		else
		{
			// The counter accumulates deltaTime; e.g. ColTiming 0.1 fires a pulse roughly every
			// 0.1 s, each lasting ColLifeTime.
			if(ColTiming < State.ColTimingCount)
			{
				_state.SkillState.UsedCharActor.StartWeaponCol(_state.SkillState.actSkill.Col, ColLifeTime);
				State.ColTimingCount = 0.0f;
			}

			State.ColTimingCount += Time.deltaTime;
		}

        // Movement continues every frame after release, even past LifeTime, until the object is
        // destroyed; at ShotSpeed 20 and a 0.016 s frame it advances 0.32 units along its local
        // forward.
        Transform myTrans               = State.SkillState.actSkill.Trans;
        myTrans.localPosition           += myTrans.localRotation * new Vector3(0f, 0f, ShotSpeed) * Time.deltaTime;
    }

    /// <summary>
    /// ヒット時に呼ばれる
    /// </summary>
    /// <param name="_state">State.</param>
    /// <param name="_iactor">Iactor.</param>
    public override void HitSkill(SkillStateBase _state,Collider _other,IActor _iactor)
    {
        // Pulls the hit actor along the normalized direction to the shot by DrawSpd times
        // deltaTime per call; e.g. DrawSpd 5 at 0.02 s moves it 0.1 units.
        if( DrawSpd > 0.0f )
        {
            if(_iactor != null)
            {
                Vector3 vec = _state.SkillState.actSkill.Trans.position - _iactor.GetTrans().position;
                vec.Normalize();
                _iactor.GetTrans().position += vec * DrawSpd  * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// スキル終了時に呼び出す
    /// </summary>
    /// <param name="_state">State.</param>
    public override void ReleaseSkillAliment(SkillStateBase _state)
    {
        EndMotion(_state);

        Skill_Shot_Point_Move_State State = _state as Skill_Shot_Point_Move_State;
        // If the shot was never released, UpdateSkill will never call EndEffect, so it is called
        // here to complete the pair and destroy the skill.
        if(!State.AttackStartFlag)
        {
            EndEffect(_state);
         }
    }

    /// <summary>
    /// EndEffect and EndMotion form a two-flag handshake: each runs at most once, and the one that
    /// finds the other's flag already set stops effects, releases the ID and destroys the skill
    /// object.
    /// </summary>
    private void EndEffect(SkillStateBase _state)
    {
        Skill_Shot_Point_Move_State State = _state as Skill_Shot_Point_Move_State;
        if(State.EffectEndFlag) return;

        State.EffectEndFlag = true;
        _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);

        if(State.MotionEndFlag)
        {
            StopEffect(_state);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
        }
    }

    /// <summary>
    /// Ends the user's skill state once; destroys the skill only if EndEffect has already run.
    /// </summary>
    private void EndMotion(SkillStateBase _state)
    {
        Skill_Shot_Point_Move_State State = _state as Skill_Shot_Point_Move_State;
        if(State.MotionEndFlag) return;

        State.MotionEndFlag = true;
        _state.SkillState.UsedCharActor.EndSkill();
        _state.SkillState.UsedCharActor.SkillActive(false, false);

        if(State.EffectEndFlag)
        {
            StopEffect(_state);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
        }
    }

    public void EffectStart(SkillStateBase _state,SkillEffectState[] _eff)
    {
        Skill_Shot_Point_Move_State State = _state as Skill_Shot_Point_Move_State;

        if(_eff == null) return;

        Vector3 offset;
        Vector3 rotOffset;
        float speed = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        for (int i = 0; i < _eff.Length; i++)
        {
            // ORIGIN effects start from the skill's local position; others start at zero.
            if(_eff[i].ParentNumber == EffectParentType.ORIGIN)
            {
                offset = State.SkillState.actSkill.Trans.localPosition;
            }
            else
            {
                offset = Vector3.zero;
            }

            // Each effect's Offset is rotated by the skill's world rotation before being added.
            rotOffset = State.SkillState.actSkill.Trans.rotation * _eff[i].Offset;
            offset += rotOffset;

            ActorPlayer actPlayer = null;
            int ParentType = -1;
            // Parented effects use only the rotated offset, relative to the player, with
            // ParentNumber as the attach type; otherwise the player is null and the type is -1.
            if( _eff[i].UseParentNumber == true )
            {
                offset = rotOffset;
                actPlayer = State.SkillState.UsedCharActor.GetActorPlayer;
                ParentType = (int)_eff[i].ParentNumber;
            }

            // Each effect is scheduled by its Timing and by the animation speed, which is sampled
            // once before the loop.
            EffectDelay(_state, offset, _state.SkillState.actSkill.Trans.rotation, _eff[i].Name, _eff[i].Timing, speed ,actPlayer ,ParentType);
        }
    }

    /// <summary>
    /// 汎用DATAの設定
    /// </summary>
    public override void SetGeneral( SkillState _state , SkillGeneralType _general)
    {
        switch(_general)
        {
        case SkillGeneralType.STANDARD_ATTACK:
            // DB values are stored in thousandths; e.g. General1 3000 gives HitSize 3.0.
            HitSize = _state.SkillStateData.SkillDBData.General1 / 1000f;
            // An empty MoveState gets one default forward entry so the DB distance and time have
            // an entry to fill; this changes the shared array for later casts too.
            if(MoveState == null || MoveState.Length == 0)
            {
                MoveState = new SkillMovementState[1];
                MoveState[0].Name           = string.Empty;
                MoveState[0].Timing         = 0;
                MoveState[0].Vec            = new Vector3(0,0,1.0f);
                MoveState[0].Dist           = 1.0f;
                MoveState[0].Time           = 1.0f;
            }
            MoveState[0].Dist                =   _state.SkillStateData.SkillDBData.General2 / 1000f;//攻撃時移動距離
            MoveState[0].Time                =   _state.SkillStateData.SkillDBData.General4 / 1000f;//攻撃時移動時間
            break;
        default:
            //通常弾（敵）はDBを使わないので特になし
            Debug.Log("<color=yellow> DBに対応していません。:" + _general + " </color>");
            break;
        }
    }

    private void MoveSet(SkillStateBase _state)
    {
        if(MoveState == null) return;

        // The entry with the latest end time (Timing + Time) carries the end flag; because of <=,
        // a tie goes to the later index, e.g. two entries ending at 0.6 pick index 1.
        int ReleasePos      = -1;
        float ReleaseTime   = -1.0f;
        for(int i = 0; i < MoveState.Length; i ++)
        {
            float WorkTime  = MoveState[i].Time + MoveState[i].Timing;
            if( ReleaseTime <= WorkTime )
            {
                ReleaseTime = WorkTime;
                ReleasePos  = i;
            }
        }

        // Every entry gets its own coroutine, all started now and each waiting for its own Timing.
        for(int i = 0; i < MoveState.Length; i ++)
        {
            bool _endflag = false;
            if( i == ReleasePos)
            {
                _endflag = true;
            }
            MoveDelay(_state, MoveState[i],_endflag);
        }
    }

    private void MoveDelay(SkillStateBase _state, SkillMovementState _moveState, bool _flag)
    {
        // MoveDelayCR is started through NORVIRIX.CoroutineManager.
        NORVIRIX.CoroutineManager.StartCR(  MoveDelayCR(_state, _moveState, _flag)   );
    }

    private IEnumerator MoveDelayCR(SkillStateBase _state, SkillMovementState _moveState, bool _endFlag)
    {
        yield return new WaitForSeconds(_moveState.Timing / _state.SkillState.UsedCharActor.GetAnimationSpeed());
        //気絶防止による戦闘終了
        if(_state.SkillState.actSkill == null) yield break;

        Skill_Shot_Point_Move_State State = _state as Skill_Shot_Point_Move_State;

        // The direction is the skill's rotation applied to Vec, flattened to the horizontal plane
        // and normalized, so Vec's vertical part never lifts the user.
        Vector3 FaceVector              =   _state.SkillState.actSkill.Trans.rotation * _moveState.Vec;
        FaceVector.y                    =   0.0f;
        FaceVector.Normalize();
        Vector3 target                  =   FaceVector;

        ActorPlayer actPlayer           =   _state.SkillState.actSkill.UseChar as ActorPlayer;
        // The start position and full displacement are fixed once; each step sets an absolute
        // position from them rather than adding to the current one.
        Vector3     targetPos           =   _state.SkillState.actSkill.UseChar.GetTrans().position;
        Vector3     IdealDodgeTargetPosition       =   FaceVector * _moveState.Dist;

        // The returned value caps the fraction of the displacement the user may travel.
        float DodgeTargetMultiply       =   SearchAvailableNavMeshPosition(targetPos, IdealDodgeTargetPosition);

        Vector3 setTarget = target;
        if(_moveState.Directivity)
        {
            if(actPlayer != null && actPlayer.TargetEnemy != null && actPlayer.MoveState == ActorPlayer.MoveStates.EnemyTarget )
            {
                setTarget = actPlayer.TargetEnemy.Trans.position;
            }
        }

        float moveTime = 0.0f;

        int currentFrame = Time.frameCount;
        // Duration scales with animation speed: Time 1.0 at speed 2 lasts 0.5 s.
        while (moveTime < _moveState.Time / _state.SkillState.UsedCharActor.GetAnimationSpeed())
        {
            if(_state.SkillState == null || _state.SkillState.actSkill == null) yield break;

            // _f is the elapsed fraction before this frame's deltaTime is added, so the first step
            // leaves the user at the start.
            float _f = moveTime / (_moveState.Time / _state.SkillState.UsedCharActor.GetAnimationSpeed());

            //誘導性能処理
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
            // While an enemy is locked, target turns toward the user-to-enemy vector by Slerp at
            // 2×deltaTime per frame.
            if(setTarget != target)
            {
                Vector3 workTarget = setTarget - _state.SkillState.actSkill.UseChar.GetTrans().position;
                target =  Vector3.Slerp ( target , workTarget, Time.deltaTime * 2.0f);
                target.Normalize();
            }

            //移動処理
            if(_f < DodgeTargetMultiply)
            {
                // Until the fraction reaches DodgeTargetMultiply the user moves linearly; after
                // that it holds at that fraction, e.g. Dist 4 and 0.5 stop it 2 units out.
                _state.SkillState.actSkill.UseChar.GetTrans().position = targetPos + (IdealDodgeTargetPosition * _f);
            }
            else
            {
                _state.SkillState.actSkill.UseChar.GetTrans().position = targetPos + (IdealDodgeTargetPosition * DodgeTargetMultiply );
            }

            while ( Time.frameCount == currentFrame ) yield return 0; //2重更新防止

            // moveTime advances by one frame's deltaTime only after a new frame has begun.
            currentFrame = Time.frameCount;
            moveTime += Time.deltaTime;

        }

        // Set only by the entry that ends last (picked in MoveSet).
        if(_endFlag) State.MoveEndFlag = true;

        yield break;
    }

    /// <summary>
    /// エフェクトリスト取得（雛形にだけ使う）
    /// </summary>
    public override List<string> GetSkillEffectName()
    {
        // Names are returned in EffectState order, and duplicates are kept.
        List<string> List = new List<string>();

        List<SkillEffectState> works = new List<SkillEffectState>(EffectState.Length);
        works.AddRange(EffectState);
        foreach(SkillEffectState work in works)
        {
            List.Add(work.Name);
        }
        return List;
    }

    public override List<string> GetPassiveEffectName(string _skillID)
    {
        List<string> List = new List<string>();

        // Each passive contributes two names, activate then keep, so the list has twice as many
        // entries as GetAddPassive.
        foreach(AddPassiveAbirityState AddPa in GetAddPassive )
        {
            List.Add(AddPa.AddPaActivateEffect);
            List.Add(AddPa.AddPaKeepEffect);
        }

        return List;
    }
}
