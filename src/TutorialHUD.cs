/*
 * Drives the tutorial overlay: callers show text in one of two windows, a plain one and a mission
 * one, point at things with fixed sets of direction indicators and target markers, and learn about
 * taps through a callback. A touch collider is switched on or off with each message; tapping it
 * hides it and passes the id of the last message shown to the callback set through
 * SetTextTouchCallBack. A non-zero wait time makes taps be ignored until the WaitCR coroutine
 * clears WaitFlag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class TutorialHUD : MonoBehaviour
{
	#region SerializeField
	[SerializeField] GameObject TouchCollider;
	[SerializeField] GameObject TextWindowParent;
	[SerializeField] GameObject MissionTextWindow;
	[SerializeField] Text WindowText;
	[SerializeField] Text MissionWindowText;
	[SerializeField] Image MissionUnitImage;
	[SerializeField] Image UnitImage;
	[SerializeField] TutorialDirectionIndicator[] DirectionIndicators;
	/// <summary>
	/// Indexed by the unit number passed to SetText and SetMissionText; entry 0 is never read
	/// because 0 hides the icon.
	/// </summary>
	[SerializeField] Sprite[] UnitIcons;

	[SerializeField] TutorialTargetMaker[] TargetMakeies;

	

	[SerializeField] GameObject UnitArrow;
	public bool UnitArrowActive {
		get {
			return UnitArrow.activeSelf;
		}
		set {
			UnitArrow.SetActive(value);
		}
	}
	
	[SerializeField] GameObject AbilityArrow;
	public bool AbilityArrowActive {
		get {
			return AbilityArrow.activeSelf;
		}
		set {
			AbilityArrow.SetActive(value);
		}
	}
	
	#endregion

	#region Public members
	#endregion

	#region Private members

	/// <summary>
	/// Id of the most recent non-empty message from either window; both setters overwrite it and
	/// the tap callback receives it.
	/// </summary>
	int CurrentTutorialID;
	Action<int> _TextTouchCallBack;
	public Action<int> SetTextTouchCallBack { set { _TextTouchCallBack = value; } }
	
	#endregion

	#region Private properties

	#endregion
	private bool WaitFlag = false;
	
	#region Public properties
	#endregion

	#region Unity methods

	private bool isInitialized = false;

	IEnumerator Start()
	{
		isInitialized = false;


		//------------ ゲーム開始に必須な処理


		// 初期化処理完了
		isInitialized = true;

		yield break;
	}

	void Update()
	{
		if( !isInitialized ) return;
	}
	#endregion


	#region Public methods
	public bool SetActivate { set { this.gameObject.SetActive( value ); } }
	
	public void SetMissionText( int _id, string _text, int _unitNum, bool _touch, float _waitTime = 0f ) {
		
		// The wait starts first so that taps during the delay are dropped by OnTapCollider.
		if( _waitTime != 0 ) StartCoroutine( WaitCR( _waitTime ) );
		
		TouchCollider.SetActive( _touch );
		
		// Empty text hides the window after the collider has already been set, so a caller can
		// block or accept taps with no text shown; the id keeps its previous value.
		if( _text == string.Empty ) { MissionTextWindow.SetActive( false ); return; }
		
		MissionTextWindow.SetActive( true );
		
		if( _unitNum == 0 ) {
			MissionUnitImage.gameObject.SetActive( false );
		} else {
			MissionUnitImage.gameObject.SetActive( true );
			// For example _unitNum 2 shows UnitIcons[2]; the number must be below
			// UnitIcons.Length.
			MissionUnitImage.sprite = UnitIcons[_unitNum];
		}
		
		MissionWindowText.text = _text;
		CurrentTutorialID = _id;
		
	}
	
	public void MissionWindowClose() {
		MissionTextWindow.SetActive( false );
		TouchCollider.SetActive( false );
		MissionWindowText.text = string.Empty;
	}
	
	
	public void SetText( int _id, string _text, int _unitNum, bool _touch, float _waitTime = 0f ) {
		
		if( _waitTime != 0 ) StartCoroutine( WaitCR( _waitTime ) );
		
		TouchCollider.SetActive( _touch );
		
		if( _text == string.Empty ) { TextWindowParent.SetActive( false ); return; }
		
		TextWindowParent.SetActive( true );
		
		if( _unitNum == 0 ) {
			UnitImage.gameObject.SetActive( false );
		} else {
			UnitImage.gameObject.SetActive( true );
			UnitImage.sprite = UnitIcons[_unitNum];
		}
		
		WindowText.text = _text;
		CurrentTutorialID = _id;
		
	}
	
	public void WindowClose() {
		TextWindowParent.SetActive( false );
		TouchCollider.SetActive( false );
		WindowText.text = string.Empty;
	}
	
	IEnumerator WaitCR( float _time ) {
		WaitFlag = true;
		yield return new WaitForSeconds( _time );
		WaitFlag = false;
	}
	
	
	// Direction
	public void SetDirection( Transform _target ) {
		// Takes the first inactive indicator and stops; when all are active the call does nothing.
		// RemoveDirection frees them all at once.
		foreach( var D in DirectionIndicators ) {
			if( !D.IsActive ) {
				D.Target = _target;
				D.IsActive = true;
				break;
			}
		}
	}
	public void SetDirection( Vector3 _targetPos ) {
		foreach( var D in DirectionIndicators ) {
			if( !D.IsActive ) {
				D.TargetPos = _targetPos;
				D.IsActive = true;
				break;
			}
		}
	}

	public void RemoveDirection() {
		
		foreach( var D in DirectionIndicators ) {
			D.Remove();
			D.IsActive = false;
		}
	}
	
	// Target
	public void SetTarget( Transform _target ) {
		foreach( var T in TargetMakeies ) {
			if( !T.IsActive ) {
				T.Target = _target;
				T.IsActive = true;
				return;
			}
		}
	}
	public void SetTarget( Vector3 _targetPos ) {
		foreach( var T in TargetMakeies ) {
			if( !T.IsActive ) {
				// The position form sets a fixed spot and leaves the marker's Target as it was.
				T.SetTargetPos( _targetPos );
				T.IsActive = true;
				return;
			}
		}
	}
	
	public void RemoveTarget() {
		
		foreach( var T in TargetMakeies ) {
			T.Remove();
			T.IsActive = false;
		}
	}


	// Callback
	public void OnTapCollider() {
		
		if( WaitFlag ) return;
		
		// The collider is hidden before the callback runs, so a callback that shows the next
		// message can switch it back on.
		TouchCollider.SetActive( false );
		
		if( _TextTouchCallBack != null ) {
			_TextTouchCallBack( CurrentTutorialID );
		}
		
	}

	public void OnTapDownCollider() {
		// 下のボタン押せないようにする
		InGameHUD.BlockFallBackSt();
	}
	
	#endregion

	#region Private methods

	#endregion

}
