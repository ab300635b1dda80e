/*
 * Shows one party slot with a unit's level, rarity stars, name and job icon, and turns taps, long
 * presses and drags into callbacks. SetUnit fills or empties the slot from master data and stores
 * the slot number that every callback reports back. Each frame Update runs TouchCheck, which
 * starts a gesture only when a mouse press raycasts onto this object and records the drag distance
 * on release. OnTapSelf reads that distance to drop taps after a downward drag. Collisions with a
 * SelectUnitView hand it ReleaseTouch, which raises RemoveUnitCallBack only while an overlap flag
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using NORVIRIX;
using System.Collections.Generic;


public class PartyItemUnitView : MonoBehaviour {
	//フォトン持ち物
	[SerializeField]
	Text Level;
	[SerializeField]
	RarityIcon RarityIcon;	//レア度
	[SerializeField]
	GameObject LevelParent;
	[SerializeField]
	CommonButton SelfButton;

	[SerializeField]
	Text	Name;
	[SerializeField]
	Image	JobIcon;

	//ボタン
	System.Action<FFOAPI.Unit,int> TapSelfCallback;
	/// <summary>
	/// Receives the unit and flag that SelectUnitView passes to ReleaseTouch, plus this slot's
	/// number; set through SetRemoveUnitCallBack.
	/// </summary>
	System.Action<FFOAPI.Unit,bool,int> RemoveUnitCallBack;
	System.Action<FFOAPI.Unit,int> LongPressCallBack;

	/// <summary>
	/// Stays -1 until SetUnit gives the slot its position; every callback passes this value along.
	/// </summary>
	int PartyUnitNumber = -1;

	FFOAPI.Unit	UnitData;

	public FFOAPI.Unit GetUntiData {
		get { return this.UnitData; }
	}

	public int GetPartyUnitNumber {
		get { return PartyUnitNumber; }
	}

	//アクティブ状態
	public bool IsActive
	{
		get { return this.gameObject.activeSelf; }
		set { this.gameObject.SetActive( value ); }
	}
	public bool IsTapButtonSound
	{
		get { return SelfButton.IsSound; }
		set { SelfButton.IsSound = value; }
	}

	#region Unity lifecycle

	private bool isInitialized;
	/// <summary>
	/// isInitialized turns true once Start has run; Update skips TouchCheck before then.
	/// </summary>
	IEnumerator Start()
	{
		this.isInitialized = false;
		this.isInitialized = true;
		yield break;
	}

	void Update()
	{
		if( this.isInitialized == false )
			return;
		TouchCheck ();
	}

	public void OnCollisionEnterOut(Collision _collision)
	{
		// Expects the colliding object's transform to have a parent that may hold the
		// SelectUnitView; a collider with no parent makes this lookup throw.
		var unitView = _collision.transform.parent.GetComponent<SelectUnitView>();
		if(unitView != null) {
			unitView.SetReleaseTouchCallBack (this.ReleaseTouch);
			// Kept apart from IsEntry so the public Out pair and the physics callbacks each clear
			// only their own flag; ReleaseTouch accepts either one.
			IsOutEntry = true;
		}
	}

	void OnCollisionEnter(Collision _collision)
	{
		var uniView = _collision.transform.parent.GetComponent<SelectUnitView>();
		if(uniView != null) {
			uniView.SetReleaseTouchCallBack (this.ReleaseTouch);
			IsEntry = true;
		}
	}

	public void OnCollisionExitOut(Collision _collision)
	{
		var unitView = _collision.transform.parent.GetComponent<SelectUnitView>();
		if(unitView != null) {
			unitView.RemoveReleaseTouchCallBack (this.ReleaseTouch);
			IsOutEntry = false;
		}
	}

	void OnCollisionExit(Collision _collision)
	{
		var uniView = _collision.transform.parent.GetComponent<SelectUnitView>();
		if(uniView != null) {
			uniView.RemoveReleaseTouchCallBack (this.ReleaseTouch);
			IsEntry = false;
		}
	}

	public bool ShowLevel
	{
		get { return this.LevelParent.activeSelf; }
		// An empty slot never shows the level, whatever value is assigned.
		set 
		{ 
			if (this.UnitData != null) {
				this.LevelParent.SetActive( value );
			} else {
				this.LevelParent.SetActive ( false );
			}
		}
	}

	public void SetUnit( FFOAPI.Unit _unit, int _number, System.Action<FFOAPI.Unit,int> _tapSelfCallBack = null )
	{
		// An empty slot still keeps its number and tap callback so tapping it can fill it; Name
		// and JobIcon are hidden.
		if (_unit == null) {
			this.UnitData = _unit;
			this.PartyUnitNumber = _number;
			TapSelfCallback = _tapSelfCallBack;
			this.LevelParent.SetActive ( false );
			this.RarityIcon.gameObject.SetActive (false);
			if (Name != null) {
				Name.gameObject.SetActive (false);
			}
			if (JobIcon != null) {
				JobIcon.gameObject.SetActive (false);
			}
			return;
		}

		// Master data supplies rarity, name and job id; the API unit supplies the id and feeds the
		// level calculation.
		var unit = LocalMasterDataManager.GetUnit (_unit.id);

		this.Level.text = MainMenuUtility.GetUnitLevel (_unit).ToString ();

		this.UnitData = _unit;
		this.PartyUnitNumber = _number;
		this.TapSelfCallback = _tapSelfCallBack;

		// Center mode spaces the stars 28 apart, so rarity 3 gives a star row 56 wide with star
		// centres at 0, 28 and 56 from its left edge.
		this.RarityIcon.SetIcon (unit.rarity, RarityIcon.RariytPositioning.Center, 28.0f);
		this.LevelParent.SetActive ( true );
		this.RarityIcon.gameObject.SetActive(true);

		// Name and JobIcon may be left unset in the prefab, hence the null checks.
		if (Name != null) {
			Name.text = unit.name;
			Name.gameObject.SetActive (true);
		}

		if (JobIcon != null) {
			JobIcon.sprite = MenuIconManager.GetJobIcon (unit.job_id);
			JobIcon.gameObject.SetActive (true);
		}

	}

	/// <summary>
	/// 戦隊編成で味方選択でのコールバック付きセットではないSet(後になげえ)
	/// </summary>
	/// <param name="_unit">Unit.</param>
	public void SetUnit( FFOAPI.Unit _unit )
	{
		// The slot keeps its number and tap callback.
		SetUnit (_unit, this.PartyUnitNumber, this.TapSelfCallback);
	}

	public void SetRemoveUnitCallBack( System.Action<FFOAPI.Unit,bool,int> _removeUnitCallBack )
	{
		this.RemoveUnitCallBack = _removeUnitCallBack;
	}

	public void SetLongPressCallBack( System.Action<FFOAPI.Unit,int> _longPressCallBack )
	{
		this.LongPressCallBack = _longPressCallBack;
	}

	public void OnTapSelf()
	{
		if (this.TapSelfCallback != null) {
			
			// Input.mousePosition grows upward, so -70 or less means the last press ended at least
			// 70 pixels below where it began, and no tap is raised. FlickLength_Y is reset only
			// inside FlickCheck's two bands: -75 is kept, while -90 with a sideways drag under 100
			// becomes 0.
			if( this.FlickLength_Y <= -70.0f)
			{
			}
			else
			{
				this.TapSelfCallback( this.UnitData, PartyUnitNumber );
			}
		}
	}

	public void OnTapLongPress()
	{
		if (this.LongPressCallBack != null) {
			this.LongPressCallBack (this.UnitData, this.PartyUnitNumber);
		}
	}

	/// <summary>
	/// Invoked through the delegate registered on collision; the unit it was given is passed on
	/// together with this slot's number, not this slot's own UnitData.
	/// </summary>
	void ReleaseTouch(bool _isParty,FFOAPI.Unit _unitData)
	{
		if (this.IsEntry || IsOutEntry) {

			if (this.RemoveUnitCallBack != null) {
				this.RemoveUnitCallBack ( _unitData, _isParty, this.PartyUnitNumber);
			}

		}
	}

	/// <summary>
	/// Set while a SelectUnitView overlaps this slot, through the physics callbacks (IsEntry) or
	/// the public Out methods (IsOutEntry).
	/// </summary>
	bool IsEntry = false;
	bool IsOutEntry = false;

	/// <summary>
	/// Filled on each TouchRayCast call and only scanned there.
	/// </summary>
	RaycastHit[] hits;

	bool isTouch = false;
	Vector2 StartTouchPos = new Vector2();	// フリックの開始位置
	Vector2 EndTouchPos = new Vector2();	// フリックの終了位置
	/// <summary>
	/// Press end minus press start in screen pixels; kept after release for OnTapSelf and
	/// FlickCheck.
	/// </summary>
	float FlickLength_Y = 0.0f;				// フリックをした時の長さ
	float FlickLength_X = 0.0f;

	/// <summary>
	/// 画面に対する上下位置の調整
	/// </summary>
	/// <returns>The touch position at y.</returns>
	/// <param name="touchPosY">Touch position y.</param>
	float ScreenRatioTouchPosAtY(float touchPosY)
	{
		//タッチポジションを画面の高さで割っている
		float screenPositionY = touchPosY / Screen.height;
		// A fraction of the screen height; for example 540 on a 1080-pixel-high screen gives 0.5.
		return screenPositionY;
	}

	float ScreenRatioTouchPosAtX(float touchPosX)
	{
		float screenPositionX = touchPosX / Screen.width;
		return screenPositionX;
	}

	bool TouchRayCast()
	{
		// Without a main camera no press can start a gesture.
		var camera = MainMenu.GetMainCamera;
		if(camera == null)
		{
			return false;
		}
		// RaycastAll returns every collider on the ray in no set order, so all hits are checked
		// and a collider in front of this one does not hide it.
		var tapRay = camera.ScreenPointToRay (Input.mousePosition);
		hits = Physics.RaycastAll (tapRay);
		foreach (var hit in hits) {
			if (hit.collider.gameObject == this.gameObject) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// パーティユニットに対してのフリック
	/// </summary>
	void TouchCheck()
	{
		if (!isTouch) {
			// A gesture begins only when the button goes down over this object's own collider;
			// presses anywhere else are ignored.
			if (Input.GetMouseButtonDown(0) && TouchRayCast()) // タッチし始めの処理
			{
				isTouch = true;
				StartTouchPos = Input.mousePosition;
			}
		} else if (isTouch) {
			// Runs every frame while the button is held, so the lengths follow the pointer.
			if (Input.GetMouseButton(0)) // タッチし続けられた時の処理
			{
				this.EndTouchPos = Input.mousePosition; // 指を離すまで場所を取り続ける
				this.FlickLength_Y = EndTouchPos.y - StartTouchPos.y; // タッチの開始地と指を離す場所の間を計算
				this.FlickLength_X = EndTouchPos.x - StartTouchPos.x;
			}
			if (Input.GetMouseButtonUp(0)) // タッチを離した時の処理
			{
				// Measured from the release position, so a press released right after it began
				// does not reuse an earlier gesture's end point.
				EndTouchPos = Input.mousePosition;
				this.FlickLength_Y = EndTouchPos.y - StartTouchPos.y; // タッチの開始地と指を離す場所の間を計算
				this.FlickLength_X = EndTouchPos.x - StartTouchPos.x;
				isTouch = false;
				// isTouch is cleared first, so the next press can start a new gesture.
				FlickCheck ();
			}
		}
	}

	/// <summary>
	/// フリックされた時の処理
	/// </summary>
	void FlickCheck()
	{
		if (this.FlickLength_Y > 80.0f && Mathf.Abs(this.FlickLength_X) < 200.0f) {
		} else if( this.FlickLength_Y < -80.0f && Mathf.Abs(this.FlickLength_X) < 100.0f ){
			if (this.RemoveUnitCallBack != null) {
			}
		}else {
			return;
		}
		this.FlickLength_Y = 0.0f;
	}
		
	#endregion
}
