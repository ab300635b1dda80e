/*
 * Enemy AI state that carries three coroutine executor handles.
 */
using NORVIRIX;
using UnityEngine;

public class EnemyAggroState : EnemyAIStateBase
{
    public CoroutineExecuter PlayerAllAttackCR;
    public CoroutineExecuter JustGuardEffectCR;
    public CoroutineExecuter ColliderCR;
}
