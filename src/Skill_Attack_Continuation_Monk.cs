/*
 * Runs a forward dash attack. GenerateStateInstance builds the per-use state: the skill object's
 * SphereCollider, its child effect objects keyed by sibling order, and, for player actors, tuning
 * read from the skill DB. StartSkillCR pays the MP cost and plays the motion. After AttackPoint it
 * slides the character along its flattened facing direction for MoveTime, stopping short where the
 * NavMesh search caps the distance, and fires the sphere hit every ColTiming seconds. It then
 * hides the effects, queues the combo buffer, waits EndDelay and tears down through
 * DestroyThisSkill. Every wait is divided by the actor's animation speed.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
// 突進攻撃
public class Skill_Attack_Continuation_Monk : SkillBase
{

    [SerializeField]
    public string PlayMotionName;
    [SerializeField]
    public SkillGeneralType GeneralType;
    [SerializeField]
    public SkillEffectState[] EffectState;

    [SerializeField]    public float ColSaving = 0.05f;
    [SerializeField]    public float ColSize = 5;
    [SerializeField]    public float AttackPoint;
    [SerializeField]    public float ColTiming;
    [SerializeField]    public float MoveDist = 1;
    [SerializeField]    public float MoveTime = 0.2f;
    [SerializeField]    public float SetBuffTime = 5;
    [SerializeField]    public float ComboDelay;
    [SerializeField]    public float EndDelay;
    [SerializeField]    public float ColOffsetZ;

    //生成時に一度だけ呼ばれる
    public override SkillStateBase GenerateStateInstance(SkillState _state)
    {
        Skill_Attack_Continuation_Monk_State State = new Skill_Attack_Continuation_Monk_State();

        State.SkillState = _state;
        State.IsNormalAttackFlag = false;

        // The collider is kept only when the skill object has one.
        SphereCollider TmpCol = _state.actSkill.Trans.GetComponent<SphereCollider>();
        if (TmpCol != null)
        {
            State.MySphereCollider = TmpCol;
        }
        State.DictChildObj = new Dictionary<int, GameObject>();
        Transform SephiraObj = _state.actSkill.Trans;
        int index = 0;
        // Enumerating a Transform yields its direct children in sibling order, so keys run 0 to
        // n-1 and later loops can index by Count.
        foreach (Transform childtrans in SephiraObj)
        {
            State.DictChildObj.Add(index, childtrans.gameObject);
            index++;
        }


        SephiraObj.localPosition = SephiraObj.localPosition + new Vector3(0, 0, 0);


        SephiraObj.localRotation = SephiraObj.localRotation * Quaternion.AngleAxis(0, Vector3.up);
        int childlength = State.DictChildObj.Count;
        for (int j = 0; j < childlength; j++)
        {
            // Each effect is switched off while its start rotation is written, then restored to
            // whatever active state it had before.
            bool TmpBool = State.DictChildObj[j].GetActive();
            if (TmpBool)
            {
                State.DictChildObj[j].SetActive(false);
            }
            // The start rotation is the skill object's world yaw in radians: a yaw of 90 degrees
            // gives about 1.571.
            State.DictChildObj[j].GetComponent<ParticleSystem>().startRotation = SephiraObj.eulerAngles.y * Mathf.Deg2Rad;
            if (TmpBool)
            {
                State.DictChildObj[j].SetActive(true);
            }
        }
        // DB tuning is loaded only when the using actor is a player; otherwise the inspector
        // values stand.
        if (_state.UsedCharActor.GetActorPlayer != null) {
            State.SkillState.SkillStateData = SetSkillDB<Skill_Attack_Continuation_Monk_State>(State);
            SkillGeneralType TmpGeneralType = (SkillGeneralType)GetSkillDBPattern<Skill_Attack_Continuation_Monk_State>(State);
            // Only a DB pattern above NONE replaces the inspector GeneralType. This overwrites
            // this component's field, not the per-use state.
            if (TmpGeneralType > SkillGeneralType.NONE) {
                GeneralType = TmpGeneralType;
            }
            SetGeneral(State.SkillState, GeneralType);
        }
        return State;
    }

    //スキルの発動処理
    public override IEnumerator StartSkillCR(SkillStateBase _state)
    {
        Skill_Attack_Continuation_Monk_State State = _state as Skill_Attack_Continuation_Monk_State;
        Collider MyWeaponCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
        if (MyWeaponCol != null)
        {
            // The character's first weapon collider is switched off for the whole skill, so hits
            // here come from the sphere collider.
            MyWeaponCol.enabled = false;
        }

        // When the cost cannot be paid, the actor is ended and deactivated and the skill is
        // destroyed. No effects have started yet, so StopEffect is not called on this path.
        if (!UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp))
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false);
            _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
            ActorSkillManager.DestroySkill(_state.SkillState.actSkill, 0);
            yield break;
        }
        SkillActiveEffect(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);
        _state.SkillState.UsedCharActor.SkillActive(true);

        // Parenting the skill object to the character makes the sphere collider and effects follow
        // the dash.
        _state.SkillState.actSkill.Trans.parent = _state.SkillState.actSkill.UseChar.GetTrans();
        State.MySphereCollider.radius = ColSize;

        _state.SkillState.UsedCharActor.AnimationPlay("Init", true);

        // This leaves one frame between the Init play and the skill motion.
        yield return null;

        _state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, true);

        EffectStart(_state, EffectState);

        // For example, AttackPoint 0.3 at animation speed 1.5 waits 0.2 seconds.
        yield return new WaitForSeconds(AttackPoint / _state.SkillState.UsedCharActor.GetAnimationSpeed());

        ActiveSkill(_state.SkillState, SkillVoiceStateType.NONE);

        int childlength = State.DictChildObj.Count;


        for (int i = 0; i < childlength; i++)
        {
            State.DictChildObj[i].SetActive(true);
        }
        Vector3 FaceVector = _state.SkillState.actSkill.Trans.rotation * Vector3.forward;
        // Zeroing y keeps the dash horizontal even if the skill object is pitched. Normalizing
        // then makes the offset exactly MoveDist long.
        FaceVector.y = 0;
        FaceVector.Normalize();
        Vector3 InitPosition = _state.SkillState.actSkill.UseChar.GetTrans().position;
        Vector3 IdealDodgeTargetPosition = FaceVector * MoveDist;
        // The returned value is used as the largest fraction of the offset the dash may cover.
        float DodgeTargetMultiply = SearchAvailableNavMeshPosition(InitPosition, IdealDodgeTargetPosition);

        float moveTime = 0.0f;
        int currentFrame = Time.frameCount;
        // Starting at float.MaxValue makes the first pass fire a hit at once; later hits fire each
        // time more than ColTiming seconds (divided by the animation speed, as the dash is) have
        // built up, so hits repeat through the dash.
        float ColTimingCount = float.MaxValue;
        while (moveTime < MoveTime / _state.SkillState.UsedCharActor.GetAnimationSpeed())
        {
            // Progress runs from 0 toward 1. With MoveTime 0.2 and speed 1, it is 0.5 after 0.1
            // seconds.
            float MoveMultiply = moveTime / (MoveTime / _state.SkillState.UsedCharActor.GetAnimationSpeed());
            if (ColTiming / _state.SkillState.UsedCharActor.GetAnimationSpeed() < ColTimingCount)
            {
                _state.SkillState.UsedCharActor.StartWeaponCol(State.MySphereCollider, ColSaving, 0);
                ColTimingCount = 0;
            }
            // Once progress passes the cap, the character is held at the capped point. With
            // MoveDist 1 and a cap of 0.6, it stops 0.6 units ahead.
            if (MoveMultiply < DodgeTargetMultiply)
            {
                _state.SkillState.actSkill.UseChar.GetTrans().position = InitPosition + IdealDodgeTargetPosition * MoveMultiply;
            }
            else
            {
                _state.SkillState.actSkill.UseChar.GetTrans().position = InitPosition + IdealDodgeTargetPosition * DodgeTargetMultiply;
            }

            // Waiting for the frame count to change makes each pass add exactly one frame's
            // deltaTime.
            while (Time.frameCount == currentFrame)
            {
                yield return null;
            }
            currentFrame = Time.frameCount;
            // Both counters advance by the same frame time, so hits stay in step with the
            // movement.
            moveTime = moveTime + Time.deltaTime;
            ColTimingCount = ColTimingCount + Time.deltaTime;
        }



        for (int i = 0; i < childlength; i++)
        {
            State.DictChildObj[i].SetActive(false);
        }


        // The end motion and the combo buffer are queued before the EndDelay wait.
        _state.SkillState.UsedCharActor.AnimationPlay("IsAttackEnd", true, false);
        _state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);

        yield return new WaitForSeconds(EndDelay / _state.SkillState.UsedCharActor.GetAnimationSpeed());

        _state.SkillState.UsedCharActor.EndSkill();
        _state.SkillState.UsedCharActor.SkillActive(false);

        _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
        DestroyThisSkill(_state);
        yield break;
    }

    /// <summary>
    /// Each effect entry is passed to EffectDelay with its offset, an identity rotation, its name
    /// and timing, the animation speed as the timing rate, and the ActorPlayer on the character. A
    /// null array starts nothing.
    /// </summary>
    public void EffectStart(SkillStateBase _state, SkillEffectState[] _eff)
    {
        Skill_Attack_Continuation_Monk_State State = _state as Skill_Attack_Continuation_Monk_State;
        if (_eff == null)
        {
            return;
        }
        float ChargeTimingRate = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        Vector3 EffectPosition, FireVec;
        for (int i = 0; i < _eff.Length; i++)
        {
            if (_eff[i].ParentNumber == WeaponEffectPoint.ROOT)
            {
                EffectPosition = State.SkillState.actSkill.Trans.position;  // 発生位置はスキルオブジェクトの位置
            }
            else
            {
                EffectPosition = Vector3.zero;     // 発生位置は原点
            }
            FireVec = State.SkillState.actSkill.Trans.rotation * _eff[i].Offset;
            EffectPosition = EffectPosition + FireVec;
            ActorPlayer Ownplayer = _state.SkillState.actSkill.UseChar.GetTrans().GetComponent<ActorPlayer>();
            EffectDelay(_state, _eff[i].Offset, Quaternion.Euler(Vector3.zero), _eff[i].Name,_eff[i].Timing, ChargeTimingRate,Ownplayer);
        }
    }

    public override void UpdateSkill(SkillStateBase _state)
    {
    }

    /// <summary>
    /// The actor is ended and its weapon collider disabled only when GetGoComboBuff reports the
    /// AddBuff combo. The skill is destroyed in every case.
    /// </summary>
    public override void ReleaseSkillAliment(SkillStateBase _state)
    {
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false);

            Collider MyWeaponCol = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
            if (MyWeaponCol != null)
            {
                MyWeaponCol.enabled = false;
            }
        }
        DestroyThisSkill(_state);
    }

    //Unityの衝突判定関数が使える
    public override void HitSkill(SkillStateBase _state,
                                    Collider _other,
                                    IActor _iactor)
    {
        return;
    }

    /// <summary>
    /// Shared teardown for the normal end and ReleaseSkillAliment: stops effects, frees the actor's
    /// skill ID and destroys the skill object immediately.
    /// </summary>
    private void DestroyThisSkill(SkillStateBase _state)
    {
        StopEffect(_state);
        _state.SkillState.UsedCharActor.ReleaseSkillID(_state.SkillState.actSkill.ViewID);
        ActorSkillManager.DestroySkill(_state.SkillState.actSkill,0);
    }

    public override void SetGeneral(SkillState _state, SkillGeneralType _general)
    {
        switch (_general)
        {
            case SkillGeneralType.NONE:   // 指定なし
                break;

            case SkillGeneralType.ATTACK_CONTINUATION:      // 体当たり
                // DB values are stored in thousandths: General2 of 1500 sets MoveDist to 1.5. Like
                // GeneralType, these overwrite this component's fields.
                ColOffsetZ = _state.SkillStateData.SkillDBData.General1 / 1000f;
                MoveDist = _state.SkillStateData.SkillDBData.General2 / 1000f;
                break;
            // Unsupported patterns only log, leaving the current values unchanged.
            default:
                Debug.Log("<color=yellow> DBに対応していません。 </color>");
                break;
        }
    }

    /// <summary>
    /// Names are returned in EffectState order, with duplicates kept.
    /// </summary>
    public override List<string> GetSkillEffectName()
    {
        List<string> lstRetName = new List<string>();

        List<SkillEffectState> lstSkillState;
        lstSkillState = new List<SkillEffectState>(EffectState.Length);
        lstSkillState.AddRange(EffectState);
        foreach (SkillEffectState SkillState in lstSkillState)
        {
            lstRetName.Add(SkillState.Name);
        }

        return lstRetName;
    }

    public override List<string> GetPassiveEffectName(string _skillID)
    {
        List<string> lstRetName = new List<string>();
        // Each passive entry contributes two names, its activation effect followed by its keep
        // effect.
        foreach (var AP in GetAddPassive)
        {
            lstRetName.Add(AP.AddPaActivateEffect);
            lstRetName.Add(AP.AddPaKeepEffect);
        }
        return lstRetName;
    }

}

/// <summary>
/// Per-use state created by GenerateStateInstance and read by StartSkillCR. It holds the sphere
/// collider and the child effect objects keyed 0 to n-1.
/// </summary>
public class Skill_Attack_Continuation_Monk_State : SkillStateBase
{
    public Skill_Attack_Continuation_Monk_State():base(){}
    public SphereCollider MySphereCollider { get; set; }
    public Dictionary<int, GameObject> DictChildObj { get; set; }
}
