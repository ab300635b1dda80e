using UnityEngine;
using System.Collections.Generic;

public class ActorEnemyDataPack : ScriptableObject
{
	/// <summary>
	/// Filled by the generated asset; null until assigned.
	/// </summary>
	public List<EnemyAttackMaster> enemyAttackMaster;
}
