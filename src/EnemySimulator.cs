/*
 * A scene component with a single inspector flag, EnemyDebugLog, which is off by default.
 */
using UnityEngine;

/// <summary>
/// 敵AIの確認用シミュレーター.置かれている間はEnemyDebugLogで全敵のAIログを出す.
/// </summary>
public class EnemySimulator : SingletonMonoBehaviourFast<EnemySimulator>
{
	public bool EnemyDebugLog = false;
}
