/*
 * Turns pointer and drag events on one UI element into pinch, swipe and tap-to-scroll gestures,
 * and passes each one to callbacks registered by the owner. A drag that begins with two touches
 * becomes a pinch that reports the frame-to-frame ratio of finger distances; any other drag
 * becomes a swipe that reports the screen delta since the last drag event. A pointer up that
 * follows a press here is tested against a band around the screen centre, projected through
 * TouchCamera onto the y = 0 plane, and turned into a scroll angle and direction. IsActive gates
 * new gestures: starting one clears it, OnEndDrag sets it again, and after a tap it returns only
 * once IsWait has been set and Update has counted WaitTimeMax seconds. The Set...CallBack methods
 * should run before input arrives, because the callbacks are called directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SugorokuTouchEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    /// <summary>
    /// Reference orthographic size used in CheckScroll's first zoom ratio.
    /// </summary>
    private const float CameraDefaultSize = 9;

    /// <summary>
    /// Camera whose ScreenPointToRay turns a tap into a ray towards the board plane.
    /// </summary>
    private Camera _TouchCamera;
    public Camera TouchCamera
    {
        get { return _TouchCamera; }
        set { _TouchCamera = value; }
    }

    /// <summary>
    /// Camera whose orthographicSize sets the zoom factor applied to the tap angle.
    /// </summary>
    private Camera _CurrentCamera;
    public Camera CurrentCamera
    {
        get { return _CurrentCamera; }
        set { _CurrentCamera = value; }
    }

    /// <summary>
    /// Board centre; the direction from it to the tap's ground point gives the tap angle.
    /// </summary>
    public GameObject Origin;

    /// <summary>
    /// Gate for starting drags and taps; cleared when a gesture starts, set again by OnEndDrag or
    /// WaitTouchEvent.
    /// </summary>
    [SerializeField]
    private bool _IsActive = false;
    public bool IsActive
    {
        get { return _IsActive; }
        set { _IsActive = value; }
    }
    /* ---変数定義(ピンチ判定)--- */
    private bool _IsPinch = false;
    public bool IsPinch
    {
        get { return _IsPinch; }
        set { _IsPinch = value; }
    }

    /// <summary>
    /// Finger distance at the previous pinch sample; MovePinch replaces it each frame, so ratios
    /// are relative to the last frame rather than the pinch start.
    /// </summary>
    private float PinchInterval; //2点の距離
    /// <summary>
    /// Ratio of current to previous finger distance; 200 px growing to 220 px gives 1.1, and values
    /// below 1 mean the fingers are closing.
    /// </summary>
    private float _PinchDistance;
    public float PinchDistance
    {
        get { return _PinchDistance; }
        set { _PinchDistance = value; }
    }
    //コールバック格納領域(ピンチ)
    private System.Action StartPinchCallBack = null;                //1.ピンチ判定開始時に実行
    private System.Action<float> MovePinchCallBack = null;          //2.ピンチ判定更新時に実行
    private System.Action EndPinchCallBack = null;                  //3.ピンチ判定終了時に実行

    /* ---変数定義(スワイプ判定)--- */
    private bool _IsSwipe = false;
    public bool IsSwipe
    {
        get { return _IsSwipe; }
        set { _IsSwipe = value; }
    }
    /// <summary>
    /// Pointer position at the previous swipe event, used as the base for the next delta.
    /// </summary>
    private Vector2 SwipePosition;
    private Vector2 _SwipeDistance;
    public Vector2 SwipeDistance
    {
        get { return _SwipeDistance; }
        set { _SwipeDistance = value; }
    }
    /* ---コールバック格納領域(スワイプ)--- */
    private System.Action StartSwipeCallBack = null;                //1.スワイプ判定開始時に実行
    private System.Action<Vector2> OnSwipeCallBack = null;          //2.スワイプ判定更新時に実行
    private System.Action EndSwipeCallBack = null;                  //3.スワイプ判定終了時に実行

    /* ---変数定義(スクロール)--- */
    [SerializeField]
    private bool _IsTouch = false;
    public bool IsTouch
    {
        get { return _IsTouch; }
        set { _IsTouch = value; }
    }

    /// <summary>
    /// X holds the scroll angle in degrees and y the direction (+1 or -1), packed into a Vector3
    /// whose z stays 0.
    /// </summary>
    private Vector3 _TouchDistance = Vector2.zero;
    public Vector3 TouchDistance
    {
        get { return _TouchDistance; }
        set { _TouchDistance = value; }
    }

    /* ---コールバック格納領域(タッチ)--- */
    private System.Action<Vector3> StartTouchCallBack = null;       //1.タッチ判定開始時に実行
    private System.Action EndTouchCallBack = null;                  //2.タッチ判定終了時に実行

    /* ---変数定義(スクロール)--- */
    private bool _IsScroll = false;
    public bool IsScroll
    {
        get { return _IsScroll; }
        set { _IsScroll = value; }
    }

    /// <summary>
    /// Seconds to wait after a tap before IsActive is set again.
    /// </summary>
    [SerializeField]
    private float WaitTimeMax;
    private float NowWaitTime;
    private bool _IsWait = false;
    public bool IsWait
    {
        get { return _IsWait; }
        set { _IsWait = value; }
    }

    private void Start()
    {
        // An inspector value of 0 would re-arm on the first waiting frame, so it falls back to one
        // second.
        if (WaitTimeMax == 0) { WaitTimeMax = 1; }

        NowWaitTime = 0;

        return;
    }

    private void Update()
    {
        // Update does only the post-tap countdown; gestures are driven by the EventSystem
        // handlers.
        if (_IsWait == true) { WaitTouchEvent(); }

        return;
    }

    /** 
    * @brief.  タッチ待機処理
    * @param.           なし
    * @return.          なし
    **/
    private void WaitTouchEvent()
    {
        //待機状態
        if (NowWaitTime >= WaitTimeMax)
        {
            // Reset so that the next wait starts from zero.
            NowWaitTime = 0;

            IsActive = true;
            IsWait = false;
        }
        else
        {
            // Re-arming happens on the first frame on which the total reaches WaitTimeMax, so the
            // wait can run over by up to one frame.
            NowWaitTime += Time.deltaTime;
        }

        return;
    }

    #region ドラッグイベント

    /** 
    * @brief.  ドラッグイベント開始時処理
    * @param.  _ped             タッチ情報
    * @return.          なし
    **/
    public void OnBeginDrag(PointerEventData _ped)
    {
        // While a gesture or wait is in progress, a new drag is ignored and both flags stay false,
        // so OnDrag and OnEndDrag do nothing for it.
        if (IsActive == false) { return; }

        // The touch count is read only once, at drag start; with a mouse it is 0, so the drag
        // becomes a swipe.
        if (Input.touchCount == 2)
        {
            StartPinch();
        }
        else
        {
            StartSwipe(_ped.position);
        }

        return;
    }

    /** 
    * @brief.  ドラッグイベント途中処理
    * @param.  _ped             タッチ情報
    * @return.              なし
    **/
    public void OnDrag(PointerEventData _ped)
    {
        // Only one of the two flags is set per drag, so at most one branch runs.
        if (IsSwipe == true)
        {
            OnSwipe(_ped.position);
        }
        else if (IsPinch == true)
        {
            MovePinch();
        }

        return;
    }

    /** 
    * @brief.  ドラッグイベント終了時処理
    * @param.  _ped             タッチ情報
    * @return.          なし
    **/
    public void OnEndDrag(PointerEventData _ped)
    {
        //ドラッグ状態ではない場合
        if ((IsSwipe == false) && (IsPinch == false)) { return; }

        //コールバック呼び出し
        if (IsSwipe == true)
        {
            // End callbacks run before the flags are cleared, so they still see the gesture as
            // active.
            EndSwipeCallBack();
        }
        else if (IsPinch == true)
        {
            EndPinchCallBack();
        }

        IsSwipe = false;
        IsPinch = false;

        // Drags re-arm input at once, unlike taps, which re-arm through the IsWait countdown.
        IsActive = true;

        return;
    }

    #endregion

    #region ピンチ判定
    #region コールバック呼び出し用メソッド
    /** 
    * @brief.  ピンチコールバック設定
    * @param.   _startCallBack          ピンチ開始時に実行したいメソッド
    * @param.   _moveCallBack           ピンチ途中に実行したいメソッド
    * @param.   _endCallBack            ピンチ終了時に実行したいメソッド
    * @return.          なし
    **/
    public void SetPinchCallBack(System.Action _startCallBack, System.Action<float> _moveCallBack, System.Action _endCallBack)
    {
        // Each delegate is invoked directly at its stage, so passing null here throws when that
        // stage is reached.
        StartPinchCallBack = _startCallBack;
        MovePinchCallBack = _moveCallBack;
        EndPinchCallBack = _endCallBack;
    }
    #endregion

    #region ピンチ対応メソッド
    /** 
    * @brief.  ピンチ判定開始処理
    * @param.           なし
    * @return.          なし
    **/
    private void StartPinch()
    {
        //2点のタッチの座標を取得
        Vector2 m1 = Input.touches[0].position;
        // Index 1 exists because OnBeginDrag calls this only when touchCount is 2.
        Vector2 m2 = Input.touches[1].position;

        //オブジェクト間の距離を初期化(主にコールバック用)
        PinchInterval = Vector2.Distance(m1, m2);

        //1.コールバック呼び出し
        StartPinchCallBack();

        //フラグ更新
        IsPinch = true;
        // Blocks new drags and taps until OnEndDrag.
        IsActive = false;

        return;
    }

    /**     
    * @brief.  ピンチ判定継続処理
    * @param.           なし
    * @return.          なし
    **/
    private void MovePinch()
    {
        // If a finger lifts mid-pinch, those frames are skipped and PinchInterval keeps its last
        // value, so the next ratio is measured from there.
        if (Input.touchCount == 2)
        {
            //2点のタッチの座標を取得
            Vector2 m1 = Input.touches[0].position;
            Vector2 m2 = Input.touches[1].position;

            //オブジェクト間の距離を初期化(主にコールバック用)
            float MovePinchInterval = Vector2.Distance(m1, m2);

            //初期化
            PinchDistance = MovePinchInterval / PinchInterval;
            // Stored so that the next ratio is per frame; 100 → 110 → 121 px reports 1.1 twice,
            // and the product of all ratios is the total scale.
            PinchInterval = MovePinchInterval;

            //2.コールバック呼び出し
            MovePinchCallBack(PinchDistance);
        }

        return;
    }
    #endregion
    #endregion

    #region スワイプ判定
    #region コールバック呼び出し用メソッド
    /** 
    * @brief.  スワイプコールバック設定
    * @param.   _startCallBack          スワイプ開始時に実行したいメソッド
    * @param.   _onCallBack             スワイプ途中に実行したいメソッド
    * @param.   _endCallBack            スワイプ終了時に実行したいメソッド
    * @return.          なし
    **/
    public void SetSwipeCallBack(System.Action _startCallBack, System.Action<Vector2> _onCallBack, System.Action _endCallBack)
    {
        // As with the pinch setter, a null delegate throws when its stage is reached.
        StartSwipeCallBack = _startCallBack;
        OnSwipeCallBack = _onCallBack;
        EndSwipeCallBack = _endCallBack;
        return;
    }
    #endregion

    #region スワイプ対応メソッド
    /** 
    * @brief.  スワイプ判定開始処理
    * @param.           なし
    * @return.          なし
    **/
    private void StartSwipe(Vector2 _touchPosition)
    {
        //オブジェクト間の距離を初期化(主にコールバック用)
        SwipePosition = _touchPosition;

        // Flags are set before the start callback here, so the callback already sees IsSwipe true.
        IsSwipe = true;
        IsActive = false;

        //1.コールバック呼び出し
        StartSwipeCallBack();
        return;
    }

    /** 
    * @brief.  スワイプ判定継続処理
    * @param.           なし
    * @return.          なし
    **/
    private void OnSwipe(Vector2 _touchPosition)
    {
        //オブジェクト間の距離を初期化(主にコールバック用)
        SwipeDistance = _touchPosition - SwipePosition;
        // Delta since the previous drag event: (100,50) then (130,40) reports (30,-10).
        SwipePosition = _touchPosition;

        //2.コールバック呼び出し
        OnSwipeCallBack(SwipeDistance);
        // Cleared after the callback, so the property reads zero between drag events.
        SwipeDistance = Vector2.zero;

        return;
    }
    #endregion
    #endregion

    #region スクロールイベント

    public void OnPointerDown(PointerEventData _event)
    {
        // Marks a press on this element, so only a release that follows it can trigger
        // CheckScroll.
        IsTouch = true;
        return;
    }

    public void OnPointerUp(PointerEventData _event)
    {
        // When IsActive is false, the tap is ignored and IsTouch stays true.
        if((IsActive == true) && (IsTouch == true)) { CheckScroll(); }
        return;
    }

    /** 
    * @brief.  スクロール判定コールバック設定
    * @param.   _startCallBack          スクロール判定開始時に実行したいメソッド
    * @param.   _endCallBack            スクロール判定終了時に実行したいメソッド
    * @return.          なし
    **/
    public void SetTouchCallBack(System.Action<Vector3> _startCallBack, System.Action _endCallBack)
    {
        StartTouchCallBack = _startCallBack;
        EndTouchCallBack = _endCallBack;
        return;
    }

    #region スクロール判定メソッド
    /** 
    * @brief.  スクロール判定処理
    * @param.                   なし
    * @return.                  なし
    **/
    private void CheckScroll()
    {
        // Only the release position matters; the press position is not kept.
        Vector2 _mousePosition = Input.mousePosition;

        //カメラの倍数を求める
        float CameraMagnification = (CameraDefaultSize / CurrentCamera.orthographicSize);

        //タッチ判定
        int CenterHeight = (Screen.height / 2);
        // Accepts taps within a sixth of the screen height either side of centre, using integer
        // division: height 1080 gives centre 540 and the band 360 to 719.
        if ((_mousePosition.y >= CenterHeight - (CenterHeight / 3)) && (_mousePosition.y < CenterHeight + (CenterHeight / 3)))
        {
            // Snapping y to the centre row means only the horizontal tap position affects the ray.
            _mousePosition.y = CenterHeight;

            //タッチした座標から伸ばしたレイ
            Ray _ray = TouchCamera.ScreenPointToRay(_mousePosition);
            //原点とレイがぶつかる座標
            Vector3 point = GetYZeroPointInRay(_ray);
            //原点とレイの角度を求める
            float _angle = GetXZVectorAngle((point - Origin.transform.position));
            // Rescales the angle by the ratio of the two board constants.
            _angle = (_angle * ((float)MenuSugorokuConst.SquareMax / MenuSugorokuConst.SquareStandard));

            // Direction defaults to +1 and becomes -1 for positive angles.
            int _plus = 1;
            int _pieceNum = 0;

            // Recomputed as size / 9, so zooming out raises the factor: size 18 gives 2, size 4.5
            // gives 0.5.
            CameraMagnification = (CurrentCamera.orthographicSize / 9);

            if (_angle > 0) //0度より大きい場合、プラス分で回転
            {
                // Example at factor 1: an angle of 2 becomes 2.65, falls in the doubled band,
                // gives 5 pieces and 1 scroll step.
                _angle = ((_angle * CameraMagnification) + (CameraMagnification * 0.65f));

                // Results below 1.5 leave _pieceNum at 0, so small positive angles produce no
                // scroll.
                if ((_angle >= 1.5f) && (_angle < 3)) { _pieceNum = (int)Mathf.Abs(_angle * 2); }
                else if (_angle >= 3) { _pieceNum = (int)Mathf.Abs(_angle); }

                _plus = -1;               
            }
            else if (_angle <= -3) //-3度以下の場合、マイナス分で回転
            {
                // The cast truncates towards zero: -7.8 becomes -7, which gives 2 steps; angles
                // between -3 and 0 give none.
                _pieceNum = (int)_angle;
            }

            // Integer division: every 3 pieces make one step, so 0 to 2 pieces give 0.
            int _ScrollValue = (Mathf.Abs(_pieceNum) / 3);

            IsScroll = true;
            IsActive = false;

            // X converts steps to degrees at 360 / SquareMax per square; y carries the direction.
            TouchDistance = new Vector2(_ScrollValue * (360f / MenuSugorokuConst.SquareMax), _plus);

            // Fired even when the step count is 0, after IsActive has been cleared.
            StartTouchCallBack(TouchDistance);
        }

        // Cleared whether or not the tap fell in the band, so the next release needs a new press.
        IsTouch = false;        

        return;
    }

    /** 
    * @brief.  Y軸0地点の座標取得メソッド
    * @param.       _ray            タッチ情報
    * @return.      Vector3         Y座標を0地点に置き換えたベクトル
    **/
    private Vector3 GetYZeroPointInRay(Ray _ray)
    {
        // Solves origin.y + t·dir.y = 0 for t: origin y 10 and direction y -0.5 give t = 20. A
        // horizontal ray divides by zero.
        return _ray.origin + _ray.direction * (_ray.origin.y / -_ray.direction.y);
    }

    /** 
    * @brief.  X軸Z軸のベクターからの取得メソッド
    * @param.       _vec            X軸Z軸ベクター
    * @return.      float           角度
    **/
    public float GetXZVectorAngle(Vector3 _vec)
    {
        // Angle in degrees within (-180, 180], 0 along +x and positive towards +z.
        return Mathf.Atan2(_vec.z, _vec.x) * Mathf.Rad2Deg;

    }
    #endregion
    #endregion
}
