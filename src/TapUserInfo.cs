/*
 * Shows a floating experience panel while the pointer is held on this object. OnPointerDown and
 * OnPointerUp switch isTouch. While isTouch is set, Update raycasts from mainCamera through the
 * mouse position each frame. A hit on this object's own 3D collider moves the panel next to the
 * hit point and shows it, and any other result hides it. UserExpInfoMove also flips the panel's
 * pivot near the edges of ScreenSize, so the panel opens toward the middle. SetUserExpInfo fills
 * in the two numbers separately.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TapUserInfo : MonoBehaviour, IPointerDownHandler,IPointerUpHandler
{
    [SerializeField] Camera mainCamera;

    [SerializeField] Text GetExpNumText = null;
    [SerializeField] Text RankUPTextExpText = null;
    [SerializeField] GameObject UserExpInfoObj = null;
    [SerializeField] RectTransform ScreenSize = null;

    bool isTouch;
    float PreTouchVecX;
    float TouchVecX;

    RectTransform _UserExpInfoRectTrans;
    /// <summary>
    /// The RectTransform is looked up on first use and then cached.
    /// </summary>
    RectTransform UserExpInfoRectTrans
    {
        get
        {
            if(_UserExpInfoRectTrans == null)
            {
                _UserExpInfoRectTrans = UserExpInfoObj.GetComponent<RectTransform>();
            }
            return _UserExpInfoRectTrans;
        }
    }

    /// <summary>
    /// A pivot with x = 1 anchors the panel's right edge so it grows leftward, and x = 0 makes it
    /// grow rightward.
    /// </summary>
    readonly Vector2 UserExpInfoLeftPivot = new Vector2(1f, 0.5f);
    readonly Vector2 UserExpInfoRightPivot = new Vector2(0f, 0.5f);

    RaycastHit hit = new RaycastHit();

    void Start ()
    {
	}

	void Update () 
    {
        if (isTouch)
        {
            TouchRayCast();
        }
    }
    //仮に押したら線形で動く
    private void MoveUserExpInfo()
    {
        UserExpInfoObj.transform.Translate(Vector3.left * TouchVecX * 350f * Time.unscaledDeltaTime);
    }
    public void SetUserExpInfo(int _exp, int _rank_up_exp)
    {
        GetExpNumText.text = _exp.ToString();
        // The second text shows the experience still needed; for example, exp 120 with a rank-up
        // of 200 shows 80.
        RankUPTextExpText.text = (_rank_up_exp - _exp).ToString();
    }

    private void TouchRayCast()
    {
        if (Input.GetMouseButton(0))
        {
            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                // This check needs a 3D collider on this object, because the hit only counts when
                // it lands on this object itself.
                if (hit.collider.gameObject == gameObject)
                {
                    UserExpInfoMove(hit.point);
                    UserExpInfoObj.SetActive(true);
                }
                else
                {
                    UserExpInfoObj.SetActive(false);
                }
            }
            else
            {
                UserExpInfoObj.SetActive(false);
            }
        }
    }

    void flickAtX()
    {
        if (PreTouchVecX == 0)
        {
            PreTouchVecX = ScreenRatioTouchPosAtX(Input.mousePosition.x);
        }
        else
        {
            TouchVecX = PreTouchVecX - ScreenRatioTouchPosAtX(Input.mousePosition.x);
            PreTouchVecX = ScreenRatioTouchPosAtX(Input.mousePosition.x);
        }
    }

    float ScreenRatioTouchPosAtX(float touchPosx)
    {
        float sRatio = touchPosx / Screen.width;

        return sRatio;
    }

    private void UserExpInfoMove(Vector2 hitPoint)
    {
        Vector2 movPos = hitPoint;
        // Only x follows the hit point, and y is pinned to 4.55 world units so the panel stays on
        // one row.
        movPos.Set(movPos.x, 4.55f);

        UserExpInfoRectTrans.position = movPos;


        if (UserExpInfoRectTrans.pivot.x > 0.5f)
        {
            // The panel is pushed 80 local units away from the touch, toward the side it opens on.
            UserExpInfoRectTrans.localPosition += Vector3.left * 80.0f;
        }
        else
        {
            UserExpInfoRectTrans.localPosition += Vector3.right * 80.0f;
        }


        // With a ScreenSize width of 1000 (half is 500), an x of 300 plus a width of 250 gives
        // 550, which is over 500, so the pivot switches to the left. The new pivot only affects
        // the offset on the next call. If both checks pass, the second one wins.
        if (UserExpInfoRectTrans.anchoredPosition.x + UserExpInfoRectTrans.sizeDelta.x > ScreenSize.sizeDelta.x * 0.5f)
        {
            UserExpInfoRectTrans.pivot = UserExpInfoLeftPivot;
        }
        if (UserExpInfoRectTrans.anchoredPosition.x - UserExpInfoRectTrans.sizeDelta.x < -ScreenSize.sizeDelta.x*0.5f)
        {
            UserExpInfoRectTrans.pivot = UserExpInfoRightPivot;
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isTouch = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isTouch = false;
        // Letting go hides the panel and stops the per-frame raycast.
        UserExpInfoObj.SetActive(false);
    }
}
