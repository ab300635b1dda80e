/*
 * Holds data for watching enemy AI while debugging. EnemyDebugMonitor is a component that keeps
 * one serialized ActorEnemy reference. EnemyDebugger is a singleton component that keeps a list of
 * those monitors along with counters, timing values and the spawn point of a boss room. No method
 * in this file reads or updates these fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class EnemyDebugMonitor : MonoBehaviour
{
    [SerializeField]
    ActorEnemy _ActorEnemy;

    /// <summary>
    /// Gets and sets the serialized field directly, with no checks, so it may be null.
    /// </summary>
    public ActorEnemy Actor
    {
        get{ return _ActorEnemy;}
        set{ _ActorEnemy = value;}
    }

}

public class EnemyDebugger : SingletonMonoBehaviourFast<EnemyDebugger>
{
    public string monitorEnemy;
    public Vector3 Bossroom = new Vector3(-83f, 0.1f, 487f);
    public EnemySimulator EnemySimulator;
    [HideInInspector]
    public float GameSpeed = 1f;
    [HideInInspector]
    public int targetID;
    public int AIUpdateCount;
    [HideInInspector]
    public float nowTime;
    public float UpdatePerTime;
    public float UpdateMax;
    public int FrameRateMax;
    public int FrameRateMin = 999;
    public int NowUpdate;
    public int PlayerCoopUpdate;
    public int PlayerCoopUpdateRate;
    [HideInInspector]
    public int update;
    public List<EnemyDebugMonitor> enemyDebugMonitors;
    [HideInInspector]
    public bool _monitorStart = false;
    
}
