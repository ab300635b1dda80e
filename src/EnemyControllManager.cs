/*
 * Drives one enemy. Init links the manager to its ActorEnemy and sets the AI to Idle; it also
 * plays the appearance effect and sound, except for treasure and breakable objects.
 * UpdateController runs the fast AI update every call and the full AI update one frame in ten, and
 * it skips both while the AI is force-stopped or the enemy is stunned (PIYOPIYO). The damage
 * reactions are coroutines that slide the enemy back across the NavMesh, wait for the Idle motion
 * and then call ReturnDamage, which clears all actions through StopMove. Attack, move and act
 * commands go out as buffered Photon RPCs when online and as direct calls when offline.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyControllManager : ControllerBase {
	public const string StartEffect = "eff_enemy_in_1";
	public const string EndEffect = "eff_enemy_out_1";
    public const string NameStartSE = "Enemy_In";
    public const string NameDestroySE = "Enemy_Out";

    /// <summary>
    /// Handles to the running reaction coroutines, kept so StopMove and OnDestroy can stop them;
    /// each is overwritten the next time the same reaction starts.
    /// </summary>
    private IEnumerator damageBlowCR;
    private IEnumerator damageDownCR;
    private IEnumerator deathDownCR;

    private bool _OutputAILogSingle;
    public bool OutputAILogSingle { get { return _OutputAILogSingle; } set { _OutputAILogSingle = value; } }

    /// <summary>
    /// Must run before any other member, because every inherited property reads actorEnemy. It
    /// creates a fresh EnemyState, links it both ways with the actor, and resets the AI to Idle
    /// with its auto-attack timer set to the actor's interval.
    /// </summary>
    public void Init(ActorEnemy _actor) {
        EnemyState _res = new EnemyState();
        _res.actEnemy = _actor;

        actorEnemy = _actor;
        actorEnemy.EneState = _res;
        aIController.IsStopUpdateForce = false;

        EnemyAggroState _AggroStateInstance = new EnemyAggroState();
        _AggroStateInstance.EneState = _res;

        aIController.NextAutoAttackTime = actorEnemy.AutoAttackInterval;
        if(OutputAILog) {
            Debug.LogWarning("##### 初期化 Idle ");
        }
        aIController.AIState = AIController.AIStates.Idle;

        //宝箱以外
        if(actorEnemy.EnemyType != ActorEnemyBase.EnemyTypeProperty.Treasure && actorEnemy.EnemyType != ActorEnemyBase.EnemyTypeProperty.Break_obj) {
            actorEnemy.NmAgent.angularSpeed = 0f;
        } else {
            return;
        }

	    // Appearance Effect
	    var appearanceEffect = SingletonMonoBehaviourFast<PoolManager>.Instance.SpawnEffect(StartEffect, actorEnemy.Trans.position, 3f);
		// The pooled effect is spawned at the enemy's position and then switched on explicitly.
		appearanceEffect.gameObject.SetActive(true);
		// Appearance SE
        actorEnemy.PlaySe(NameStartSE);

        actorEnemy.EneState.actEnemy = actorEnemy;
        actorEnemy.AccelInit = actorEnemy.NmAgent.acceleration;
        aIController.NextAutoAttackTime = actorEnemy.AutoAttackInterval;
        actorEnemy.ActorFwdPos = actorEnemy.Trans.position;
    }

    public void UpdateMasterController() {
        UpdateController();
    }

    public void UpdateController() {
        if(actorEnemy.aIController.IsStopUpdateForce) {
            return;
        }
        if(actorEnemy.Condition == ActorEnemy.ConditionState.PIYOPIYO) {
            return;
        }

        // Spreads the heavier AI update across frames. Each enemy runs it once every 10 frames, on
        // frames where frameCount % 10 matches its instance ID's remainder; for example, ID 1234
        // runs on frames 4, 14, 24 and so on. Casting the ID to uint keeps that remainder
        // non-negative for negative IDs.
        if(Time.frameCount % 10 == (uint)GetInstanceID() % 10) {
            actorEnemy.aIController.UpdateAI();
        }
        actorEnemy.aIController.UpdateFast();
    }

    /// <summary>
    /// Halts everything the enemy is doing: it stops attack, local move, AI movement, the actor's
    /// coroutines and the blow coroutine. It then replaces the selected attack and move with empty
    /// records, so an old selection is not reused.
    /// </summary>
    public void StopMove() {
        //          基本動作をストップ 
        aIController.Phase = AIPhase.EndWorkCard;
        // AIを止める
        attackController.StopAttackForce();
        moveController.StopLocalMove();
        aIController.StopMove();
        actorEnemy.StopAllActorCoroutine();
        actorEnemy.IsDamaged = false;

        // Coroutine のダメージBlowをStopCoroutineする。
        if(damageBlowCR != null) {
            StopCoroutine(damageBlowCR);
        }

        actorEnemy.SelectAttackData = new AttackMaster();
        actorEnemy.SelectMoveData = new MoveMaster();
    }

    /// <summary>
    /// Ends a damage reaction: it clears all actions through StopMove, puts the AI back to Idle
    /// with no local attack mode, releases the AttackLock animator flag and rebinds the animator,
    /// which resets its state.
    /// </summary>
    public void ReturnDamage() {
        actorEnemy.IsDamaged = false;
        StopMove();
        if(OutputAILog) {
            Debug.LogWarning("##### ダメージ復帰からIdleへ ");
        }
        actorEnemy.LocalAttackMode = AIController.LocalAttackMode.NONE;
        aIController.AIState = AIController.AIStates.Idle;
        actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
        actorEnemy.EnemyAnimator.Rebind();
    }

    /// <summary>
    /// エネミーDamageBlow動作実行
    /// </summary>
    /// <param name="_attackPos">攻撃ポジション</param>
    public void StartDamageBlowCR(Vector3 _attackPos) {
        damageBlowCR = DamageBlowCR(_attackPos);
        StartCoroutine(damageBlowCR);
    }
    /// <summary>
    /// Knockback: the enemy turns to face the attack point, then slides up to 1.5 units straight
    /// away from it over 0.3 s with the NavMesh agent off. SearchAvailableNavMeshPosition returns
    /// the fraction of that slide that still lands on the NavMesh. With 0.6, the enemy moves 0.9
    /// units, reaches that point after 0.18 s and holds there until the loop ends.
    /// </summary>
    private IEnumerator DamageBlowCR(Vector3 _attackPos) {
        actorEnemy.NavmeshAgentEnabled = false;
        actorEnemy.SetAnimBool("DamageBlow_Start", true);
        var DeltaR = (_attackPos - actorEnemy.TransPosition);
        // Height is zeroed so the facing and the push stay horizontal; if the attack point is
        // straight above or below, the direction is zero and the enemy does not slide.
        DeltaR.y = 0f;
        var NormTargetDirection = DeltaR.normalized;
        actorEnemy.TransRotation = Quaternion.LookRotation(NormTargetDirection);
        DeltaR = actorEnemy.TransPosition - _attackPos;
        DeltaR.y = 0f;
        NormTargetDirection = DeltaR.normalized;
        var InitPosition = actorEnemy.TransPosition;
        var IdealDodgeTargetPosition = NormTargetDirection * 1.5f;
        float DodgeTargetMultiply = SearchAvailableNavMeshPosition(InitPosition, IdealDodgeTargetPosition);
        float MoveTime = 0f;
        var currentFrame = Time.frameCount;
        while(MoveTime < 0.3f) {
            Vector3 TargetPosition;
            float _f = MoveTime / 0.3f;
            if(_f < DodgeTargetMultiply) {
                TargetPosition = InitPosition + IdealDodgeTargetPosition * _f;
            } else {
                TargetPosition = InitPosition + IdealDodgeTargetPosition * DodgeTargetMultiply;
            }
            actorEnemy.TransPosition = TargetPosition;
            // Waits for a new frame to begin, so each frame applies at most one step and adds its
            // deltaTime only once.
            while(Time.frameCount == currentFrame) {
                yield return null;
            }
            currentFrame = Time.frameCount;
            MoveTime += Time.deltaTime;
        }
        actorEnemy.NavmeshAgentEnabled = false;
        AudioController.Play("Damage_Blown_End", 1f, 0f, 0f);
        actorEnemy.SetAnimBool("DamageBlow_End", true);
        // Sets the move target and the agent destination to where the slide ended, so pathing
        // resumes from that point.
        actorEnemy.moveController.SetTargetPos(actorEnemy.Trans.position);
        if(actorEnemy.NmAgent != null && actorEnemy.NmAgent.isActiveAndEnabled) {
            actorEnemy.NavmeshAgentEnabled = true;
            actorEnemy.NmAgent.SetDestination(actorEnemy.Trans.position);
        }

        actorEnemy.ClearMotionStateHash();
        // AttackDict must contain an "Idle" key, or this lookup throws; the coroutine polls once
        // per frame until the motion hash matches it, then restores normal control.
        while(actorEnemy.MotionStateHash != actorEnemy.AttackDict["Idle"]) {
            yield return new WaitForEndOfFrame();
        }
        ReturnDamage();
    }

    /// <summary>
    /// エネミーDeathDown動作実行
    /// </summary>
    public void StartDeathDownCR() {
        deathDownCR = DeathDownCR();
        StartCoroutine(deathDownCR);
    }
    /// <summary>
    /// Death push: the enemy faces the camera and slides up to 2 units away from it. Because _f
    /// divides by 0.1 while the loop runs for 0.2 s, the slide completes after about 0.1 s and the
    /// position then holds. Unlike the other reactions, this one neither waits for Idle nor calls
    /// ReturnDamage.
    /// </summary>
    private IEnumerator DeathDownCR() {
        actorEnemy.NavmeshAgentEnabled = false;
        var _pos = FFOCamera.Trans.position;
        Vector3 DeltaR = (_pos - actorEnemy.TransPosition);
        DeltaR.y = 0f;
        Vector3 NormTargetDirection = DeltaR.normalized;
        actorEnemy.TransRotation = Quaternion.LookRotation(NormTargetDirection);
        DeltaR = actorEnemy.TransPosition - _pos;
        DeltaR.y = 0f;
        NormTargetDirection = DeltaR.normalized;
        var InitPosition = actorEnemy.TransPosition;
        var IdealDodgeTargetPosition = NormTargetDirection * 2.0f;
        float DodgeTargetMultiply = SearchAvailableNavMeshPosition(InitPosition, IdealDodgeTargetPosition);
        float MoveTime = 0f;
        var currentFrame = Time.frameCount;
        while(MoveTime < 0.2f) {
            Vector3 TargetPosition;
            float _f = MoveTime / 0.1f;
            if(_f < DodgeTargetMultiply) {
                TargetPosition = InitPosition + IdealDodgeTargetPosition * _f;
            } else {
                TargetPosition = InitPosition + IdealDodgeTargetPosition * DodgeTargetMultiply;
            }
            actorEnemy.TransPosition = TargetPosition;
            while(Time.frameCount == currentFrame) {
                yield return null;
            }
            currentFrame = Time.frameCount;
            MoveTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// エネミーDamageDown動作実行
    /// </summary>
    public void StartDamageDownCR(Vector3 _attackPos) {
        damageDownCR = DamageDownCR(_attackPos);
        StartCoroutine(damageDownCR);
    }
    /// <summary>
    /// Knock-down: the same face-then-slide as DamageBlowCR, but over at most 1 unit; it then sets
    /// Down_End and waits for the Idle motion before calling ReturnDamage.
    /// </summary>
    private IEnumerator DamageDownCR(Vector3 _pos) {
        actorEnemy.NavmeshAgentEnabled = false;
        actorEnemy.SetAnimBool("Down_Start", true);
        Vector3 DeltaR = (_pos - actorEnemy.TransPosition);
        DeltaR.y = 0f;
        Vector3 NormTargetDirection = DeltaR.normalized;
        actorEnemy.TransRotation = Quaternion.LookRotation(NormTargetDirection);
        DeltaR = actorEnemy.TransPosition - _pos;
        DeltaR.y = 0f;
        NormTargetDirection = DeltaR.normalized;
        var InitPosition = actorEnemy.TransPosition;
        var IdealDodgeTargetPosition = NormTargetDirection * 1f;
        float DodgeTargetMultiply = SearchAvailableNavMeshPosition(InitPosition, IdealDodgeTargetPosition);
        float MoveTime = 0f;
        var currentFrame = Time.frameCount;
        while(MoveTime < 0.3f) {
            Vector3 TargetPosition;
            float _f = MoveTime / 0.3f;
            if(_f < DodgeTargetMultiply) {
                TargetPosition = InitPosition + IdealDodgeTargetPosition * _f;
            } else {
                TargetPosition = InitPosition + IdealDodgeTargetPosition * DodgeTargetMultiply;
            }
            actorEnemy.TransPosition = TargetPosition;
            while(Time.frameCount == currentFrame) {
                yield return null;
            }
            currentFrame = Time.frameCount;
            MoveTime += Time.deltaTime;
        }

        actorEnemy.ClearMotionStateHash();
        actorEnemy.SetAnimBool("Down_End", true);
        while(actorEnemy.MotionStateHash != actorEnemy.AttackDict["Idle"]) {
            yield return new WaitForEndOfFrame();
        }
        ReturnDamage();
    }

    /// <summary>
    /// エネミーダメージ判定イベント
    /// </summary>
    public void OnDamageMotion() {
        actorEnemy.aIController.StartDamage();
    }

    /// <summary>
    /// エネミーダメージ時のイベント
    /// </summary>
    /// <param name="_damageNum">プレイヤーダメージ</param>
    /// <param name="_AttackedPlayerPhotonID">プレイヤーPhotonID</param>
    public void OnDamage(float _damageNum, int _AttackedPlayerPhotonID) {
        // Looks up the attacking player by Photon ID and raises that player's hate on this enemy
        // by the damage amount.
        var player = ActorManager.FindPlayerControllerFromPhotonID(_AttackedPlayerPhotonID);
        aIController.ForceAddHate(player, _damageNum);
    }

    /// <summary>
    /// NavmeshPositionのサーチ
    /// </summary>
    /// <param name="_origin">飛びたいポジション</param>
    /// <param name="_targetVector">目標ポジション</param>
    public float SearchAvailableNavMeshPosition(Vector3 _origin, Vector3 _targetVector) {
        NavMeshHit _navHit;
        float _reachedDistance = 1.05f;
        bool _sampleAvailable = false;
        while(_sampleAvailable == false) {
            _reachedDistance -= 0.05f;
            if(_reachedDistance < 0.05f) {
                break;
            }
            _sampleAvailable = NavMesh.SamplePosition(_origin + _targetVector * _reachedDistance, out _navHit, 0.1f, NavMesh.AllAreas);
        }
        return _reachedDistance;
    }

    /// <summary>
    /// マルチ用・攻撃判定すべての可視オブジェクト（プレイヤー、NPC）をRPCで送信
    /// </summary>
    public void DispatchAttackAction(ActorPlayer _targetPlayer) {
        // The view ID is cast to short and the card ID to byte, so both must fit those ranges to
        // arrive unchanged. AllBuffered also delivers the call to players who join later; offline,
        // the same method runs locally with the same arguments.
        short _targetPlayerViewID = (short)(_targetPlayer.PlayerCtrler.PView.viewID);
        if(FFOPhotonClient.IsOnlinePlaying) {
            actorEnemy.EnemyPhotonView.RPC("PlayAttackRPC", PhotonTargets.AllBuffered, _targetPlayerViewID, ((byte)aIController.UseCardID), AIController.TransVec2(aIController.MovePointTarget));
        } else {
            actorEnemy.PlayAttackRPC(_targetPlayerViewID, (byte)aIController.UseCardID, AIController.TransVec2(aIController.MovePointTarget));
        }
    }

    /// <summary>
    /// マルチ用
    /// </summary>
    public void DispatchMoveAction(ActorPlayer _targetPlayer) {
        // Dispatches like DispatchAttackAction, but targets MoveRPC instead of PlayAttackRPC.
        short _targetPlayerViewID = (short)_targetPlayer.PlayerCtrler.PView.viewID;
        byte _UseCardID = (byte)aIController.UseCardID;
        if(FFOPhotonClient.IsOnlinePlaying) {
            actorEnemy.EnemyPhotonView.RPC("MoveRPC", PhotonTargets.AllBuffered, _targetPlayerViewID, _UseCardID, AIController.TransVec2(aIController.MovePointTarget));
        } else {
            actorEnemy.MoveRPC(_targetPlayerViewID, _UseCardID, AIController.TransVec2(aIController.MovePointTarget));
        }
    }
    /// <summary>
    /// Chooses between the online RPC and the local call in the same way as the other dispatchers;
    /// both arguments travel as single bytes.
    /// </summary>
    public void DispatchActAction(byte _actID, byte _option) {
        if(FFOPhotonClient.IsOnlinePlaying) {
            actorEnemy.EnemyPhotonView.RPC("ActRPC", PhotonTargets.AllBuffered, _actID, _option);
        } else {
            actorEnemy.ActRPC(_actID, _option);
        }
    }
    /// <summary>
    /// Stops any reaction coroutine still running when the component is destroyed.
    /// </summary>
    private void OnDestroy() {
        if(damageBlowCR != null) {
            StopCoroutine(damageBlowCR);
        }
        if(damageDownCR != null) {
            StopCoroutine(damageDownCR);
        }
        if(deathDownCR != null) {
            StopCoroutine(deathDownCR);
        }
    }
}
