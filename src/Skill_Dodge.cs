/*
 * Runs a dodge for one actor. It checks the combo buff and the MP cost, then plays the moving
 * motion and sets the avoiding flag. It slides the character along a flattened direction, cut
 * short by whichever of the NavMesh search and the collider search allows less. Last it waits out
 * a getting-up period at an adjusted animation speed. GenerateStateInstance builds the
 * SkillDodgeState that StartSkillCR and ReleaseSkillAliment share. Each exit of the coroutine goes
 * through ReleaseSkillAliment, which relies on IsAvoiding to know whether the avoiding flag is
 * still on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 素早く移動しながら避けるモーション
/// </summary>
public class Skill_Dodge : SkillBase
{
    #region スキルの各設定
    //------スキルのパラメータ------//
    /// <summary>移動モーション名</summary>
    [SerializeField]
    public string MovingMotionName;
    /// <summary>起き上がるモーション名</summary>
    [SerializeField]
    public string GettingUpMotionName;
    /// <summary>移動距離</summary>
    [SerializeField]
    public float MoveDist;
    /// <summary>移動時間</summary>
    [SerializeField]
    public float MoveTime;
    /// <summary>モーョンの流れによる起き上がりの時間</summary>
    [SerializeField]
    public float GettingUpTime;
    /// <summary>起き上がる倍率</summary>
    [SerializeField]
    public float GettingUpRate;
    /// <summary>起き上がる倍率の挙動テスト用</summary>
    [SerializeField]
    public float GettingUpRateTest;
    /// <summary>回避モーション制御フラグ</summary>
    [SerializeField]
    public string IsAvoidingFlagName;
    #endregion

    //***攻撃本体の単体処理**************************
    public override SkillStateBase GenerateStateInstance(SkillState state)
    {
        SkillDodgeState s = new SkillDodgeState();
        s.SkillState = state;
        s.IsAvoiding = false;
        // FirstInit is a local set to true, so the registration below runs on every call.
        bool FirstInit = true;
        //スキルに使用する変数を登録する
        if (FirstInit)
        {
            // The value SetSkillDB returns for this state is kept in SkillStateData.
            s.SkillState.SkillStateData = SetSkillDB<SkillDodgeState>(s);
        }
        return s;
    }

    public override IEnumerator StartSkillCR(SkillStateBase state0)
    {
        SkillDodgeState state = (SkillDodgeState)state0;
        // If the actor does not report the UsedBuff combo buffer as ready, the skill is released
        // at once without moving.
        if (!state.SkillState.UsedCharActor.GetGoComboBuff(UsedBuff))
        {
            ReleaseSkillAliment(state);
            yield break;
        }

        // A false result from UsedPrice on the skill's MP cost also releases the skill before any
        // motion plays.
        if (!this.UsedPrice(state, state.SkillState.actSkill.PlaySkillDef.UsedMp))
        {
            state.SkillState.UsedCharActor.SkillActive(false);
            ReleaseSkillAliment(state);
            yield break;
        }

        //▽ ここから行動処理 -----------------------------------
        state.SkillState.UsedCharActor.SkillActive(true);
        state.SkillState.UsedCharActor.AnimationPlay("Init", true, true);

        // Waits one frame, so the Init animation and the moving motion are started on different
        // frames.
        yield return null;

        state.SkillState.UsedCharActor.AnimationPlay(MovingMotionName, false, true);
        state.SkillState.UsedCharActor.AnimationPlay(IsAvoidingFlagName, true);
        state.IsAvoiding = true;

        // Players dodge along their own dodge vector; others use their rotation applied to
        // Vector3.forward, flattened and normalized below.
        Vector3 dodgeFowardVec;
        if (state.SkillState.actSkill.UseChar.GetActorPlayer)
        {
            dodgeFowardVec = state.SkillState.actSkill.UseChar.GetActorPlayer.DodgeForwardVec;
        }
        else
        {
            dodgeFowardVec = state.SkillState.actSkill.UseChar.GetTrans().rotation * Vector3.forward;
        }
        // Flattening to the ground plane keeps the dodge horizontal; if nothing is left after
        // flattening, Normalize yields zero and the character does not move.
        dodgeFowardVec.y = 0;
        dodgeFowardVec.Normalize();

        Vector3 initPosition = state.SkillState.actSkill.UseChar.GetTrans().position;
        // This is an offset from initPosition, not a world position, for example forward (0,0,1)
        // with MoveDist 3 gives (0,0,3).
        Vector3 idealDodgeTargetPosition = dodgeFowardVec * this.MoveDist;
        // The result scales the offset; the loop below compares it with elapsed time over
        // duration, so it acts as the fraction of the path the character may travel.
        float dodgeTargetMul = SearchAvailableNavMeshPosition(initPosition, idealDodgeTargetPosition);

        {
            //壁チェック用にちょい上に持ち上げる
            initPosition.y += 1;
            idealDodgeTargetPosition.y = 0;


            // The collider search starts one unit above the feet, so the ground itself does not
            // count as a wall.
            float colMul = SearchAvailableColPosition(initPosition, idealDodgeTargetPosition);

            //元に戻す
            initPosition.y -= 1;
            idealDodgeTargetPosition.y = 0;

            // The shorter of the two allowed fractions wins, for example NavMesh 0.8 and collider
            // 0.5 give 0.5.
            if (dodgeTargetMul > colMul)
            {
                dodgeTargetMul = colMul;
            }
        }

        // Move time shrinks as animation speed rises, for example MoveTime 0.6 at speed 2 gives
        // 0.3 seconds.
        float fixedMovingTime = this.MoveTime / state.SkillState.actSkill.UseChar.GetAnimationSpeed();
        float currentTime = 0;

        while (currentTime < fixedMovingTime)
        {
            float egalRate = currentTime / fixedMovingTime;
            // Once the time rate passes the allowed fraction the position is held there, for
            // example a fraction of 0.5 at rate 0.7 keeps the character at half the offset.
            if (egalRate >= dodgeTargetMul)
            {
                state.SkillState.actSkill.UseChar.GetTrans().position = initPosition + idealDodgeTargetPosition * dodgeTargetMul;
            }
            else
            {
                state.SkillState.actSkill.UseChar.GetTrans().position = initPosition + idealDodgeTargetPosition * egalRate;
            }

            yield return null;

            // Time is added after the yield, so the first frame always places the character at
            // initPosition.
            currentTime += Time.deltaTime;
            // Recomputed each frame, so a change in animation speed during the dodge stretches or
            // shortens the rest of the move.
            fixedMovingTime = this.MoveTime / state.SkillState.actSkill.UseChar.GetAnimationSpeed();
        }

        state.SkillState.UsedCharActor.AnimationPlay(IsAvoidingFlagName, false, false);
        // Cleared here, so ReleaseSkillAliment does not switch the flag off a second time.
        state.IsAvoiding = false;



        // With GettingUpTime 1, GettingUpRate 2 and animation speed 1 this gives 0.5; a rate of
        // zero or below counts as 1.
        float motionAnimationSpeed = this.GettingUpTime / (this.GettingUpRate > 0 ? this.GettingUpRate : 1) * state.SkillState.actSkill.UseChar.GetAnimationSpeed();
        // The evasion favor from the passive abilities adds to the divisor, so with favor 0 and
        // speed 1 the 0.5 above stays 0.5 seconds.
        float fixedGettingUpTime = motionAnimationSpeed / (state.SkillState.actSkill.UseChar.GetAnimationSpeed() + state.SkillState.actSkill.UseChar.GetPassiveAbiritySave().GetEvasionFavor());

        // The public GettingUpRateTest field is overwritten with the square of the value above,
        // 0.25 in the example.
        GettingUpRateTest = motionAnimationSpeed * motionAnimationSpeed;

        // 0.5 divided by 0.25 gives 2 in the example.
        float motionCostMagni = fixedGettingUpTime / GettingUpRateTest;



        // The product reduces to one over motionAnimationSpeed, so the example sets speed 2.
        state.SkillState.UsedCharActor.SetAnimationSpeed(((motionAnimationSpeed / fixedGettingUpTime) * motionCostMagni));

        if (fixedGettingUpTime > 0)
        {
            yield return new WaitForSeconds(fixedGettingUpTime);
        }

        // Restores the speed that SetAnimationSpeed replaced, only after the wait ends.
        state.SkillState.UsedCharActor.RevertAnimationSpeed();

        state.SkillState.UsedCharActor.EndSkill();
        state.SkillState.UsedCharActor.SkillActive(false);
        //▲ ここまで行動処理 -----------------------------------
        ReleaseSkillAliment(state);
        yield break;
    }

    public override void HitSkill(SkillStateBase state, Collider collider, IActor actor)
    {

    }

    public override void UpdateSkill(SkillStateBase state)
    {
    }

    /// <summary>
    /// Common cleanup for early exits and normal completion: clears the avoiding flag only if the
    /// dodge stopped mid-move, then releases the combo buffer and the skill ID and destroys the
    /// skill.
    /// </summary>
    public override void ReleaseSkillAliment(SkillStateBase state0)
    {
        SkillDodgeState state = (SkillDodgeState)state0;
        if (state.IsAvoiding)
        {
            state.SkillState.UsedCharActor.AnimationPlay(IsAvoidingFlagName, false, false);
        }
        state.SkillState.UsedCharActor.ReleaseComboBuffer(UsedBuff);
        state.SkillState.UsedCharActor.EndSkill();
        state.SkillState.UsedCharActor.SkillActive(false);
        state.SkillState.UsedCharActor.ReleaseSkillID(state.SkillState.actSkill.ViewID);
        ActorSkillManager.DestroySkill(state.SkillState.actSkill);
    }

    //状態格納用ステート構造体
    public class SkillDodgeState : SkillStateBase
    {
        /// <summary>
        /// True only while the sliding loop runs, between setting and clearing the avoiding
        /// animation flag.
        /// </summary>
        public bool IsAvoiding;
    }
}
