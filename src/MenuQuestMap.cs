/*
 * Draws the quest map for one area. It has a scrolling background whose RawImage UV window follows
 * the ScrollRect content, point objects for quests, and dotted lines between adjacent points, with
 * an optional reveal animation for newly opened quests. Area layout (background name, map size)
 * comes from MainMenu.QuestLocalData, which Start requests if absent and LoadBackImage reads.
 * RouteSearch finds a path over the points' Adjacent links for MenuQuestMapController, sharing
 * WorkRoute as scratch space with IsLeadRoute and GetWorkRouteLength. StartMap plays the opening
 * zoom, then hands over to the controller's marker drop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NORVIRIX;

public class MenuQuestMap : MonoBehaviour
{
    /// <summary>
    /// Timing for line reveals. The scroll pan and first dot wait OffsetAnimeTime, each further dot
    /// waits SpaceAnimeTime more, and each dot scales in over ShowAnimeTime.
    /// </summary>
    const float OffsetAnimeTime = 1f;
    const float SpaceAnimeTime = 0.2f;
    const float ShowAnimeTime = 0.2f;

    [SerializeField]
    GameObject BasePoint;
    [SerializeField]
    GameObject BaseLinePoint;
    [SerializeField]
    GameObject BaseLine;
    [SerializeField]
    Transform MapPointParent;
    [SerializeField]
    Transform MapLineParent;
    [SerializeField]
    GameObject PointView;

    [SerializeField]
    MenuQuestMapController Controller;
    [SerializeField]
    UnityEngine.UI.RawImage MapImage;

    [SerializeField]
    float MapOffset = 0.5f;
    [SerializeField]
    float HideScale = 1.5f;

    [SerializeField]
    UnityEngine.UI.ScrollRect ScrollRect;

    [SerializeField]
    CanvasGroup CanvasGroup;

    /// <summary>
    /// Content position at the last OnValueChanged. The difference between it and the current
    /// position drives the background UV shift.
    /// </summary>
    Vector3 PrevScrollContectPos;

    List<MenuQuestMapPoint> _PointList = new List<MenuQuestMapPoint>();
    public List<MenuQuestMapPoint> PointList
    {
        get { return _PointList; }
    }
    /// <summary>
    /// Scratch list shared by RouteSearch, IsLeadRoute and GetWorkRouteLength. IsLeadRoute treats
    /// its contents as already visited, so callers clear or prefill it first.
    /// </summary>
    List<MenuQuestMapPoint> WorkRoute = new List<MenuQuestMapPoint>();

    /// <summary>
    /// Line objects owned by this map, destroyed when CreateLine rebuilds them and in Clear.
    /// </summary>
    List<GameObject> LineList = new List<GameObject>();

    RectTransform ScrollTrans;

    bool isInitialized = false;

    bool _IsTouch = true;
    public bool IsTouch
    {
        get { return _IsTouch; }
        set
        {
            _IsTouch = value;
            // Raycasts reach the map only when touch is allowed and no scripted move is in
            // progress, because IsScrollRay is the AND of both flags.
            IsScrollRay = _IsTouch && _IsMoveAnime;
        }
    }

    bool _IsMoveAnime = true;
    public bool IsMoveAnime
    {
        get { return _IsMoveAnime; }
        set
        {
            _IsMoveAnime = value;
            IsScrollRay = _IsTouch && _IsMoveAnime;
        }
    }

    public bool IsScrollRay
    {
        get { return CanvasGroup.blocksRaycasts; }
        set { CanvasGroup.blocksRaycasts = value; }
    }

    /// <summary>
    /// Starts at 0, so a first LoadBackImage call for area 0 returns without loading anything.
    /// </summary>
    int AreaId { get; set; }

    public bool IsAnime { get; set; }

    public UnityEngine.UI.RawImage GetMapImage { get { return MapImage; } }

    public bool IsActive
    {
        set{
            gameObject.SetActive(value);
        }
    }

    public bool IsMapPoint
    {
        set
        {
            PointView.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Map data is requested here with a callback and nothing waits for it, so LoadBackImage relies
    /// on QuestLocalData being set by the time it runs.
    /// </summary>
    IEnumerator Start()
    {
        isInitialized = false;
        if (MainMenu.QuestLocalData == null)
        {
            AssetBundleManager.LoadQuestMap((_ret) =>
            {
                MainMenu.QuestLocalData = _ret;
            });
        }


        // The viewport width is forced to the screen width. That size later sets the UV window
        // width and the pan clamp range.
        ScrollTrans = ScrollRect.GetComponent<RectTransform>();
        Vector2 temp = ScrollTrans.sizeDelta;
        temp.x = MainMenu.ScreenSize.x;
        ScrollTrans.sizeDelta = temp;

        isInitialized = true;
        yield break;
    }

    void Update()
    {
        if (!isInitialized)
            return;
    }

    public Coroutine LoadBackImage(int _areaId)
    {
        return CoroutineManager.StartCR(LoadBackImageCR(_areaId));
    }

    IEnumerator LoadBackImageCR(int _areaId)
    {
        // Reloading the same area is skipped, leaving the texture, content size and scroll
        // position as they are.
        if (AreaId == _areaId)
            yield break;

        AreaId = _areaId;
        MenuQuestMapLocalMaster.AreaData master = MainMenu.QuestLocalData.AreaList.Find(
            (_ret) =>
            {
                return _ret.AreaID == _areaId;
            }
        );

        // An empty MapName keeps whatever texture the RawImage already has.
        if (master.MapName != string.Empty)
        {
            yield return AssetBundleManager.LoadQuestBackImage(master.MapName, (_ret) =>
            {
                MapImage.texture = _ret;
            });
        }

        // Waits one frame before resizing the content to the area's Size and scrolling back to the
        // origin.
        yield return null;

        ScrollRect.content.sizeDelta = master.Size;
        ScrollRect.content.localPosition = Vector3.zero;
        PrevScrollContectPos = Vector3.zero;

        // Covers a call that runs before Start has cached ScrollTrans.
        if (ScrollTrans == null)
        {
            ScrollTrans = ScrollRect.GetComponent<RectTransform>();
            Vector2 temp = ScrollTrans.sizeDelta;
            temp.x = MainMenu.ScreenSize.x;
            ScrollTrans.sizeDelta = temp;
        }

        // The UV window shows the viewport's share of the map, centred. A 1280-wide viewport over
        // a 2560-wide map gives width 0.5 and x 0.25. A zero size on an axis shows the whole
        // texture on that axis.
        Rect rect = MapImage.uvRect;
        rect.width = master.Size.x > 0f ? ScrollTrans.sizeDelta.x / master.Size.x : 1f;
        rect.height = master.Size.y > 0f ? ScrollTrans.sizeDelta.y / master.Size.y : 1f;
        rect.x = (1f - rect.width) * 0.5f;
        rect.y = (1f - rect.height) * 0.5f;
        MapImage.uvRect = rect;
    }

    /// <summary>
    /// Builds _shortestRoute as the points to visit after _start, ending with _goal, or just
    /// [_goal] when the two are equal. It first checks that the goal is reachable, then walks
    /// greedily. At each step it tries every neighbour not yet on the route that can still reach
    /// the goal, and takes the one with the smallest GetWorkRouteLength score. Returns false for a
    /// null end, an unreachable goal, a dead end (route cleared) or after 1000 steps.
    /// </summary>
    public bool RouteSearch(List<MenuQuestMapPoint> _shortestRoute,MenuQuestMapPoint _start, MenuQuestMapPoint _goal)
    {
        if (_start == null || _goal == null)
            return false;

        _shortestRoute.Clear();

        if (_start == _goal)
        {
            _shortestRoute.Add(_goal);
            return true;
        }

        WorkRoute.Clear();

        _shortestRoute.Add(_start);

        if (!IsLeadRoute(_start, _goal))
        {
            return false;
        }
        MenuQuestMapPoint Current = _start;

        for (int i = 0; i < 1000; i++)
        {
            MenuQuestMapPoint nextPoint = null;

            float length = 9999f;

            foreach (MenuQuestMapPoint point in Current.Adjacent)
            {
                // Skipping points already on the route keeps the walk from looping back.
                if(!_shortestRoute.Exists((data)=>{ return point == data; }))
                {
                    // Prefilling WorkRoute with the route so far stops IsLeadRoute from searching
                    // back through it. Afterwards WorkRoute holds the route followed by every
                    // point the search visited, in visit order, and the length of that polyline is
                    // the score.
                    WorkRoute.Clear();
                    foreach (MenuQuestMapPoint data in _shortestRoute)
                    {
                        WorkRoute.Add(data);
                    }
                    if (IsLeadRoute(point, _goal))
                    {
                        float workLen = GetWorkRouteLength();
                        // The nextPoint == null test lets the first reachable neighbour win even
                        // if its score is not below the 9999 starting value.
                        if (workLen < length || nextPoint == null)
                        {
                            length = workLen;
                            nextPoint = point;
                        }
                    }
                }
            }
            if (nextPoint == null)
            {
                _shortestRoute.Clear();
                return false;
            }

            Current = nextPoint;
            _shortestRoute.Add(nextPoint);
            if (nextPoint == _goal)
            {
                // The start is dropped so the controller consumes the list from index 0 as the
                // next hops after the point it already targets.
                _shortestRoute.Remove(_start);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Depth-first search over Adjacent that returns true as soon as _goal is met. Each point it
    /// enters is appended to WorkRoute, which is never cleared here. WorkRoute therefore doubles as
    /// the visited set and stays filled after the call.
    /// </summary>
    bool IsLeadRoute(MenuQuestMapPoint _start, MenuQuestMapPoint _goal)
    {
        if (_start == _goal)
            return true;

        WorkRoute.Add(_start);

        foreach(MenuQuestMapPoint point in _start.Adjacent)
        {
            MenuQuestMapPoint nextPoint = point;
            if (!WorkRoute.Exists((point2) => { return nextPoint == point2; }))
            {
                bool ret = IsLeadRoute(nextPoint, _goal);
                if (ret)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sums straight-line distances between consecutive WorkRoute entries in local space, giving 0
    /// for fewer than two entries.
    /// </summary>
    float GetWorkRouteLength()
    {
        float length = 0f;
        MenuQuestMapPoint prev = null;

        foreach(MenuQuestMapPoint point in WorkRoute)
        {
            if(prev!=null)
            {
                Vector3 temp = prev.transform.localPosition - point.transform.localPosition;
                length = length + temp.magnitude;
            }
            prev = point;
        }
        return length;
    }

    /// <summary>
    /// Instantiates BasePoint under MapPointParent at _pos with reset rotation and scale, links it
    /// back to this map and appends it to PointList. List order is therefore creation order, which
    /// the controller's index-based calls use.
    /// </summary>
    public MenuQuestMapPoint CreatePoint(Vector2 _pos)
    {
        GameObject obj = FFO.Instantiate<GameObject>(BasePoint);
        obj.SetActive(true);
        obj.transform.SetParent(MapPointParent);
        obj.transform.localPosition = _pos;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;

        MenuQuestMapPoint point = obj.GetComponent<MenuQuestMapPoint>();
        point.QuestMap = this;
        PointList.Add(point);
        return point;
    }

    /// <summary>
    /// Rebuilds every line between adjacent points and returns the longest reveal time among the
    /// animated lines. With _prevQuestArchetypes null, nothing animates and 0 is returned.
    /// </summary>
    public float CreateLine(FFOAPI.QuestListReturn.QuestArchetypes[] _prevQuestArchetypes)
    {
        float delay = 0f;

        foreach (GameObject obj in LineList)
        {
            Destroy(obj);
        }
        LineList.Clear();

        foreach (MenuQuestMapPoint point in PointList)
        {
            foreach (MenuQuestMapPoint adjacent in point.Adjacent)
            {
                // Comparing IDs draws each linked pair once, from the lower-ID side.
                if (point.ID < adjacent.ID)
                {
                    if (_prevQuestArchetypes != null)
                    {
                        // If the adjacent quest was not in the previous list it is new, so the
                        // line runs toward it and animates. Otherwise the line runs from adjacent
                        // to point and animates only when point itself is new.
                        FFOAPI.QuestListReturn.QuestArchetypes prev = System.Array.Find(_prevQuestArchetypes, (_quest) => { return _quest.quest_archetype_id == adjacent.ID; });
                        if (prev == null)
                        {
                            delay = Mathf.Max(delay, CreateLine(point, adjacent, true));
                        }
                        else
                        {
                            prev = System.Array.Find(_prevQuestArchetypes, (_quest) => { return _quest.quest_archetype_id == point.ID; });
                            delay = Mathf.Max(delay, CreateLine(adjacent, point, prev == null));
                        }
                    }
                    else
                        CreateLine(point, adjacent, false);
                }
            }
        }
        return delay;
    }

    /// <summary>
    /// Places a line object at _point1, turned toward _point2 and stretched to their distance, and
    /// fills it with dots every 50 units. Returns num * SpaceAnimeTime + OffsetAnimeTime, the time
    /// the end point appears. For example, three dots leave num at 4, giving 1.8 s.
    /// </summary>
    float CreateLine(MenuQuestMapPoint _point1, MenuQuestMapPoint _point2, bool _anime)
    {
        GameObject obj = FFO.Instantiate<GameObject>(BaseLine);
        obj.SetActive(true);
        RectTransform trans = obj.GetComponent<RectTransform>();

        trans.SetParent(MapLineParent, false);

        Vector3 vec = _point2.transform.localPosition - _point1.transform.localPosition;
        float length = vec.magnitude;

        // Centres the dots on the line. For length 230, split is 4 and offset 15, so dots go at
        // 65, 115 and 165 while pos stays at or below 180. A line shorter than 100 gets no dots.
        int split = (int)(length / 50);
        float offset = (length - split * 50) * 0.5f;

        Vector2 size = trans.sizeDelta;
        size.y = length;
        trans.sizeDelta = size;

        // Dots get the inverse rotation so they keep their own orientation while the line is
        // rotated.
        Quaternion rot = Quaternion.FromToRotation(Vector3.up, vec);
        Quaternion invRot = Quaternion.Inverse(rot);

        int num = 1;

        if (_anime)
        {
            TweenPos mapTween = ScrollRect.content.GetComponent<TweenPos>();
            // num is still 1 here, so the scroll pan waits 1.2 s.
            mapTween.delay = num * SpaceAnimeTime + OffsetAnimeTime;
        }

        for (float pos = 50f+offset; pos <= length-50f; pos = pos + 50f)
        {
            GameObject obj1 = FFO.Instantiate<GameObject>(BaseLinePoint);
            obj1.SetActive(true);
            RectTransform temp = obj1.GetComponent<RectTransform>();
            temp.SetParent(trans, false);
            temp.localPosition = Vector3.up * pos;
            temp.localRotation = invRot;

            // Each dot starts at zero scale and pops in SpaceAnimeTime after the previous one.
            if (_anime)
            {
                temp.localScale = Vector3.zero;

                TweenScale anime = obj1.GetComponent<TweenScale>();
                anime.delay = num * SpaceAnimeTime + OffsetAnimeTime;
                anime.duration = ShowAnimeTime;
                anime.Play();

                num += 1;
            }
        }
        if(_anime)
        {
            // num ends one above the dot count, so the dot sound plays once more than there are
            // dots.
            StartCoroutine(StartSetLineSE(num));
        }

        if(_anime)
        {
            _point2.PlayAnime(num * SpaceAnimeTime + OffsetAnimeTime);

            AudioController.Play("Map_NewQuest_Appear", 1f, num *SpaceAnimeTime + OffsetAnimeTime, 0f);

            // With IsMoveAnime false, raycasts are blocked while the content jumps to _point1.
            // Zeroing PrevScrollContectPos makes OnValueChanged shift the background UV by the
            // whole offset from the origin.
            IsMoveAnime = false;
            PrevScrollContectPos = Vector3.zero;
            ScrollRect.content.localPosition = -_point1.transform.localPosition;

            OnValueChanged();

            IsMoveAnime = true;
            TweenPos mapTween = ScrollRect.content.GetComponent<TweenPos>();
            // Half the excess of content over viewport is how far the content can sit from centre.
            // Both tween ends are clamped to it so the pan never shows past the map edge.
            Vector2 range = (ScrollRect.content.sizeDelta - ScrollTrans.sizeDelta) * 0.5f;

            mapTween.to = -_point2.transform.localPosition;
            mapTween.from = -_point1.transform.localPosition;

            mapTween.to.x = Mathf.Max(-range.x, mapTween.to.x);
            mapTween.to.x = Mathf.Min(range.x, mapTween.to.x);
            mapTween.to.y = Mathf.Max(-range.y, mapTween.to.y);
            mapTween.to.y = Mathf.Min(range.y, mapTween.to.y);

            mapTween.from.x = Mathf.Max(-range.x, mapTween.from.x);
            mapTween.from.x = Mathf.Min(range.x, mapTween.from.x);
            mapTween.from.y = Mathf.Max(-range.y, mapTween.from.y);
            mapTween.from.y = Mathf.Min(range.y, mapTween.from.y);

            mapTween.duration = OffsetAnimeTime;
            mapTween.Play();
        }

        obj.transform.localRotation = rot;
        obj.transform.localPosition = _point1.transform.localPosition;
        LineList.Add(obj);
        return num * SpaceAnimeTime + OffsetAnimeTime;
    }

    /// <summary>
    /// Plays the dot sound every SpaceAnimeTime after the initial OffsetAnimeTime, in step with the
    /// dot pops.
    /// </summary>
    IEnumerator StartSetLineSE(int _lineNum)
    {
        yield return new WaitForSeconds(OffsetAnimeTime);
        for (int i = 0; i < _lineNum; i++)
        {
            AudioController.Play("Map_NewRoadDot_Appear");
            yield return new WaitForSeconds(SpaceAnimeTime);
        }
    }

    /// <summary>
    /// Removes every line and every child of MapPointParent, not only the entries of PointList, and
    /// resets the route scratch list.
    /// </summary>
    public void Clear()
    {
        foreach (GameObject obj in LineList)
        {
            Destroy(obj);
        }

        LineList.Clear();

        List<GameObject> vanishObj = new List<GameObject>();

        foreach (Transform obj in MapPointParent)
        {
            vanishObj.Add(obj.gameObject);
        }

        PointList.Clear();

        foreach (GameObject obj in vanishObj)
        {
            Destroy(obj);
        }

        WorkRoute.Clear();

    }

    public Coroutine StartMap(float _ShowPointTime, System.Action _endCallBack)
    {
        return StartCoroutine(StartMapCR(_ShowPointTime, _endCallBack));
    }

    /// <summary>
    /// Runs once; later calls, with IsAnime already true, just invoke the callback. The first run
    /// waits until GlobalFade reports a fade, then zooms the background from HideScale to normal
    /// over 0.5 s with points hidden and input blocked, and shows the points. It keeps the marker
    /// hidden for _ShowPointTime, then starts the marker drop, which calls _endCallBack when its
    /// tween ends.
    /// </summary>
    IEnumerator StartMapCR(float _ShowPointTime, System.Action _endCallBack)
    {
        if (!IsAnime)
        {
            MenuQuestMapLocalMaster.AreaData master = MainMenu.QuestLocalData.AreaList.Find((_ret) => { return _ret.AreaID == AreaId; });

            // Waits for a fade to start, not to finish.
            while (!GlobalFade.IsFading)
            {
                yield return null;
            }

            IsAnime = true;

            PointView.SetActive(false);
            OnValueChanged();

            IsMoveAnime = false;
            Rect toMapRect = MapImage.uvRect;
            Rect fromMapRect = MapImage.uvRect;

            // With HideScale 1.5 the starting window spans 1.5 times the texture per axis, so the
            // map starts zoomed out and zooms in.
            toMapRect = GetRectScale(toMapRect, 1f);
            fromMapRect = GetRectScale(fromMapRect, HideScale);

            var mapRect = new Rect();
            yield return StartCoroutine(Fade.FloatFade((f) =>
            {
                mapRect.position = Fade.Lerp(fromMapRect.position, toMapRect.position, f, Easing.Linear);
                mapRect.size = Fade.Lerp(fromMapRect.size, toMapRect.size, f, Easing.Linear);
                MapImage.uvRect = mapRect;
            }, 0.5f, true));
            MapImage.uvRect = toMapRect;

            PointView.SetActive(true);

            Controller.IsActive = false;

            yield return new WaitForSeconds(_ShowPointTime);

            Controller.IsActive = true;

            Controller.StartPlayer(_endCallBack);

            IsMoveAnime = true;
        }
        else if (_endCallBack != null)
        {
            _endCallBack();
        }
        yield return null;
    }

    /// <summary>
    /// Shifts the UV window by _speed measured in window sizes, so 0.1 moves it a tenth of its own
    /// width.
    /// </summary>
    void ImageMove(UnityEngine.UI.RawImage _image, Vector2 _speed)
    {
        Rect rect = _image.uvRect;
        rect.x += _speed.x * rect.width;
        rect.y += _speed.y * rect.height;
        _image.uvRect = rect;
    }

    public void ChangeDifficult(MenuEnums.QUEST_DIFFICULTY _difficult)
    {
        foreach (MenuQuestMapPoint point in PointList)
        {
            point.SetDefficult(_difficult);
        }
    }

    /// <summary>
    /// Scales the rect about its centre. Width 0.5 at x 0.25 scaled by 1.5 becomes width 0.75 at x
    /// 0.125.
    /// </summary>
    Rect GetRectScale(Rect _rect, float _scale)
    {
        Vector2 offset = _rect.size * _scale - _rect.size;
        _rect.size = _rect.size * _scale;
        _rect.position = _rect.position - offset * 0.5f;

        return _rect;
    }

    /// <summary>
    /// Centres the view on _pos clamped to the scroll range. Content 2560 wide in a 1280 viewport
    /// allows x from -640 to 640, so 900 becomes 640 and the content moves to -640.
    /// </summary>
    public void SetCenter(Vector3 _pos)
    {
        Vector2 range = (ScrollRect.content.sizeDelta - ScrollTrans.sizeDelta) * 0.5f;

        _pos.x = Mathf.Max(-range.x, _pos.x);
        _pos.x = Mathf.Min(range.x, _pos.x);
        _pos.y = Mathf.Max(-range.y, _pos.y);
        _pos.y = Mathf.Min(range.y, _pos.y);

        // ScrollRect is switched off around the jump, and the background is resynced before it is
        // switched back on.
        ScrollRect.enabled = false;
        ScrollRect.content.localPosition = -_pos;
        OnValueChanged();
        ScrollRect.enabled = true;
    }

    /// <summary>
    /// Keeps the background in step with the content by turning the movement since the last call,
    /// divided by the viewport size, into a UV shift. Moving the content 128 left in a 1280
    /// viewport gives 0.1, and with a UV width of 0.5 the window moves 0.05 right.
    /// </summary>
    public void OnValueChanged()
    {
        Vector3 pos = PrevScrollContectPos - ScrollRect.content.localPosition;
        Vector2 vec;
        vec.x = pos.x / ScrollTrans.sizeDelta.x;
        vec.y = pos.y / ScrollTrans.sizeDelta.y;

        ImageMove(MapImage, vec);

        PrevScrollContectPos = ScrollRect.content.localPosition;
    }
}
