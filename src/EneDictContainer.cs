/*
 * Singleton holding the enemies on stage in a quest, keyed by int; each OnStageDict pairs a name
 * with its ActorEnemy, alongside a list of passive ability effect names.
 */
using UnityEngine;
using System.Collections.Generic;

public class EneDictContainer : SingletonMonoBehaviourFast<EneDictContainer> {
    public Dictionary<int, OnStageDict> QuestActorEnemyDict;

    public List<string> usePassiveAbilityEffect { get; set; }
    public class OnStageDict {
        public string name {
            get;
            set;
        }

        public ActorEnemy actorEnemy {
            get;
            set;
        }

        public OnStageDict() {

        }

    }
}
