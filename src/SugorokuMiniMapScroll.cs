/*
 * Drives the scroll content that holds the minimap tiles and makes the tile strip loop endlessly.
 * LoadMap creates SquareMax tiles 120 units apart, starting three squares before the stay
 * position. While a tap, a square scroll or a dice move is running, Update moves the content by
 * MoveSpeed each frame until TimeCnt reaches TimeMax, then snaps it to EndPosition. Each frame,
 * Update also moves tiles from one end of the strip to the other. SetMoveSize (tile tap),
 * SetSquareScroll and SetSquareMove start these animations; EndTouchEvent and SetSkip end them;
 * ResetPostion returns to the stay square. SquareLog holds the square the code treats as centred.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// スクロール処理
/// </summary>
/// <remarks>無限スクロールも担当する</remarks>
public class SugorokuMiniMapScroll : UIBehaviour {

    /// <summary>
    /// 無限スクロールのアイテム位置更新用イベント
    /// </summary>
    [Serializable]
    public class OnItemPositionChange : UnityEvent<int, GameObject> { }
    public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

    public enum Direction {
        Vertical,
        Horizontal,
    }

    [SerializeField]
    private RectTransform MiniMapTrans;

    [SerializeField]
    private SugorokuMiniMapObject MiniMapObject;

    /// <summary>
    /// LoadMap overwrites this with MenuSugorokuConst.SquareMax, so the Range only limits the
    /// inspector value.
    /// </summary>
    [SerializeField, Range(30, 999)]
    private int m_instantateItemCount;              //スクロールで回すオブジェクトの数

    public float TimeMax = 1.0f;

    private float m_itemScale = 120.0f;                    //オブジェクト一つのサイズ、この縮尺で横にスクロールが移動していきます

    private const float CriteriaPositionx = 120.0f;

    /// <summary>
    /// Tiles are laid out from index -2. With the first tile three squares before the stay
    /// position, tile i = 3 lands at 120 * (3 - 2) = 120, the centre slot CriteriaPositionx.
    /// </summary>
    private const int ReferencPoint = 2;

    [SerializeField]
    private Image NotTouchImage;

    public Direction direction;

    /// <summary>
    /// The recycle point: the content offset, counted in whole tiles, at which tiles were last
    /// moved from one end to the other.
    /// </summary>
    protected float m_diffPreFramePosition = 0;

    /// <summary>
    /// Tile index offset of the strip's first tile, used to place recycled tiles.
    /// </summary>
    protected int m_currentItemNo = 0;

    [NonSerialized]
    private List<SugorokuMiniMapObject> MiniMapObjectList = new List<SugorokuMiniMapObject>();

    private float TimeCnt;

    private float TimeDelta;

    private float DeltaTime;

    private float MoveSpeed;

    public bool IsEvent;

    public bool IsTouch;

    private bool IsSquareSwipe;

    private bool IsSquareMove;

    public bool IsSquareScroll;

    public bool IsTouchInvalid;

    public int TargetSquare = -1;

    public float ScrollLog;

    public float MoveLog;

    private float SwipeLog;

    private Action<float> _OnTouchMiniMap;
    public Action<float> OnTouchMiniMap {
        get { return _OnTouchMiniMap; }
        set { _OnTouchMiniMap = value; }
    }
    
    private RectTransform _ScrollRectTransform;     //スクロールオブジェクトのRectTransform
    protected RectTransform ScrollRectTransform {   //スクロールオブジェクトのRectTransformを取得する
        get {
            if(_ScrollRectTransform == null) {
                _ScrollRectTransform = GetComponent<RectTransform>();
            }
            return _ScrollRectTransform;
        }
    }

    /// <summary>
    /// Signed offset along the scroll axis; y is negated for vertical so that both directions grow
    /// the same way.
    /// </summary>
    private float AnchoredPosition { get { return (direction == Direction.Vertical) ? -ScrollRectTransform.anchoredPosition.y : ScrollRectTransform.anchoredPosition.x; } }

    /// <summary>
    /// Always returns CriteriaPositionx (120). m_itemScale is only read from MiniMapTrans when it
    /// equals -1.
    /// </summary>
    public float ItemScale {
        get {
            if(MiniMapTrans != null && m_itemScale == -1) {
                m_itemScale = (direction == Direction.Vertical) ? MiniMapTrans.sizeDelta.y : MiniMapTrans.sizeDelta.x;
            }
            return CriteriaPositionx;
        }
    }

    private Vector2 StartPosition;

    private Vector2 EndPosition;

    private float InitPositionx;

    [SerializeField]
    private ScrollRect MiniMapScroll;

    public float MoveSize;

    private int SquareLog;

    private int FrameSquare;

    private bool isInitialized;

    public void LoadMap(Action<float> _callback) {
        int squareNumber = MenuSugorokuConst.GetSquareNumber(MainMenu.SugorokuData.sugoroku.stay_position -
                         3);
        m_instantateItemCount = MenuSugorokuConst.SquareMax;

        var scrollRect = GetComponentInParent<ScrollRect>();
        scrollRect.horizontal = direction == Direction.Horizontal;
        scrollRect.vertical = direction == Direction.Vertical;

        scrollRect.content = ScrollRectTransform;
        // MiniMapTrans is hidden here; only the instantiated copies are shown.
        MiniMapTrans.gameObject.SetActive(false);

        for(int i = 0; i < m_instantateItemCount; i++) {
            SugorokuMiniMapObject item = FFO.Instantiate(MiniMapObject);
            item.CreateObject(squareNumber);

            var rectTransform = item.GetComponent<RectTransform>();
            item.transform.SetParent(transform, false);
            rectTransform.anchoredPosition = new Vector2(ItemScale * (i - ReferencPoint), 0);
            item.SetCallBack(SetMoveSize);
            MiniMapObjectList.Add(item);
            item.gameObject.SetActive(true);

            squareNumber = MenuSugorokuConst.GetSquareNumber(squareNumber + 1);
        }

        ScrollRectTransform.anchoredPosition = Vector2.zero;

        // These baselines are the home position: ResetPostion returns to InitPositionx, and
        // SetSquareScroll compares SwipeLog with StartPosition.x to detect a manual swipe.
        InitPositionx = ScrollRectTransform.anchoredPosition.x;
        SwipeLog = ScrollRectTransform.anchoredPosition.x;
        StartPosition = ScrollRectTransform.anchoredPosition;
        MoveLog = 0.0f;

        SquareLog = MainMenu.SugorokuData.sugoroku.stay_position;
        SetMaskImage(false);
        // Stops any ScrollRect inertia so the content stays where it was placed.
        MiniMapScroll.StopMovement();

        OnTouchMiniMap = _callback;

        isInitialized = true;
    }

    protected override void Start() {
    }

    void Update() {
        if(!isInitialized) {
            return;
        }
        if(IsTouch || IsSquareSwipe || IsSquareMove) {
            //マスのスワイプ座標
            Vector2 swipeVector = ScrollRectTransform.anchoredPosition;
               
            //移動完了
            if(TimeCnt >= TimeMax) {
                swipeVector = EndPosition;
                StartPosition = swipeVector;
                SwipeLog = swipeVector.x;
                if(IsSquareMove) {
                    InitPositionx = swipeVector.x;
                }

                foreach(var miniMapObject in MiniMapObjectList) {
                    miniMapObject.EndMoveEvent(IsSquareMove, FrameSquare);
                }

                EndTouchEvent();
            }
            //移動中
            else {
                
                // MoveSpeed is distance per frame and TimeDelta is progress per frame, so the
                // animation takes about TimeMax / TimeDelta frames.
                swipeVector.x += MoveSpeed;
                
                TimeCnt += TimeDelta;
            }
            //ポジションの更新
            ScrollRectTransform.anchoredPosition = swipeVector;
        }

        // When the content has moved left more than two tiles past the recycle point, the first
        // tile moves to the end. With 30 tiles and m_currentItemNo 0, it goes to 3600 - 240 =
        // 3360, just after the last tile at 120 * (29 - 2) = 3240.
        while(AnchoredPosition - m_diffPreFramePosition < -ItemScale * ReferencPoint) {
            m_diffPreFramePosition -= ItemScale;

            var item = MiniMapObjectList[0];
            var rectTransform = item.GetComponent<RectTransform>();
            MiniMapObjectList.RemoveAt(0);
            MiniMapObjectList.Add(item);
            float addPosition = ItemScale * m_instantateItemCount + ItemScale * (m_currentItemNo - ReferencPoint);
            rectTransform.anchoredPosition = (direction == Direction.Vertical) ? new Vector2(0, -addPosition) : new Vector2(addPosition, 0);

            m_currentItemNo++;
        }

        // When the content has moved right past the recycle point, the last tile moves to the
        // front. The first time, m_currentItemNo becomes -1 and the tile goes to -360, just before
        // the first tile at -240. The index assumes the list still holds m_instantateItemCount
        // tiles.
        while(AnchoredPosition - m_diffPreFramePosition > 0) {
            m_diffPreFramePosition += ItemScale;

            int index = m_instantateItemCount - 1;
            var item = MiniMapObjectList[index];
            var rectTransform = item.GetComponent<RectTransform>();
            MiniMapObjectList.RemoveAt(index);
            MiniMapObjectList.Insert(0, item);

            m_currentItemNo--;
            float addPosition = ItemScale * (m_currentItemNo - ReferencPoint);
            rectTransform.anchoredPosition = (direction == Direction.Vertical) ? new Vector2(0, -addPosition) : new Vector2(addPosition, 0);
        }
    }

    //タッチ・スワイプ終了
    public void EndTouchEvent() {
        foreach(var miniMapObject in MiniMapObjectList) {
            miniMapObject.EndMoveEvent(IsSquareMove, FrameSquare);
        }

        TimeCnt = 0;
        TimeMax = 1;
        IsTouch = false;
        IsSquareSwipe = false;
        IsSquareMove = false;
        IsEvent = false;
        if(IsTouchInvalid) {
            SetMaskImage(false);
            IsTouchInvalid = false;
            MenuSugorokuConst.IsMapChange = false;
        }
        MiniMapScroll.StopMovement();
    }

    //元の位置に戻す処理
    public void ResetPostion(bool _squareMoveFlag) {
        SquareLog = MainMenu.SugorokuData.sugoroku.stay_position;
        MoveLog = ScrollLog;
        EndTouchEvent();

        //移動しているなら元に戻す
        if(ScrollRectTransform.anchoredPosition.x != InitPositionx) {
            ScrollRectTransform.offsetMin = new Vector2(InitPositionx, 0.2f);
            ScrollRectTransform.offsetMax = new Vector2(InitPositionx, 0.2f);
            StartPosition = ScrollRectTransform.anchoredPosition;
            SwipeLog = ScrollRectTransform.anchoredPosition.x;
        }

        //外側はスワイプやタッチ、内側ではないためフレームなどが変わる
        if(_squareMoveFlag) {
            foreach(var miniMapObject in MiniMapObjectList) {
                miniMapObject.ActiveFrame(MainMenu.SugorokuData.sugoroku.stay_position);
            }
        } else {
            foreach(var miniMapObject in MiniMapObjectList) {
                if(miniMapObject.NotActiveFrame()) {
                    break;
                }
            }
        }
    }

    //オブジェクト渡して判定した上で値の更新と値を返してやる
    public void SetMoveSize(Vector2 _minimapPos, int _massNo, Action _callback) {
        if(IsTouchInvalid || IsTouch || IsSquareSwipe) {
            return;
        }

        // Slot positions at 120-unit intervals. The nearest one is found first, and the move is
        // measured from the centre slot at 120.
        float[] RefData = { -120, 0, 120, 240, 360, 480, 600, 720, 840, 960, 1080 };
        int nearestPoint = 0;
        int cnt = 0;
        float NearestLog = 999.0f;
        //基準になる初期位置を確定 -120まで行けるので間違いじゃない
        foreach(var refPos in RefData) {
            if(Mathf.Abs(_minimapPos.x + ScrollRectTransform.offsetMin.x - refPos) < NearestLog) {
                NearestLog = Mathf.Abs(_minimapPos.x + ScrollRectTransform.offsetMin.x - refPos);
                nearestPoint = cnt;
            }
            ++cnt;
        }
        
        // The slot value cancels out, so MoveSize = 120 - screenX. A tile at 360 gives -240,
        // moving the content two tiles left so that tile ends up at 120.
        MoveSize = -(RefData[nearestPoint] - CriteriaPositionx + (_minimapPos.x + ScrollRectTransform.offsetMin.x - RefData[nearestPoint]));

        //マスが移動する必要ない場合は終了
        //StartPositionは親に合わせて移動しているため、絶対値で初期位置を選択する
        if(Mathf.Abs(RefData[nearestPoint] - CriteriaPositionx) == 0) {
            return;
        }
        
        foreach(var miniMapObject in MiniMapObjectList) {
            if(miniMapObject.NotActiveFrame()) {
                break;
            }
        }
        TimeMax = 1.0f;
        // max scales the speed by distance: a tile at slot 360 gives 1200 / 240 = 5, so TimeCnt
        // reaches 1 in about 0.2 s; slot 1080 gives 1.25, about 0.8 s. Each frame moves MoveSize *
        // dt * max, so the total distance equals MoveSize.
        float max = 1200 / Mathf.Abs(RefData[nearestPoint] - CriteriaPositionx);
        //1s単位で動く距離を登録 ループ内で動かす際にsizeを超えなくなるまでループする
        DeltaTime = Time.deltaTime; //1fあたりの時間を出す
        MoveSpeed = 1.0f / (DeltaTime * max);
        TimeDelta = DeltaTime * max;
        MoveSpeed = MoveSize / MoveSpeed;

        EndPosition = new Vector2(ScrollRectTransform.anchoredPosition.x + MoveSize, ScrollRectTransform.anchoredPosition.y);


        // From here MoveSize is no longer in pixels: it becomes a square count from SquareLog to
        // the tapped square. SquareLog and MoveLog advance by that count.
        MoveSize = GetMoveSize(_massNo);
        SquareLog = MenuSugorokuConst.GetSquareNumber((SquareLog + (int)MoveSize));

        MoveLog += (int)MoveSize;

        IsEvent = true;
        IsTouch = true;
        TargetSquare = _massNo;
        OnTouchMiniMap(max);
        
        if(_callback != null) {
            _callback();
        }
    }

    /// <summary>
    /// Records where a manual swipe starts, but only while the touch mask is not blocking raycasts.
    /// </summary>
    public void StartScroll() {
        if(!NotTouchImage.raycastTarget) {
            SwipeLog = ScrollRectTransform.anchoredPosition.x;
        }
    }

    //オブジェクトの移動サイズを返す
    private void SetMoveSize(int _massSize) {
        float nowMass = _massSize - SquareLog;
        float theo = 0.0f;

        //同じマスだった場合、とくに何もしない
        if(nowMass == 0) {
            MoveSize = 0;
        }
        //ログの方が大きい場合マイナスの計算が必要
        if(nowMass < 0) {
            theo = MenuSugorokuConst.SquareMax + nowMass;
            if(Mathf.Abs(nowMass) < Mathf.Abs(theo)) {
                MoveSize = nowMass;
            }else {
                MoveSize = theo;
            }
        }
        //現在の方が大きい場合プラスの計算が必要
        else {
            theo = -(MenuSugorokuConst.SquareMax - nowMass);
            if(Mathf.Abs(nowMass) < Mathf.Abs(theo)) {
                MoveSize = nowMass;
            } else {
                MoveSize = theo;
            }
        }

        MoveSize = -MoveSize * CriteriaPositionx;
    }

    //オブジェクトの移動サイズを返す
    private float GetMoveSize(int _massSize) {
        float nowMass = _massSize - SquareLog;
        float theo = 0.0f;
        float moveSize = 0.0f;

        //ログの方が大きい場合マイナスの計算が必要
        if(nowMass < 0) {
            theo = MenuSugorokuConst.SquareMax + nowMass;
            if(Mathf.Abs(nowMass) < Mathf.Abs(theo)) {
                moveSize = nowMass;
            } else {
                moveSize = theo;
            }
        }
        //現在の方が大きい場合プラスの計算が必要
        else {
            theo = -(MenuSugorokuConst.SquareMax - nowMass);
            if(Mathf.Abs(nowMass) < Mathf.Abs(theo)) {
                moveSize = nowMass;
            } else {
                moveSize = theo;
            }
        }
        return moveSize;
    }

    //指定マスにスクロール
    public bool SetSquareScroll(int _move, int _squareNumber) {
        int currentSquare = -1;

        foreach(var miniMapObject in MiniMapObjectList) {
            var miniMapTransform = miniMapObject.gameObject.transform;

            var miniMapPositionX = ScrollRectTransform.anchoredPosition.x + miniMapTransform.localPosition.x;

            // Takes the tile on the centre slot (CriteriaPositionx, half a tile either side) as the
            // current square.
            if(miniMapPositionX >= CriteriaPositionx - ItemScale / 2 && miniMapPositionX < CriteriaPositionx + ItemScale / 2) {
                currentSquare = miniMapObject.SquareNumber;
                break;
            }
        }
        
        if(SwipeLog != StartPosition.x) {
            MoveSize = (currentSquare - _squareNumber) * CriteriaPositionx;
        } else {
            SetMoveSize(_squareNumber);
        }

        SquareLog = _squareNumber;

        //マスが移動する必要ない場合は終了
        if(MoveSize == 0) {
            return false;
        }

        foreach(var miniMapObject in MiniMapObjectList) {
            miniMapObject.ActiveFrame(_squareNumber);
        }

        MiniMapScroll.StopMovement();

        // The speed is four times SquareMoveSpeed per frame, with the sign of MoveSize. TimeMax
        // equals the number of frames needed times the frame time.
        MoveSpeed = MenuSugorokuConst.SquareMoveSpeed * 4 * (MoveSize / Mathf.Abs(MoveSize));

        TimeMax = Mathf.Abs((MoveSize / Mathf.Abs(MoveSpeed) * Time.deltaTime));

        TimeDelta = Time.deltaTime;
        if(TimeMax >= 3.0f) {
            TimeMax = 3.0f;
            // This speed keeps the sign of MoveSize, so a capped jump still moves toward its target.
            var newSpeed = MoveSize * Time.deltaTime / TimeMax;
            TimeDelta = Time.deltaTime;
            MoveSpeed = newSpeed;
        }

        TimeCnt = 0;

        EndPosition = new Vector2(ScrollRectTransform.anchoredPosition.x + MoveSize, ScrollRectTransform.anchoredPosition.y);
        StartPosition = Vector2.zero;

        MoveLog += MoveSize;

        IsSquareSwipe = true;
        IsEvent = true;
        SetMaskImage(true);
        TargetSquare = _squareNumber;

        return true;
    }

    /// <summary>
    /// When raycastTarget is on, NotTouchImage blocks touches on the map.
    /// </summary>
    public void SetMaskImage(bool _flag) {
        if(NotTouchImage.raycastTarget != _flag) {
            NotTouchImage.raycastTarget = _flag;
        }
    }

    /// <summary>
    /// Scrolls left by 120 per square moved. The frame goes to the stay square, or to square 0 when
    /// _isRound. A count of zero gives TimeMax 0, so the next Update finishes at once.
    /// </summary>
    public void SetSquareMove(int _moveCnt, bool _isRound) {
        MoveSize = CriteriaPositionx * _moveCnt;

        MoveSpeed = -MenuSugorokuConst.SquareMoveSpeed;

        TimeMax = MoveSize / Mathf.Abs(MoveSpeed) * Time.deltaTime;

        TimeDelta = Time.deltaTime;

        FrameSquare = MainMenu.SugorokuData.sugoroku.stay_position;
        if(_isRound) {
            FrameSquare = 0;
        }

        foreach(var miniMapObject in MiniMapObjectList) {
            miniMapObject.ActiveFrame(FrameSquare);
            miniMapObject.NotActivePin();
        }

        EndPosition = new Vector2(ScrollRectTransform.anchoredPosition.x + -(120 * _moveCnt), ScrollRectTransform.anchoredPosition.y);

        // EndPosition is already fixed in pixels; MoveSize is replaced by the square distance from
        // SquareLog to the stay position, and SquareLog, ScrollLog and MoveLog follow it.
        MoveSize = GetMoveSize(MainMenu.SugorokuData.sugoroku.stay_position);
        SquareLog = MenuSugorokuConst.GetSquareNumber((SquareLog + (int)MoveSize));

        ScrollLog += (int)MoveSize;

        MoveLog = ScrollLog;


        TargetSquare = MainMenu.SugorokuData.sugoroku.stay_position;

        IsSquareMove = true;
        IsEvent = true;
        SetMaskImage(true);
    }

    /// <summary>
    /// Jumps straight to EndPosition, like the completion branch in Update. InitPositionx is read
    /// before EndTouchEvent because that call clears IsSquareMove.
    /// </summary>
    public void SetSkip() {
        Vector2 swipeVector = new Vector2();
        swipeVector = ScrollRectTransform.anchoredPosition;

        foreach(var miniMapObject in MiniMapObjectList) {
            miniMapObject.EndMoveEvent(IsSquareMove, FrameSquare);
        }

        swipeVector = EndPosition;
        StartPosition = swipeVector;
        SwipeLog = swipeVector.x;
        if(IsSquareMove) {
            InitPositionx = swipeVector.x;
        }

        EndTouchEvent();
        ScrollRectTransform.anchoredPosition = swipeVector;
    }

    /// <summary>
    /// Destroys every tile and resets the recycling counters so LoadMap can rebuild the map.
    /// Clearing isInitialized first stops Update from using the emptied list.
    /// </summary>
    public void CrearMiniMap() {
        MiniMapScroll.StopMovement();
        MoveLog = 0.0f;
        m_diffPreFramePosition = 0;
        m_currentItemNo = 0;

        isInitialized = false;

        for(int cnt = 0; cnt < MiniMapObjectList.Count; cnt++) {
            if(MiniMapObjectList[cnt] != null) {
                Destroy(MiniMapObjectList[cnt].gameObject);
                MiniMapObjectList[cnt] = null;
            }
        }
        MiniMapObjectList.Clear();
    }
}
