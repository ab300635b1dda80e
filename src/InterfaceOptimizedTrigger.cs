/*
 * Contract for components that buffer entering trigger colliders and later process them in a
 * FixedUpdate pass through a supplied enter callback, with a per-collider enemy lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public interface InterfaceOptimizedTrigger
{
    void AddTriggerCollider(Collider _other);
    List<Collider> TriggerEnterColliderList { get; set; }
    //Optimizeトリガー処理
    void ProcessTriggerEnterAll_ForFixedUpdate(System.Action<Collider> pOnTriggerEnter_Original);
    bool IsPlayerSkill();
    Dictionary<Collider, List<ActorEnemyBase>> TriggerEnterEnemyColliderDict { get; set; }
}
