using UnityEngine;

public class Enemy_PreProBossDestroyParts_State : EnemyPartsStateBase {
    public bool IsEffectAlive;
    /// <summary>
    /// Stays null until assigned, since the empty constructor sets nothing.
    /// </summary>
    public UnityEngine.GameObject[] IsDeadDestroyObj { get; set; }

    public Enemy_PreProBossDestroyParts_State(){}
}
