/*
 * Builds a ring-shaped board from master data and scrolls it to a target square. CreateSugorokuMap
 * makes one object per square from a template chosen by the square's kind and id, then places the
 * squares on a circle of radius MapRadius in the XZ plane under SquareParentObject. RotateObject,
 * set through AddRotateObjectList, is what turns: StartScroll works out the total angle and a time
 * budget, Update calls MoveSquareScroll each frame until the budget runs out, and EndScrollSquare
 * then snaps to the end angle and MoveEndCallBack(false) is invoked. AddRotateObjectList reads
 * ScrollCnt and the angle sample set by CreateSugorokuMap, so Init must run first. Several index
 * fields (focus, previous and next stop squares, swipe history, auto-focus log) record which
 * squares have their open animation playing, and CheckAnime keeps the window of squares starting
 * at stay_position open.
 */
using System.Collections.Generic;
using UnityEngine;

public class SugorokuMapView : MonoBehaviour
{
    [SerializeField]
    private GameObject SquareParentObject;
    [SerializeField]
    private List<GameObject> SquareGmObjList;
    [SerializeField]
    private GameObject MissingSquareGmObject;
    [SerializeField]
    private float ScrollSpeed;

    /// <summary>
    /// Scroll state in degrees of RotateObject's local Y: begin and end angles, the total to travel
    /// (ScrollMax) and the running total (ScrollCnt); TimeCnt, TimeMax and DeltaTime form a time
    /// budget fixed when StartScroll runs.
    /// </summary>
    private float ScrollEndAng;
    private float ScrollBegineAng;
    public float ScrollMax;
    private float ScrollCnt;
    private float TimeCnt;
    private float TimeMax;
    private float DeltaTime;
    private float ScrollMove;
    private float Speed;

    /// <summary>
    /// Invoked with false only when MoveSquareScroll reaches the end of its time budget.
    /// </summary>
    System.Action<bool> MoveEndCallBack;

    private Vector3 MapInitRotate = Vector3.zero;
    private bool IsSquareMove;
    private bool _IsAutoScrollMap;
    private bool _IsAutoScrollMapLog;
    private bool _PlayScrollAnim;
    private bool _PlayMoveAnim;
    /// <summary>
    /// Half of one square's angle, subtracted before converting a rotation into a square index so
    /// the index changes halfway between squares.
    /// </summary>
    private float SquareOneAngleHalf;

    [SerializeField]
    private List<SugorokuSquare> SquareList = new List<SugorokuSquare>();
    [SerializeField]
    private Vector3 SquareScale;
    [SerializeField]
    private GameObject SquareData;

    [SerializeField]
    private double _MapRadius;
    private double MapRadiusLog;

    private Vector3 MapOffsetRotate;
    private Vector3 MapOffsetPosition;

    /// <summary>
    /// The single transform that is rotated to scroll the board; it must have a direct child named
    /// "SugorokuMap" for InitFocus and SetFocus.
    /// </summary>
    private Transform RotateObject;

    /// <summary>
    /// Stop square is where the board logically rests after a scroll; focus square is the index
    /// derived from RotateObject's current rotation.
    /// </summary>
    private int _NowStopSquare = 0;
    private int _NowFocusSquare = 0;

    /// <summary>
    /// Neighbours of the last auto-focused square whose open animation was started; -1 means none.
    /// </summary>
    private int StopPrevSquare = -1;
    private int StopNextSquare = -1;
    private int _StopSquareNumberLog = -1;
    private int _NowFocusSquareLog = -1;
    /// <summary>
    /// The most recent square passed to OpenAnime and the two before it, so those animations can be
    /// closed later.
    /// </summary>
    private int SwipeAnimeSquare;
    private int[] SwipeAnimeSquareLog = new int[2];
    [SerializeField]
    private int PlaySquareAnimArea;
    private List<int> PlaySquareAnimAreaList = new List<int>();
    /// <summary>
    /// Square whose open animation was last started by auto focus; -1 means none.
    /// </summary>
    private int PlayAutoFocusAnimationLog = -1;

    public int MoveSquareNumber;
    public int MoveSquareNumberLog;
    public int UnitStaySquare;

    /// <summary>
    /// Positions of squares 0 and 1; the direction between them gives the per-square rotation step
    /// in degrees.
    /// </summary>
    private Vector3 SquareArgsDistance;
    private Vector3 SquareArsgDistance;

    private bool _IsFacilityScrollShow = false;

    // ==========================================================================
    #region Get Square GameObject
    // ==========================================================================

    private GameObject GetSquareGmObj(string _squareKind, int _squareKindId)
    {
        // Kind strings are compared exactly and case-sensitively; FACILITY, DIE, SOUL and ITEM
        // also use the id to choose a variant, and any other kind returns MissingSquareGmObject.
        if (_squareKind == "START/GOAL")
        {
            return this.getGameObject("sug_scale_start");
        }
        else if (_squareKind == "FACILITY")
        {
            return GetFACILITY(_squareKindId);
        }
        else if (_squareKind == "GIL")
        {
            return this.getGameObject("sug_scale_guil_a");
        }
        else if (_squareKind == "MANA")
        {
            return this.getGameObject("sug_scale_mana_a");
        }
        else if (_squareKind.Equals("BLANK"))
        {
            return this.getGameObject("sug_scale_none");
        }
        else if (_squareKind.Equals("DIE"))
        {
            return GetDIE(_squareKindId);
        }
        else if (_squareKind == "SOUL")
        {
            return GetSOUL(_squareKindId);
        }
        else if (_squareKind == "ITEM")
        {
            return GetITEM(_squareKindId);
        }
        return this.MissingSquareGmObject;
    }

    /// <summary>
    /// Linear search by exact name that skips null entries; the earliest match wins when names
    /// repeat, and no match returns MissingSquareGmObject.
    /// </summary>
    private GameObject getGameObject(string _objectName)
    {
        foreach (GameObject obj in SquareGmObjList)
        {
            if (obj != null && obj.name.Equals(_objectName))
            {
                return obj;
            }
        }
        return MissingSquareGmObject;
    }

    private GameObject GetSTARTGOAL()
    {
        return this.getGameObject("sug_scale_start");
    }

    private GameObject GetFACILITY(int _squareKindId)
    {
        // Ids 9 to 18 map to suffix letters a to j.
        Dictionary<int, string> SquareKindIdList = new Dictionary<int, string>
        {
            { 09, "a" },
            { 10, "b" },
            { 11, "c" },
            { 12, "d" },
            { 13, "e" },
            { 14, "f" },
            { 15, "g" },
            { 16, "h" },
            { 17, "i" },
            { 18, "j" },
        };

        string objName;
        // On an unknown id objName is null, which concatenation treats as empty, so the name is
        // the bare prefix and resolves to MissingSquareGmObject unless an object of exactly that
        // name is listed.
        SquareKindIdList.TryGetValue(_squareKindId, out objName);

        return this.getGameObject("sug_scale_facility_" + objName);
    }

    private GameObject GetGIL()
    {
        return this.getGameObject("sug_scale_guil_a");
    }

    private GameObject GetMANA()
    {
        return this.getGameObject("sug_scale_mana_a");
    }

    private GameObject GetBLANK()
    {
        return this.getGameObject("sug_scale_none");
    }

    private GameObject GetMAP()
    {
        return this.getGameObject("sug_scale_none");
    }

    private GameObject GetDIE(int _squareKindId)
    {
        // The mapping is crossed: id 1 gives "b" and id 2 gives "a".
        Dictionary<int, string> SquareKindIdList = new Dictionary<int, string>
        {
            { 01, "b" },
            { 02, "a" },
        };

        string objName;
        SquareKindIdList.TryGetValue(_squareKindId, out objName);

        return getGameObject("sug_scale_diced_" + objName);
    }

    public GameObject GetSOUL(int _squareKindId)
    {
        // The id identifies a soul record; its name, not the id, selects the suffix letter below.
        FFO_LocalMaster.soulsSoul soul = LocalMasterDataManager.GetSoul(_squareKindId);

        Dictionary<string, string> SoulList = new Dictionary<string, string>
        {
            { "緑の御魂", "e" },
            { "黄の御魂", "f" },
            { "赤の御魂", "a" },
            { "橙の御魂", "b" },
            { "青の御魂", "c" },
            { "紫の御魂", "d" },
        };

        var retStr = string.Empty;
        // TryGetValue overwrites retStr with null on a miss, so the empty initial value is not
        // what gets appended.
        SoulList.TryGetValue(soul.name, out retStr);

        return getGameObject("sug_scale_soul_" + retStr);
    }

    private GameObject GetITEM(int _squareKindId)
    {
        // Ids 4 and 5 map to "e" and "d", out of alphabetical order.
        Dictionary<int, string> SquareKindIdList = new Dictionary<int, string>
        {
            { 01, "a" },
            { 02, "b" },
            { 03, "c" },
            { 04, "e" },
            { 05, "d" },
        };

        string objName;
        SquareKindIdList.TryGetValue(_squareKindId, out objName);

        return getGameObject("sug_scale_item_" + objName);
    }
    // ==========================================================================
    #endregion

    public bool IsAutoScrollMap
    {
        get { return _IsAutoScrollMap; }
        set { _IsAutoScrollMap = value; }
    }

    public bool IsAutoScrollMapLog
    {
        get { return _IsAutoScrollMapLog; }
        set { _IsAutoScrollMapLog = value; }
    }

    public bool PlayScrollAnim
    {
        get { return _PlayScrollAnim; }
        set { _PlayScrollAnim = value; }
    }

    public bool PlayMoveAnim
    {
        get { return _PlayMoveAnim; }
        set { _PlayMoveAnim = value; }
    }

    public double MapRadius
    {
        get { return _MapRadius; }
        set { _MapRadius = value; }
    }

    public int NowStopSquare
    {
        get { return _NowStopSquare; }
    }

    public int StopSquareNumberLog
    {
        get { return _StopSquareNumberLog; }
    }

    public int NowFocusSquare
    {
        get { return _NowFocusSquare; }
    }

    public int NowFocusSquareLog
    {
        get { return _NowFocusSquareLog; }
    }

    public bool IsFacilityScrollShow
    {
        // While true, Update returns at once, so an active scroll pauses until it is cleared.
        set { _IsFacilityScrollShow = value; }
    }

    /// <summary>
    /// SkipEvent acts only while this is false and sets it back to true, so each time it is cleared
    /// allows exactly one skip.
    /// </summary>
    public bool SkipFlag = true;

    private bool isInitialize = false;

    void Start()
    {
    }

    void Update()
    {
        // Nothing runs until CreateSugorokuMap has finished building the squares.
        if (!isInitialize || _IsFacilityScrollShow)
        {
            return;
        }
        if (IsAutoScrollMapLog != IsAutoScrollMap)
        {
            IsAutoScrollMapLog = IsAutoScrollMap;
        }
        // Set by StartScroll and cleared by SetFocus or InitFocus, so this drives MoveSquareScroll
        // only while a scroll is active.
        if (IsSquareMove)
        {
            MoveSquareScroll();
        }
    }

    public void Init(Transform _parent, System.Action<bool> _callBack)
    {
        // Reset to 0 so CreateSugorokuMap measures the initial move from square 0 to
        // stay_position.
        _NowStopSquare = 0;
        MoveEndCallBack = _callBack;
        CreateSugorokuMap(_parent);
        // All three swipe slots start on the stay square, so the first EndAutoFocusAnimation has
        // nothing extra to close.
        SwipeAnimeSquare = MainMenu.SugorokuData.sugoroku.stay_position;
        SwipeAnimeSquareLog[0] = MainMenu.SugorokuData.sugoroku.stay_position;
        SwipeAnimeSquareLog[1] = MainMenu.SugorokuData.sugoroku.stay_position;
    }

    public void CreateSugorokuMap(Transform _parent)
    {
        // On a rebuild the old square objects are destroyed first.
        if (isInitialize)
        {
            ClearSquareList();
            isInitialize = false;
        }

        float angle = MenuSugorokuConst.SquareOneAngle;
        // Radius grows with the square count so spacing along the ring stays constant; for example
        // SquareMax twice SquareStandard doubles Radius. The float casts avoid integer division.
        MapRadius = MenuSugorokuConst.Radius * ((float)MenuSugorokuConst.SquareMax / (float)MenuSugorokuConst.SquareStandard);
        SquareOneAngleHalf = MenuSugorokuConst.SquareOneAngle / 2;
        CreateSquare();
        SetFocusSquare();

        // Must be set before the two parent calls below, which return early while it is false.
        isInitialize = true;

        SetSquareParent();
        SetSugorokuMapParent(_parent);

        SetSetSquareParentScale(Vector3.one);
        SetSquareScale(SquareScale);
        SetSquareRotate(Vector3.zero);
        // Every square gets the same 90-degree yaw before SetRadius adds its per-position
        // correction.
        AddSquareRotate(new Vector3(0, 90, 0));

        MapOffsetRotate = new Vector3(0, 90, 0);
        SetRadius();

        // Sampled after SetRadius so these are the real ring positions of squares 0 and 1.
        SquareArgsDistance = GetSquarePosition(0);
        SquareArsgDistance = GetSquarePosition(1);

        // The offset from NowStopSquare (0 after Init) to stay_position is normalised through
        // GetSquareNumber before use.
        int moveSquare = MenuSugorokuConst.GetSquareNumber(MainMenu.SugorokuData.sugoroku.stay_position - NowStopSquare);
        SetMoveSquare(NowStopSquare, moveSquare);

        _StopSquareNumberLog = NowStopSquare;

        _NowStopSquare = moveSquare;
        float ang = GetAngleVector2XZ(SquareArgsDistance, SquareArsgDistance);
        // For a ring of N squares the chord from square 0 to square 1 points at 90 + 180/N
        // degrees, so (ang - 90) * 2 is 360/N degrees per square; with N = 30 that is 12, and a
        // move of 5 squares gives ScrollCnt = 60.
        ScrollCnt = (ang - 90) * 2 * MoveSquareNumber;
        InitAnimeOpen();
    }

    /// <summary>
    /// Projects both points to XZ and returns the direction from _args to _arsg measured from +X in
    /// 0 to 360 degrees; Vector2.Angle is unsigned (0 to 180), so the result is mirrored when the
    /// target lies at lower Z.
    /// </summary>
    private float GetAngleVector2XZ(Vector3 _args, Vector3 _arsg)
    {
        Vector2 args;
        args.x = _args.x;
        args.y = _args.z;
        Vector2 arsg;
        arsg.x = _arsg.x;
        arsg.y = _arsg.z;
        Vector2 axisX = new Vector2(1, 0);
        float ang = Vector2.Angle(axisX, -args + arsg);
        if (args.y > arsg.y)
        {
            ang = 360 - ang;
        }
        return ang;
    }

    // 停止しているマスにフォーカスさせる
    private void SetFocusSquare()
    {
        UnitStaySquare = MainMenu.SugorokuData.sugoroku.stay_position;
        // Only values greater than SquareMax are reset to 0; a value equal to SquareMax is kept.
        if (MenuSugorokuConst.SquareMax < UnitStaySquare)
        {
            UnitStaySquare = 0;
        }
    }

    // 初回アニメーション
    private void InitAnimeOpen()
    {
        // Opens PlaySquareAnimArea + 1 squares from the stop square, wrapping once; with 30
        // squares, stop 28 and area 3 it opens 28, 29, 0 and 1.
        for (int i = NowStopSquare; i <= NowStopSquare + PlaySquareAnimArea; i++)
        {
            if (i >= MenuSugorokuConst.SquareMax)
            {
                SquareList[i - MenuSugorokuConst.SquareMax].IsPlayOpen();
            }
            else
            {
                SquareList[i].IsPlayOpen();
            }
        }
    }

    // アニメーション処理
    private void SetAnime()
    {
        // Closes the squares passed over between the previous stop and the new one.
        for (int i = StopSquareNumberLog; i <= NowStopSquare; i++)
        {
            SquareList[i].IsPlayClose();
        }

        // Re-opens the window starting at stay_position, wrapping the index at the list size.
        int No = MainMenu.SugorokuData.sugoroku.stay_position;
        for (int i = 0; i <= PlaySquareAnimArea; i++)
        {
            if(SquareList.Count <= No) No -= SquareList.Count;

            SquareList[No].IsPlayOpen();
            No++;
        }

        // Rebuilds the focus window list that ResetAutoFocusAnimation checks before closing the
        // auto-focus square.
        PlaySquareAnimAreaList.Clear();
        for (int i = 0; i <= PlaySquareAnimArea; i++)
        {
            int No2 = MenuSugorokuConst.GetSquareNumber(NowFocusSquare + i);
            PlaySquareAnimAreaList.Add(No2);
        }

        if (PlayAutoFocusAnimationLog != -1)
        {
            SquareList[PlayAutoFocusAnimationLog].IsPlayClose();
        }
    }

    // 登録されたマスをY角度回転
    private Vector3 GetCorrectionSquareRotate(int _num = 1)
    {
        // Yaw of minus the square's angular position; with 30 squares, square 3 gets -36 degrees.
        // The sign follows Unity's Y rotation turning +Z toward +X while GetSquarePosition
        // advances from +X toward +Z.
        Vector3 SquareRotate = Vector3.zero;
        SquareRotate.y = (360f / MenuSugorokuConst.SquareMax) * -1 * _num;
        return SquareRotate;
    }

    public void SetSquareParent()
    {
        if (!isInitialize)
        {
            return;
        }

        // Each square's localPosition is zeroed here, so calling this after SetRadius stacks every
        // square at the parent's origin until SetRadius runs again.
        Transform parent = SquareParentObject.transform;
        foreach (SugorokuSquare _SquareList in SquareList)
        {
            _SquareList.Square.transform.parent = parent;
            _SquareList.Square.transform.localPosition = Vector3.zero;
        }
        MapOffsetPosition = Vector3.zero;
        SetSetSquareParentPosition(Vector3.zero);
        SetSetSquareParentScale(Vector3.one);
    }

    public void SetSugorokuMapParent(Transform _parent)
    {
        if (!isInitialize)
        {
            return;
        }

        SquareParentObject.transform.parent = _parent;
        MapOffsetPosition = Vector3.zero;
        SetSetSquareParentPosition(Vector3.zero);
    }

    public void StartScroll(int _targetSquare)
    {
        // A scroll already in progress cannot be redirected; the call is ignored.
        if (IsSquareMove)
        {
            return;
        }

        IsSquareMove = true;
        PlayScrollAnim = true;

        // The move always goes forward around the ring; with 30 squares, stop 27 and target 2 it
        // is 2 + (30 - 27) = 5 squares, and a target equal to the stop gives 0.
        if (NowStopSquare <= _targetSquare)
        {
            MoveSquareNumber = _targetSquare - NowStopSquare;
        }
        else
        {
            MoveSquareNumber = _targetSquare + (MenuSugorokuConst.SquareMax - NowStopSquare);
        }

        _StopSquareNumberLog = NowStopSquare;

        _NowStopSquare = _targetSquare;
        float ang = GetAngleVector2XZ(SquareArgsDistance, SquareArsgDistance);
        // Squares converted to degrees with the same per-square step as in CreateSugorokuMap.
        ScrollMax = (ang - 90) * 2 * MoveSquareNumber;
        // Cleared so MoveSquareScroll recomputes it from ScrollCnt each frame.
        MoveSquareNumber = 0;

        Vector3 angles = RotateObject.localRotation.eulerAngles;
        ScrollBegineAng = angles.y;
        ScrollEndAng = ScrollBegineAng + ScrollMax;
        // The end angle wraps at most once; begin 350 with ScrollMax 24 gives 14.
        if (360 < ScrollEndAng)
        {
            ScrollEndAng = ScrollMax + ScrollBegineAng - 360;
        }
        TimeCnt = 0;

        SwipeAnimeSquare = _targetSquare;
        SwipeAnimeSquareLog[0] = SwipeAnimeSquare;
        SwipeAnimeSquareLog[1] = SwipeAnimeSquare;

        // Degrees turned per frame.
        ScrollMove = ((MenuSugorokuConst.SquareOneAngle / 120) * MenuSugorokuConst.SquareMoveSpeed);
        // Sampled once; TimeCnt later grows by this same value each frame, so the scroll lasts
        // ScrollMax / ScrollMove frames whatever the later frame times (ScrollMax 60 and
        // ScrollMove 2 give 30 frames).
        DeltaTime = Time.deltaTime;
        TimeMax = (ScrollMax / ScrollMove) * DeltaTime;
    }

    private void MoveSquareScroll()
    {
        bool isEnd = false;
        if (PlayScrollAnim)
        {
            MoveSquareNumberLog = MoveSquareNumber;
            float ang; int ssn; Vector3 rotate;

            Vector3 m = this.RotateObject.eulerAngles;
            ang = m.y;
            ang -= 180;
            if (ang < 0)
            {
                ang += 360;
            }
            if (360 <= ang)
            {
                ang = 0;
            }

            ssn = (int)((ang - SquareOneAngleHalf) / MenuSugorokuConst.SquareOneAngle);
            if (ssn < 0)
            {
                ssn *= -1;
            }

            // Whole squares covered by ScrollCnt plus 1.1 steps; with 12 degrees per square,
            // ScrollCnt 22 and ScrollMove 2 it is (22 + 2.2) / 12, truncated to 2.
            MoveSquareNumber = MoveSquareNumber = (int)((ScrollCnt + ScrollMove * 1.1f) / MenuSugorokuConst.SquareOneAngle);

            // EndScrollSquare runs before the callback, so the callback sees the final rotation
            // and stop square.
            if (TimeCnt >= TimeMax)
            {
                isEnd = true;
                EndScrollSquare();
                MoveEndCallBack.Invoke(false);
            }
            else
            {
                TimeCnt += DeltaTime;

                rotate = RotateObject.localRotation.eulerAngles;
                rotate.y += ScrollMove;
                RotateObject.localRotation = Quaternion.Euler(rotate);
                ScrollCnt += ScrollMove;
            }
        }
        // Skipped on the final frame, where EndScrollSquare has already refreshed the animations.
        if (!isEnd)
        {
            SetSquarePosition();
        }
    }

    /// <summary>
    /// Snaps to ScrollEndAng however many increments were applied, so the natural end and SkipEvent
    /// finish at the same angle.
    /// </summary>
    public void EndScrollSquare()
    {
        TimeCnt = 0;
        TimeMax = 0;
        MoveSquareNumber = 0;
        MoveSquareNumberLog = 0;

        Vector3 rotate = RotateObject.localRotation.eulerAngles;
        rotate.y = ScrollEndAng;
        RotateObject.localRotation = Quaternion.Euler(rotate);

        // SetFocus clears IsSquareMove, which stops Update from calling MoveSquareScroll.
        SetFocus(RotateObject.localRotation.eulerAngles, ScrollCnt);

        SetAnime();
    }

    private void SetSquarePosition()
    {
        // Converts world yaw into a square index: subtract 180 and bring into 0 to 360, subtract
        // half a square, divide by the square angle and truncate toward zero. With 12 degrees per
        // square, yaw 210 gives (30 - 6) / 12 = 2, and yaw 183 gives -0.25, truncated to 0.
        float ang = RotateObject.eulerAngles.y;
        ang -= 180;
        if (ang < 0)
        {
            ang += 360;
        }
        if (360 <= ang)
        {
            ang = 0;
        }
        int SSN = (int)((ang - SquareOneAngleHalf) / MenuSugorokuConst.SquareOneAngle);
        if (SSN < 0)
        {
            SSN *= -1;
        }
        // The animations change only when the focus moves to another square.
        if (SSN == NowFocusSquare)
        {
            return;
        }

        _NowFocusSquareLog = NowFocusSquare;
        _NowFocusSquare = SSN;

        PlaySquareAnimAreaList.Clear();
        for (int i = 0; i <= PlaySquareAnimArea; i++)
        {
            int No = MenuSugorokuConst.GetSquareNumber(NowFocusSquare + i);
            PlaySquareAnimAreaList.Add(No);
        }

        IsPlaySquareAnimation();
    }

    private void IsPlaySquareAnimation()
    {
        // As the focus advances, the square entering the far end of the window is opened and the
        // previous focus square is closed.
        int PlaySquare = MenuSugorokuConst.GetSquareNumber(NowFocusSquare + PlaySquareAnimArea);
        int CloseSquare = NowFocusSquareLog;

        SquareList[CloseSquare].IsPlayClose();
        SquareList[PlaySquare].IsPlayOpen();
    }

    public void EndAutoFocusAnimation(int _focusSquare)
    {
        // Negative indices are ignored.
        if (_focusSquare < 0 || SquareList.Count < _focusSquare)
        {
            return;
        }

        // Both neighbours of the focused square are normalised through GetSquareNumber.
        int stopPrevSquareNumber = MenuSugorokuConst.GetSquareNumber(_focusSquare - 1);
        int stopNextSquareNumber = MenuSugorokuConst.GetSquareNumber(_focusSquare + 1);

        int logStopPrevSquare = StopPrevSquare;
        // A neighbour is opened only when it is outside the stay window; the previous neighbour is
        // closed unless it is still one of the new neighbours or lies in that window.
        if (CheckAnime(stopPrevSquareNumber))
        {
            StopPrevSquare = stopPrevSquareNumber;
            SquareList[StopPrevSquare].IsPlayOpen();
            if (logStopPrevSquare != -1 && SquareList.Count > logStopPrevSquare &&
                logStopPrevSquare != stopNextSquareNumber &&
                logStopPrevSquare != StopPrevSquare && CheckAnime(logStopPrevSquare))
            {
                SquareList[logStopPrevSquare].IsPlayClose();
            }
        }

        int logStopNextSquare = StopNextSquare;
        if (CheckAnime(stopNextSquareNumber))
        {
            StopNextSquare = stopNextSquareNumber;
            SquareList[StopNextSquare].IsPlayOpen();
            if (logStopNextSquare != -1 && SquareList.Count > logStopNextSquare &&
                logStopNextSquare != stopPrevSquareNumber &&
                logStopNextSquare != StopNextSquare && CheckAnime(logStopNextSquare))
            {
                SquareList[logStopNextSquare].IsPlayClose();
            }
        }

        // Closes the previous auto-focus square unless it is now a neighbour, then opens the new
        // focus.
        if (CheckAnime(_focusSquare))
        {
            if (PlayAutoFocusAnimationLog != -1 && SquareList.Count > PlayAutoFocusAnimationLog &&
                PlayAutoFocusAnimationLog != StopPrevSquare &&
                PlayAutoFocusAnimationLog != StopNextSquare)
            {
                SquareList[PlayAutoFocusAnimationLog].IsPlayClose();
            }
            SquareList[_focusSquare].IsPlayOpen();
            PlayAutoFocusAnimationLog = _focusSquare;
        }

        // Squares from earlier swipes are closed unless they are the focus, one of its neighbours
        // or in the stay window; the history is then collapsed onto the focus.
        if (CheckAnime(SwipeAnimeSquare, _focusSquare))
        {
            CloseAnime(SwipeAnimeSquare);
        }
        if (CheckAnime(SwipeAnimeSquareLog[0], _focusSquare))
        {
            CloseAnime(SwipeAnimeSquareLog[0]);
        }
        if (CheckAnime(SwipeAnimeSquareLog[1], _focusSquare))
        {
            CloseAnime(SwipeAnimeSquareLog[1]);
        }

        SwipeAnimeSquare = _focusSquare;
        SwipeAnimeSquareLog[0] = _focusSquare;
        SwipeAnimeSquareLog[1] = _focusSquare;
    }

    public void PlayAutoFocusAnimation(int _focusSquare)
    {
        if (_focusSquare < 0 || SquareList.Count < _focusSquare)
        {
            return;
        }

        // The previous auto-focus square is closed only when it lies outside the window of
        // PlaySquareAnimArea + 1 squares starting at NowStopSquare.
        if (PlayAutoFocusAnimationLog != _focusSquare && 0 <= PlayAutoFocusAnimationLog && PlayAutoFocusAnimationLog < SquareList.Count)
        {
            bool isActiveCancel = true;
            var no = NowStopSquare;
            for (int i = 0; i <= PlaySquareAnimArea; i++)
            {
                if (no == PlayAutoFocusAnimationLog)
                {
                    isActiveCancel = false;
                    break;
                }
                no++;
                if (MenuSugorokuConst.SquareMax < no)
                {
                    no -= MenuSugorokuConst.SquareMax;
                }
            }
            if (isActiveCancel)
            {
                SquareList[PlayAutoFocusAnimationLog].IsPlayClose();
            }
        }

        SquareList[_focusSquare].IsPlayOpen();
        PlayAutoFocusAnimationLog = _focusSquare;

        // Neighbour markers are cleared so the next EndAutoFocusAnimation has no earlier
        // neighbours to close.
        StopPrevSquare = -1;
        StopNextSquare = -1;
    }

    private bool CheckAnime(int _squareNumber, int _focusSquare = -1)
    {
        // With a focus given (not -1), the focus and its current neighbours are also protected.
        if (_focusSquare != -1)
        {
            if (StopPrevSquare == _squareNumber || StopNextSquare == _squareNumber || _squareNumber == _focusSquare)
            {
                return false;
            }
        }

        // Returns false for any square in the stay window of PlaySquareAnimArea + 1 squares from
        // stay_position, so callers never close or re-open those.
        int No = MainMenu.SugorokuData.sugoroku.stay_position;
        for (int i = 0; i <= PlaySquareAnimArea; i++)
        {
            if (SquareList.Count <= No)
            {
                No -= SquareList.Count;
            }
            if (No == _squareNumber)
            {
                return false;
            }
            No = MenuSugorokuConst.GetSquareNumber(No + 1);
        }

        return true;
    }

    public void OpenAnime(int _square)
    {
        if (_square < 0 || _square >= MenuSugorokuConst.SquareMax)
        {
            return;
        }

        // The swipe history shifts even when the square is protected and not opened, so it always
        // holds the last three requested squares.
        if (CheckAnime(_square))
        {
            SquareList[_square].IsPlayOpen();
        }
        SwipeAnimeSquareLog[1] = SwipeAnimeSquareLog[0];
        SwipeAnimeSquareLog[0] = SwipeAnimeSquare;
        SwipeAnimeSquare = _square;
    }

    /// <summary>
    /// Unlike OpenAnime, closing leaves the swipe history unchanged.
    /// </summary>
    public void CloseAnime(int _square)
    {
        if (_square < 0 || _square >= MenuSugorokuConst.SquareMax)
        {
            return;
        }

        if (CheckAnime(_square))
        {
            SquareList[_square].IsPlayClose();
        }
    }

    public void ResetAutoFocusAnimation()
    {
        if (PlayAutoFocusAnimationLog != MenuSugorokuConst.SquareMax && 0 <= PlayAutoFocusAnimationLog &&
            PlayAutoFocusAnimationLog < SquareList.Count)
        {
            bool isActiveCancel = true;
            // The auto-focus square is left open when it lies in the window last built from the
            // focus square.
            foreach (int no in PlaySquareAnimAreaList)
            {
                if (no == PlayAutoFocusAnimationLog)
                {
                    isActiveCancel = false;
                    break;
                }
            }
            if (isActiveCancel)
            {
                SquareList[PlayAutoFocusAnimationLog].IsPlayClose();
            }
        }

        PlayAutoFocusAnimationLog = -1;

        if (StopPrevSquare != -1 && SquareList.Count > StopPrevSquare)
        {
            SquareList[StopPrevSquare].IsPlayClose();
        }
        if (StopNextSquare != -1 && SquareList.Count > StopNextSquare)
        {
            SquareList[StopNextSquare].IsPlayClose();
        }

        // Swipe history returns to the stay square, as in Init.
        SwipeAnimeSquare = MainMenu.SugorokuData.sugoroku.stay_position;
        SwipeAnimeSquareLog[0] = MainMenu.SugorokuData.sugoroku.stay_position;
        SwipeAnimeSquareLog[1] = MainMenu.SugorokuData.sugoroku.stay_position;

        StopPrevSquare = -1;
        StopNextSquare = -1;
    }

    void ClearSquareList()
    {
        foreach (SugorokuSquare _SquareList in SquareList)
        {
            // Each square's object is destroyed before the list is emptied, and the stop and focus
            // indices return to 0.
            Destroy(_SquareList.Square);
        }
        SquareList.Clear();

        _NowStopSquare = 0;
        _NowFocusSquare = 0;
    }

    private void CreateSquare()
    {
        // The master record's sugoroku_squares must hold at least SquareMax entries; list index
        // matches square number.
        FFO_LocalMaster.sugorokusItem sugoroku = LocalMasterDataManager.GetSugorokus(MainMenu.SugorokuData.current_sugoroku_id);

        ClearSquareList();
        for (int squareNumber = 0; squareNumber < MenuSugorokuConst.SquareMax; ++squareNumber)
        {
            GameObject tmpGmObj = GetSquareGmObj(sugoroku.sugoroku_squares[squareNumber].square_kind, sugoroku.sugoroku_squares[squareNumber].square_kind_id);
            GameObject square_gm = FFO.Instantiate<GameObject>(tmpGmObj);
            SugorokuSquare squareObj = new SugorokuSquare(square_gm, squareNumber);
            squareObj.SetActive(true);
            SquareList.Add(squareObj);
        }
    }

    private void SetRadius()
    {
        // Records the radius the current positions were built with.
        MapRadiusLog = MapRadius;

        int squareNumber = 0;
        foreach (SugorokuSquare m_Square in SquareList)
        {
            Vector3 position = GetSquarePosition(squareNumber);
            m_Square.Square.transform.localPosition = position;
            squareNumber++;
        }

        squareNumber = 0;
        // Transform.Rotate is relative, so each call to SetRadius adds the correction again
        // instead of replacing it.
        foreach (SugorokuSquare m_Square in SquareList)
        {
            m_Square.Square.transform.Rotate(GetCorrectionSquareRotate(squareNumber));
            squareNumber++;
        }
    }

    /// <summary>
    /// Square n sits at n * 360 / SquareMax degrees from +X toward +Z; with 4 squares, square 1 is
    /// at (0, 0, MapRadius). The maths is done in double and cast to float.
    /// </summary>
    public Vector3 GetSquarePosition(int _squareNumber)
    {
        Vector3 position = Vector3.zero;

        position.x = (float)(MapRadius * System.Math.Cos(System.Math.PI / 180 * (360d / MenuSugorokuConst.SquareMax) * _squareNumber));
        position.z = (float)(MapRadius * System.Math.Sin(System.Math.PI / 180 * (360d / MenuSugorokuConst.SquareMax) * _squareNumber));

        return position;
    }
    public void SetSquareScale(Vector3 _scale)
    {
        foreach (SugorokuSquare m_Square in SquareList)
        {
            m_Square.SetScale(_scale);
        }
    }

    public void SetSquareRotate(Vector3 _rotate)
    {
        foreach (SugorokuSquare m_Square in SquareList)
        {
            m_Square.SetRotate(_rotate);
        }
    }

    public void AddSquareRotate(Vector3 _rotate)
    {
        foreach (SugorokuSquare m_Square in SquareList)
        {
            m_Square.AddRotate(_rotate);
        }
    }
    public void SetSetSquareParentPosition(Vector3 _position)
    {
        Transform parent = SquareParentObject.transform;
        // MapOffsetPosition is added to the requested position; both parent setters zero it.
        Vector3 position = _position + MapOffsetPosition;
        parent.localPosition = position;
    }

    public void SetSetSquareParentScale(Vector3 _scale)
    {
        Transform parent = SquareParentObject.transform;
        parent.localScale = _scale;
    }

    public void AddRotateObjectList(Transform obj)
    {
        // Replaces any earlier transform; only one is held.
        RotateObject = obj;

        // Applies ScrollCnt from CreateSugorokuMap so the board starts turned to the stay square.
        InitFocus(RotateObject.localRotation.eulerAngles, ScrollCnt);
    }

    public void SetAngleLog()
    {
        MapInitRotate = RotateObject.eulerAngles;
    }

    public void SetMoveSquare(int _stopPosition, int _movePosition)
    {
        // Same forward, wrapping count as in StartScroll.
        if (_stopPosition <= _movePosition)
        {
            MoveSquareNumber = _movePosition - _stopPosition;
        }
        else
        {
            MoveSquareNumber = _movePosition + (MenuSugorokuConst.SquareMax - _stopPosition);
        }
    }

    public void InitFocus(Vector3 _rotate, float _angle)
    {
        float ang = GetAngleVector2XZ(SquareArgsDistance, SquareArsgDistance);

        Vector3 rotate = _rotate;
        // Adds _angle to the current yaw instead of setting it.
        rotate.y += _angle;
        RotateObject.localRotation = Quaternion.Euler(rotate);

        // Transform.Find returns null when the child is missing, and the next line then throws.
        Transform SugoMap = RotateObject.Find("SugorokuMap");
        SugoMap.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        // Resets the counters and marks the board as stopped.
        MoveSquareNumberLog = 0;
        MoveSquareNumber = 0;
        IsSquareMove = false;
    }

    public void SetFocus(Vector3 _rotate, float _angle)
    {
        // The arguments are not used; this only resets the child's yaw and clears the move flag.
        Transform SugoMap = RotateObject.Find("SugorokuMap");
        SugoMap.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        IsSquareMove = false;
    }

    public bool SkipEvent()
    {
        // Returns false and leaves the scroll untouched while SkipFlag is set.
        if (SkipFlag)
        {
            return false;
        }
        SkipFlag = true;

        // Unlike the natural end in MoveSquareScroll, this path does not invoke MoveEndCallBack.
        EndScrollSquare();
        return true;
    }

    public void OnDestroy()
    {
        RotateObject = null;
    }
}
