/*
 * Moves the player marker across the quest map points. _NextPoint is the point the marker heads
 * toward each frame, at Speed units per second of unscaled time. ShortestRoute holds the further
 * points, filled by MenuQuestMap.RouteSearch and taken from the front each time the marker
 * arrives. StartPlayer plays the drop-in tween, and the listener added in Start calls the stored
 * callback when it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuQuestMapController : MonoBehaviour
{
    [SerializeField]
    MenuQuestMapPoint _NextPoint;

    [SerializeField]
    MenuQuestMap Map;

    [SerializeField]
    float Speed = 100f;
    List<MenuQuestMapPoint> ShortestRoute = new List<MenuQuestMapPoint>();

    [SerializeField]
    UnityEngine.UI.TweenPos TweenPos;

    System.Action EndCallBack;

    bool isInitialized = false;

    public MenuQuestMapPoint NextPoint
    {
        get { return _NextPoint; }
    }

    public bool IsActive
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    IEnumerator Start()
    {
        isInitialized = false;

        TweenPos.OnFinished.AddListener(EndTween);

        isInitialized = true;
        yield break;
    }

    void Update()
    {
        if (!isInitialized)
            return;

        UpdateMove();
    }

    public void StartPlayer(System.Action _endCallBack)
    {
        AudioController.Play("Map_QuestMaker_Fall");
        TweenPos.ResetToBeginning();
        TweenPos.PlayForward();
        EndCallBack = _endCallBack;
    }

    void EndTween()
    {
        if(EndCallBack != null)
        {
            EndCallBack();
        }
    }

    /// <summary>
    /// With no target yet, the tapped point becomes the target directly. Otherwise the route is
    /// searched from the current target, which the marker may not have reached yet.
    /// </summary>
    public void OnTapMove(GameObject _pointObj)
    {
        MenuQuestMapPoint point = _pointObj.GetComponent<MenuQuestMapPoint>();
        if (point == null)
            return;

        if (_NextPoint == null)
        {
            _NextPoint = point;
        }
        else
        {
            Map.RouteSearch(ShortestRoute, NextPoint, point);
        }
    }

    /// <summary>
    /// Index into Map.PointList, which follows CreatePoint order.
    /// </summary>
    public void OnTapMove(int _no)
    {
        if (_no >= Map.PointList.Count)
            return;
        MenuQuestMapPoint point = Map.PointList[_no];
        if (point == null)
            return;

        if (NextPoint == null)
        {
            _NextPoint = point;
        }
        else
        {
            Map.RouteSearch(ShortestRoute, NextPoint, point);
        }
    }

    public void SetPosition(GameObject _pointObj)
    {
        MenuQuestMapPoint point = _pointObj.GetComponent<MenuQuestMapPoint>();
        if (point == null)
            return;

        SetPosition(point);
    }

    public void SetPosition(int _no)
    {
        if (_no >= Map.PointList.Count)
            return;
        MenuQuestMapPoint point = Map.PointList[_no];
        if (point == null)
            return;

        SetPosition(point);
    }

    /// <summary>
    /// Jumps the marker onto the point and makes it the target, so UpdateMove holds still until a
    /// route is set.
    /// </summary>
    public void SetPosition(MenuQuestMapPoint _point)
    {
        _NextPoint = _point;
        transform.localPosition = NextPoint.transform.localPosition;
    }

    public void UpdateMove()
    {
        if (NextPoint != null)
        {
            Vector3 temp = NextPoint.transform.localPosition - transform.localPosition;

            // Snaps once the remaining distance is under one frame's step, so the marker never
            // overshoots. At Speed 100 and a 16 ms frame, that step is 1.6 units.
            if (temp.magnitude < Speed * Time.unscaledDeltaTime)
            {
                transform.localPosition = NextPoint.transform.localPosition;
                if (ShortestRoute.Count > 0)
                {
                    _NextPoint = ShortestRoute[0];
                    ShortestRoute.RemoveAt(0);
                }
            }
            else
            {
                temp = temp.normalized * Speed * Time.unscaledDeltaTime;

                transform.localPosition = transform.localPosition + temp;
            }
        }
    }
}
