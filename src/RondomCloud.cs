/*
 * Moves a cloud image rightward across its area and turns it off once it has passed. Start picks a
 * random height and a speed of one or two units per frame, and places the cloud one and a half
 * widths left of its anchor. Update then steps it until CheckMoveTerminate deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class RondomCloud : MonoBehaviour {

	RondomCloud.MoveDirList MoveState;
	public enum MoveDirList{
		NONE,
		X,
		Y,
		XY
	}

	[SerializeField]
	RectTransform RectTrans;

	bool _IsActiveAutoMove;

	public bool	IsActiveAutoMove
	{
		get { return _IsActiveAutoMove; }
		set { _IsActiveAutoMove = value; }
	}
	Vector3 _AutoMoveSpeed;
	public Vector3 AutoMoveSpeed {
		get { return _AutoMoveSpeed; }
		set { _AutoMoveSpeed = value; }
	}

	[SerializeField]
	Vector2	RandomInitPosition;
	Vector3 _MaxMoveArea;
	public Vector3 MaxMoveArea {
		get { return _MaxMoveArea; }
	}

	bool _IsMoveTerminate;
	public bool IsMoveTerminate {
		get { return _IsMoveTerminate; }
	}

	int RandomCnt;

	void AutoMove()
	{
		if (!isInitialized)
			return;

		if (CheckMoveTerminate ())
			return;

		// Speed is added once per frame, not scaled by frame time.
		base.gameObject.transform.localPosition += AutoMoveSpeed;
	}

	bool CheckMoveTerminate()
	{
		if (!isInitialized)
			return false;
		
		if (IsMoveTerminate)
			return true;

		Vector2 anchor = Vector2.zero;
		anchor = RectTrans.anchoredPosition;

		// The cloud stops 1.5 widths right of its anchor, mirroring the start, so a 200-wide cloud
		// runs from x -300 to 300.
		if (anchor.x >= RectTrans.sizeDelta.x * 1.5f) {
			if( this.gameObject.activeSelf )
				this.gameObject.SetActive (false);
			_IsMoveTerminate = true;
			return true;
		}
		return false;
	}

	void SetRandomStartPosition()
	{
		Vector2 anchor = RectTrans.anchoredPosition;
		// Adding the rising counter to TickCount gives two generators made in the same tick
		// different seeds.
		var rand = new System.Random ( System.Environment.TickCount + RandomCnt++ );
		anchor.x = RectTrans.sizeDelta.x * -1.0f - (RectTrans.sizeDelta.x/2.0f);
		// Next excludes its upper bound and throws if RandomInitPosition.x exceeds .y; the result
		// is negated, so the cloud starts below its anchor.
		anchor.y = rand.Next ( (int)RandomInitPosition.x, (int)RandomInitPosition.y) * -1;

		RectTrans.anchoredPosition = anchor;
	}

	void SetRandomMoveSpeed()
	{
		Vector3 speed = Vector3.zero;
		var rand = new System.Random ( System.Environment.TickCount + RandomCnt++ );
		speed.x = rand.Next ( 1, 3 );
		AutoMoveSpeed = speed;
	}


	#region Unity lifecycle

	bool isInitialized;

	void Start()
	{
		RandomCnt = 0;
		MoveState = MoveDirList.X;
		SetRandomStartPosition ();
		SetRandomMoveSpeed ();
		IsActiveAutoMove = true;

		this.isInitialized = true;
	}

	void Update()
	{
		if( this.isInitialized == false )
			return;

		if (IsMoveTerminate)
			return;
		
		AutoMove ();

	}

	#endregion
}
