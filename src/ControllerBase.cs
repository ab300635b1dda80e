/*
 * Provides a shared base for enemy controller components. It declares the AI phase and action
 * enums. It forwards the AI, attack and move controllers, plus the selected attack, move and
 * target data, to the single ActorEnemy it serves, so subclasses read and write that actor's state
 * rather than their own. It also defines the serializable records that describe attacks, moves,
 * added motions, slash hits and enemy skills. Every property goes through actorEnemy, so nothing
 * here works until that field is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerBase : MonoBehaviour {
    /// <summary>
    /// Steps of the AI cycle held in the AI controller's Phase; StopMove in EnemyControllManager
    /// forces EndWorkCard when it halts the enemy.
    /// </summary>
    public enum AIPhase {
        WaitInit,
        StartIdle,
        WaitSerch,
        Serch,
        WaitNextAct,
        SelectCard,
        GetAttackCard,
        GetMoveCard,
        ReceivedAttackCard,
        ReceivedMoveCard,
        WorkOneCard,
        WorkSequenceCard,
        WorkFinalCard,
        EndWorkCard,
        StartAttacking,
        ActingBreak,
        Appeal_Start,
        Appeal_End,
    }
    /// <summary>
    /// Each action has an explicit integer value, so its number stays the same even if members are
    /// reordered.
    /// </summary>
    public enum DoAct {
        Idle = 0,
        Battle = 1,
        Takeoff = 2,
        Landing = 3,
        Anger = 4,
        Down = 5,
        Break = 6,
    }
    /// <summary>
    /// Hidden from the Inspector because code assigns it (EnemyControllManager.Init does); every
    /// property below dereferences it, so reading them before then throws a NullReferenceException.
    /// </summary>
    [HideInInspector]
    public ActorEnemy actorEnemy;

    /// <summary>
    /// The setters write through to the actor, so assigning here replaces the controller the actor
    /// itself uses.
    /// </summary>
    protected AIController aIController {
        get { return actorEnemy.aIController; }
        set { actorEnemy.aIController = value; }
    }
    protected AttackController attackController {
        get { return actorEnemy.attackController; }
        set { actorEnemy.attackController = value; }
    }
    protected MoveController moveController {
        get { return actorEnemy.moveController; }
        set { actorEnemy.moveController = value; }
    }

    protected float AlterTimeRate { get { return actorEnemy.DynaParam.AlterTimeRate; } }
    protected float AlterSpeed { get { return actorEnemy.DynaParam.AlterSpeed; } }
    protected EnemyMasterDataPack MasterDataPack {
        get { return actorEnemy.MasterDataPack; }
    }
    protected ActorPlayer CurTargetActor { get { return actorEnemy.CurTargetActor; } }
    protected MoveMaster SelectMoveData { get { return actorEnemy.SelectMoveData; } }
    protected AttackMaster SelectAttackData { get { return actorEnemy.SelectAttackData; } }
    /// <summary>
    /// True when an EnemySimulator singleton exists with EnemyDebugLog on, which turns logging on
    /// for every enemy; otherwise it falls back to this enemy's own OutputAILogSingle flag on its
    /// manager.
    /// </summary>
    protected bool OutputAILog {
        get {
            if(SingletonMonoBehaviourFast<EnemySimulator>.Instance != null && SingletonMonoBehaviourFast<EnemySimulator>.Instance.EnemyDebugLog) {
                return true;
            }
            return actorEnemy.enemyControllManager.OutputAILogSingle;
        }
    }
    /// <summary>
    /// Returns the actor's own dictionary object rather than a copy; the manager's reaction
    /// coroutines read its "Idle" entry to detect when the idle motion is playing.
    /// </summary>
    public Dictionary<string, int> attackDict { get { return actorEnemy.AttackDict; } }

    /// <summary>
    /// Serializable so Unity can store and edit these records in the Inspector; an attack bundles
    /// its hits (SlashList), its movement (MoveList) and the shape of its hit area (angle and
    /// radius or a rectangle).
    /// </summary>
    [System.Serializable]
    public class AttackMaster {
        public string AttackName;
        public string DispName;
        public int WeaponID = 0;
        public AIController.WeaponTypes WeaponType;
        public List<SlashParam> SlashList;
        public float Suggest;
        public float JustGuardTiming;
        public AIController.MoveType MoveType;
        public List<MoveDataParam> MoveList;
        public AttackController.AttackArea AttackArea;
        public float DispTime;
        public float Angle;
        public float Radius;
        public float RectX = 0;
        public float RectY = 0;
        public float RectW = 0;
        public float RectH = 0;
    }
    [System.Serializable]
    public class MoveMaster {
        public string MoveName;
        public MoveController.MoveModesBase moveModesBase;
        public string MotionStateName;
        //エフェクト
        public string LocalEffect;
        public float EffectStartTime;
        public float EffectHoldTime;
        //SE
        public string PlaySe;
        public float PlaySeDelay;
        public float Threshold;
        /// <summary>
        /// Core movement parameters for this move; AddMotionList adds further motions, each with
        /// its own effect, sound, start and hold times.
        /// </summary>
        public MoveDataParam MoveParam;
        public List<MoveAddMotion> AddMotionList;
    }
    [System.Serializable]
    public class MoveDataParam {
        public AIController.MoveType MoveType;
        public float AutoTurnAngle;
        public float AngleLimit;
        public float AutoTurnStartTime;
        public float AutoTurnHoldTime;
        public float MoveSpeed;
        public float Acceleration = 0f;

        public float AngularSpeed;
        public float StartTime;
        public float HoldTime;
        public float Distance;
        public float DistanceLimit = 0;
        public float MAXHeight;
        public float EndHeight;
        public Vector3 MoveVec;

        public float Update = 0;
    }
    [System.Serializable]
    public class MoveAddMotion {
        public string MotionStateName;
        public string LocalEffect;
        public float EffectStartTime;
        public float EffectHoldTime;
        public float StartTime;
        public float HoldTime;
        //SE
        public string PlaySe;
        public float PlaySeDelay;
    }
    [System.Serializable]
    public class SlashParam {
        public int WeaponID = 0;    //マップ介入用アタックエネミー用武器ID
        public AIController.WeaponTypes WeaponType;
        public string BulletName;
        public string UseSkillName;
        public string LocalEffect;
        public float Power;
        public float BlowPower;
        public float SkillStartTime;
        public float SkillHoldTime;
        public float ColliderStartTime;
        public float ColliderHoldTime;
        //エフェクト
        public float LocalEffectStartTime;
        public float LocalEffectHoldTime;
        //SE
        public string PlaySe;
        public float PlaySeDelay;
        public string HitSe;
        public float HitSeDelay;
    }
    [System.Serializable]
    public class EnemySkill {
        public string SkillName;
        public UserType SkillType;		//	基本
        public SkillOffensiveType OffensiveType;			//	敵スキルの効果タイプ
        public SkillDependState DependState;				//	エネミースキル種類	（おかあさんスキル、お父さんスキルなど）
        //	SE
        public float PlaySeDelay;
        public string ActivateSe;		//	発動SE
        public float ActivateSeDelay;	//	発動SE再生間隔
        public string HitSe;			//	対象到達SE
        public float HitSeDelay;		//	対象到着SE再生間隔
        public string EnemHitSe;		// エネミー魔法ヒットSE
        public float EnemHitSeDelay;	//　エネミー魔法ヒットSE再生間隔
        //	追加SEヒット
        public string EfectiveHitSe;		//	敵に追加する効果SE
        public float EfectiveHitSeDelay;	//	追加SE再生間隔
        //	追加エフェクト
        public string HitEfectiveName;
        public float HitEfectiveDelay;

        //	パッシブアビリティ付与型スキル対応
        public SkillBase.PassiveAbirityAddTiming Timing;		//	パッシブアビリティ付与タイミング
        public SkillBase.PassiveAbirityAddCharKind TargetKind;	//	パッシブアビリティ対象タイプ
        public float AddPaProb = 100f;	//	パッシブアビリティ付与率
        /// <summary>
        /// Unless the data set them, the added passive ability gets a lifetime of 5 and is applied
        /// with a rate of 100.
        /// </summary>
        public float AddPaLifeTime = 5f;
        public string AddPaName;		//	パッシブアビリティ名
        public List<SkillBase.AddPassiveAbirityState> AddPassiveAbirityState;

    }
}
