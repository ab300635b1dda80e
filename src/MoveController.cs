/*
 * Runs an enemy's movement and turning for one AI card, from choosing the move through ending the
 * action. StartMoveSetting reads the card's move data, and StartMoveMainCR calls a Set* method
 * that sets forwardMode, turnType, escapeMode and SetMoveParam and then arms moveModeStep at
 * WAIT_MOVE. UpdateMoveController (per frame) and UpdateFixed (fixed step) then move it through
 * MOVE_START and MOVING to MOVE_END, while separate coroutines drive turnModeStep. NAV moves steer
 * the NavMesh agent; the other forward modes push the rigidbody and measure their travel with a
 * NavMesh raycast. When the move ends (StopMoveing) or the turn ends (StopTurnning), GoNext
 * decides whether to chain the next move entry, wait, continue the attack card chain, or hand the
 * AI back idle; Photon RPC entry points start the same flow on remote copies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Photon;

public class MoveController : ControllerBase
{
    /// <summary>
    /// WithAttack marks a move made as part of an attack; GoNext then passes completion to EndCheck
    /// instead of ending the action itself.
    /// </summary>
    public enum WithAttackMode
    {
        None,
        WithAttack,
    }

    /// <summary>
    /// WISE makes StartMove send the agent to targetPos (a move point) instead of the target actor,
    /// and lets a move run with no target actor as long as MovePointTarget is non-zero.
    /// </summary>
    public enum EscapeMode
    {
        NONE,
        WISE,
    }

    /// <summary>
    /// GoNext and EndCheck count NONE, END_TURN and NO_USE as a finished turn; WAIT_TURN and
    /// TURNNING hold the action open.
    /// </summary>
    public enum TurnModeStep
    {
        NONE,
        WAIT_TURN,
        START_TURN,
        TURNNING,
        END_TURN,
        NO_USE,
    }


    public enum TransType
    {
        None,
        NoWaitStart,
        AttackEndSlowMerge,
    }

    /// <summary>
    /// EndCheck counts END_ATTACK, NONE and NO_USE as a finished attack part.
    /// </summary>
    public enum AttackModeStep
    {
        NONE,
        WAIT_ATTACK,
        START_ATTACK,
        ATTACKING,
        END_ATTACK,
        NO_USE,
    }

    /// <summary>
    /// IsUseNavMesh returns true only for NAV. NO_NAV and NO_NAV_JUMP are pushed toward the target
    /// by UpdateNonavMeshMove, FORWARD_ATTACK along the facing, and MOVE_VEC toward a
    /// raycast-bounded point.
    /// </summary>
    public enum ForwardMode
    {
        NAV,
        NO_NAV,
        NO_NAV_JUMP,
        FORWARD_ATTACK,
        MOVE_VEC,
    }

    /// <summary>
    /// SetComboMove picks a value from comboCount and the attack's MoveList, and the same values
    /// track chained motions in comboAnim.
    /// </summary>
    public enum ComboMove
    {
        NONE,
        COMBO_First,
        COMBO_NEXT,
        COMBO_LAST,
    }

    /// <summary>
    /// StartMoveMotion sets ON_COMBO, MoveMotionCR sets COMBO_END after its last motion, and GoNext
    /// will not end the action while ON_COMBO is set.
    /// </summary>
    public enum ComboMotion
    {
        NONE,
        ON_COMBO,
        COMBO_END,
    }

    public enum EnemyStatus
    {
        Idle,
        Battle,
        Anger,
        Fly,
        Down,
    }

    /// <summary>
    /// Fly keeps UpdateTarget and StartMove from setting NavMesh destinations, makes JumpInit use
    /// the relative arc, and makes EndNoNavimesh leave the agent alone.
    /// </summary>
    public enum AirGroundType
    {
        Walk,
        Run,
        Fly,
    }

    /// <summary>
    /// SetTurnProperty picks most of these values from the move parameters, a few Set* methods
    /// assign one directly, and StartTurning runs the turn that matches.
    /// </summary>
    public enum TurnMoveType
    {
        NONE,
        TARGET_ROTEFIX,
        TIME_TURN,
        ANGLE_TURN,
        TARGET_TURN,
        NVMSH_TURN,
        FLY_TURN,
        NVMSH_Forward,
        FACE_TURN,
    }

    /// <summary>
    /// StartMoveMainCR branches on these values; None, AddMotion, Jump, Takeoff and Landing have no
    /// branch there and start no move from it.
    /// </summary>
    public enum MoveModesBase
    {
        None,
        BackStep,
        TurnLR,
        TurnLRSwitch,
        Escape,
        Warp,
        MoveForward,
        MoveNoNavMesh,
        Dash,
        MoveTarget,
        EscapeForward,
        FlyTurn,
        Takeoff,
        Landing,
        AddMotion,
        Jump,
    }

    //このオブジェクトは敵キャラ以外には付けないでください。
    public enum MoveModeStep
    {
        NONE,
        WAIT_MOVE,
        MOVE_START,
        MOVING,
        MOVE_END,
        NO_USE
    }
    
    /// <summary>
    /// Handles for the coroutines, kept so each can be stopped before it is restarted and so
    /// StopAllCR can stop every one.
    /// </summary>
    private IEnumerator startTurnNeckCR;
    private IEnumerator moveMotionCR;
    private IEnumerator waitMoveCR;
    private IEnumerator turningCR;
    private IEnumerator moveMainCR;
    
    private float pastMoveTime;    //移動開始からの時間
    private float pastAllTime;     //移動の命令を受け取ってからの時間
    private float WaitTime;        //移動を開始するまでの時間 命令を受け取ってから　 0f で即移動
    private Vector3 startPos;        //移動を開始した場所

    /// <summary>
    /// The serialized backing fields let the current sub-states be watched in the Unity inspector
    /// while the public properties below are used from code.
    /// </summary>
    [SerializeField]
    private ComboMove _comboMove = 0;

    [SerializeField]
    private ComboMove _comboAnim = 0;

    [SerializeField]
    private int _comboCount = 0;

    [SerializeField]
    private ForwardMode _ForwardMode = ForwardMode.NAV;

    [SerializeField]
    private MoveModeStep _MoveModeStep = 0;

    [SerializeField]
    private AirGroundType _AirGroundType = 0;

    [SerializeField]
    private TurnModeStep _TurnModeStep = 0;

    [SerializeField]
    private AttackModeStep _AttackModeStep = 0;

    [SerializeField]
    private WithAttackMode _WithAttack = 0;

    [SerializeField]
    private EscapeMode _EscapeMode = 0;

    [SerializeField]
    private TurnMoveType _TurnType = 0;

    [SerializeField]
    private ComboMotion _comboMotion = 0;

    //　外部からのプロパティアクセス用の変数　unity編集用

    public MoveController() {
        
    }

    /// <summary>
    /// Set by StartMoveSetting from the master move data named on the current card; most branches
    /// in this class read it.
    /// </summary>
    public MoveModesBase moveModesBase { get; set; }
    /// <summary>
    /// int.Parse throws on a non-numeric string, and Enum.ToObject does not check the range, so
    /// "99" gives an undefined MoveModesBase that matches no branch.
    /// </summary>
    public MoveModesBase GetMoveModesBase(string _mode)
    {
        var num = Enum.ToObject(typeof(MoveModesBase), int.Parse(_mode));
        MoveModesBase moveModesBase = (MoveModesBase)num;
        return moveModesBase;
    }

    public ComboMove comboMove
    {
        get { return _comboMove; }
        set { this._comboMove = value; }
    }

    public ComboMove comboAnim
    {
        get { return _comboAnim; }
        set { this._comboAnim = value; }
    }

    public int comboCount
    {
        get { return _comboCount; }
        set { this._comboCount = value; }
    }

    public ForwardMode forwardMode
    {
        get { return _ForwardMode; }
        set { this._ForwardMode = value; }
    }

    public MoveModeStep moveModeStep
    {
        get { return _MoveModeStep; }
        set { this._MoveModeStep = value; }
    }

    public AirGroundType airGroundType
    {
        get { return _AirGroundType; }
        set { this._AirGroundType = value; }
    }

    public TurnModeStep turnModeStep
    {
        get { return _TurnModeStep; }
        set { this._TurnModeStep = value; }
    }

    public AttackModeStep attackModeStep
    {
        get { return _AttackModeStep; }
        set { this._AttackModeStep = value; }
    }

    public WithAttackMode WithAttack
    {
        get { return _WithAttack; }
        set { this._WithAttack = value; }
    }

    public EscapeMode escapeMode
    {
        get { return _EscapeMode; }
        set { this._EscapeMode = value; }
    }

    public TurnMoveType turnType
    {
        get { return _TurnType; }
        set { this._TurnType = value; }
    }

    public ComboMotion comboMotion
    {
        get { return _comboMotion; }
        set { this._comboMotion = value; }
    }

    [SerializeField]
    private float _Flyheight = 8.0f;        //飛んだ時の高さ
    public float Flyheight
    {
        get { return _Flyheight; }
        set { this._Flyheight = value; }
    }


    /// <summary>
    /// Both clocks start at zero, so a move armed before the first LateUpdate measures its wait
    /// from object start.
    /// </summary>
    public void Awake()
    {
        pastAllTime = 0;
        pastMoveTime = 0;
    }

    /// <summary>
    /// How far ahead InitForwardAttack and InitMoveVec probe the NavMesh; it is also the allowed
    /// travel when the probe meets no edge.
    /// </summary>
    float limitMaxMoveDis = 50.0f;
    public float maximumRotateSpeed = 40f;          //これは回転する敵にのみ影響する  最大回転速度
    public float minimumTimeToReachTarget = 0.5f;

    /// <summary>
    /// Set by OnTriggerEnter on a layer 9 contact and cleared by StartMove; while it is true,
    /// Moving halts the agent every frame.
    /// </summary>
    private bool HitMovePlayer  {get;set;}      //true プレイヤとぶつかった

    /// <summary>
    /// Fills the jump arc used by UpdateNonavMeshMove, height = jumpStartY + jumpFv·t −
    /// jumpGa·t²/2, so it must run after SetMoveParam is loaded. On the ground branch the peak is
    /// the absolute MAXHeight, reached at half of HoldTime·AlterTimeRate: with HoldTime 2, rate 1,
    /// start y 0 and MAXHeight 3, T is 1, jumpGa is 6 and jumpFv is 6, so the height is 3 at 1 s
    /// and back to 0 at 2 s.
    /// </summary>
    private void JumpInit()
    {
        jumpLimitTime = SetMoveParam.HoldTime*AlterTimeRate / 2;
  
        float maxheight = 0;
        jumpCountTime = 0;
        jumpStartY = actorEnemy.Trans.position.y;

        if (airGroundType == AirGroundType.Fly)
        {
            maxheight = Flyheight;
            jumpStartHeight = actorEnemy.Trans.position.y;

            jumpMaxHeight = SetMoveParam.MAXHeight - jumpStartHeight;

            // If MAXHeight is at or below the current height, the apex is clamped to zero, the
            // height is held until the move ends and the error is logged.
            if (jumpMaxHeight <= 0)
            {
                Debug.LogError("ジャンプのMAX高度がスタート高度より低いです");
                jumpMaxHeight = 0;
                jumpFv = 0;
                jumpGa = 0;
                return;
            }
     
            // The flying arc spans the whole hold time and ends at EndHeight, not at the start
            // height.
            jumpLimitTime =  SetMoveParam.HoldTime*AlterTimeRate;

            // The code solves X·v² − T·v − y = 0 for the launch speed v, with gravity v²/(2H), so
            // the apex H above the start is reached and the height at time T equals EndHeight. For
            // example, T = 2, H = 4 and y = 0 give X = 0.25, v = 8 and gravity 8: the peak is 4 at
            // 1 s and the height is back to the start at 2 s.
            float y = jumpStartHeight - SetMoveParam.EndHeight;
            float Pt = jumpLimitTime;
            float X = Pt * Pt / (4 * jumpMaxHeight);

            float B = -Pt;
            float Y = -y;
            jumpFv = (-B + Mathf.Sqrt(B * B - 4 * X * Y)) / (2 * X);
            jumpGa = jumpFv * jumpFv / (2 * jumpMaxHeight);
            jumpStartY = jumpStartHeight;
        }
        else
        {
            // maxheight is 0 here, so the peak is MAXHeight itself, measured from world zero
            // rather than from the start height.
            jumpMaxHeight = SetMoveParam.MAXHeight + maxheight;
            jumpGa = 2 * (jumpMaxHeight - jumpStartY) / (jumpLimitTime * jumpLimitTime);
            jumpFv = ((jumpMaxHeight - jumpStartY) / jumpLimitTime) + ((jumpGa * jumpLimitTime ) / 2);
        }
    }
    
    /// <summary>
    /// pastAllTime grows every frame in every step; InitTime resets it, so during WAIT_MOVE it
    /// measures time since the move was armed.
    /// </summary>
    void LateUpdate()
    {
        pastAllTime += Time.deltaTime;
    }

    //noNavmeshの移動を計算する
    public void UpdateFixed()
    {
        // Only a MOVING step has fixed-step work; FixMoving applies rigidbody forces and ends the
        // non-NAV moves.
        switch (moveModeStep)
        {
            case MoveModeStep.MOVING:
                FixMoving();
                break;
            default:
                break;
        }
    }

    //メインのループで回ってくる処理
    //noNavmeshを使わない移動のときは走らない処理
    public void UpdateMoveController()
    {
        // pastMoveTime advances only in Moving, so the time limits that FixMoving checks also
        // depend on this method being called each frame.
        switch (moveModeStep)
        {
            case MoveModeStep.WAIT_MOVE:
                UpdateWaitMove();
                break;
            case MoveModeStep.MOVING:
                Moving();
                break;
            default:
                break;
        }
    }

    float tmpUpdateTime;     //apiにターゲットが切り替わった時の移動スピードが相手に通知されるため、一旦停止する

    /// <summary>
    /// Moves actor.TargetPos to the current target every SetMoveParam.Update seconds and sends it
    /// to an active agent when not flying. Update 0 turns refreshing off, which StartMove uses to
    /// keep an angle-clamped destination fixed. Because the test is strict and the refreshing frame
    /// adds no time, Update 0.5 at 60 fps refreshes roughly every 31 frames.
    /// </summary>
    private void UpdateTarget()
    {
        if (SetMoveParam.Update == 0)
        {
            return;
        }

        if (tmpUpdateTime > SetMoveParam.Update)
        {
            actorEnemy.TargetPos = actorEnemy.CurTargetActor.Trans.position;
            if (actorEnemy.NmAgent != null && actorEnemy.NmAgent.isActiveAndEnabled && airGroundType != AirGroundType.Fly)
                actorEnemy.NmAgent.SetDestination(actorEnemy.TargetPos);
            tmpUpdateTime = 0;
        }
        else
        {
            tmpUpdateTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// The force grows with the remaining vector to forwardAttackTarget, so the push weakens near
    /// the point: 10 m away with MoveSpeed 2 and AlterSpeed 1 gives an acceleration of 20.
    /// </summary>
    private void UpdateVecMove()
    {
        var vec = forwardAttackTarget - actorEnemy.Trans.position;
        var speed = SetMoveParam.MoveSpeed * AlterSpeed;
        actorEnemy.EnemyRigidBody.AddForce(vec * speed, ForceMode.Acceleration);
    }

    //オリジナルの前進
    private void UpdateForwardMove()
    {
        var vec = actorEnemy.Trans.forward;
        var speed = SetMoveParam.MoveSpeed * AlterSpeed;
        actorEnemy.EnemyRigidBody.AddForce(vec * speed, ForceMode.Acceleration);
    }

    private Transform _cameraTransform;

    private float _velocity;

    /// <summary>
    /// Output buffer shared by CheckCanWarp and CheckCanMoveBackStep.
    /// </summary>
    private NavMeshHit hit;
    /// <summary>
    /// Destination of WISE moves, filled by SetEscape, SetWarp, SetBackStep, SetEscapeAttack or
    /// SetTargetPos and read once in StartMove.
    /// </summary>
    private Vector3 targetPos;
    /// <summary>
    /// The move parameters in use, loaded by SetNomalMoveData, SetAttackMoveData or
    /// StartMoveMainCR; StartMove writes HoldTime and Update back into it.
    /// </summary>
    private MoveDataParam SetMoveParam;

    //navmeshを使わない移動
    private void UpdateNonavMeshMove()
    {
        Vector3 moveDir = Vector3.zero;
        var EnemyPos = TransMyHeightVec3(actorEnemy.TargetPos);
        var myPos = TransMyHeightVec3(actorEnemy.Trans.position);

        var dir = EnemyPos - myPos;
        if (SetMoveParam.MoveVec != Vector3.zero)
        {//真横は使わないで
            // LookRotation(MoveVec) turns the target direction by MoveVec's heading relative to
            // +Z; MoveVec (1,0,1) turns it 45° to the right.
            var fowawardvec = Quaternion.LookRotation(SetMoveParam.MoveVec) * dir;
            moveDir = fowawardvec * SetMoveParam.Acceleration;
            // The force is scaled by MoveSpeed² minus the current squared speed, so it fades as
            // the body nears MoveSpeed and stops once the body reaches it.
            var value = SetMoveParam.MoveSpeed * SetMoveParam.MoveSpeed - actorEnemy.EnemyRigidBody.velocity.sqrMagnitude;
            if (value > 0)
            {
                var enemyForce = moveDir * value *AlterSpeed;
                actorEnemy.EnemyRigidBody.AddForce(enemyForce);
            }
        }
        else if (forwardMode == ForwardMode.NO_NAV_JUMP)
        {
            // The height is set directly from the arc each step and clamped at world zero, while
            // the rigidbody only drives horizontal motion.
            jumpCountTime += Time.deltaTime;
            var y = jumpStartY + jumpFv * jumpCountTime - jumpGa * jumpCountTime * jumpCountTime / 2;

            var pos = actorEnemy.Trans.position;
            if (y < 0)
            {
                y = 0;
            }

            actorEnemy.Trans.position =new Vector3(pos.x, y, pos.z);

            moveDir = dir * SetMoveParam.Acceleration;

            var velocity = new Vector3(actorEnemy.EnemyRigidBody.velocity.x, 0, actorEnemy.EnemyRigidBody.velocity.z);
            // Only horizontal speed is compared with MoveSpeed, so the vertical arc does not use
            // up the speed budget.
            var value = SetMoveParam.MoveSpeed - velocity.magnitude;
            if (value > 0)
            {
                var enemyForce = moveDir * value;
                actorEnemy.EnemyRigidBody.AddForce(enemyForce);
            }

        }
        else
        {
            // This plain branch has no speed cap; the acceleration stays Acceleration·AlterSpeed
            // times the distance for as long as the move lasts.
            moveDir = dir * SetMoveParam.Acceleration * AlterSpeed;
            actorEnemy.EnemyRigidBody.AddForce(moveDir, ForceMode.Acceleration);
        }
    }

    /// <summary>
    /// Jump arc state written by JumpInit; jumpCountTime is the time since the jump started and
    /// grows in UpdateNonavMeshMove.
    /// </summary>
    private float jumpLimitTime;
    private float jumpStartHeight;
    private float jumpMaxHeight;
    private float jumpEndHeight;

    //ジャンプするときの計算式
    private float jumpStartY;
    private float jumpCountTime;
    private float jumpGa;
    private float jumpFv;
    /// <summary>
    /// Rebuilt on each call of CheckCanWarp, CheckCanMove or CheckCanMoveBackStep with the probe
    /// results they compare.
    /// </summary>
    public List<NominePoint> nominePointList;
    private NavMeshHit navMeshHit;

    //バトル時noNavMesh
    private void FixMoving()
    {
        if (IsUseNavMesh() == false)
        {
            if (forwardMode != ForwardMode.FORWARD_ATTACK && forwardMode != ForwardMode.MOVE_VEC)
            {
                // StartMove replaces a zero HoldTime with 5, so this limit applies to every move
                // that reaches MOVING.
                if (SetMoveParam.HoldTime != 0)
                {
                    if (pastMoveTime >= (SetMoveParam.HoldTime*AlterTimeRate))
                    {//時間を超えたら終了
                        if (OutputAILog) Debug.LogWarning("★★★ 時間で終了:" + pastMoveTime);
                        // The jump snaps to EndHeight so the actor ends exactly there even if the
                        // last arc step landed short.
                        if (forwardMode == ForwardMode.NO_NAV_JUMP)
                        {
                            actorEnemy.Trans.position = new Vector3(actorEnemy.Trans.position.x, SetMoveParam.EndHeight, actorEnemy.Trans.position.z);
                        }
						moveModeStep = MoveModeStep.MOVE_END;
                        CheckForwardAttackOnCoarse();
                        return;
                    }
                }

                // A negative Distance ends the move once the target is farther than its absolute
                // value: with −5 the move stops when the target is more than 5 m away.
                if (SetMoveParam.Distance < 0 && -SetMoveParam.Distance < CheckTargetDistance())
                {//マイナスは距離以内に近づいたら終了
                    if (OutputAILog) Debug.LogWarning("★★★ 距離で終了:");
					moveModeStep = MoveModeStep.MOVE_END;
                    CheckForwardAttackOnCoarse();
                }
                else
                {
                    //navmeshを使わない足さばき
                    UpdateNonavMeshMove();
                }
            }
        }

        // The first check that ends the move returns, so the move ends once and no force is
        // applied after it.
        if (forwardMode == ForwardMode.FORWARD_ATTACK || forwardMode == ForwardMode.MOVE_VEC)
        {
            if (SetMoveParam.HoldTime != 0)
            {
                if (pastMoveTime >= (SetMoveParam.HoldTime*AlterTimeRate))
                {//時間を超えたら終了
                    if (OutputAILog) Debug.LogWarning("★★★ 時間で終了:" + pastMoveTime);
                    CheckForwardAttackOnCoarse();
                    return;
                }
            }

            // Any non-zero Distance ends these modes once the target is closer than Distance;
            // CheckTargetDistance returns 0 with no target, so a positive Distance then ends the
            // move at once.
            if (SetMoveParam.Distance != 0)
            {
                if (SetMoveParam.Distance > CheckTargetDistance())
                {
                    if (OutputAILog) Debug.LogWarning("★★★ 距離で終了:");
                    CheckForwardAttackOnCoarse();
                    return;
                }
            }

            // CheckCanForward stops the push once the travel from the start passes the free
            // distance measured by the raycast, before the body leaves the NavMesh.
            if (CheckCanForward() == false)
            {
                if (OutputAILog) Debug.LogWarning("★★★ 壁に当たりそうな距離なので終了:");
                CheckForwardAttackOnCoarse();
                return;
            }

            if (forwardMode == ForwardMode.FORWARD_ATTACK)
            {
                UpdateForwardMove();
            }
            else if (forwardMode == ForwardMode.MOVE_VEC)
            {
                UpdateVecMove();
            }
        }
    }

    //noNavmesh
    private void Moving()
    {
        pastMoveTime += Time.deltaTime;
        if (forwardMode == ForwardMode.FORWARD_ATTACK || forwardMode == ForwardMode.MOVE_VEC)
        {
            return;
        }

        if (IsUseNavMesh() == false)
            return;

        // The rest runs only for NAV moves; the other modes end in FixMoving.
        UpdateTarget();

        //ターゲットを見続けるとき
        if (turnType == TurnMoveType.TARGET_ROTEFIX)
        {
            MoveFace();
        }

        if (moveModesBase == MoveModesBase.FlyTurn)
        {
            TurnAround();
        }

        // HitMovePlayer stays true until the next StartMove, so after a player contact the agent
        // is halted on every frame of this move.
        if (moveModesBase != MoveModesBase.BackStep && moveModesBase != MoveModesBase.Warp)//Set_Comberで直接リセットしているため
        {
            if (HitMovePlayer)
            {
                StopMovePointOnly();
            }
        }

        //停止コマンドを受け取って距離内に近づいてたら終了
        if (SetMoveParam.HoldTime != 0 && pastMoveTime >= (SetMoveParam.HoldTime*AlterTimeRate))
        {//時間を超えたら終了
            if (OutputAILog) Debug.LogWarning("★★★ 時間で終了:" + pastMoveTime);
            moveModeStep = MoveModeStep.MOVE_END;
            StopMoveing();
        }
        else if (SetMoveParam.Distance != 0)
        {
            //飛行機モードで通り過ぎちゃうと終了しないから念の為
            if (moveModesBase != MoveModesBase.FlyTurn && SetMoveParam.Distance > 0 && SetMoveParam.Distance > CheckTargetDistance())
            {//プラスは距離以内に近づいたら終了
                if (OutputAILog) Debug.LogWarning("★★★ ターゲットに近づいたので終了:");
                moveModeStep = MoveModeStep.MOVE_END;
                StopMoveing();
            }
            else if (moveModesBase != MoveModesBase.FlyTurn && SetMoveParam.DistanceLimit != 0)
            {
                 if (CheckDistanceLimit())
                 {
                     if (OutputAILog) Debug.LogError("★★★ 距離制限で終了" );
                     moveModeStep = MoveModeStep.MOVE_END;
                     StopMoveing();
                 }
            }
            else if (pastMoveTime > 10.0f || pastMoveTime > 2.0f + SetMoveParam.HoldTime * AlterTimeRate)   //異常終了
            {
                if (OutputAILog) Debug.LogError("★★★ 移動が異常終了");
                moveModeStep = MoveModeStep.MOVE_END;
                StopMoveing();
            }
        }
    }

    /// <summary>
    /// The entry point for a card's move. SpeedUpdate runs first so AlterSpeed and AlterTimeRate
    /// are fixed before any time is scaled. SelectAttackData is reset to a new AttackMaster so
    /// SetTurnProperty's MoveType check reads the default and not a previous attack.
    /// </summary>
    public void StartMoveSetting()
    {
        moveController.SpeedUpdate();
        var card = aIController.AIMasterData.CardData[aIController.UseCardID];

        moveModesBase = MasterDataPack.GetMoveData((card.UseMoveName)).moveModesBase;

        actorEnemy.SelectMoveData = GetMoveDatabyName(card.UseMoveName);
        actorEnemy.SelectAttackData = new AttackMaster();

        aIController.Phase = AIPhase.WorkOneCard;
        //アタック用の変数初期化
        moveMainCR = StartMoveMainCR();
        StartCoroutine(moveMainCR);

        if(OutputAILog)  Debug.LogWarning("#### ベース :" + moveModesBase);
        if(OutputAILog) Debug.LogWarning("card.UseMoveName :" + card.UseMoveName);
    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield at once, so every branch except BackStep
    /// finishes its setup inside StartMoveSetting.
    /// </summary>
    private IEnumerator StartMoveMainCR()
    {
        startPos = actorEnemy.Trans.position;
        //初期化
        SetMoveParam = SelectMoveData.MoveParam;

        if(OutputAILog) Debug.LogWarning("移動タイプ選択 :" + actorEnemy.SelectMoveData.MoveName);
        if(OutputAILog) Debug.LogWarning("移動モードを選択 :" + moveModesBase);
        if(OutputAILog) Debug.LogWarning("Distance :" + SetMoveParam.Distance);

        moveModeStep = MoveModeStep.WAIT_MOVE;
        // For a chain A→B→C, A moves NONE to COMBO_First and unlocks AttackLock, B moves First to
        // COMBO_NEXT, and C, whose NextCard is empty, becomes COMBO_LAST with phase WorkFinalCard;
        // further middle cards stay at COMBO_NEXT.
        if (aIController.AIMasterData.CardData[aIController.UseCardID].NextCard != string.Empty)
        {
            if (attackController.comboAttack == AttackController.ComboAttack.NONE)
            {
                attackController.comboAttack = AttackController.ComboAttack.COMBO_First;
                actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
                if (OutputAILog) Debug.LogWarning("<color=green>ロックを解除します。</color>");
                if(OutputAILog) Debug.LogWarning("<color=green>連続カード移動に入ります</color>");
            }
            else if (attackController.comboAttack == AttackController.ComboAttack.COMBO_First)
            {
                attackController.comboAttack = AttackController.ComboAttack.COMBO_NEXT;
            }
            aIController.Phase = AIPhase.WorkSequenceCard;
        }
        else
        {
            if (attackController.comboAttack == AttackController.ComboAttack.COMBO_NEXT ||
                attackController.comboAttack == AttackController.ComboAttack.COMBO_First)
            {
                attackController.comboAttack = AttackController.ComboAttack.COMBO_LAST;
                aIController.Phase = AIPhase.WorkFinalCard;
            }
            else
            {
                aIController.Phase = AIPhase.WorkOneCard;
            }
            actorEnemy.EnemyAnimator.SetBool("FastAttackLock", false);
        }

        // The agent is switched off before each branch, and each branch turns it back on if its
        // mode needs it.
        actorEnemy.NavmeshAgentEnabled = false;
        //フル機能使える移動タイプ (ナビメッシュ使う)
        if (moveModesBase == MoveModesBase.Escape || moveModesBase == MoveModesBase.EscapeForward)
        {
            SetEscape();
        }
        else if (moveModesBase == MoveModesBase.Warp)
        {
            SetWarp();
        }
        else if (moveModesBase == MoveModesBase.MoveForward || moveModesBase == MoveModesBase.MoveTarget || moveModesBase == MoveModesBase.Dash)
        {
            SetMove();
            if(OutputAILog) Debug.LogWarning("<color=green>プレイヤーまでの距離をつめます :" + actorEnemy.PlayerDistance +"</color>");
        }
        else if (moveModesBase == MoveModesBase.FlyTurn)
        {
            if(OutputAILog) Debug.LogWarning("<color=red>飛行モード確認 :" + actorEnemy.PlayerDistance + "</color>");
            SetFlyTurn();
        }
        else if (moveModesBase == MoveModesBase.BackStep)
        { 
            //アニメーション用になんか色々追加
            var moveAnimName = actorEnemy.SelectMoveData.MotionStateName;

            //バックステップの場合は、カードの設定したMoveTargetが、背後の位置になる。後ろに下がるだけだから数値とか達う
            var targetPos = aIController.MovePointTarget;
            
            // The hashes are cleared before the motion bool is set, so an old state hash cannot
            // satisfy the wait below.
            actorEnemy.ClearMotionStateHash();
            actorEnemy.ClearMotionEndStateHash();
            actorEnemy.EnemyAnimator.SetBool(moveAnimName, true);

            //移動アクションが始めるまで待つ
            while (actorEnemy.MotionStateHash != attackDict[moveAnimName])       //ループ
            {
                yield return new WaitForEndOfFrame();
            }

            //Animatorによる移動をやめる
            //アニメーションを止めてから移動用のコルーチンをスタートさせる ここからスタート
            MoveStop();

            moveModeStep = MoveModeStep.WAIT_MOVE;
            SetBackStep(TransMyHeightVec3(targetPos));
        }
        else if (moveModesBase == MoveModesBase.TurnLR ||moveModesBase== MoveModesBase.TurnLRSwitch)   //360度回る
        {
            if(OutputAILog) Debug.LogWarning("<color=green>ターンをします :" + actorEnemy.PlayerDistance + "</color>");
            // TurnLR always sets TurnAngle 0. TurnLRSwitch sets 0 when GetTargetLR returns 1 and 1
            // when it returns −1, and any other result leaves the value as it was.
            var LRFlag = aIController.GetTargetLR();
            if (moveModesBase == MoveModesBase.TurnLR)
            {//基本は右回りを優先
                actorEnemy.EnemyAnimator.SetFloat("TurnAngle", 0.0f);
            }
            else if (LRFlag == 1)   //右側にいる
            {//人間が左に振り向く
                actorEnemy.EnemyAnimator.SetFloat("TurnAngle", 0.0f);
            }
            else if (LRFlag == -1)
            {//人間が左に振り向く
                actorEnemy.EnemyAnimator.SetFloat("TurnAngle", 1.0f);
            }
            SetMove();
        }
    }

    /// <summary>
    /// Only one neck coroutine runs at a time: the previous one is stopped before the 0.8 s ramp-in
    /// starts.
    /// </summary>
    public void StartTurnNeck()      //首もふるもーしょんを開始
    {
        neckTime = 0;
        endNeckTime = 0.8f;
        if (startTurnNeckCR != null)
        {
            StopCoroutine(startTurnNeckCR);
        }
        startTurnNeckCR = StartTurnNeckCR();
        StartCoroutine(startTurnNeckCR);
    }

    //ターンアニメーションをはじめる
    private IEnumerator StartTurnNeckCR()
    {
        if(OutputAILog) Debug.LogWarning("##### 首曲げ開始:");
        //首切りをスタート
        actorEnemy.EnemyAnimator.SetBool("PartsMove", true);

        while (neckTime < endNeckTime)
        {
            NeckUpdate();
            yield return new WaitForEndOfFrame();
        }

        startNeckDir = 1.0f;

        targetNeckDir = 0.5f;
        neckTime = 0.0f;
        while (true)
        {
            NeckRandMove();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Neck timing shared by NeckUpdate, NeckRandMove and EndNeckUpdate; the coroutine that starts
    /// each phase resets it.
    /// </summary>
    float neckTime;
    float endNeckTime;

    float targetNeckDir;
    float startNeckDir;

    /// <summary>
    /// The sign is the opposite of AngularSpeed, and Mathf.Sign(0) is 1, so a zero speed gives −1.
    /// With a negative AngularSpeed, the first sway runs from 1 to 0.5 over the 0.8 s left from the
    /// ramp-in; then the dice pick a new target from 50–100 /100 and a new length from 30–70 /100
    /// s, starting from the last target.
    /// </summary>
    private void NeckRandMove()
    {
        float dire = -Mathf.Sign(SetMoveParam.AngularSpeed);

        if (neckTime > endNeckTime)
        {
            startNeckDir = dire * targetNeckDir;
            neckTime = 0.0f;

            targetNeckDir = aIController.ThrowDice(50, 100) / 100f;
            endNeckTime = aIController.ThrowDice(30, 70) / 100f;
        }

        // Mathf.Lerp clamps its fraction to 1, so a frame that overshoots endNeckTime holds the
        // target instead of going past it.
        var weight = Mathf.Lerp(startNeckDir, (dire * targetNeckDir), (neckTime / endNeckTime));
        actorEnemy.EnemyAnimator.SetFloat("FDirection", dire);
        actorEnemy.EnemyAnimator.SetLayerWeight(1, Mathf.Abs(weight));
        neckTime += Time.deltaTime;
    }

    /// <summary>
    /// Clamping neckTime makes the last ramp frame give exactly full weight, since Mathf.Abs of
    /// dire is 1.
    /// </summary>
    private void NeckUpdate()
    {
        if (neckTime > endNeckTime)
        {
            neckTime = endNeckTime;
        }
        var dire = -Mathf.Sign(SetMoveParam.AngularSpeed);
        var weight = Mathf.Lerp(0.0f, dire, (neckTime / endNeckTime));
        actorEnemy.EnemyAnimator.SetFloat("FDirection", dire);
        actorEnemy.EnemyAnimator.SetLayerWeight(1, Mathf.Abs(weight));
        neckTime += Time.deltaTime;
    }

    /// <summary>
    /// Called from StopMoveing when a flying move that used ANGLE_TURN ends.
    /// </summary>
    private void EndFlyTurn()
    {
        EndNeckMove();
    }

    /// <summary>
    /// The ramp-out is stored in the same handle, so a later StopAllCR or EndFlying stops it as
    /// well.
    /// </summary>
    public void EndNeckMove()
    {
        if (startTurnNeckCR != null)
        {
            StopCoroutine(startTurnNeckCR);
        }
        if(OutputAILog) Debug.LogWarning("<color=green>首曲げを戻す :</color>");
        neckTime = 0;
        endNeckTime = 0.4f;
        startTurnNeckCR = EndTurnNeckCR();
        StartCoroutine(startTurnNeckCR);
    }

    /// <summary>
    /// After the 0.4 s ramp-out, FDirection and PartsMove are cleared so the parts layer is fully
    /// off.
    /// </summary>
    private IEnumerator EndTurnNeckCR()
    {
        while (neckTime < endNeckTime)
        {
            EndNeckUpdate();
            yield return new WaitForEndOfFrame();
        }

        actorEnemy.EnemyAnimator.SetFloat("FDirection", 0.0f);
        actorEnemy.EnemyAnimator.SetBool("PartsMove", false);
    }

    private void EndNeckUpdate()
    {
        if (neckTime > endNeckTime)
        {
            neckTime = endNeckTime;
        }
        var dire = -Mathf.Sign(SetMoveParam.AngularSpeed);
        var weight = Mathf.Lerp(dire, 0.0f, (neckTime / endNeckTime));
        actorEnemy.EnemyAnimator.SetFloat("FDirection", dire);
        actorEnemy.EnemyAnimator.SetLayerWeight(1, Mathf.Abs(weight));
        neckTime += Time.deltaTime;
    }

    //移動設定のみ 攻撃前準備に必要
    private void InitTime()
    {
        pastAllTime = 0;
        if(OutputAILog) Debug.LogWarning("<color=green>## 時間初期化  : </color>");
    }

    /// <summary>
    /// SetNomalMoveData must come before SetTurnProperty, which for FlyTurn forces NO_USE and
    /// FLY_TURN. StartAction then arms only the move wait, and the circling itself comes from
    /// Moving calling TurnAround each frame. The agent is switched off after StartAction so the
    /// flight is driven by the rigidbody.
    /// </summary>
    public void SetFlyTurn()        //飛行機モードターン
    {
        if(OutputAILog) Debug.LogWarning("<color=green>## 飛行回転  :" + actorEnemy.SelectMoveData.moveModesBase + "  UnitName:" + actorEnemy.SelectMoveData.MoveName + "</color>");

        WithAttack = WithAttackMode.None;
        turnType = TurnMoveType.FLY_TURN;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NAV;
        InitTime();
        SetNomalMoveData(actorEnemy.SpeedUp);
        SetTurnProperty();
        moveModeStep = MoveModeStep.WAIT_MOVE;
        ActMoveOnlyCommand(true);

        if (actorEnemy.SelectMoveData.MotionStateName != string.Empty)
        {
            actorEnemy.EnemyAnimator.SetBool("AttackLock", true);
            actorEnemy.EnemyAnimator.SetBool(actorEnemy.SelectMoveData.MotionStateName, true);
        }
        StartAction();

        actorEnemy.NavmeshAgentEnabled = false;
        SetFlyRigidbody();

        StartTurnNeck();
    }

    //空戦モードのrididbodyを設定する
    public void SetFlyRigidbody()
    {
        actorEnemy.EnemyRigidBody.mass = 5;
        actorEnemy.EnemyRigidBody.angularDrag = 25;
        actorEnemy.EnemyRigidBody.drag = 5;
    }

    //上空から着地に取れた時
    public void EndFlying()
    {
        StopCoroutine(startTurnNeckCR);
        actorEnemy.EnemyRigidBody.mass = actorEnemy.StaticParam.RigidBodyMass;
        actorEnemy.EnemyRigidBody.angularDrag = actorEnemy.StaticParam.RigidBodyAngularDrag;
        actorEnemy.EnemyRigidBody.drag = actorEnemy.StaticParam.RigidBodyDrag;
        actorEnemy.EnemyRigidBody.velocity = Vector3.zero;
        actorEnemy.EnemyRigidBody.angularVelocity = Vector3.zero;
    }

    //宙を回る
    private void TurnAround()
    {
        Vector3 tpos = TransMyHeightVec3(actorEnemy.TargetPos);
        Vector3 epos = actorEnemy.Trans.position;

        Vector3 disVec = tpos - epos;
        float cdis = disVec.sqrMagnitude;
        float mdis = SetMoveParam.Distance;

        if (mdis == 0.0f)
        {
            Debug.LogError("旋回範囲をDistanceで設定してください");
        }

        //高度を制御して行動制御
        float hoverSpeed = SetMoveParam.MoveSpeed / 3;

        float toCnt = 1.0f;
        float difMax = 100;
        float toDif = Mathf.Abs((cdis) - mdis * mdis);
        float anglar = Mathf.Abs(SetMoveParam.AngularSpeed)*3;

        if (toDif > difMax)
        {
            toDif = difMax;
        }

        // When the target lies along +Z, disVec × up points to −X, so a positive AngularSpeed
        // (sign 1, including 0) circles to the left as seen by the enemy.
        var pendVec = Vector3.Cross(disVec, Vector3.up).normalized;        //敵　→　ターゲットの方向ベクトルに垂直なベクトルを求める 上下を求める

        float spinDire = Mathf.Sign(SetMoveParam.AngularSpeed);
        var spinVec = spinDire * pendVec;

        Vector3 forceVec = spinVec.normalized * hoverSpeed  + disVec.normalized * toCnt * toDif;
        actorEnemy.EnemyRigidBody.AddForce(forceVec);


        //高度を自動修正  下を向かないように
        float  curAddForceLR = aIController.GetVecAngle(spinDire * pendVec);
        Vector3 spinCorrect = curAddForceLR * anglar * actorEnemy.Trans.up;     //上向きベクトルに回転数をかけて初期化　上を向いてたらmaxAngleになる
        spinCorrect.x = 0;
        spinCorrect.z = 0;

        var qStart = actorEnemy.Trans.rotation;

        var qEnd = Quaternion.LookRotation(spinVec.normalized);
        actorEnemy.Trans.rotation = qEnd;


        // The facing moves toward the circling direction by 3·deltaTime of the remaining angle,
        // capped at 1; at 60 fps that is about 5% per frame.
        var rt = Time.deltaTime * 3.0f;
        if (rt > 1.0f)
        {
            rt = 1.0f;
        }

        actorEnemy.Trans.rotation = Quaternion.Slerp(qStart, qEnd, rt);
    }

    //ジャンプして斬りかかるとき
    public void SetJumpMove()
    {
        WithAttack = WithAttackMode.WithAttack;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NO_NAV_JUMP;
        comboCount = 0;
        SetAttackMoveData();
        SetTurnProperty();
        StartTurning();
        JumpInit();
        StartWaitMove();
    }

    //攻撃前に移動前進するとき 指定ﾄﾞﾝで固定ベクトルで前進 navmesh使わない
    public void SetAttackMoveVec()
    {
        WithAttack = WithAttackMode.WithAttack;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.MOVE_VEC;
        comboCount = 0;
        SetAttackMoveData();
        SetTurnProperty();
        StartTurning();
        StartWaitMove();
    }

    /// <summary>
    /// turnType is set before SetTurnProperty so its selection is skipped and NVMSH_Forward stays;
    /// StartTurning then refreshes the destination and marks the turn ended at once.
    /// </summary>
    public void SetAttackNavMeshMove()
    {
        WithAttack = WithAttackMode.WithAttack;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NAV;
        turnType = TurnMoveType.NVMSH_Forward;

        comboCount = 0;
        SetAttackMoveData();
        SetTurnProperty();
        StartTurning();
        StartWaitMove();
    }

    //攻撃前に移動前進するとき 初期化時の向きに前進 navmesh使わない
    public void SetAttackMove()
    {
        WithAttack = WithAttackMode.WithAttack;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.FORWARD_ATTACK;
        comboCount = 0;
        actorEnemy.EnemyRigidBody.angularDrag = 5;
        SetAttackMoveData();
        SetTurnProperty();
        StartTurning();
        StartWaitMove();
    }

    /// <summary>
    /// SetTurnProperty is skipped and the agent is set straight from SetMoveParam, without
    /// AlterSpeed. updatePosition stays false until StartMove switches it on for FACE_TURN, so the
    /// agent only steers rotation until then.
    /// </summary>
    public void SetAttackActiveMove()
    {
        WithAttack = WithAttackMode.WithAttack;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NAV;
        comboCount = 0;
        SetAttackMoveData();
        turnType = TurnMoveType.FACE_TURN;

        actorEnemy.UseNvMeshAgent(true);

        //移動設定完了
        actorEnemy.NmAgent.updatePosition = false;
        actorEnemy.NmAgent.updateRotation = true;
        actorEnemy.NmAgent.acceleration = SetMoveParam.Acceleration;
        actorEnemy.NmAgent.speed = SetMoveParam.MoveSpeed;
        actorEnemy.NmAgent.angularSpeed = SetMoveParam.AngularSpeed;
        

        StartTurning();
        StartWaitMove();
    }


    //攻撃前に移動前進するとき navmesh使わない
    public void SetAttackMoveNoNav()
    {
        WithAttack = WithAttackMode.WithAttack;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NO_NAV;
        comboCount = 0;
        SetAttackMoveData();
        SetTurnProperty();
        StartTurning();
        StartWaitMove();
    }

    /// <summary>
    /// With no SetTurnProperty or StartTurning, turnType and turnModeStep keep whatever values they
    /// held before.
    /// </summary>
    public void SetAttackMoveNoTurn()
    {
        WithAttack = WithAttackMode.WithAttack;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NAV;
        comboCount = 0;
        SetAttackMoveData();
        StartWaitMove();
    }

    /// <summary>
    /// NO_USE makes the move count as finished for GoNext and EndCheck. turnType is cleared first
    /// so a leftover NVMSH_Forward cannot skip SetTurnProperty's selection.
    /// </summary>
    public void SetAttackTurnNoMove()
    {
        WithAttack = WithAttackMode.WithAttack;
        turnType = TurnMoveType.NONE;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NAV;
        InitTime();
        comboCount = 0;
        SetAttackMoveData();
        SetTurnProperty();
        moveModeStep = MoveModeStep.NO_USE;
        StartTurning();
    }

    /// <summary>
    /// Only the turn starts here: moveModeStep is not re-armed, and turnType is not cleared before
    /// SetTurnProperty.
    /// </summary>
    public void SetAttackMoveWithTurn()
    {
        //移動コマンドを組てる時は、移動コマンドと位置情報が同じカード同士のみの青シート


        if(OutputAILog) Debug.LogWarning("#### 回転開始:");
        comboCount = 0;
        WithAttack = WithAttackMode.WithAttack;

        SetAttackMoveData();
        SetTurnProperty();

        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NAV;
        InitTime();
        StartTurning();
    }

    public void SetMove()
    {
        if(OutputAILog) Debug.LogWarning("<color=green>## SetMove  :" + actorEnemy.SelectMoveData.moveModesBase + "  UnitName:" + SelectMoveData.MoveName + "</color>");
        WithAttack = WithAttackMode.None;
        turnType = TurnMoveType.NONE;
        escapeMode = EscapeMode.NONE;
        forwardMode = ForwardMode.NAV;
        InitTime();

        //ここまで移動設定
        SetNomalMoveData(actorEnemy.SpeedUp);
        SetTurnProperty();
        //移動速度が０のときはなしにする
        if (SetMoveParam.MoveSpeed != 0)
            moveModeStep = MoveModeStep.WAIT_MOVE;
        else moveModeStep = MoveModeStep.NO_USE;
        ActMoveOnlyCommand(true);

        //////モーションがあるとき
        if (actorEnemy.SelectMoveData.MotionStateName != string.Empty)
        {
            //アニメーションセット追加
            if (moveModesBase == MoveModesBase.Dash)
            {
                actorEnemy.EnemyAnimator.SetBool("FastAttackLock", false);
            }
            actorEnemy.EnemyAnimator.SetBool("AttackLock", true);
            actorEnemy.EnemyAnimator.SetBool(actorEnemy.SelectMoveData.MotionStateName, true);
        }

        StartAction();
    }

    /// <summary>
    /// A NO_USE turn from SetTurnProperty is not started, so its coroutine never touches
    /// turnModeStep.
    /// </summary>
    public void StartAction()
    {
        if (moveModeStep != MoveModeStep.NO_USE)
        {
            StartWaitMove();
        }

        if (turnModeStep != TurnModeStep.NO_USE)
        {
            StartTurning();
        }
    }

    /// <summary>
    /// A WISE move heads for _targetPos, which StartMoveMainCR brings to the actor's height.
    /// SetTurnProperty may replace the TARGET_ROTEFIX set here, depending on the move's turn
    /// values.
    /// </summary>
    public void SetBackStep(Vector3 _targetPos)
    {
        if(OutputAILog) Debug.LogWarning("<color=green>バックステップを設定します :</color>");
        WithAttack = WithAttackMode.None;
        turnType = TurnMoveType.TARGET_ROTEFIX;
        escapeMode = EscapeMode.WISE;
        forwardMode = ForwardMode.NAV;
        SetNomalMoveData(1.0f);
        SetTurnProperty();
        StartTurning();
        targetPos = _targetPos;
        StartWaitMove();
    }

    //移動　攻撃両方使うとき
    public void SetTurnProperty()
    {
        if (actorEnemy.SelectAttackData.MoveType == AIController.MoveType.MOVE_NAVMESH)
        {
            Debug.LogError("ストップ");
            return;
        }

        if (SetMoveParam.AutoTurnAngle == 0 && SetMoveParam.AutoTurnHoldTime == 0 && SetMoveParam.AngularSpeed == 0)
        {
            turnModeStep = TurnModeStep.NO_USE;
            turnType = TurnMoveType.NONE;
        }
        else
        {
            turnModeStep = TurnModeStep.WAIT_TURN;
        }
        
        //リターンしないと、ちゃんと今やっていること反映できないので気をつけてね
        if (moveModesBase == MoveModesBase.FlyTurn)
        {
            turnModeStep = TurnModeStep.NO_USE;
            turnType = TurnMoveType.FLY_TURN;
        }
        else
        {
            if (turnType != TurnMoveType.NVMSH_Forward)
            {
                // A negative speed selects facing the target every frame through MoveFace, which
                // turns at −AngularSpeed.
                if (SetMoveParam.AngularSpeed < 0)
                {
                    turnModeStep = TurnModeStep.NO_USE;
                    turnType = TurnMoveType.TARGET_ROTEFIX;
                }
                else if (SetMoveParam.AutoTurnAngle != 0)
                {
                    turnType = TurnMoveType.ANGLE_TURN;
                }
                else if (SetMoveParam.AutoTurnAngle == 0 && SetMoveParam.AutoTurnHoldTime != 0)
                { //0だったら自動ターンには使わない
                    turnType = TurnMoveType.TARGET_TURN;
                }
                else if (SetMoveParam.AngularSpeed > 0)
                {
                    actorEnemy.NavmeshAgentEnabled = true;
                    actorEnemy.NmAgent.updateRotation = true;
                    actorEnemy.NmAgent.angularSpeed = SetMoveParam.AngularSpeed*AlterSpeed;
                    turnType = TurnMoveType.NONE;
                    turnModeStep = TurnModeStep.NONE;
                }
                else
                {
                    turnModeStep = TurnModeStep.NO_USE;
                }
            }
        }
        

        if(OutputAILog) Debug.LogWarning("<color=green>使用ターンモード :" + turnType + "</color>");
    }

    /// <summary>
    /// End points of TurningCR's Slerp, set by StartTurning for TARGET_TURN and ANGLE_TURN.
    /// </summary>
    Quaternion startQuat;
    Quaternion endQuat;

    //攻撃前撤退　移動攻撃の場合はこれ使わない
    public void SetEscape()
    {
        WithAttack = WithAttackMode.None;
        escapeMode = EscapeMode.WISE;
        forwardMode = ForwardMode.NAV;
        SetNomalMoveData(1.0f);
        SetTurnProperty();
        StartTurning();
        Vector3 _targetPos = aIController.MovePointTarget;
        targetPos = _targetPos;
        ActMoveOnlyCommand(true);
        StartWaitMove();
    }

    //ワープ　瞬間移動
    public void SetWarp()
    {
        WithAttack = WithAttackMode.None;
        turnType = TurnMoveType.TARGET_ROTEFIX;
        escapeMode = EscapeMode.WISE;
        forwardMode = ForwardMode.NAV;
        SetNomalMoveData(1.0f);
        targetPos = aIController.MovePointTarget;
        ActMoveOnlyCommand(true);
        actorEnemy.Col.enabled = false;
        StartWaitMove();
        StartMoveMotion();
    }

    //移動するだけのアクションの時のコマンド
    public void ActMoveOnlyCommand(bool _moveStopEnd = false)
    {
        if (actorEnemy.SelectMoveData.PlaySe.Length != 0)
        {
            aIController.PlayEnemyActSound(actorEnemy.SelectMoveData.PlaySe, actorEnemy.SelectMoveData.PlaySeDelay, _moveStopEnd);
        }
        SetLocalEffect();
    }

    /// <summary>
    /// Both times are scaled by AlterTimeRate: a 0.5 s start at AlterSpeed 2 (rate 0.5) fires at
    /// 0.25 s.
    /// </summary>
    public void SetLocalEffect()
    {
        if (actorEnemy.SelectMoveData.LocalEffect != string.Empty)
        {
            AIController.LocalEffectData le = new AIController.LocalEffectData();
            le.effectName = actorEnemy.SelectMoveData.LocalEffect;
            le.effectStartTime = actorEnemy.SelectMoveData.EffectStartTime * AlterTimeRate;
            le.effectHoldTime = actorEnemy.SelectMoveData.EffectHoldTime * AlterTimeRate;
            GenerateMoveEffectList = new List<AIController.LocalEffectData>();

            GenerateMoveEffectList.Add(le);

            actorEnemy.SetLocalEffect(GenerateMoveEffectList);
        }
    }


    /// <summary>
    /// Replaced by a new one-entry list on every effect call, not appended to.
    /// </summary>
    public List<AIController.LocalEffectData> GenerateMoveEffectList;
    public void SetAddMotionEffect(MoveAddMotion _addMotion)
    {
        if (_addMotion.LocalEffect.Length != 0)
        {
            AIController.LocalEffectData le = new AIController.LocalEffectData();
            le.effectName = _addMotion.LocalEffect;
            le.effectStartTime = _addMotion.EffectStartTime * AlterTimeRate;
            le.effectHoldTime = _addMotion.EffectHoldTime * AlterTimeRate;

            GenerateMoveEffectList = new List<AIController.LocalEffectData>();

            GenerateMoveEffectList.Add(le);

            actorEnemy.SetLocalEffect(GenerateMoveEffectList);
        }
    }

	/// <summary>
	/// The destination comes from CheckCanMove with the first move entry's Distance. When that
	/// returns zero (remote copy or no room), the target becomes one unit behind the actor.
	/// </summary>
	public void SetEscapeAttack(){
		WithAttack = WithAttackMode.WithAttack;
		turnType = TurnMoveType.TARGET_ROTEFIX;
		escapeMode = EscapeMode.WISE;
		forwardMode = ForwardMode.NAV;
		comboCount = 0;
		InitTime();
		SetAttackMoveData();
		targetPos = CheckCanMove(actorEnemy.SelectAttackData.MoveList[0].Distance);

		//下がれないのでとめる
		if(targetPos==Vector3.zero)
		{
			targetPos=actorEnemy.Trans.position -  actorEnemy.Trans.forward;
		}

		moveModeStep = MoveModeStep.WAIT_MOVE;
		SetTurnProperty();
		StartTurning();
		StartWaitMove();
	}

    /// <summary>
    /// comboMotion is set to ON_COMBO before the branch. With added motions, the old motion and
    /// wait coroutines are stopped so only one chain drives the animator.
    /// </summary>
    private void StartMoveMotion()
    {
        if(OutputAILog) Debug.LogWarning("<color=green>モーション稼働</color>");
        comboMotion = ComboMotion.ON_COMBO;
        if (actorEnemy.SelectMoveData.AddMotionList.Count > 0)
        {
            if (moveMotionCR != null)
            {
                StopCoroutine(moveMotionCR);
            }
            if (waitMoveCR != null)
            {
                StopCoroutine(waitMoveCR);
            }
            moveMotionCR = MoveMotionCR();
            StartCoroutine(moveMotionCR);
        }
        else
        {
            actorEnemy.EnemyAnimator.SetBool(actorEnemy.SelectMoveData.MotionStateName, true);
        }
    }

    //複数の移動モーションを行うときに使う
    private IEnumerator MoveMotionCR()
    {
        MoveAddMotion startAddMotion = new MoveAddMotion();
        startAddMotion.MotionStateName = actorEnemy.SelectMoveData.MotionStateName;
        startAddMotion.StartTime = actorEnemy.SelectMoveData.EffectStartTime;
        startAddMotion.LocalEffect = string.Empty;

        waitMoveCR = WaitMoveCR(startAddMotion);
        if(OutputAILog) Debug.LogWarning("<color=red>モーション" + startAddMotion.MotionStateName + "</color>");

        comboAnim = ComboMove.COMBO_First;
        while (waitMoveCR.MoveNext())
        {
            yield return waitMoveCR.Current;
        }

        string setName=string.Empty;
        var listCount = 0;
        foreach (var addMotion in actorEnemy.SelectMoveData.AddMotionList)
        {
            if(OutputAILog) Debug.LogWarning("<color=red>モーション" + addMotion.MotionStateName + "</color>");
            listCount++;
            if (actorEnemy.SelectMoveData.AddMotionList!=null&&actorEnemy.SelectMoveData.AddMotionList.Count == listCount)
            {
                comboAnim = ComboMove.COMBO_LAST;
            }
            waitMoveCR = WaitMoveCR(addMotion);
            while (waitMoveCR.MoveNext())
            {
                yield return waitMoveCR.Current;
            }
            setName = addMotion.MotionStateName;
            
        }
        if(OutputAILog) Debug.LogWarning("<color=red>最後のモーション" + setName + "</color>");
        //アクションのセットがまだ開始していない状態なら待つ
        while (actorEnemy.MotionEndStateHash != attackDict[setName]) 
        {
            Debug.LogWarning("######## 待ち:");
            yield return new WaitForEndOfFrame();
        }
        if(OutputAILog) Debug.LogWarning("<color=red>連続モーション全部終了" + setName + "</color>");

        //ここから連続モーション終了
        comboMotion = ComboMotion.COMBO_END;
        actorEnemy.Col.enabled = true;
        attackController.OnOffAllPartsCollider(true);

        actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
        aIController.NextAutoAttackTime = actorEnemy.AutoAttackInterval;
        aIController.AIState = AIController.AIStates.Idle;
        EndCheck();
    }

    //全行動終了みたいな
    public void EndCheck()
    {
        if (moveModeStep == MoveModeStep.MOVE_END ||
            moveModeStep == MoveModeStep.NONE ||
            moveModeStep == MoveModeStep.NO_USE)
        {
            if (turnModeStep == TurnModeStep.END_TURN ||
                turnModeStep == TurnModeStep.NONE ||
                turnModeStep == TurnModeStep.NO_USE)
            {
                if (attackModeStep == AttackModeStep.END_ATTACK ||
                    attackModeStep == AttackModeStep.NONE ||
                    attackModeStep == AttackModeStep.NO_USE)
                {
                    aIController.Phase = AIPhase.EndWorkCard;
                }
            }
        }
    }

    //複数モーションの時
    private IEnumerator WaitMoveCR(MoveAddMotion _addMotion)
    {
        //モーションをセットする
        //モーションを起動する
        //ばらばらにおじてるから連続モーションを起動しよう
        actorEnemy.EnemyAnimator.SetBool("AttackLock", true);
        actorEnemy.EnemyAnimator.SetBool(_addMotion.MotionStateName, true);
        actorEnemy.ClearMotionStateHash();
        actorEnemy.ClearMotionEndStateHash();

        if(OutputAILog) Debug.LogWarning("<color=green>連続モーション" + _addMotion.MotionStateName + "</color>");
        if (comboAnim == ComboMove.COMBO_First)
        {
            actorEnemy.EnemyAnimator.SetBool("FastAttackLock", false);
            actorEnemy.EnemyAnimator.SetBool("AttackLock", true);
        }
        else if (comboAnim == ComboMove.COMBO_LAST)
        {
            actorEnemy.EnemyAnimator.SetBool("FastAttackLock", true);
            actorEnemy.EnemyAnimator.SetBool("AttackLock", true);
        }
        else
        {
            actorEnemy.EnemyAnimator.SetBool("FastAttackLock", true);
            actorEnemy.EnemyAnimator.SetBool("AttackLock", true);
        }

        //アクションが始まるまで待つ
        while (actorEnemy.MotionStateHash != attackDict[_addMotion.MotionStateName])
        {
            yield return new WaitForEndOfFrame();
        }

        SetAddMotionEffect(_addMotion);
        if (_addMotion.PlaySe!=null&&_addMotion.PlaySe.Length != 0)
        {
            aIController.PlayEnemyActSound(_addMotion.PlaySe, _addMotion.PlaySeDelay, false);
        }

        // AttackLock is released as soon as the last motion starts.
        if (comboAnim == ComboMove.COMBO_LAST)
        {
            actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
        }

        if(OutputAILog) Debug.LogWarning("<color=green>モーション開始" + _addMotion.MotionStateName + "</color>");
        // HoldTime goes to WaitForSeconds unscaled by AlterTimeRate; zero means no wait, and the
        // next motion is queued right after this one starts.
        if (_addMotion.HoldTime != 0)
        {
            if(OutputAILog) Debug.LogWarning("<color=green>モーション終了時間待ち" + _addMotion.HoldTime + "</color>");
            yield return new WaitForSeconds(_addMotion.HoldTime);
        }
        else
        {
            //モーションが終わるまでまつ
            if(OutputAILog) Debug.LogWarning("<color=green>モーション終了待ち" + _addMotion.HoldTime + "</color>");
            if(OutputAILog) Debug.LogWarning("<color=green>モーション終了</color>");
        }
        
        if(OutputAILog) Debug.LogWarning("<color=green>子階層終了" + _addMotion.MotionStateName + "</color>");

        if (comboAnim == ComboMove.COMBO_LAST)
        {
            EndCheck();
        }
        else
        {
            actorEnemy.EnemyAnimator.SetBool("FastAttackLock", true);
            comboAnim = ComboMove.COMBO_NEXT;
        }
    }

    //共通の移動項目

    private void SetAttackMoveData()
    {
        //移動設定完了コンボｎｏｗ
        SetComboMove();
        if (comboMove == ComboMove.NONE)
        {
            SetMoveParam = SelectAttackData.MoveList[0];  //comboMoveはMasterで行けるかで判定できそう
        }
        else
        {
            SetMoveParam = SelectAttackData.MoveList[comboCount];  //comboMoveはMasterで行けるかで判定できそう
        }
        if (SetMoveParam.StartTime < 0)
        {	//	マイナスなら時間待たない
            WaitTime = 0.0f;
        }
        else
        {
            WaitTime = SetMoveParam.StartTime*AlterTimeRate;
        }
    }


    //攻撃後の硬直時間やプレイヤに近づくとき用
    private void SetNomalMoveData(float _speedRate = 1.0f)
    {
        //移動設定完了
        InitTime();
        moveModeStep = MoveModeStep.WAIT_MOVE;
        SetMoveParam = SelectMoveData.MoveParam;
        if (SetMoveParam.StartTime < 0)
        {	//	マイナスなら時間待たない
            WaitTime = 0.0f;
        }
        else
        {
            WaitTime = SetMoveParam.StartTime*AlterTimeRate;
        }

        if(OutputAILog) Debug.LogWarning("<color=green>" + SetMoveParam.Distance + "まで距離をつめます</color>");
    }

    public void SetTurnData()
    {
    }

    /// <summary>
    /// Resetting pastAllTime makes WaitTime count from this call.
    /// </summary>
    private void StartWaitMove()
    {
        moveModeStep = MoveModeStep.WAIT_MOVE;
        //移動を開始した時　位置　パラメータ　ランダム回転軸　などなど決める
        InitTime();
    }

    /// <summary>
    /// The test is inclusive, so a WaitTime of 0 starts the move on the first check after arming.
    /// </summary>
    private void UpdateWaitMove()
    {
        if (pastAllTime >= WaitTime)
        {
            if(OutputAILog) Debug.LogWarning("<color=green>移動開始時間が来ました　時間:" + pastAllTime + "</color>");
            moveModeStep = MoveModeStep.MOVE_START;
            pastMoveTime = 0;
            StartMove();
        }
    }

    //待ち時間が終わった時 歩く場所　速度　距離　各種パラメタ　回転
    private void StartMove()
    {
        HitMovePlayer = false;


        if (SetMoveParam.HoldTime == 0)
        {
            SetMoveParam.HoldTime = 5.0f;
        }
        //ナビメッシュの使用設定

        if (IsUseNavMesh() == false)
        {
            actorEnemy.NavmeshAgentEnabled = false; //　無効にしなきゃ移動の反映ができない
        }
        else
        {
            actorEnemy.UseNvMeshAgent(true);
            actorEnemy.NavmeshAgentEnabled = true;
        }

		// With neither a target actor nor a move point, or with no target actor for a non-escape
		// move, the action is cancelled instead of moving.
		if ((actorEnemy.CurTargetActor == null && aIController.MovePointTarget == Vector3.zero) ||
		    (actorEnemy.CurTargetActor == null && escapeMode != EscapeMode.WISE)) {
			moveModeStep=MoveModeStep.MOVE_END;
			StopMoveing ();

            actorEnemy.ActCancel();
			return;
		}

        //アクターのターゲットがあるか、空でparamターゲットがないと終了しない
            if (escapeMode == EscapeMode.WISE)
        {
            if (actorEnemy.NmAgent != null)
                actorEnemy.NmAgent.SetDestination(targetPos);
            else
                Debug.LogWarning("NmAgentの準備ができていません");
        }
        else
        {
            actorEnemy.TargetPos = actorEnemy.CurTargetActor.Trans.position;
            if (SetMoveParam.AngleLimit != 0)
            {
                if (turnType == TurnMoveType.NVMSH_TURN)    //ターン移動のみ
                {
                    var curAddForceLR = aIController.GetTargetAngleLR(actorEnemy.TargetPos);
                    if(OutputAILog) Debug.LogWarning("<color=green>プレイヤーとの角度 :</color>" + curAddForceLR);
                    // When the target is beyond AngleLimit, the destination becomes a point 7
                    // units along the facing, turned by AngleLimit toward the sign
                    // GetTargetAngleLR gave: with limit 30 and a target at 70°, the agent heads
                    // 30° off. Update is set to 0 so UpdateTarget does not replace that point.
                    if (Mathf.Abs(curAddForceLR) > SetMoveParam.AngleLimit)   //回転しすぎなら、補正をかける
                    {
                        if(OutputAILog) Debug.LogWarning("<color=red>回転限界です :</color>");
                        //最大回ってたら補正する offsetがきかないね・・・
                        var forwardvec = actorEnemy.Trans.forward;
                        var q = Quaternion.AngleAxis(Mathf.Sign(curAddForceLR) * SetMoveParam.AngleLimit, new Vector3(0, 1, 0));
                        var t = q * forwardvec*7 + actorEnemy.Trans.position;
                        actorEnemy.TargetPos = t;
                        
                        SetMoveParam.Update = 0;
                    }
                }
            }

            if (actorEnemy.NmAgent != null && airGroundType != AirGroundType.Fly && IsUseNavMesh())
                actorEnemy.NmAgent.SetDestination(actorEnemy.TargetPos);
        }

        if(OutputAILog) Debug.LogWarning("<color=green>移動を開始　時間:" + Time.time + "</color>");


        //の型設定
        if (IsUseNavMesh() == false)
        {
            actorEnemy.UseNvMeshAgent(false);
            actorEnemy.NmAgent.speed = 0;
            actorEnemy.NmAgent.acceleration = 0;
        }
        else
        {
            actorEnemy.NmAgent.speed = SetMoveParam.MoveSpeed*AlterSpeed;
            actorEnemy.NmAgent.acceleration = SetMoveParam.Acceleration*AlterSpeed;
        }

        if (turnType == TurnMoveType.FACE_TURN)
        {
            actorEnemy.NmAgent.updatePosition = true;
        }

        moveModeStep = MoveModeStep.MOVING;

        pastMoveTime = 0;
        tmpUpdateTime = 0;

        // The forward modes measure their free path now, from the actor's position and facing at
        // the moment the move starts.
        if (forwardMode == ForwardMode.FORWARD_ATTACK)
        {
            InitForwardAttack();
        }
        else if (forwardMode == ForwardMode.MOVE_VEC)
        {
            InitMoveVec();
        }
        else if (forwardMode == ForwardMode.NO_NAV)
        {
            InitForwardAttack();  //同じベクトル進行 　攻撃移動と違うのは移動モーションが走りになるくらい
        }
    }

    /// <summary>
    /// The raycast results: the end point, the free distance used by CheckCanForward, and the start
    /// of the travel.
    /// </summary>
    Vector3 forwardAttackTarget;
    float forwardAttackDistance;
    Vector3 forwardAttackStartPos;

    //ベクトル移動の時
    private void InitMoveVec()
    {
        actorEnemy.UseNvMeshAgent(true);
        //ナビメッシュを直進にはしれない
        var tmpRot = Quaternion.LookRotation(SetMoveParam.MoveVec) * actorEnemy.Trans.forward;
        forwardAttackTarget = tmpRot.normalized * limitMaxMoveDis + actorEnemy.Trans.position;
        NavMeshHit hit;

        //右前を向いて　前方にあたり判定設定できる場所を求める
        actorEnemy.NmAgent.Raycast(forwardAttackTarget, out hit);
        // hit.hit means the ray stopped at a NavMesh edge; its distance becomes the allowed
        // travel, and otherwise the full 50 is allowed.
        if (hit.hit)
        {
            forwardAttackTarget = hit.position;
            forwardAttackDistance = hit.distance;
        }
        else
        {
            forwardAttackDistance = limitMaxMoveDis;
        }
        forwardAttackStartPos = actorEnemy.Trans.position;

        actorEnemy.UseNvMeshAgent(false);
    }

    /// <summary>
    /// With an edge 12 m ahead, the allowed distance is 12, and CheckCanForward ends the push once
    /// the actor has moved more than 12 m from forwardAttackStartPos.
    /// </summary>
    private void InitForwardAttack()
    {
        actorEnemy.UseNvMeshAgent(true);
        //前方にあたり判定設定できる場所を求める
        forwardAttackTarget = actorEnemy.Trans.forward * limitMaxMoveDis + actorEnemy.Trans.position;
        NavMeshHit hit;

        //前方を向いて　前方にあたり判定設定できる場所を求める
        actorEnemy.NmAgent.Raycast(forwardAttackTarget, out hit);
        if (hit.hit)
        {
            forwardAttackTarget = hit.position;
            forwardAttackDistance = hit.distance;
        }
        else
        {
            forwardAttackDistance = limitMaxMoveDis;
        }

        forwardAttackStartPos = actorEnemy.Trans.position;

        actorEnemy.UseNvMeshAgent(false);
    }
    
    //自動回転させたいのn
    void StartTurning()
    {   //移動には設定があるが不使用の時はトランスをスキップ
        if (turnType == TurnMoveType.NONE)
        {
            turnModeStep = TurnModeStep.NONE;
            return;
        }

        turnModeStep = TurnModeStep.WAIT_TURN;
        if(OutputAILog) Debug.LogWarning("<color=green>ターン開始処理 turnType:" + turnType + "</color>");

        //回転を開始
        if (turnType == TurnMoveType.FACE_TURN)     //目標をみなからのターン
        {
            turningCR = TurningCR();
            StartCoroutine(turningCR);
        }
        else if (turnType == TurnMoveType.TARGET_TURN)
        {
            if(OutputAILog) Debug.LogWarning("<color=green>ターゲットへ回転</color>");
            //AutoTurnAngleが０で　AutoTurnHoldTimeがあったらターゲットの方向を見続ける

            actorEnemy.NmAgent.updateRotation = false;
            startQuat = actorEnemy.Trans.rotation;

            var HittVec = TransMyHeightVec3(actorEnemy.CurTargetActor.Trans.position) - actorEnemy.Trans.position;
            endQuat = Quaternion.LookRotation(HittVec);

            var curAddForceLR = aIController.GetTargetAngleLR(TransMyHeightVec3(actorEnemy.CurTargetActor.Trans.position));
            if(OutputAILog) Debug.LogWarning("<color=green>80度換算 計算角度 :" + curAddForceLR + "</color>");

            // The turn is clamped to AngleLimit relative to the current facing: with limit 45 and
            // the target at 120°, the actor turns 45°.
            if (SetMoveParam.AngleLimit != 0 && Mathf.Abs(curAddForceLR) > SetMoveParam.AngleLimit)   //回転しすぎなら、補正をかける
            {
                endQuat = actorEnemy.Trans.rotation * Quaternion.AngleAxis(Mathf.Sign(curAddForceLR) * SetMoveParam.AngleLimit, new Vector3(0, 1, 0));
            }

            turningCR = TurningCR();
            StartCoroutine(turningCR);

        }
        else if(turnType==TurnMoveType.ANGLE_TURN)
        {
            actorEnemy.NmAgent.updateRotation = false;
            startQuat = actorEnemy.Trans.rotation;
            // A relative turn about the up axis; in Unity, positive angles turn +Z toward +X, so
            // 90 is a quarter turn to the right.
            endQuat = actorEnemy.Trans.rotation * Quaternion.AngleAxis(SetMoveParam.AutoTurnAngle, new Vector3(0, 1, 0));
            turningCR = TurningCR();
            StartCoroutine(turningCR);
        }
        else if (turnType == TurnMoveType.NVMSH_Forward)
        {
            //前方の不自然なターンをナビメッシュで修正するコマンドを受けた時
            Debug.LogWarning("ナビメッシュターン開始");
            UpdateTarget();
            actorEnemy.NmAgent.updateRotation = true;
            turnModeStep = TurnModeStep.END_TURN;
        }
        else if (turnType == TurnMoveType.NVMSH_TURN)
        {
            Debug.LogWarning("ナビメッシュターン開始");
            actorEnemy.NmAgent.updateRotation = true;
            turningCR = TurningNVMeshCR();
            StartCoroutine(turningCR);
        }
        else if (turnType == TurnMoveType.TARGET_ROTEFIX)
        {
            //ナビメッシュで回転させないで、ターゲットを見続けるときはnowTurning一回終わって
            actorEnemy.NavmeshAgentEnabled = true;
            // The agent is enabled but not allowed to rotate, so MoveFace's rotation each frame is
            // not overridden; the turn counts as ended at once.
            actorEnemy.NmAgent.updateRotation = false;
            turnModeStep = TurnModeStep.END_TURN;
        }
    }

    /// <summary>
    /// Keeps the actor's own height, so directions and distances built from the result stay
    /// horizontal.
    /// </summary>
    public Vector3 TransMyHeightVec3(Vector3 _vec)
    {
        var pos = new Vector3(_vec.x, actorEnemy.Trans.position.y, _vec.z);
        return pos;
    }

    //ターン開始〜終了まで
    private IEnumerator TurningCR()
    {
       if(OutputAILog) Debug.LogWarning("★★★ ターン開始待ち:");
        yield return new WaitForSeconds(SetMoveParam.AutoTurnStartTime*AlterTimeRate);
        if(OutputAILog) Debug.LogWarning("★★★ ターン開始　持続時間 :" + SetMoveParam.AutoTurnHoldTime );

        turnModeStep = TurnModeStep.TURNNING;
        float turnTime = 0.0f;

        if (turnType == TurnMoveType.FACE_TURN)
        {      //目標をみなからの移動
            actorEnemy.TargetPos = actorEnemy.CurTargetActor.Trans.position;
            if (actorEnemy.NmAgent != null)
            {
                actorEnemy.NmAgent.SetDestination(actorEnemy.TargetPos);
                actorEnemy.NmAgent.updateRotation = true;
            }
        }


        while (turnTime < SetMoveParam.AutoTurnHoldTime*AlterTimeRate)
        {
            turnTime += Time.deltaTime;
            if (turnType == TurnMoveType.FACE_TURN)
            {
                MoveFaceTarget();
            }
            else
            {
                TurnAngle(turnTime);
            }
            yield return new WaitForEndOfFrame();
        }

        // The last call at the full time lands exactly on endQuat even when the loop stopped short
        // of fraction 1.
        if (turnType != TurnMoveType.FACE_TURN)
        {
            TurnAngle(SetMoveParam.AutoTurnHoldTime*AlterTimeRate);
        }

        if(OutputAILog) Debug.LogWarning("★★★ ターン終了:");
        if (turnModeStep != TurnModeStep.TURNNING)
        {
            if(OutputAILog) Debug.LogWarning("ターン処理に異常があります  終了条件おかしい?");
        }

        turnModeStep = TurnModeStep.END_TURN;
        StopTurnning();
    }

    //ターン開始〜終了まで
    private IEnumerator TurningNVMeshCR()
    {
        Debug.LogWarning("ナビメッシュターン:" + turnType);

        if(OutputAILog) Debug.LogWarning("★★★ ナビメッシュターン開始待ち:" + SetMoveParam.StartTime);
        yield return new WaitForSeconds(SetMoveParam.StartTime*AlterTimeRate);
        if(OutputAILog) Debug.LogWarning("★★★ ナビメッシュターン開始　持続時間 :" + SetMoveParam.HoldTime );
        if(OutputAILog) Debug.LogWarning("★★★ ナビメッシュターン開始時間:" + Time.time);

        turnModeStep = TurnModeStep.TURNNING;
        float turnTime = 0.0f;

        actorEnemy.NavmeshAgentEnabled = true;
        actorEnemy.NmAgent.updateRotation = true;
        if (actorEnemy.SelectMoveData.MoveParam == null)
        {
            Debug.LogError("actorEnemy.SelectMoveDataの設定がありません");
        }
        actorEnemy.NmAgent.speed = actorEnemy.SelectMoveData.MoveParam.MoveSpeed;
        actorEnemy.NmAgent.angularSpeed = actorEnemy.SelectMoveData.MoveParam.AngularSpeed;
        actorEnemy.NmAgent.acceleration = actorEnemy.SelectMoveData.MoveParam.Acceleration;

        while (turnTime < SetMoveParam.HoldTime*AlterTimeRate)
        {
            UpdateTarget();
            turnTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if(OutputAILog) Debug.LogWarning("★★★ ナビメッシュターン終了:" + Time.time);
        if (turnModeStep != TurnModeStep.TURNNING)
        {
            Debug.LogError("ナビメッシュターン処理に異常があります  終了条件おかしい?");
        }

        turnModeStep = TurnModeStep.END_TURN;
        StopTurnning();
    }

    /// <summary>
    /// Called from StopMoveing so a navmesh turn ends with its move; it does not call GoNext
    /// itself.
    /// </summary>
    public void StopNVMeshTurnForce()
    {
        StopCoroutine(turningCR);
        turnModeStep = TurnModeStep.END_TURN;
    }

    Vector3 rotTargetPos { get; set; }

    //ターン開始してから呼び続けるメソッド
    private void TurnAngle(float _time)
    {
        if (SetMoveParam.AutoTurnHoldTime * AlterTimeRate == 0)
        {
            return;
        }


        if (_time == 0)
        {
            return;
        }

        // Quaternion.Slerp clamps the fraction to [0,1], so times past the hold time stay at
        // endQuat.
        float timeRate = _time / (SetMoveParam.AutoTurnHoldTime * AlterTimeRate);
        //気をつけろ 回転角度が180°　毎に回転方向が変わってしまう
        //180 < x <360   -180<x<0
        //回転方向も前後と同じように最短で回転するので、180°のとき反転する。
       actorEnemy.Trans.rotation = Quaternion.Slerp(startQuat, endQuat, timeRate);
       
    }

    /// <summary>
    /// A layer 10 contact stops remote position syncing, and a layer 9 contact sets HitMovePlayer
    /// for Moving to act on.
    /// </summary>
    public void OnTriggerEnter(Collider _object)
    {
        if (canSync && _object.gameObject.layer == 10)
        {
            StopSync();
        }

        if (!HitMovePlayer  && _object.gameObject.layer == 9)
        {
            HitMovePlayer = true;
        }
    }

    /// <summary>
    /// Called when the move stops and when the turn stops, so whichever finishes second gets
    /// through. After the move-combo check, an unfinished turn makes it return. A WithAttack move
    /// hands off to EndCheck; otherwise the attack card chain continues or ends, and the action
    /// ends unless a motion chain is still running.
    /// </summary>
    void GoNext()
    {
        if (moveModeStep != MoveModeStep.MOVE_END && 
            moveModeStep != MoveModeStep.NO_USE && 
            moveModeStep != MoveModeStep.NONE)
        {
            if(OutputAILog) Debug.LogWarning("移動終了処理" + moveModeStep);
            return;
        }

        if (moveModeStep == MoveModeStep.MOVE_END)
        {
            if (comboMove == ComboMove.COMBO_First || comboMove == ComboMove.COMBO_NEXT)
            {
                if(OutputAILog) Debug.LogWarning("移動コンボ次の処理へ" + moveModeStep);
                SetNextComboMove();
                return;
            }
        }

        if (turnModeStep != TurnModeStep.END_TURN &&
            turnModeStep != TurnModeStep.NO_USE &&
            turnModeStep != TurnModeStep.NONE)
        {
            if(OutputAILog) Debug.LogWarning("終了処理" + turnModeStep);
            return;
        }

        if (WithAttack != WithAttackMode.None)
        {
            if(OutputAILog) Debug.LogWarning("移動ルーチン終了 :");
            moveController.EndCheck();
            return;
        }

        // Neither card branch returns, so after UseNextCard or the COMBO_LAST cleanup control
        // still reaches the motion check and may end the action.
        if (attackController.comboAttack == AttackController.ComboAttack.COMBO_First || attackController.comboAttack == AttackController.ComboAttack.COMBO_NEXT)
        {
            if(OutputAILog) Debug.LogWarning("コンボ継続 :");
            attackController.UseNextCard();
        }
        else if (attackController.comboAttack == AttackController.ComboAttack.COMBO_LAST)
        {
            if(OutputAILog) Debug.LogWarning("コンボ終了 :");
            aIController.NextAutoAttackTime = actorEnemy.AutoAttackInterval;
            //ここでコンボ攻撃のロックを解除する
            if(OutputAILog) Debug.LogWarning("<color=green>ロックを解除します。</color>");
            actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
            if(OutputAILog) Debug.LogWarning("#########  False");
            attackController.comboAttack = AttackController.ComboAttack.NONE;
            moveController.EndCheck();
        }

        if (comboMotion == ComboMotion.ON_COMBO)
        {
            if(OutputAILog) Debug.LogWarning("連続モーション終了を待つ :");
            return;
        }

        if (OutputAILog) Debug.LogWarning("攻撃ルーチン終了 :");
        actorEnemy.StopLocalMove();
        SetWithAttackMoveEnd();
    }

    /// <summary>
    /// Dash is left untouched; other NAV moves have the agent halted and snapped to the body's
    /// position. Every path finishes in GoNext.
    /// </summary>
    private void StopMoveing()
    {
        aIController.StopMoveSound();
        if (forwardMode == ForwardMode.FORWARD_ATTACK || forwardMode == ForwardMode.MOVE_VEC)
        {
            actorEnemy.EnemyRigidBody.angularVelocity = Vector3.zero;
            actorEnemy.NmAgent.angularSpeed = 0.0f;
        }
        else if (moveModesBase != MoveModesBase.Dash)
        {
            //そのほかの停止は通常より小さく
            actorEnemy.NavmeshAgentEnabled = false;
            actorEnemy.NmAgent.stoppingDistance = 0;
            actorEnemy.NmAgent.velocity = Vector3.zero;
            actorEnemy.NmAgent.nextPosition = actorEnemy.Trans.position;
            actorEnemy.NmAgent.acceleration = 0;
            if(OutputAILog) Debug.LogWarning("移動速度を０に :");
        }

        if (moveController.airGroundType == AirGroundType.Fly)
        {
            if (turnType == TurnMoveType.ANGLE_TURN)
            {
                EndFlyTurn();
            }
        }

        if (turnType == TurnMoveType.NVMSH_TURN)
        {
            StopNVMeshTurnForce();
        }

        // EndNoNavimesh resets a non-NAV ground mode to NAV, but when a move combo continues the
        // old mode is put back so SetNextComboMove moves the same way.
        var endForwardMode = forwardMode;
        EndNoNavimesh();
        if (moveModeStep == MoveModeStep.MOVE_END && (comboMove == ComboMove.COMBO_First || comboMove == ComboMove.COMBO_NEXT))
        {
            forwardMode = endForwardMode;
        }


        if(OutputAILog) Debug.LogWarning("移動終了しました。　現在のステート:" + aIController.AIState);
      GoNext();
    }

    /// <summary>
    /// The agent is turned back on at zero speed so later NAV moves and raycasts have it. A flying
    /// actor is skipped and keeps its forward mode.
    /// </summary>
    private void EndNoNavimesh()
    {
        if (IsUseNavMesh() == false && airGroundType != AirGroundType.Fly)
        {
            if(OutputAILog) Debug.LogWarning("ナビメッシュ未使用移動終了 :");
            actorEnemy.UseNvMeshAgent(true);
            actorEnemy.NmAgent.angularSpeed = 0;
            actorEnemy.NmAgent.speed = 0;

            forwardMode = ForwardMode.NAV;
        }
    }
    /// <summary>
    /// Only the four rigidbody-driven modes return false; NAV and any value outside the enum return
    /// true.
    /// </summary>
    private bool IsUseNavMesh()
    {
        if (forwardMode == ForwardMode.NAV)
        {
            return true;
        }
        else if (forwardMode == ForwardMode.NO_NAV || forwardMode == ForwardMode.NO_NAV_JUMP || forwardMode == ForwardMode.FORWARD_ATTACK || forwardMode == ForwardMode.MOVE_VEC)
        {
            return false;
        }
        return true;
    }

    void StopTurnning()
    {
        //アニメーションを待つのを処理する
        GoNext();
    }

    /// <summary>
    /// A continuing attack chain returns before the idle reset. COMBO_LAST is cleared, and control
    /// falls through to refresh the hate list and go idle.
    /// </summary>
    public void SetMoveEnd()
    {
        Debug.LogWarning("このターン終了コンボ :" + attackController.comboAttack);
        if (attackController.comboAttack == AttackController.ComboAttack.COMBO_First || attackController.comboAttack == AttackController.ComboAttack.COMBO_NEXT)
        {
            if(OutputAILog) Debug.LogWarning("コンボ継続 :");
            attackController.UseNextCard();
            return;
        }
        else if (attackController.comboAttack == AttackController.ComboAttack.COMBO_LAST)
        {
            if(OutputAILog) Debug.LogWarning("コンボ終了 :");
            aIController.NextAutoAttackTime = actorEnemy.AutoAttackInterval;
            //ここでコンボ攻撃のロックを解除する
            if(OutputAILog) Debug.LogWarning("<color=green>ロックを解除します。</color>");
            actorEnemy.EnemyAnimator.SetBool("AttackLock", false);
            if(OutputAILog) Debug.LogWarning("#########  False");
            attackController.comboAttack = AttackController.ComboAttack.NONE;
        }

        Debug.LogWarning("★★★ CallEnd:");
        aIController.HateList.Reflesh();
        
        if(OutputAILog) Debug.LogWarning("##### 移動終了してIdleへ ");
        actorEnemy.aIController.AIState = AIController.AIStates.Idle;
        actorEnemy.NmAgent.angularSpeed = 0.0f;
        moveModeStep = MoveModeStep.NONE;
        aIController.NextAutoAttackTime = actorEnemy.AutoAttackInterval;
    }

    /// <summary>
    /// Warp goes straight to Idle, and other moves wait in AttackEndWait; both leave the card phase
    /// at WaitNextAct.
    /// </summary>
    public void SetWithAttackMoveEnd()
    {
        aIController.HateList.Reflesh();
        if (moveModesBase != MoveModesBase.Warp)
        {
            actorEnemy.aIController.AIState = AIController.AIStates.AttackEndWait;
        }
        else
        {
            actorEnemy.aIController.AIState = AIController.AIStates.Idle;
        }
        moveModeStep = MoveModeStep.NONE;
        aIController.NextAutoAttackTime = actorEnemy.AutoAttackInterval;
        aIController.Phase = AIPhase.WaitNextAct;
    }

    /// <summary>
    /// The state timer and abnormal status are reset before every act, even one outside the switch.
    /// Each case sets actState before loading the status data for that state.
    /// </summary>
    private void SetSoloAct(DoAct _doAct, int _option)
    {
         if(OutputAILog) Debug.LogWarning("##### 分岐 :" + _doAct);
        aIController.countLimitStateTime = 0.0f;

        actorEnemy.CancelAbnormality();
        switch (_doAct)
        {
            case DoAct.Battle:
                aIController.actState = AIController.ActState.Battle;
                aIController.Phase = AIPhase.WaitNextAct;
                aIController.AIState = AIController.AIStates.Idle;
                aIController.curStatusDatas = aIController.GetStausDatasByState(aIController.actState);

                break;
            //飛行モード
            case DoAct.Takeoff:
                aIController.StartFlying();
                aIController.actState = AIController.ActState.Fly;
                aIController.curStatusDatas = aIController.GetStausDatasByState(aIController.actState);
                break;
            //ダウン
            case DoAct.Landing:						//離陸モーション　離陸ステータス	
                if(OutputAILog) Debug.LogWarning("##### 稼働 :" + _doAct);
                aIController.actState = AIController.ActState.Battle;
                aIController.EndFlying();
                aIController.curStatusDatas = aIController.GetStausDatasByState(aIController.actState);
                break;
            //よろけ破壊後部位破壊状態
            case DoAct.Down:								//スリップダウンモーション ダウンステータス　
                if(OutputAILog) Debug.LogWarning("##### ダウン :" + _doAct);
                aIController.actState = AIController.ActState.Down;

                aIController.curStatusDatas = aIController.GetStausDatasByState(aIController.actState);
                aIController.StartBossDown();
                break;
            case DoAct.Break:								//破壊されるタイミング　予兆段階のよろけ
                if(OutputAILog) Debug.LogWarning("##### 部位破壊よろけ :" + _doAct);
                aIController.actState = AIController.ActState.Break;

                aIController.curStatusDatas = aIController.GetStausDatasByState(aIController.actState);
                aIController.StartPartsBreak(_option);
  
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// comboCount is raised before SetAttackMoveData so the next entry loads. With a MoveList of
    /// three, counts 0, 1 and 2 map to First, NEXT and LAST, and GoNext does not chain past LAST.
    /// </summary>
    private void SetNextComboMove()
    {
        if(OutputAILog) Debug.LogWarning("<color=green>## 次のコンボ移動へ </color>");
        comboCount++;
        pastAllTime = 0;
        pastMoveTime = 0;
        SetAttackMoveData();
        
        SetTurnProperty();
        
        StartTurning();
        JumpInit();
        StartWaitMove();
    }

    //移動攻撃　全部派生予定
    private void SetComboMove()
    {
        if (WithAttack == WithAttackMode.WithAttack && actorEnemy.SelectAttackData.MoveList.Count > 0)
        {
            if (comboCount == actorEnemy.SelectAttackData.MoveList.Count - 1)
            {
                comboMove = ComboMove.COMBO_LAST;
            }
            else if (comboCount == 0)
            {
                comboMove = ComboMove.COMBO_First;
            }
            else
            {
                comboMove = ComboMove.COMBO_NEXT;
            }
        }
        else
        {
            comboMove = ComboMove.NONE;
            comboCount = 0;
        }
    }

    //移動上限判定
    private bool CheckDistanceLimit()
    {
        if ((startPos - actorEnemy.Trans.position).sqrMagnitude > (SetMoveParam.DistanceLimit*SetMoveParam.DistanceLimit))
        {
            return true;
        }
        return false;
    }

    //NoNavmeshを使っていて、navmesh範囲外に出そうなら移動先設定
    private bool CheckCanForward()
    {
        if ((actorEnemy.Trans.position - forwardAttackStartPos).sqrMagnitude > (forwardAttackDistance*forwardAttackDistance))
        {
            return false;
        }
        return true;
    }

    //noNavmeshを使った時のみ移動させる
    //navmeshの範囲外を検査
    private void CheckForwardAttackOnCoarse()
    {
        actorEnemy.UseNvMeshAgent(true);
        if (!actorEnemy.NmAgent.isOnNavMesh)
        {
            Debug.LogError("コースアウトしました。移動設定を見なおしてください :");
            actorEnemy.UseNvMeshAgent(false);
            actorEnemy.EnemyRigidBody.velocity = Vector3.zero;
            actorEnemy.EnemyRigidBody.isKinematic = true;
            actorEnemy.Trans.position = forwardAttackTarget;
            actorEnemy.EnemyRigidBody.isKinematic = false;
            actorEnemy.UseNvMeshAgent(true);
        }
        moveModeStep = MoveModeStep.MOVE_END;
        StopMoveing();
    }

    /// <summary>
    /// Uses the current target, or failing that the top-hate player, as the reference. A
    /// NavMesh.Raycast from that player toward the actor puts the actor at the NavMesh edge it
    /// meets. With no player or no hit, the actor's hit points are set to 0.
    /// </summary>
    private void ReturnCoarse()
    {

        Vector3 plyPos=Vector3.zero;
        //プレイヤ（ターゲット）の方角を民離してる、意味が通るかは保証できない
        if (actorEnemy.CurTargetActor != null)
        {
            plyPos = actorEnemy.CurTargetActor.Trans.position;
        }
        else if (aIController.HateList.TopHatePlayer.CurrentActivePlayer != null)
        {
            plyPos = aIController.HateList.TopHatePlayer.CurrentActivePlayer.Trans.position;
        }
        else
        {
            Debug.LogError("帰る指標のプレイヤーが存在しません:");
            actorEnemy.CurrentHitPoint = 0;
        }

        NavMeshHit hit;

        NavMesh.Raycast(plyPos, actorEnemy.Trans.position, out hit, NavMesh.AllAreas);
        if (hit.hit)
        {
            actorEnemy.Trans.position = hit.position;
        }
        else
        {
            Debug.LogError("帰る場所が計算できません");
            actorEnemy.CurrentHitPoint = 0;
        }
    }

    //スピードアップ防止
    public void SpeedUpdate()
    {
        if (actorEnemy.DynaParam.AlterSpeed != actorEnemy.DynaParam.TmpAlterSpeed)
        {
            actorEnemy.DynaParam.AlterSpeed = actorEnemy.DynaParam.TmpAlterSpeed;
            actorEnemy.DynaParam.AlterTimeRate = 1.0f / actorEnemy.DynaParam.AlterSpeed;
        }
    }

    /// <summary>
    /// The AI is handed back through SetWithAttackMoveEnd only when the stop comes during or just
    /// after a move. EndNoNavimesh runs before forwardMode is forced to NAV because it acts only on
    /// non-NAV modes.
    /// </summary>
    public void StopLocalMove()
    {
        //移動中に止まったら
        if (moveModeStep == MoveModeStep.MOVING || moveModeStep == MoveModeStep.MOVE_END)
        {
            SetWithAttackMoveEnd();
        }
        actorEnemy.NavmeshAgentEnabled = false;

        moveModeStep = MoveModeStep.NONE;
        StopAllCR();
        if (aIController.actState == AIController.ActState.Fly)
            actorEnemy.EnemyAnimator.SetBool("PartsMove", false);
        if(OutputAILog) Debug.LogWarning("第二停止");
        StopMovePointOnly();
        WithAttack = WithAttackMode.None;
        escapeMode = EscapeMode.NONE;
        EndNoNavimesh();
        forwardMode = ForwardMode.NAV;

        turnType = TurnMoveType.NONE;
        moveModeStep = MoveModeStep.NONE;
        turnModeStep = TurnModeStep.NONE;
        aIController.AIState = AIController.AIStates.Idle;
    }

    //移動を完全に中止にしなければならない時
    public void StopMoveForce()
    {
        actorEnemy.NavmeshAgentEnabled = false;
        moveModeStep = MoveModeStep.NONE;
        StopAllCR();
    }

    public void EndMove()
    {
        StopMoveForce();
        moveModeStep = MoveModeStep.NONE;
    }

    /// <summary>
    /// Clearing comboMotion and comboMove also keeps GoNext from waiting on a motion chain or
    /// chaining another move entry.
    /// </summary>
    public void StopAllCR()
    {
        if (moveMainCR != null)
        {
            StopCoroutine(moveMainCR);
        }
        if (turningCR != null)
        {
            StopCoroutine(turningCR);
        }
        if (startTurnNeckCR != null)
        {
            StopCoroutine(startTurnNeckCR);
        }
        if (moveMotionCR != null)
        {
            StopCoroutine(moveMotionCR);
        }
        if (waitMoveCR != null)
        {
            StopCoroutine(waitMoveCR);
        }
        comboMotion = ComboMotion.NONE;
        comboMove = ComboMove.NONE;
    }

    /// <summary>
    /// StartMove reads targetPos once, so a change after the move starts applies only to the next
    /// move.
    /// </summary>
    public void SetTargetPos(Vector3 _target)
    {
        targetPos = _target;
    }

    //targetを向き続ける aiControllerもdamage受けたら変える時
    public void MoveFace()
    {
        if(actorEnemy.targetPlayer==null)
        {
            return;
        }
        Vector3 enemyPos = actorEnemy.Trans.position;
        Vector3 targetPos = actorEnemy.targetPlayer.Trans.position;

        //角度を元に回す方向を決める(かなりテキトーに作ったがよさそう)
        Vector3 targetRot = targetPos - enemyPos;
        Quaternion q = Quaternion.LookRotation(targetRot);

        float rotSpeed = -SetMoveParam.AngularSpeed*AlterSpeed;
        actorEnemy.Trans.rotation = Quaternion.Slerp(actorEnemy.Trans.rotation, q, Time.deltaTime * rotSpeed);
    }

    //ターンする
    public void MoveFaceTarget()
    {
        UpdateTarget();
    }

    //移動を停止
    private void StopMovePointOnly()
    {
        if (turnType == TurnMoveType.FACE_TURN)
        {
            if(OutputAILog) Debug.LogWarning("FaceTurn 停止");
        }
        else
        {
            //そのほかの停止は通常より小さく
            actorEnemy.NmAgent.stoppingDistance = 0;
            actorEnemy.NmAgent.velocity = Vector3.zero;
            actorEnemy.NmAgent.nextPosition = actorEnemy.Trans.position;
            actorEnemy.NmAgent.acceleration = 0.0f;
            actorEnemy.NmAgent.speed = 0.0f;
        }

        actorEnemy.NmAgent.updatePosition = true;

        if(OutputAILog) Debug.LogWarning("プレイヤにあたったので移動停止");
    }

    //移動不能なポイントを見つける継続フラグを変更する
    public NominePoint HitTest(Vector3 _fwdPos)
    {

        NominePoint tmpNomine = new NominePoint();

        //　一番適した移動先を求める
        tmpNomine.canMove = actorEnemy.NmAgent.Raycast(_fwdPos, out navMeshHit);
        tmpNomine.navMeshHit = navMeshHit;

        HitLog(navMeshHit);

         return tmpNomine;
    }

    //プレイヤの周りワープできるか判定 障害物も外して
    //attackCtrlからワープ時にそもそもワープできるかどうかを判断する時に呼び出される。
    public Vector3 CheckCanWarp(float _checkDis)
    {
        if (actorEnemy.UpdateRemoteOn)
        {
            return Vector3.zero;
        }

        actorEnemy.UseNvMeshAgent(true);
        actorEnemy.NavmeshAgentEnabled = true;
        nominePointList = new List<NominePoint>();

        float checkDis = _checkDis;

        Vector3 tarVec;

        tarVec = actorEnemy.CurTargetActor.Trans.position - actorEnemy.Trans.position;
        tarVec.y = 0.0f;
        tarVec.Normalize();
        var fwdPos = actorEnemy.TransPosition + (tarVec * -checkDis);
        actorEnemy.NmAgent.Raycast(fwdPos, out hit);
        HitLog(hit);

        nominePointList.Add(HitTest(fwdPos));

        var hitpos = Vector3.Cross(tarVec, Vector3.up);
        fwdPos = actorEnemy.TransPosition - (hitpos * -checkDis);
        nominePointList.Add(HitTest(fwdPos));

        fwdPos = actorEnemy.TransPosition + (hitpos * -checkDis);
        nominePointList.Add(HitTest(fwdPos));

        // A new NominePoint starts at distance 0, so the first probe with any positive distance
        // replaces it.
        NominePoint maxNomine = new NominePoint();

        foreach (var item in nominePointList)
        {
            if (maxNomine.navMeshHit.distance < item.navMeshHit.distance)
            {
                maxNomine = item;
            }
        }

        if (maxNomine.navMeshHit.distance < 6.0f)
        {
            return Vector3.zero;
        }
        return maxNomine.navMeshHit.position;
    }

    //プレイヤの周り移動できるか判定
    //頻繁に呼ばれる毎ﾌﾚｰﾑ
    public Vector3 CheckCanMove(float _checkDis)
    {
        if (actorEnemy.UpdateRemoteOn)
        {
            return Vector3.zero;
        }


        nominePointList = new List<NominePoint>();


        //　一番適した移動先を求める
        actorEnemy.UseNvMeshAgent(true);

        var acnts = actorEnemy.NmAgent.radius;

        float checkDis =_checkDis;

        checkDis = -checkDis;

        Vector3 tarVec;

        //リジッドボディを使えば移動距離分進む。

        tarVec = actorEnemy.Trans.position - actorEnemy.CurTargetActor.Trans.position;
        tarVec.y = 0.0f;
        tarVec.Normalize();
        var fwdPos = tarVec * checkDis + actorEnemy.Trans.position;
        nominePointList.Add(HitTest(fwdPos));

        var hitpos =Vector3.Cross(tarVec,Vector3.up);
        fwdPos = hitpos * checkDis + actorEnemy.Trans.position;
        nominePointList.Add(HitTest(fwdPos));

        fwdPos = -hitpos * checkDis + actorEnemy.Trans.position;
        nominePointList.Add(HitTest(fwdPos));

        NominePoint maxNomine = new NominePoint();

        foreach (var item in nominePointList)
        {
            if (maxNomine.navMeshHit.distance < item.navMeshHit.distance)
            {
                maxNomine = item;
            }
        }

        if (maxNomine.navMeshHit.distance < acnts*4)
        {
            fwdPos = -tarVec * checkDis + actorEnemy.Trans.position;
            var dic = aIController.ThrowDice(1, 100);
            if (dic < 50)
            {
                nominePointList.Add(HitTest(fwdPos));
            }
        }

        // With an agent radius of 0.5, a best point under 2 m away gives zero; one 6 m away gives
        // a point 5.5 m along the path, one radius short.
        var movevec = maxNomine.navMeshHit.position - actorEnemy.Trans.position;
        var movedis = movevec.magnitude;
        if (movedis < acnts * 4)
        {
            return Vector3.zero;
        }

        Vector3 resultv = ((movedis) - acnts) * movevec.normalized+ actorEnemy.Trans.position;
        
        return resultv;
    }


    //プレイヤの周り後方移動できるか判定
    public Vector3 CheckCanMoveBackStep(float _checkDis)
    {
        nominePointList = new List<NominePoint>();

        float checkDis = _checkDis;

        Vector3 tarVec;

        //リジッドボディを使えば移動距離分進む。

        tarVec = actorEnemy.CurTargetActor.Trans.position - actorEnemy.Trans.position;
        tarVec.y = 0.0f;

        tarVec = tarVec.normalized;
        var fwdPos = actorEnemy.TransPosition - (tarVec * -checkDis);

        actorEnemy.NmAgent.Raycast(fwdPos, out hit);
        HitLog(hit);

        if (hit.distance < 6.0f)
        {    
            return Vector3.zero;
        }

        Vector3 backCalVec=Vector3.zero;
        if (hit.hit)
        {
            backCalVec = hit.position - tarVec * 3;
        }
        else
        {
            backCalVec = fwdPos;
        }
        

        return backCalVec;
    }

    //ターゲットとの距離
    protected float CheckTargetDistance()
    {
        float distance = 0;
        if (actorEnemy.CurTargetActor != null)
        {
            distance = Vector3.Distance(actorEnemy.CurTargetActor.Trans.position, actorEnemy.TransPosition);
            actorEnemy.PlayerDistance = distance;
        }
        return distance;
    }

    //ナビメッシュの移動を無効にする
    public void MoveStop()
    {
        actorEnemy.NavmeshAgentEnabled = false;
        actorEnemy.NmAgent.stoppingDistance = 0;
        actorEnemy.NmAgent.velocity = Vector3.zero;
        actorEnemy.NmAgent.nextPosition = actorEnemy.Trans.position;
        actorEnemy.NmAgent.acceleration = 0.0f;
        actorEnemy.NmAgent.speed = 0.0f;
    }


    //ナビメッシュの移動を有効
    public void MoveStart()
    {
    }

    //移動タイプを調べる。攻撃データも取れるようにしておく

    public MoveMaster GetMoveDatabyMode(MoveModesBase _moveMode)
    {
        Debug.LogWarning("検索ワード :" + _moveMode);
        foreach (var item in actorEnemy.MasterDataPack.MoveMaster)
        {
            if (item.moveModesBase == _moveMode)
            {
                return item;
            }
        }
        Debug.LogError("無効なModeが引かれています" + _moveMode);
        return actorEnemy.MasterDataPack.MoveMaster[0];
    }

    /// <summary>
    /// Same search by exact name; an unknown name falls back to entry 0, so an unknown card move
    /// silently runs the first move.
    /// </summary>
    public MoveMaster GetMoveDatabyName(string _moveName)
    {
        foreach (var item in actorEnemy.MasterDataPack.MoveMaster)
        {
            if (item.MoveName == _moveName)
            {
                return item;
            }
        }
        Debug.LogError("無効なModeが引かれています" + _moveName);
        return actorEnemy.MasterDataPack.MoveMaster[0];
    }

    //遅延なしコマンド

    public void DoPlayMoveRPC(short _targetPlayerPhotonID, byte _optionID, Vector2 _targetPos)
    {
        Vector3 optionPos = AIController.TransVec3(_targetPos);
        var targetPhotonObject = ActorManager.FindPlayerControllerFromPhotonID(_targetPlayerPhotonID);
        var player = targetPhotonObject.CurrentActivePlayer;
        actorEnemy.CurTargetActor = player;

        aIController.UseCardID = _optionID;
        if (optionPos == Vector3.zero)
        {
            if (player != null)
                aIController.MovePointTarget = actorEnemy.CurTargetActor.Trans.position;
        }
        else
        {
            aIController.MovePointTarget = optionPos;
        }

        if (player == null)
        {
            Debug.LogWarning("###############  ターゲットが取れない");
            return;
        }
        StartMoveSetting();
    }

    /// <summary>
    /// The byte is cast to DoAct without a range check, so an undefined value falls into
    /// SetSoloAct's default case after its resets.
    /// </summary>
    public void DoPlayActRPC(byte _actID, byte _option)
    {
        DoAct _doAct = (DoAct)_actID;
        if(OutputAILog) Debug.LogWarning("##### ActRPCの受け取り :" + _doAct);
        SetSoloAct(_doAct, _option);
    }

    /// <summary>
    /// Turned on by StartSync and off by StopSync, by a layer 10 trigger, or by FixedUpdate when
    /// this copy is the Photon owner.
    /// </summary>
    private bool canSync = false;

    public void StartSync()
    {
        canSync = true;
    }

    public void StopSync()
    {
        canSync = false;
    }

    /// <summary>
    /// Only non-owned copies in co-op play follow received positions; the owner clears the flag
    /// once and stops checking.
    /// </summary>
    void FixedUpdate()
    {
        if (canSync && FFO.IsCoopPlay)       //onlineかつVIEWありの敵だったら
        {
            if (actorEnemy.PhotonIsMine)
            {
                canSync = false;
                return;
            }

            SyncNavmesh();
        }
    }

    private bool HitMoveEnemy { get; set; }

    /// <summary>
    /// The MoveForward, EscapeForward, MoveTarget and Escape modes are left to their own NavMesh
    /// moves. With an active agent, the lerp fraction is the time since the last packet over the
    /// packet interval: 0.05 s after a packet with a 0.1 s interval moves halfway, and Vector3.Lerp
    /// clamps the fraction at 1.
    /// </summary>
    void SyncNavmesh()
    {  
        if (moveController.moveModesBase == MoveController.MoveModesBase.MoveForward
            || moveController.moveModesBase == MoveController.MoveModesBase.EscapeForward ||
            moveController.moveModesBase == MoveController.MoveModesBase.MoveTarget ||
            moveController.moveModesBase == MoveController.MoveModesBase.Escape)
        {
            return;
        }

        if (actorEnemy.NavmeshAgentEnabled && actorEnemy.NmAgent.enabled)
        {
            Vector3 recievedPos = actorEnemy.RecievedRemotePlayerPosition;
            Vector3 currentPos = actorEnemy.Trans.position;
            float timeFromLastPacket = Time.time - actorEnemy.LatestPacketRecievedTime;
            float factor = timeFromLastPacket / actorEnemy.LatestPacketDeltaTime;
            Vector3 newPos = Vector3.Lerp(currentPos, recievedPos, factor);
            actorEnemy.NmAgent.Move((newPos - currentPos));
        }
        else
        {
            AddSyncForce();
        }
    }

    /// <summary>
    /// A spring toward the received position: 0.3 m off gives an acceleration of 3 toward it, once
    /// per fixed step.
    /// </summary>
    void AddSyncForce()
    {
        Vector3 recievedPos = actorEnemy.RecievedRemotePlayerPosition;
        Vector3 currentPos = actorEnemy.Trans.position;

        actorEnemy.EnemyRigidBody.AddForce((recievedPos - currentPos) * 10.0f, ForceMode.Acceleration);

    }

    void HitLog(NavMeshHit _hit)
    {
    }

    /// <summary>
    /// Stops every tracked coroutine so none runs against a destroyed actor.
    /// </summary>
    void OnDestroy()
    {
        StopAllCR();
    }

    /// <summary>
    /// One probe result for the CheckCan* methods, which compare these by navMeshHit.distance.
    /// </summary>
    public class NominePoint
    {
        public bool canMove;
        public NavMeshHit navMeshHit;
    }
}
