/*
 * Forwards forced hate additions and hate queries for a player to the AI controller of actEnemy,
 * which must be set before either call.
 */
using UnityEngine;

/// <summary>
/// 敵1体の状態.スキル側からのヘイト操作はここを通して敵のAIへ渡す.
/// </summary>
public class EnemyState
{
	public ActorEnemy actEnemy;

	public void ForceAddHate(PlayerController _player, float _addValue)
	{
		actEnemy.aIController.ForceAddHate(_player, _addValue);
	}

	public bool HasPlayerHate(PlayerController _player)
	{
		return actEnemy.aIController.HasPlayerHate(_player);
	}
}
