/*
 * Turns screen touches and device shakes into player actions through a singleton MonoBehaviour
 * whose static members are used by the rest of the game. Each frame, Update checks the game state,
 * polls the accelerometer to toggle an enemy lock, runs the touch state machine, and drops a
 * target that is no longer valid. A finger going down starts the pad in PadTapStart.
 * PadTapContinue records the finger's positions in a ring buffer and, after a drag threshold,
 * turns the drag into camera-relative movement. PadTapEnd picks a dodge for a fast flick, an
 * attack for a short still tap, or just a reset. A second finger attacks at once, and holding on
 * an enemy or a dead ally locks the enemy or opens a continue. The static settings read their
 * values from _instance, so they need Awake to have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フリフォ仮想パッド
/// </summary>
public class FFOVirtualPad : MonoBehaviour
{
    #region Inspector

    #region General

    /// <summary>
    /// HUD drawn where the pad finger lands. It is activated on tap start, gets cursor and state
    /// updates while dragging, and is deactivated by ResetStates.
    /// </summary>
    [SerializeField]
    private VirtualPadHUD _PadHUD;

    #endregion

    #region タップ認識

    /// <summary>
    /// Drag distance that turns a tap into movement. MoveStartThresholdPixelsSqr converts it to
    /// squared pixels.
    /// </summary>
    [SerializeField]
    private float _MoveStartThresholdInches = .2f;

    /// <summary>
    /// Drag radius that gives full speed in SetPlayerMoveVector. At 326 dpi, 0.5 inches is 163
    /// pixels, so an 81.5-pixel drag gives half speed.
    /// </summary>
    [SerializeField]
    private float _MoveDonutInches = .5f;

    /// <summary>
    /// Seconds a touch that began on a targetable enemy must be held before that enemy is locked.
    /// </summary>
    [SerializeField]
    private float _EnemyLockTimeFromTap = .1f;

    [SerializeField]
    private float _GuardStartTimeFromTap = .5f; // 押しっぱなしでガードした場合に、ガードに移行する時間

    #endregion

    #region 回避判定

    [SerializeField]
    private float _EvasionDetectThresholdSeconds = .2f; // この秒以内かつ速度がしきい値を超えていたら回避

    [SerializeField]
    private float _EvasionDetectThresholdInchesPerSec = 1f;

    /// <summary>
    /// EvasionDetectThresholdInchesPerSec lerps from this value toward the maximum by the user's
    /// AvoidanceSensitivity. With 7 and 1 and a sensitivity of 0.5, a flick must reach 4 inches per
    /// second.
    /// </summary>
    [SerializeField]
    private float _EvasionDetectThresholdInchesPerSec_UserMinimum = 7f; // ユーザー設定が最低（過敏に設定）になった際に、このしきい値になる

    [SerializeField]
    private float _EvasionDetectThresholdInchesPerSec_UserMaximim = 1f; // ユーザー設定が最大（鈍感に設定）になった際に、このしきい値になる

    #endregion

    #region 攻撃判定

    /// <summary>
    /// Both this distance and the time below must be undershot on release for PadTapEnd to attack.
    /// </summary>
    [SerializeField]
    private float _AttackDetectThresholdInches = .1f; // この距離を超えてタップしたら攻撃をキャンセル

    [SerializeField]
    private float _AttackDetectThresholdSeconds = .3f; // この秒を超えてタップしたら攻撃をキャンセル

    #endregion

    #region カメラ

    [SerializeField]
    private float _PlayerMoveSpeedMax = 10f; // 歩き時の移動速度

    [SerializeField]
    private float _PlayerGuardMoveSpeedMax = 3f; // ガード時の移動速度

    [SerializeField]
    private float _CameraZoomSencitivity = 1f;

    [SerializeField]
    private float _CameraRotateSencitivity = 1f;

    /// <summary>
    /// Applied to the longer and the shorter screen side to build the pixel bounds in
    /// ScreenEdgeMarginPixels.
    /// </summary>
    [SerializeField]
    private float _ScreenEdgeMargin = 0.05f; // 左右を無視する距離。画面サイズ比（正規化された値か）


    #endregion

    #region 入力制御

    /// <summary>
    /// Compared with the squared length of Input.acceleration, so 4 means a magnitude above 2.
    /// </summary>
    [SerializeField]
    private float _ShakeThresholdAccelSqr = 4f;

    [SerializeField]
    private float _ShakeSensorSleepAfterActivatedSeconds = .5f; // 連続で起動しないよう、このタイム経過するまで機能しない

    [SerializeField]
    private float _SimultaneousTouchAllowTime = .1f; // この時間以内だったら、同時押しとみなし状態は初期化しない。

    /// <summary>
    /// While TwoTapAttackCancelTimer, which is loaded from this value, is above zero, the attack on
    /// releasing the pad finger is skipped.
    /// </summary>
    [SerializeField]
    private float _TwoTapAttackCancelTime = .2f; // この時間以内は、二回目の攻撃はキャンセルされます。

    /// <summary>
    /// Seconds a touch that began on a dead other player must be held before OnContinueDialogOpened
    /// runs.
    /// </summary>
    [SerializeField]
    private float _ContinueImpossibleTime = .3f;

    #endregion

    #endregion

    #region PadSettingsProperty

    /// <summary>
    /// Like most accessors here, this one reads the singleton, so it needs Awake to have run. Only
    /// PlayerMoveSpeedMax checks for a missing instance.
    /// </summary>
    public static float MoveStartThresholdInches
    {
        get { return _instance._MoveStartThresholdInches; }
    }

    /// <summary>
    /// -1 marks the value as not yet computed. Once computed from Screen.dpi it is kept for the
    /// rest of the run. It is squared so it can be compared with sqrMagnitude, which avoids a
    /// square root. At 326 dpi, 0.2 inches is 65.2 pixels, so about 4251.
    /// </summary>
    private static float _MoveStartThresholdPixelsSqr = -1f;
    private static float MoveStartThresholdPixelsSqr
    {
        get
        {
            if (_MoveStartThresholdPixelsSqr == -1f)
            {
                _MoveStartThresholdPixelsSqr = MoveStartThresholdInches * MoveStartThresholdInches * Screen.dpi * Screen.dpi;
            }

            return _MoveStartThresholdPixelsSqr;
        }
    }

    public static float MoveDonutInches
    {
        get { return _instance._MoveDonutInches; }
    }

    public static float EnemyLockTimeFromTap
    {
        get { return _instance._EnemyLockTimeFromTap; }
    }

    public static float GuardStartTimeFromTap
    {
        get { return _instance._GuardStartTimeFromTap; }
    }

    public static float EvasionDetectThresholdSeconds
    {
        get { return _instance._EvasionDetectThresholdSeconds; }
    }

    public static float EvasionDetectThresholdInchesPerSec
    {
        get
        {
            // AvoidanceSensitivity is the lerp factor, and Mathf.Lerp clamps it to 0..1.
            return Mathf.Lerp(_instance._EvasionDetectThresholdInchesPerSec_UserMinimum, _instance._EvasionDetectThresholdInchesPerSec_UserMaximim, UserData.SaveOptionData.AvoidanceSensitivity);
        }
    }

    public static float AttackDetectThresholdInches
    {
        get { return _instance._AttackDetectThresholdInches; }
    }

    /// <summary>
    /// Cached the same way as the move threshold. At 326 dpi, 0.1 inches is 32.6 pixels, so about
    /// 1063.
    /// </summary>
    private static float _AttackDetectThresholdPixelsSqr = -1f;
    private static float AttackDetectThresholdPixelsSqr
    {
        get
        {
            if (_AttackDetectThresholdPixelsSqr == -1f)
            {
                _AttackDetectThresholdPixelsSqr = AttackDetectThresholdInches * AttackDetectThresholdInches * Screen.dpi * Screen.dpi;
            }

            return _AttackDetectThresholdPixelsSqr;
        }
    }

    public static float AttackDetectThresholdSeconds
    {
        get { return _instance._AttackDetectThresholdSeconds; }
    }

    public static float PlayerMoveSpeedMax
    {
        get
        {
            // Returns 0 instead of throwing when no pad exists yet or it has been destroyed.
            if (_instance == null)
            {
                return 0f;
            }
            else
            {
                return _instance._PlayerMoveSpeedMax;
            }
        }
    }

    public static float PlayerGuardMoveSpeedMax
    {
        get { return _instance._PlayerGuardMoveSpeedMax; }
    }

    public static float CameraZoomSencitivity
    {
        get { return _instance._CameraZoomSencitivity; }
    }

    public static float CameraRotateSencitivity
    {
        get { return _instance._CameraRotateSencitivity; }
    }

    public static float ScreenEdgeMargin
    {
        get { return _instance._ScreenEdgeMargin; }
    }

    /// <summary>
    /// Kept until ResetScreenEdgeMargin clears it, so a change in resolution needs that call before
    /// the new bounds apply.
    /// </summary>
    private static bool _ScreenEdgeMarginPixelsIsCached = false;

    private static Vector4 _ScreenEdgeMarginPixels;
    /// <summary>
    /// Packs the accepted pixel ranges as x..y along the longer side and z..w along the shorter
    /// side, whatever the orientation. For 1920×1080 with a margin of 0.05, the result is x=96,
    /// y=1824, z=54 and w=1026.
    /// </summary>
    private static Vector4 ScreenEdgeMarginPixels
    {
        get
        {
            if (_ScreenEdgeMarginPixelsIsCached == false)
            {
                Vector2 resolution;

                if( Screen.width > Screen.height ) 
                {
                    resolution.x = Screen.width;
                    resolution.y = Screen.height;
                }
                else
                {
                    resolution.x = Screen.height;
                    resolution.y = Screen.width;
                }

                _ScreenEdgeMarginPixels = new Vector4(resolution.x * ScreenEdgeMargin, 0f, resolution.y * ScreenEdgeMargin, 0f);
                _ScreenEdgeMarginPixels.y = resolution.x - _ScreenEdgeMarginPixels.x;
                _ScreenEdgeMarginPixels.w = resolution.y - _ScreenEdgeMarginPixels.z;
                _ScreenEdgeMarginPixelsIsCached = true;
            }

            return _ScreenEdgeMarginPixels;
        }
    }

    /// <summary>
    /// Forces the next read of ScreenEdgeMarginPixels to recompute from the current Screen size.
    /// </summary>
    public static void ResetScreenEdgeMargin()
    {
        _ScreenEdgeMarginPixelsIsCached = false;
    }

    public static float ShakeThresholdAccelSqr
    {
        get { return _instance._ShakeThresholdAccelSqr; }
    }

    public static float ShakeSensorSleepAfterActivatedSeconds
    {
        get { return _instance._ShakeSensorSleepAfterActivatedSeconds; }
    }

    public static float SimultaneousTouchAllowTime
    {
        get { return _instance._SimultaneousTouchAllowTime; }
    }

    public static float TwoTapAttackCancelTime
    {
        get { return _instance._TwoTapAttackCancelTime; }
    }

    public static float ContinueImpossibleTime
    {
        get { return _instance._ContinueImpossibleTime; }
    }

    public static VirtualPadHUD PadHUD
    {
        get { return _instance._PadHUD; }
    }
    #endregion

    /// <summary>
    /// Number of recent finger samples kept, one per frame of a held touch, for the flick speed
    /// check.
    /// </summary>
    private const int InputRingBufferLength = 30;

    public struct InputBuffer
    {
        public Vector2 TappedPosition;
        public float UnscaledTime;
    }

    public enum States
    {
        Untapped,
        Tapped,
        Moving,
        Guarding,
        CameraControlling
    }

    /// <summary>
    /// The phase of the touch state machine. It is set by PadTapStart and PadTapContinue and
    /// returned to Untapped by ResetStates.
    /// </summary>
    public static States CurrentState { get; private set; }

    private bool _IsActive = true;
    /// <summary>
    /// Only the setter is public. While it is false, Update resets the pad each frame and handles
    /// no input.
    /// </summary>
    public static bool IsActive
    {
        private get { return _instance._IsActive; }
        set { _instance._IsActive = value; }
    }

    /// <summary>
    /// Null until ActorManager is initialized and has a player controller. Update returns before
    /// any input handling when it is null, so the input methods use it without checking.
    /// </summary>
    private static ActorPlayer CurrentActivePlayer
    {
        get
        {
            if (!ActorManager.IsInitialized)
            {
                return null;
            }

            if (ActorManager.MyPlayerController == null)
            {
                return null;
            }

            return ActorManager.MyPlayerController.CurrentActivePlayer;
        }
    }

    private static FFOVirtualPad _instance;

    private bool isInitialized = false;

    /// <summary>
    /// A second instance logs an error but still replaces _instance, so the newest pad wins.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("シングルトンのスクリプト「FFOVirtualPad」が複数存在するようです。");
        }
        _instance = this;
        isInitialized = false;
    }

    /// <summary>
    /// Allocates the ring buffer before setting isInitialized, so Update never writes to a null
    /// buffer.
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;
        CurrentState = States.Untapped;
        InputRingBuffer = new InputBuffer[InputRingBufferLength];
        ResetTwoTapAttackCancelTimer();
        
        isInitialized = true;
        yield break;
    }

    /// <summary>
    /// Returns true when the tutorial has stopped the player or the mission-failed object is shown.
    /// It also returns true when options are open outside co-op play, or when the HUD is disabled
    /// without options open.
    /// </summary>
    private bool UnitActiveOff()
    {
        bool _boolOff = false;
        if( IngameTutorialManager.IsPlayerStop || InGameHUD.MissionFailedObj.activeSelf )
        {
            _boolOff = true;
        }
        else if( InGameHUD.IsOpenOption && !FFO.IsCoopPlay )
        {
            _boolOff = true;
        }
        else if (InGameHUD.IsOpenOption == false && InGameHUD.Enabled == false)
        {
            _boolOff = true;
        }
        return _boolOff;
    }
    /// <summary>
    /// The order matters. Guards that reset the pad come first, and the tap handling reads
    /// PreviousFrameTouchCount before it is overwritten with this frame's count. The two-tap timer
    /// decays last, after any new attack has loaded it.
    /// </summary>
    private void Update()
    {
        if (!isInitialized || !InGameHUD.IsInitialized)
        {
            return;
        }

        if (CurrentActivePlayer == null)
        {
            ResetStates();
            return;
        }

        // UnitActiveOff is skipped during the tutorial, so input stays live even while the
        // tutorial stops the player.
        if ( IngameTutorialManager.IsTutorial == false )
        {
            if( UnitActiveOff() )
            {
                ResetStates();
                return;
            }
        }

        if (IsActive == false)
        {
            ResetStates();
            return;
        }
        
            UpdateGravitySensor();
            UpdateTap();
        
            UpdateTarget();

            PreviousFrameTouchCount = InputTouchCount;
            UpdateTwoTapAttackCancelTimer();
    }

    /// <summary>
    /// When this is the live instance, it also destroys its GameObject. Static references are
    /// dropped so a later instance starts without stale actors.
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }

        TappedEtcPlayerWhenTapStart = null;
        TappedEnemyWhenTapStart = null;
        InputRingBuffer = null;
        _NowTargetingEnemy = null;
    }

    private static void ResetTwoTapAttackCancelTimer()
    {
        TwoTapAttackCancelTimer = 0f;
    }

    private static void UpdateTwoTapAttackCancelTimer()
    {
        // Counts down with scaled frame time and stops at zero. At 60 fps, 0.2 seconds runs out
        // after about 12 frames.
        TwoTapAttackCancelTimer = Mathf.Max(TwoTapAttackCancelTimer - Time.deltaTime, 0f);
    }

    private static float TwoTapAttackCancelTimer = 0f;

    private static int PreviousFrameTouchCount = 0;
    /// <summary>
    /// Taken from Input.touchCount in UpdateTap and copied to PreviousFrameTouchCount at the end of
    /// Update, so a new tap is recognized only on a frame where the touch count rises from zero.
    /// </summary>
    private static int InputTouchCount = 0;
 
    /// <summary>
    /// A pad touch starts only from Untapped with no touches in the previous frame, and only while
    /// InGameHUD.FallBackFlag is set. After that, the finger whose ID is stored here is tracked
    /// until it ends or disappears. If PadTapStart rejects a touch in the margin, the state stays
    /// Untapped and the count never drops to zero, so no pad starts until every finger lifts.
    /// </summary>
    private static void UpdateTap()
    {
        if (GlobalDialog.NowDisplayingGenericDialog)
        {
            ResetStates();
            return;
        }

        if (InGameHUD.IsOpenOption)
        {
            ResetStates();
            return;
        }

        if( InGameHUD.IsOpenOption == false && InGameHUD.Enabled == false )
        {
            ResetStates();
            return;
        }

        InputTouchCount = Input.touchCount;
        if ((CurrentState == States.Untapped && PreviousFrameTouchCount == 0 && 1 <= InputTouchCount) && InGameHUD.FallBackFlag)
        {
            Touch _tc = Input.touches[0];
            PadTapStart(_tc.position);
            CurrentTapFingerID = _tc.fingerId;

            // When two fingers land in the same frame, the one that is not the pad finger attacks.
            // Attack returns false if the margin check left the state at Untapped.
            if (InputTouchCount == 2)
            {
                // Picks whichever of the first two touches has a different finger ID from the pad
                // finger.
                Touch _t = Input.touches[Input.touches[0].fingerId == CurrentTapFingerID ? 1 : 0];
                Attack(_t.position);
                TwoTapAttackCancelTimer = TwoTapAttackCancelTime;
            }
        }
        else if (CurrentState != States.Untapped)
        {
            Touch _touch;
            // The pad finger is no longer reported, so the pad is reset rather than left tracking
            // a missing touch.
            if (!NORVIRIX.UnityManager.GetTouchFromFingerID(CurrentTapFingerID, out _touch))
            {
                ResetStates();
                return;
            }


            // A second finger added while the pad finger is held attacks at its own position and
            // starts the timer that suppresses the release attack.
            if (PreviousFrameTouchCount == 1 && InputTouchCount == 2 && InGameHUD.FallBackFlag)
            {
                Touch _t = Input.touches[Input.touches[0].fingerId == CurrentTapFingerID ? 1 : 0];
                Attack(_t.position);
                TwoTapAttackCancelTimer = TwoTapAttackCancelTime;
            }

            if (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled)
            {

                PadTapEnd(_touch.position);
            }
            else
            {
                PadTapContinue(_touch.position);
            }
        }
    }

    private static float PreviousShakeSensorActivatedTime = 0f;
    /// <summary>
    /// Works only when the screen-lock and auto-target options are both on. A shake above the
    /// threshold toggles the nearest-enemy lock and starts the sleep period.
    /// </summary>
    private static void UpdateGravitySensor()
    {
        if (UserData.SaveOptionData.IsScreenLock == false || UserData.SaveOptionData.IsAutoTarget == false)
        {
            return;
        }

        // ターゲットロックオン状態が継続している場合は、連続でとっし終了フラグが立ってしまう
        // その防止策。
        if (Time.unscaledTime - PreviousShakeSensorActivatedTime < ShakeSensorSleepAfterActivatedSeconds)
        {
            return;
        }

        // Input.acceleration is read every call, but its squared length is compared only after the
        // sleep check passes.
        float sqrMagnitude = Input.acceleration.sqrMagnitude;
        if (ShakeThresholdAccelSqr < sqrMagnitude)
        {
            PreviousShakeSensorActivatedTime = Time.unscaledTime;
            LockOrUnsetNearestEnemy();
        }
    }

    private static int CurrentTapFingerID = 0;
    private static Vector2 TapStartPosition;
    private static float TapStartTime;
    private static ActorPlayer TappedEtcPlayerWhenTapStart = null;
    private static ActorEnemyBase TappedEnemyWhenTapStart = null;

    /// <summary>
    /// Returns the start position minus the current one, scaled by FFO.DisplayResolutionScale. A
    /// start at (500,300) and a finger at (600,300), with scale 1, gives (-100,0).
    /// </summary>
    private static Vector2 GetDeltaMove(Vector2 currentPosition)
    {
        Vector2 deltaMove = TapStartPosition - currentPosition;
        deltaMove /= FFO.DisplayResolutionScale;
        return deltaMove;
    }

    /// <summary>
    /// A touch inside the edge margin returns early and leaves the state Untapped, so no HUD,
    /// buffer or state change happens.
    /// </summary>
    private static void PadTapStart(Vector2 _position)
    {
        if (DetectWithinMargin(_position) == false)
        {
            return;
        }

        PadHUD.Activate(_position);

        // The dead other player and the enemy under the finger are captured at touch-down, and
        // PadTapContinue's hold checks use these captured values.
        TappedEtcPlayerWhenTapStart = DetectEtcPlayerTap(_position);
        TappedEnemyWhenTapStart = DetectEnemyTap(_position);

        TapStartPosition = _position;
        TapStartTime = Time.unscaledTime;

        CurrentState = States.Tapped;

        // Stores the first sample so a flick released soon after the tap already has a start
        // point.
        RegistBuffer(_position);

        
    }

    /// <summary>
    /// The first switch can move the state from Tapped to Moving, and the second switch then
    /// applies movement in the same frame. For a held tap, a dead other player is checked first,
    /// then an enemy, then the drag distance.
    /// </summary>
    private static void PadTapContinue(Vector2 _position)
    {
        RegistBuffer(_position);

        Vector2 deltaMove = GetDeltaMove(_position);
        switch (CurrentState)
        {
            case States.Tapped:
                if (TappedEtcPlayerWhenTapStart != null && ContinueImpossibleTime < (Time.unscaledTime - TapStartTime))
                {
                    OnContinueDialogOpened(TappedEtcPlayerWhenTapStart);
                    break;
                }
                else if (TappedEnemyWhenTapStart != null && EnemyLockTimeFromTap < (Time.unscaledTime - TapStartTime))
                {
                    // Locks the enemy and then resets. Because the finger is still down, no new
                    // pad starts until all touches lift.
                    SetTargetToEnemy(TappedEnemyWhenTapStart);
                    ResetStates();
                    break;
                }
                else
                {
                    bool _isMoveStart;
                    _isMoveStart = MoveStartThresholdPixelsSqr < deltaMove.sqrMagnitude;

                    if (_isMoveStart)
                    {
                        CurrentState = States.Moving;
                        // Leaving Tapped for Moving ends any guard begun by holding the finger
                        // still.
                        CurrentActivePlayer.CancelJustGuard(); // 押しっぱなしガード終了
                        PadHUD.OnStateChanged(States.Moving);
                    }
                }

                break;
        }

        switch (CurrentState)
        {
            case States.Moving:
                // Rotates the screen-space drag around the world up axis by the camera's azimuth,
                // so a drag maps to the same direction relative to the view however the camera is
                // turned.
                Vector3 moveVector = Quaternion.AngleAxis(FFOCamera.GazeAzimuth, Vector3.up) * new Vector3(deltaMove.x, 0, deltaMove.y);
                SetPlayerMoveVector(moveVector, PlayerMoveSpeedMax);
                SetPlayerRotation(moveVector);
                PadHUD.UpdateCursor(deltaMove);
                break;
            case States.Guarding:
                InGameHUD.GuardContinue();
                Vector3 guardMoveVector = Quaternion.AngleAxis(FFOCamera.GazeAzimuth, Vector3.up) * new Vector3(deltaMove.x, 0, deltaMove.y);
                SetPlayerMoveVector(guardMoveVector, PlayerGuardMoveSpeedMax);
                SetPlayerRotation(guardMoveVector);
                PadHUD.UpdateCursor(deltaMove);
                break;
        }
    }

    /// <summary>
    /// The dodge check runs first for every non-Untapped state, so a fast release after moving
    /// still dodges. Only a release from Tapped can attack, and every path ends in ResetStates.
    /// </summary>
    private static void PadTapEnd(Vector2 _position)
    {
        if (CurrentState == States.Untapped)
        {
            return;
        }

        CurrentActivePlayer.CancelJustGuard(); // 押しっぱなしガード終了

        if (DetectEvasion(_position))
        {
            return;
        }
        else if (CurrentState == States.Tapped)
        {
            Vector2 deltaMove = GetDeltaMove(_position);
            // Both limits must hold. At 326 dpi with scale 1, a release after 0.2 seconds and 20
            // pixels of travel gives 400, which is below about 1063, so it attacks.
            if (Time.unscaledTime - TapStartTime < AttackDetectThresholdSeconds && deltaMove.sqrMagnitude < AttackDetectThresholdPixelsSqr)
            {
                // Tapping the player's own character also calls OnTappedUnit before the attack.
                DetectCurrentPlayerTap(_position);
                if (TwoTapAttackCancelTimer <= 0f)
                {
                    Attack();
                }
                ResetStates();
                return;
            }
        }

        ResetStates();
    }

    /// <summary>
    /// Takes the oldest sample inside the last EvasionDetectThresholdSeconds and divides the
    /// distance since then by the elapsed time to get pixels per second. At 326 dpi a
    /// 4-inches-per-second threshold is 1304 pixels per second, so 150 pixels in 0.1 seconds (1500)
    /// dodges. The dodge direction is the old position minus the current one, the same sign
    /// convention GetDeltaMove gives movement.
    /// </summary>
    private static bool DetectEvasion(Vector2 _position)
    {
        InputBuffer _buf = GetOldestAfterTimeBuffer(Time.unscaledTime - EvasionDetectThresholdSeconds);
        
        Vector2 _GetDist = _position - _buf.TappedPosition;
        _GetDist /= FFO.DisplayResolutionScale;
        float _speed = _GetDist.magnitude / (Time.unscaledTime - _buf.UnscaledTime);

        if (EvasionDetectThresholdInchesPerSec * Screen.dpi < _speed)
        {
            Vector3 _DirDodge = Quaternion.AngleAxis(FFOCamera.GazeAzimuth, Vector3.up) * new Vector3(-_GetDist.x, 0f, -_GetDist.y);
            CurrentActivePlayer.StartDoDodge(_DirDodge, false);
            ResetStates();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Casts up to 100 units against the touch-character and player layers. It looks for
    /// ActorPlayer on the hit collider's object and then on its parent, and logs an error if
    /// neither has one.
    /// </summary>
    private static ActorPlayer DetectPlayerTap(Vector2 _position)
    {
        Ray ray = FFOCamera.Cam.ScreenPointToRay(_position);
        RaycastHit hit;

        // Each layer number becomes one bit of the mask.
        int layerMask = (1 << FFO.Layer_TouchCharacter) + (1 << FFO.Layer_Player);
        if (!Physics.Raycast(ray, out hit, 100, layerMask))
        {
            return null;
        }

        GameObject player = hit.collider.gameObject;
        ActorPlayer playerActor = player.GetComponent<ActorPlayer>();
        if (playerActor == null)
        {
            GameObject parent = hit.collider.gameObject.transform.parent.gameObject;
            playerActor = parent.GetComponent<ActorPlayer>();
        }

        if (playerActor != null)
        {
            return playerActor;
        }

        Debug.LogError("タップ判定エラー:" + player);
        return null;
    }

    /// <summary>
    /// Reacts only when the tapped character is the current active player.
    /// </summary>
    private static void DetectCurrentPlayerTap(Vector2 _position)
    {
        ActorPlayer tappedPlayer = DetectPlayerTap(_position);

        if (tappedPlayer != null)
        {
            if (tappedPlayer == CurrentActivePlayer)
            {
                tappedPlayer.PlayerCtrler.OnTappedUnit( FFOPhotonClient.IsOnlinePlaying );
            }
        }
    }

    /// <summary>
    /// Returns only a character that is neither the active player nor alive, the candidate for a
    /// continue.
    /// </summary>
    private static ActorPlayer DetectEtcPlayerTap(Vector2 _position)
    {
        ActorPlayer tappedPlayer = DetectPlayerTap(_position);

        if (tappedPlayer != null)
        {
            if (tappedPlayer != CurrentActivePlayer)
            {
                if (!tappedPlayer.IsAlive)
                {
                    return tappedPlayer;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Checks IsAlive again because the player captured at touch-down may have been revived during
    /// the hold.
    /// </summary>
    private static void OnContinueDialogOpened(ActorPlayer tappedPlayer)
    {
        if (tappedPlayer.IsAlive)
        {
            return;
        }

        tappedPlayer.PlayerCtrler.OnTappedUnit( FFOPhotonClient.IsOnlinePlaying  );
        ResetStates();
    }

    /// <summary>
    /// The enemy actor is taken from the parent of the collider hit on the touch-enemy layer.
    /// Enemies that CheckTargeting rejects give null, like a miss.
    /// </summary>
    public static ActorEnemyBase DetectEnemyTap(Vector2 _position)
    {
        Ray ray = FFOCamera.Cam.ScreenPointToRay(_position);
        RaycastHit hit;
        int layerMask = (1 << FFO.Layer_TouchEnemy);
        if (!Physics.Raycast(ray, out hit, 100, layerMask))
        {
            return null;
        }

        GameObject enemy = hit.collider.gameObject.transform.parent.gameObject;

        if (enemy == null)
        {
            Debug.LogError("タップ判定エラー:" + enemy);
            return null;
        }

        ActorEnemyBase enemyActor = enemy.GetComponent<ActorEnemyBase>();
        if (!CheckTargeting(enemyActor))
        {
            return null;
        }

        return enemyActor;
    }

    /// <summary>
    /// Returns everything the pad changes to idle. It hides the HUD, clears samples, stops
    /// movement, ends the guard and zeroes the two-tap timer. It is called on every cancel path and
    /// each frame the pad is blocked.
    /// </summary>
    public static void ResetStates()
    {
        PadHUD.Deactivate();

        ClearRingBuffer();
        UnsetPlayerMove();
        InGameHUD.GuardEnd();
        ResetTwoTapAttackCancelTimer();
        CurrentState = States.Untapped;
    }

    /// <summary>
    /// In landscape, x is checked against the long-side bounds and y against the short-side bounds,
    /// and portrait swaps them. At 1920×1080 in landscape, a touch at x=50 is rejected because 50
    /// is below 96.
    /// </summary>
    private static bool DetectWithinMargin(Vector2 _position)
    {
        // IsLandscapeMode対象となる可能性があるので、逆算してます。
        if (InGameHUD.IsLandscapeMode)
        {
            if (ScreenEdgeMarginPixels.x > _position.x || ScreenEdgeMarginPixels.y < _position.x)
            {
                return false;
            }

            if (ScreenEdgeMarginPixels.z > _position.y || ScreenEdgeMarginPixels.w < _position.y)
            {
                return false;
            }
        }
        else
        {
            if (ScreenEdgeMarginPixels.z > _position.x || ScreenEdgeMarginPixels.w < _position.x)
            {
                return false;
            }

            if (ScreenEdgeMarginPixels.x > _position.y || ScreenEdgeMarginPixels.y < _position.y)
            {
                return false;
            }
        }

        return true;
    }

    private static int _InputRingBufferPointer = 0;
    /// <summary>
    /// The setter wraps values of 30 and above back into 0..29, so callers can simply increment.
    /// </summary>
    public static int InputRingBufferPointer
    {
        get { return _InputRingBufferPointer; }
        private set
        {
            _InputRingBufferPointer = value;

            if( InputRingBufferLength <= _InputRingBufferPointer )
            {
                _InputRingBufferPointer %= InputRingBufferLength;
            }
        }
    }

    public static InputBuffer[] InputRingBuffer = null;

    /// <summary>
    /// Only the times are cleared. Old positions stay, but their time of 0 makes
    /// GetOldestAfterTimeBuffer skip them whenever the window start is above zero.
    /// </summary>
    private static void ClearRingBuffer()
    {
        InputRingBufferPointer = 0;
        for (int i = 0; i < InputRingBufferLength; i++)
        {
            InputRingBuffer[i].UnscaledTime = 0f;
        }
    }

    /// <summary>
    /// The pointer moves before the write, so the first sample after a clear lands at index 1 and
    /// the pointer always marks the newest sample.
    /// </summary>
    private static void RegistBuffer(Vector2 _pos)
    {
        InputRingBufferPointer++;
        InputRingBuffer[InputRingBufferPointer].TappedPosition = _pos;
        InputRingBuffer[InputRingBufferPointer].UnscaledTime = Time.unscaledTime;
    }

    /// <summary>
    /// Starts from the newest sample and looks through indices 1 to 29 for an older one whose time
    /// is still at or after _time. With no such sample, it returns the newest one.
    /// </summary>
    private static InputBuffer GetOldestAfterTimeBuffer(float _time)
    {
        InputBuffer _returnBuf = InputRingBuffer[InputRingBufferPointer];
        for (int i = 1; i < InputRingBufferLength; i++)
        {
            InputBuffer _iBuf = InputRingBuffer[i];
            if (_iBuf.UnscaledTime < _time) continue;
            if (_iBuf.UnscaledTime < _returnBuf.UnscaledTime)
            {
                _returnBuf = _iBuf;
            }
        }
        return _returnBuf;
    }

    /// <summary>
    /// Clears the lock as soon as the locked enemy dies or, for a part, its body-part entry is
    /// dead.
    /// </summary>
    private void UpdateTarget()
    {
        if (NowTargetingEnemy == null)
        {
            return;
        }
        
        if (!CheckTargeting(NowTargetingEnemy))
        {
            UnsetEnemyTarget();
        }
    }

    /// <summary>
    /// A part enemy is rejected when its entry in its body controller's list is marked dead. Other
    /// enemies need only be alive.
    /// </summary>
    private static bool CheckTargeting(ActorEnemyBase enemy)
    {
        if (!enemy.IsAlive)
        {
            return false;
        }
        if (enemy is ActorEnemyParts)
        {
            ActorEnemyParts parts = enemy as ActorEnemyParts;

            if (parts.BodyController.EnemyBodyPartsList[parts.IndexID] != null)
            {
                ActorEnemyBodyController.EnemyBodyParts bodyParts = parts.BodyController.EnemyBodyPartsList[parts.IndexID];
                if (bodyParts.IsDead == true)
                {
                    return false;
                }
            }
        }

        return true;
    }

    // プロジェクタを使った場合、インスペクター上ロック対象が分からなくなるので
    public static ActorEnemyBase _NowTargetingEnemy = null;
    /// <summary>
    /// Every assignment calls UpdateLockedEnemy, so the camera mode follows each change of target.
    /// </summary>
    public static ActorEnemyBase NowTargetingEnemy
    {
        get { return _NowTargetingEnemy; }
        private set
        {
            _NowTargetingEnemy = value;

            UpdateLockedEnemy();
        }
    }

    /// <summary>
    /// Uses the lock-on camera only when the target's unit type has its target-camera option
    /// enabled. The ZAKO option covers ZAKO units and the boss option covers every other type. With
    /// no target, it uses normal tracking.
    /// </summary>
    public static void UpdateLockedEnemy()
    {
        if (_instance == null)
        {
            return;
        }

        bool isMaskingShape = false;

        if (_NowTargetingEnemy == null)
        {
            isMaskingShape = false;
        }
        else if (_NowTargetingEnemy.UnitBase == ActorEnemyBase.UnitBaseType.ZAKO)
        {
            isMaskingShape = UserData.SaveOptionData.IsZakoTargetCamera;
        }
        else
        {
            isMaskingShape = UserData.SaveOptionData.IsBossTargetCamera;
        }

        if (isMaskingShape == true)
        {
            FFOCamera.ChangeCameraModeToLockOn();
        }
        else
        {
            FFOCamera.ChangeCameraModeToNormalTracking();
        }
    }

    /// <summary>
    /// Searches for the nearest alive enemy within 200 units of the active player. SetTargetToEnemy
    /// unlocks instead if that enemy is already locked.
    /// </summary>
    public static void LockNearestEnemy()
    {
        ActorEnemy nearEnemy = ActorManager.GetNearestAliveEnemy(CurrentActivePlayer.Trans.position, 200f, false);
        if (nearEnemy == null)
        {
            return;
        }
        SetTargetToEnemy(nearEnemy);
    }

    public static void SetAutoTargetToBoss()
    {
        // Same search with a 1000-unit radius.
        ActorEnemy _nearEnemy = ActorManager.GetNearestAliveEnemy(CurrentActivePlayer.Trans.position, 1000f, false);

        if (_nearEnemy == null)
        {
            return;
        }
        SetTargetToEnemy(_nearEnemy);
    }

    public static void SetSelfTargetToEnemy(ActorEnemyBase _enemy)
    {
        SetTargetToEnemy(_enemy);
    }

    /// <summary>
    /// Works as a toggle. Passing the enemy that is already locked unlocks it and clears the HUD
    /// marker and HP gauge. Otherwise the old enemy is told it is no longer targeted, the new one
    /// is set on the player as both TargetEnemy and LockTarget, it is told it is targeted, and its
    /// HP gauge is shown if it has an ActorEnemy component.
    /// </summary>
    static void SetTargetToEnemy(ActorEnemyBase _enemy)
    {
        if (CurrentActivePlayer == null)
        {
            return;
        }

        ActorEnemyBase enemyActor = _enemy;

        if (NowTargetingEnemy != null)
        {
            if (NowTargetingEnemy == _enemy)
            {
                UnsetEnemyTarget();
                InGameHUD.TargetDisactivate_2D();
                if (enemyActor != null)
                {
                    InGameHUD.ReleaseTargetEnemyHPGauge();
                }
                return;
            }

            NowTargetingEnemy.OnTargeted(false);
        }

        CurrentActivePlayer.TargetEnemy = _enemy;
        CurrentActivePlayer.LockTarget = _enemy;
        NowTargetingEnemy = _enemy;

        NowTargetingEnemy.OnTargeted(true);
        InGameHUD.TargetForEnemy_2D(_enemy);
        if ( enemyActor != null && _enemy.GetComponent<ActorEnemy>() )
        {
            InGameHUD.ShowEnemyHPGauge(_enemy.GetComponent<ActorEnemy>(), true);
        }
    }


    /// <summary>
    /// With _lockInit false, the player's LockTarget is kept while TargetEnemy and the pad's target
    /// are cleared.
    /// </summary>
    public static void UnsetEnemyTarget(bool _lockInit = true)
    {
        if (NowTargetingEnemy == null)
        {
            return;
        }

        if (_lockInit)
        {
            CurrentActivePlayer.LockTarget = null;
        }

        NowTargetingEnemy.OnTargeted(false);
        NowTargetingEnemy = null;
        CurrentActivePlayer.TargetEnemy = null;
    }

    /// <summary>
    /// Toggle used by the shake sensor. Unlocking also clears the HUD marker and HP gauge.
    /// </summary>
    public static void LockOrUnsetNearestEnemy()
    {
        if (NowTargetingEnemy == null)
        {
            LockNearestEnemy();
        }
        else
        {
            UnsetEnemyTarget();
            InGameHUD.TargetDisactivate_2D();
            InGameHUD.ReleaseTargetEnemyHPGauge();
        }

    }

    /// <summary>
    /// The magnitude of the drag, as a fraction of the MoveDonutInches radius in pixels, is clamped
    /// to 1 and scaled by _moveMax. At 326 dpi, an 81.5-pixel drag over a 163-pixel radius gives
    /// 0.5, which is 5 at a maximum of 10. A zero vector takes the unset branch, so the undefined
    /// direction is never used.
    /// </summary>
    public static void SetPlayerMoveVector(Vector3 _move, float _moveMax)
    {
        float _moveMag = _move.magnitude;
        Vector3 _moveDir = _move / _moveMag;
        float _speed = _moveMag / (MoveDonutInches * Screen.dpi);


        ActorPlayer playerActor = CurrentActivePlayer;

        if (_speed <= 0f)
        {
            playerActor.UnsetVirtualPadMove();
        }
        else
        {
            if (_speed > 1f)
            {
                _speed = 1f;
            }

            _speed *= _moveMax;

            Vector3 _moveSpd = _moveDir * _speed;
            playerActor.SetVirtualPadMove(_moveSpd, _speed, true);
        }
    }

    public static void SetPlayerRotation(Vector3 _forward)
    {
        ActorPlayer playerActor = CurrentActivePlayer;

        playerActor.SetRotation(_forward);
    }

    public static void UnsetPlayerMove()
    {
        ActorPlayer playerActor = CurrentActivePlayer;
        if (playerActor != null)
        {
            playerActor.UnsetVirtualPadMove();
        }
    }

    /// <summary>
    /// Acts only while the pad is Tapped or Moving. The HUD is told whether a second finger
    /// triggered the attack and where. Only a successful DoNormalAttack calls BlockFallBackSt,
    /// which affects the FallBackFlag that UpdateTap requires before it starts a tap or a
    /// second-finger attack.
    /// </summary>
    public static bool Attack(Vector2? newFingerPosition = null)
    {
        if (CurrentState != States.Tapped && CurrentState != States.Moving)
        {
            return false;
        }

        PadHUD.OnAttackStateChanged(newFingerPosition != null, newFingerPosition == null ? Vector2.zero : (Vector2)newFingerPosition);

        if (!CurrentActivePlayer.DoNormalAttack())
        {
            return false;
        }
        
        // Fallblock set
        InGameHUD.BlockFallBackSt();

        return true;
        
    }
}
