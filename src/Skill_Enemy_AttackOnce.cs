/*
 * Runs a single enemy attack in the same order as the attack base: pay MP, start the effect and
 * motion, activate at the attack point, then slide forward up to the NavMesh limit. After that it
 * adds a combo buffer, requests the next skill and ends after a delay. It also turns off the first
 * weapon collider at the start. The final EndDelay wait is not scaled by animation speed. Here the
 * combo buffer is released both in the coroutine and in ReleaseSkillAliment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Enemy_AttackOnce : SkillBase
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

    /// <summary>
    /// Its SkillID goes to GoNextSkill; with none set, -1 is passed.
    /// </summary>
    [SerializeField]
    private ActorSkill _NextAttackSkillActor;
    public ActorSkill NextAttackSkillActor
    {
        get
        {
            return _NextAttackSkillActor;
        }
    }
    [SerializeField]
    public float AttackPoint = 0.5f;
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
        Debug.LogWarning("######  実装中　注意");
        //コライダーを切る
        Collider col = _state.SkillState.actSkill.UseChar.GetWeaponCol()[0];
        col.enabled = false;

        // The return value of UsedPrice is not checked.
        UsedPrice(_state, _state.SkillState.actSkill.PlaySkillDef.UsedMp);




        EffectStart(_state);
        _state.SkillState.UsedCharActor.SkillActive(true);
        _state.SkillState.UsedCharActor.AnimationPlay(PlayMotionName, true, true);

        // Read once; the attack point wait and the move duration both divide by it, for example
        // AttackPoint 0.5 at speed 2 waits 0.25 seconds.
        float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed();

        yield return new WaitForSeconds(AttackPoint / animSpd);

        ActiveSkill(_state.SkillState, SkillVoiceStateType.NONE);




        Vector3 FaceVector = _state.SkillState.actSkill.Trans.rotation * Vector3.forward;
        FaceVector.y = 0;
        FaceVector.Normalize();

        // Unlike the attack base, the start position is taken without checking that the user is an
        // ActorEnemy.
        Vector3 InitPosition = _state.SkillState.actSkill.UseChar.GetTrans().position;
        Vector3 IdealDodgeTargetPosition = FaceVector * this.MoveDist;
        float DodgeTargetMultiply = this.SearchAvailableNavMeshPosition(InitPosition, IdealDodgeTargetPosition);
        float moveTime = 0;
        int currentFrame = Time.frameCount;
        while (moveTime < this.MoveTime / animSpd)
        {

            // For example MoveTime 1 at speed 1 and 0.4 seconds elapsed gives rate 0.4; with a
            // NavMesh fraction of 0.3 the enemy is held at 0.3 of the offset.
            float _f = moveTime / (this.MoveTime / animSpd);
            if (_f < DodgeTargetMultiply)
            {
                _state.SkillState.actSkill.UseChar.GetTrans().position = InitPosition + IdealDodgeTargetPosition * _f;
            }
            else
            {

                _state.SkillState.actSkill.UseChar.GetTrans().position = InitPosition + IdealDodgeTargetPosition * DodgeTargetMultiply;

            }
            // Waits for a new frame before adding deltaTime, so each pass advances exactly one
            // frame.
            while (Time.frameCount == currentFrame)
            {
                yield return null;
            }
            currentFrame = Time.frameCount;
            moveTime += Time.deltaTime;
        }

        _state.SkillState.UsedCharActor.AddComboBuffer(AddBuff);
        int id = -1;
        if (this.NextAttackSkillActor != null)
        {
            id = this.NextAttackSkillActor.SkillID;
        }
        _state.SkillState.UsedCharActor.GoNextSkill(id);
        // Waits the raw EndDelay, unaffected by animation speed.
        yield return new WaitForSeconds(EndDelay);

        //コンボ継続できていなければ終了
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            // The buffer is released before EndSkill when AddBuff is still reported after the
            // delay.
            _state.SkillState.UsedCharActor.ReleaseComboBuffer(AddBuff);
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false);
        }

        // Runs whether or not the combo branch ran.
        _state.SkillState.UsedCharActor.ReleaseSkillObj(_state.SkillState.actSkill.ViewID);
        DestroyThisSkill(_state);
        yield break;
    }

    //エフェクトの開始
    public void EffectStart(SkillStateBase _state)
    {
        // The effect uses a zero offset and no rotation, with EffectPoint and the current
        // animation speed.
        ActorEnemy acteR = _state.SkillState.actSkill.UseChar.GetTrans().GetComponent<ActorEnemy>();

        float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed();
        EffectDelay(_state, new Vector3(0, 0, 0), Quaternion.Euler(Vector3.zero), EffectName, EffectPoint, animSpd, acteR);
    }

    public override void UpdateSkill(SkillStateBase _state)
    {

    }

    public override void ReleaseSkillAliment(SkillStateBase _state)
    {
        // Releases the buffer and ends the skill only while AddBuff is reported, then always
        // destroys the skill.
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            _state.SkillState.UsedCharActor.ReleaseComboBuffer(AddBuff);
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
        // Removes the skill through ActorSkillManager.
        ActorSkillManager.DestroySkill(_state.SkillState.actSkill);
    }








}
