// The project's physics layers that never touch one another (its collision matrix, a project setting
// that is no script): attacks pass through their own side, heals through the other side.
using UnityEngine;

public static class PhysicsLayers
{
	public static void Register()
	{
		Ignore("PlayerAttack", "Player", "Ally", "PlayerAttack", "PlayerHeal", "EnemyAttack", "EnemyHeal", "TouchCharacter", "TouchEnemy");
		Ignore("EnemyAttack", "Enemy", "EnemyAttack", "EnemyHeal", "PlayerHeal", "TouchCharacter", "TouchEnemy");
		Ignore("PlayerHeal", "Enemy", "PlayerHeal", "EnemyHeal", "TouchCharacter", "TouchEnemy");
		Ignore("EnemyHeal", "Player", "Ally", "EnemyHeal", "TouchCharacter", "TouchEnemy");
	}

	static void Ignore(string _layer, params string[] _others)
	{
		foreach (string other in _others)
		{
			Physics.IgnoreLayerCollision(LayerMask.NameToLayer(_layer), LayerMask.NameToLayer(other));
		}
	}
}
