/*
 * Moves a UI background decoration leftward every frame at a random speed, starting from a random
 * height half a width beyond its own width to the right. It switches itself off once it has
 * travelled one and a half widths past the left. Start picks the position and speed and only then
 * sets isInitialized; Update, AutoMove and AddPosition do nothing before that. After termination
 * the object is inactive and IsTerminate stays true, so later calls are ignored.
 */
using UnityEngine;
using System;

public class SugorokuBGRandomObject : MonoBehaviour 
{
    public enum MoveAreaState
    {
        None,
        X,
        Y,
        XY
    }

    [SerializeField] private Vector2 RandomPosition;
    private MoveAreaState MoveState;
    [SerializeField] private RectTransform RectTrans;
    private bool isInitialized = false;
    private bool _IsActiveAutoMove;
    public bool IsActiveAutoMove
    {
        get{ return _IsActiveAutoMove; }
        set{ _IsActiveAutoMove = value; }
    }

    private Vector3 _AutoMoveSpeed;
    public Vector3 AutoMoveSpeed
    {
        get{ return _AutoMoveSpeed; }
        set{ _AutoMoveSpeed = value; }
    }

    private Vector3 _MaxMoveArea;
    public Vector3 MaxMoveArea
    {
        get{ return _MaxMoveArea; }
    }

    /// <summary>
    /// Shared by all instances and bumped on each seeding, so objects seeded within the same
    /// Environment.TickCount value still get different sequences.
    /// </summary>
    private static int Seed;
    private bool _IsTerminate;
    public bool IsTerminate
    {
        get{ return _IsTerminate; }
    }

    private bool CheckTerminate()
    {
        if (!isInitialized)
            return false;

        if(IsTerminate == true)
            return true;

        Vector2 _pos = new Vector2();
        // A destroyed RectTransform makes this access throw MissingReferenceException, which
        // counts as terminated for this call but does not set _IsTerminate.
        try
        {
            _pos = RectTrans.anchoredPosition;
        }
        catch(MissingReferenceException _e)
        {
            Debug.Log(_e);
            return true;
        }
        // Off-screen threshold: with width 200 the object starts at x 300 and stops once x reaches
        // -300 or less.
        if (_pos.x <= RectTrans.sizeDelta.x * -1.5f)
        {
            if(gameObject.activeSelf == true) 
                gameObject.SetActive(false);
            _IsTerminate = true;
            return true;
        }
        return false;
    }

    private void AutoMove()
    {
        if (!isInitialized)
            return;

        if (CheckTerminate() == true)
            return;

        // Subtracts once per frame, so speed is per frame rather than per second; only x is
        // non-zero, giving leftward motion.
        gameObject.transform.localPosition -= AutoMoveSpeed;
    }

    public void AddPosition(Vector2 _addPos)
    {
        if (!isInitialized)
            return;

        if (CheckTerminate() == true)
            return;

        Vector2 _pos = RectTrans.anchoredPosition;
        _pos += _addPos;
        RectTrans.anchoredPosition = _pos;
    }

    private void SetRandomMoveSpeed()
    {
        Vector3 _speed = Vector3.zero;
        System.Random rand = new System.Random(Environment.TickCount + Seed++);
        // The upper bound of Next is exclusive, so the speed is 1 or 2.
        _speed.x = rand.Next(1, 3);
        AutoMoveSpeed = _speed;
    }
    
    private void SetRandomStartPosition()
    {
        Vector2 _pos = RectTrans.anchoredPosition;
        System.Random rand = new System.Random(Environment.TickCount + Seed++);
        _pos.x = (RectTrans.sizeDelta.x * 1f) + (RectTrans.sizeDelta.x / 2);
        // Next throws if RandomPosition.x exceeds RandomPosition.y. The draw is negated, so a
        // range of 0 to 100 puts y between 0 and -99.
        _pos.y = (rand.Next((int)RandomPosition.x, (int)RandomPosition.y)) * -1;
        RectTrans.anchoredPosition = _pos;
    }

	// Update is called once per frame
	void Update () 
    {
        if (!isInitialized)
            return;

        if(IsTerminate == true)
            return;
		
        AutoMove();
	}

    // Use this for initialization
    void Start()
    {
        IsActiveAutoMove = true;
        MoveState = MoveAreaState.X;
        SetRandomStartPosition();
        SetRandomMoveSpeed();
        isInitialized = true;    
    }
}
