/*
 * Forwards each animator state enter and exit, as the state's short name hash, to the ActorEnemy
 * on the animator's object or a parent. States on objects with no such enemy are ignored.
 */
using UnityEngine;

/// <summary>
/// 敵のアニメーターのステートに付けるスクリプト.
/// ステートの開始・終了をActorEnemyに伝える(AI・攻撃・移動はこのハッシュでモーションの切り替わりを待つ).
/// </summary>
public class EnemyMotionStateBehaviour : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		ActorEnemy enemy = animator.GetComponentInParent<ActorEnemy>();
		if (enemy != null)
		{
			enemy.CallMotionStateHash(stateInfo.shortNameHash);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		ActorEnemy enemy = animator.GetComponentInParent<ActorEnemy>();
		if (enemy != null)
		{
			enemy.CallMotionEndStateHash(stateInfo.shortNameHash);
		}
	}
}
