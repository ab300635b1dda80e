using UnityEngine;

/// <summary>
/// Enemy attack table; ActorEnemyDataPack holds a list of them. Nothing reads its rows.
/// </summary>
[System.Serializable]
public class EnemyAttackMaster : ScriptableObject {
}
