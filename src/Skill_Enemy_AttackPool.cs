/*
 * Pooled hit-check skill with no motion of its own. It waits until the hit collider window from
 * SlashData has ended, plus 0.2 seconds scaled by animation speed, then returns the skill to the
 * PoolManager instead of destroying it. ReleaseSkillAliment ends the skill if the combo buffer is
 * reported, then also returns it to the pool.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Photon;

/// <summary>
/// ヒット判定のスキル
/// </summary>
public class Skill_Enemy_AttackPool : SkillBase
{

    //***攻撃本体の単体処理**************************
    public override SkillStateBase GenerateStateInstance(SkillState _state)
    {
        return new Skill_Enemy_AttackPool_State() { SkillState = _state };
    }

    public override IEnumerator StartSkillCR(SkillStateBase _state)
    {

        float animSpd = _state.SkillState.UsedCharActor.GetAnimationSpeed();

        // For example a collider start of 0.3 and hold of 0.5 gives 1.0 seconds; at speed 2 the
        // wait below is 0.5 seconds.
        float endTime = (_state.SkillState.SlashData.ColliderStartTime + _state.SkillState.SlashData.ColliderHoldTime) + 0.2f;
        yield return new WaitForSeconds(endTime / animSpd);
        ReturnSkillPool(_state);
        yield break;






    }


    public override void UpdateSkill(SkillStateBase _state)
    {

    }
    //状態格納用ステート構造体
    public class Skill_Enemy_AttackPool_State : SkillStateBase
    {


    }
    public override void ReleaseSkillAliment(SkillStateBase _state)
    {
        // EndSkill and SkillActive(false) run only while AddBuff is reported; the pool return
        // below always runs.
        if (_state.SkillState.UsedCharActor.GetGoComboBuff(AddBuff))
        {
            _state.SkillState.UsedCharActor.EndSkill();
            _state.SkillState.UsedCharActor.SkillActive(false);
        }
        ReturnSkillPool(_state);
    }
    private void ReturnSkillPool(SkillStateBase _state)
    {
        SingletonMonoBehaviourFast<PoolManager>.Instance.PoolReturnSkill(_state.SkillState.actSkill);
    }
    public override void HitSkill(SkillStateBase _state, Collider _other, IActor _iactor)
    {

    }

}
