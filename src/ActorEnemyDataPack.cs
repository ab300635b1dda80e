/*
 * A ScriptableObject asset holding only a list of enemy attack master entries.
 */
using UnityEngine;
using System.Collections.Generic;
using CustomDataFormat;

public class ActorEnemyDataPack : ScriptableObject
{
	public List<EnemyAttackMaster> enemyAttackMaster;
}
