/*
 * Runs a single enemy attack as a coroutine. It pays MP, starts the effect and motion, and waits
 * for the attack point before activating the skill. It slides the enemy forward along the skill's
 * facing, cut short by the NavMesh search. It then adds a combo buffer, requests the next skill
 * and waits an end delay. All waits and the move scale by the animation speed read once at the
 * start. It ends through ReleaseSkillObj and DestroyThisSkill; ReleaseSkillAliment is the shorter
 * cleanup path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Enemy_AttackBase : SkillBase
{

    //使用するエフェクトの名前
    [SerializeField]
    public string EffectName;

    //使用するモーションの名前
    [SerializeField]
    public string PlayMotionName;
    [SerializeField]
    public float MoveDist;
    [SerializeField]
    public float MoveTime;

    [SerializeField]
    private ActorSkill _NextAttackSkillActor;
    /// <summary>
    /// Its SkillID is handed to GoNextSkill after the move; with none set, -1 is passed.
    /// </summary>
    public ActorSkill NextAttackSkillActor
    {
        get
        {
            return _NextAttackSkillActor;
        }
    }
    /// <summary>
    /// Seconds before ActiveSkill runs, divided by animation speed.
    /// </summary>
    [SerializeField]
    public float AttackPoint = 3;
    [SerializeField]
    public float EffectPoint = 0.5f;
    [SerializeField]
    public float ColHold = 0.5f;

    [SerializeField]
    public float EndDelay = 0.5f;

    //***攻撃本体の単体処理**************************
    public override SkillStateBase GenerateStateInstance(SkillState _state)
    {
        return new Skill_Attack_Once_State() { SkillState = _state };
    }

    public override IEnumerator StartSkillCR(SkillStateBase _state)
    {
        // The attack goes ahead whatever UsedPrice returns.
        UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);




        EffectStart(_state);
        _state.SkillState.UsedCharActor.SkillActive(true);
        _state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, true, true);

        // Read once, so later speed changes do not affect this attack, for example AttackPoint 3
        // at speed 1.5 waits 2 seconds.
        float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed();

        yield return new WaitForSeconds(AttackPoint / animSpd);

        ActiveSkill(_state.SkillState, SkillVoiceStateType.NONE);






        // Direction comes from the skill's own transform, flattened so the move stays horizontal.
        Vector3 FaceVector = _state.SkillState.actSkill.Trans.rotation * Vector3.forward;
        FaceVector.y = 0;
        FaceVector.Normalize();

        Vector3 InitPosition;
        // The start position is taken only when the user is an ActorEnemy; otherwise an error is
        // logged and the move starts from the world origin.
        if (_state.SkillState.actSkill.UseChar != null && _state.SkillState.actSkill.UseChar as ActorEnemy != null)
        {
            InitPosition = _state.SkillState.actSkill.UseChar.GetTrans().position;
        }
        else
        {
            Debug.LogError("移動座標取れてません :");
            InitPosition = Vector3.zero;
        }
        Vector3 IdealDodgeTargetPosition = FaceVector * this.MoveDist;
        // Fraction of the offset the NavMesh allows; the position is held there once elapsed time
        // passes it.
        float DodgeTargetMultiply = this.SearchAvailableNavMeshPosition(InitPosition, IdealDodgeTargetPosition);
        float moveTime = 0;
        int currentFrame = Time.frameCount;
        while (moveTime < this.MoveTime / animSpd)
        {

            // For example MoveTime 1 at speed 2 lasts 0.5 seconds, and at 0.25 seconds the rate is
            // 0.5; with a fraction of 0.3 the enemy is held at 0.3 of the offset.
            float _f = moveTime / (this.MoveTime / animSpd);
            if (_f < DodgeTargetMultiply)
            {
                _state.SkillState.actSkill.UseChar.GetTrans().position = InitPosition + IdealDodgeTargetPosition * _f;
            }
            else
            {

                _state.SkillState.actSkill.UseChar.GetTrans().position = InitPosition + IdealDodgeTargetPosition * DodgeTargetMultiply;

            }
            // Yields until the frame count changes, so each loop pass covers one new frame before
            // deltaTime is added.
            while (Time.frameCount == currentFrame)
            {
                yield return null;
            }
            currentFrame = Time.frameCount;
            moveTime += Time.deltaTime;
        }




        // The buffer is added before GoNextSkill, so the next skill can see it during the end
        // delay.
        _state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);
        int id = -1;
        if (this.NextAttackSkillActor != null)
        {
            id = this.NextAttackSkillActor.SkillID;
        }
        _state.SkillState.UsedCharActor.GoNextSkill(id);
        // The end delay scales by the same stored animation speed, for example 0.5 at speed 2
        // waits 0.25 seconds.
        yield return new WaitForSeconds(EndDelay/ animSpd);

        //コンボ継続できていなければ終了
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            // Runs only when GetGoComboBuff still reports AddBuff after the delay, ending the
            // skill and releasing the buffer.
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false);
            _state.SkillState.UsedCharActor.ReleaseComboBuffer(AddBuff);
        }

        // Runs in either case, after the combo check.
        _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
        DestroyThisSkill(_state);
        yield break;
    }

    //エフェクトの開始
    public void EffectStart(SkillStateBase _state)
    {
        // The effect is placed with a zero offset and no rotation, and EffectDelay receives
        // EffectPoint, the current animation speed and the ActorEnemy component.
        ActorEnemy acteR = _state.SkillState.actSkill.UseChar.GetTrans().GetComponent<ActorEnemy>();
        float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        EffectDelay(_state, new Vector3(0, 0, 0), Quaternion.Euler(Vector3.zero), EffectName, EffectPoint, animSpd, acteR);
    }

    public override void UpdateSkill(SkillStateBase _state)
    {

    }

    public override void ReleaseSkillAliment(SkillStateBase _state)
    {
        // Ends the skill only while AddBuff is reported, and destroys the skill either way,
        // without releasing the buffer.
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false);
        }
        DestroyThisSkill(_state);
    }

    public override void HitSkill(SkillStateBase _state, Collider _other, IActor _iactor)
    {

    }

    /// <summary>
    /// スキルがしょうめつするときには発出してね☆
    /// </summary>
    /// <param name="_state"></param>
    private void DestroyThisSkill(SkillStateBase _state)
    {
        // Both the coroutine and ReleaseSkillAliment finish through this removal.
        ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
    }








}
