/*
 * Shows the unit icon being dragged and keeps it under the first touch. SetUnit loads the rarity
 * sprites and thumbnail and activates the object, and the view appears once the thumbnail has
 * loaded. Each frame the icon follows the touch; when the touch ends, it calls the latest release
 * callback, then PartyChangeCallBack, and hides itself. Drop targets such as PartyRemoveCollider
 * add and remove release callbacks while they overlap the icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectUnitView : MonoBehaviour
{
	/// <summary>
	/// Pixel offset added to the touch point so the icon sits up and to the left of the finger.
	/// </summary>
	private readonly Vector2 TOUCH_POS_OFFSET = new Vector2( -50.0f , 50.0f );
	
	[SerializeField]
	private RawImage      	Icon         = null;
	
	[SerializeField]
	private Image Back;
	[SerializeField]
	private Image Frame;
	
	[SerializeField]
	private GameObject View;
	
	
	[SerializeField]
	private GameObject IconObj;


	private FFOAPI.Unit _unitData;
	public FFOAPI.Unit  GetUnitData{
		get{ return _unitData;}
	}
	
	public System.Action PartyChangeCallBack;

	private bool _IsParty;
	public bool	IsParty
	{
		get{ return _IsParty; }
	}

	private bool IsEnable = false;


	/// <summary>
	/// Only the most recently added callback is invoked on release, after which the list is
	/// emptied.
	/// </summary>
	private List<System.Action<bool,FFOAPI.Unit>> ReleaseTouchCallBackList = new List<System.Action<bool,FFOAPI.Unit>>();
	private RectTransform __RectTrans;
	public bool IsActive
	{
		get { return gameObject.activeSelf; }
	}
		
	private RectTransform RectTrans
	{
		get
		{
			if( __RectTrans == null )
			{
				__RectTrans = GetComponent <RectTransform>();
			}
			return __RectTrans;
		}
	}


	private Vector2 ScreenRatio =new Vector2();
	
	private bool isInitialized = false;
	private IEnumerator Start ()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	
	
	private void Update ()
	{
		if (!isInitialized)
			return;

		UpdateTapIcon();
	}

	public void SetUnit(FFOAPI.Unit _unit,bool _isParty){

		if(_unit == null){return;}

		_unitData = _unit;

		var unitData = LocalMasterDataManager.GetUnit(_unit.id);
		Back.sprite =  MenuIconManager.GetRarityBG(unitData.rarity);
		Frame.sprite = MenuIconManager.GetRarityBorder(unitData.rarity);

		_IsParty = _isParty;
		IsEnable = true;
		View.SetActive(false);
		SetSprite(unitData.thumbnail_id);



		gameObject.SetActive(true);
		UpdateTapIcon();

	}


	public void SetReleaseTouchCallBack(System.Action<bool,FFOAPI.Unit> _releaseTouchCallBack){
		ReleaseTouchCallBackList.Add(_releaseTouchCallBack);
	}
	
	public void RemoveReleaseTouchCallBack(System.Action<bool,FFOAPI.Unit> _releaseTouchCallBack){
		ReleaseTouchCallBackList.Remove(_releaseTouchCallBack);
	}


	protected void SetSprite( string _image_path)
	{
		AssetBundleManager.LoadThumbnail(_image_path, delegate(Texture2D t) {
			// Once the drag has ended, a thumbnail that arrives late does not show the view again.
			if (IsEnable) {
				if (Icon != null) {
					Icon.texture = t;
				}
					SpawnTouch();
			}
		});
	}
	
	void UpdateTapIcon()
	{
		if (Input.touchCount > 0)
		{
			var touch = Input.touches[0];
			
			// The position is still tracked on the frame the touch ends.
			if( touch.phase == TouchPhase.Ended ){
				EndTouch();
			}
			
			{
				Debug.Log("TOUCH");
				// Converts the offset touch point to a 0 to 1 fraction of the screen.
				TrackTouch(new Vector2( (touch.position.x + TOUCH_POS_OFFSET.x )/ Screen.width,  (touch.position.y + TOUCH_POS_OFFSET.y ) / Screen.height));
			}
		}
	}
	
	Vector2 GetScreenRatio(){
		ScreenRatio.Set((float)Screen.width / 900.0f, (float)Screen.height / 1600.0f);
		return ScreenRatio;
	}

	private void SpawnTouch(){
		View.SetActive( true);
	}

	private void EndTouch(){
		if( !IsEnable ){ return; }

		IsEnable = false;

		if(ReleaseTouchCallBackList.Count > 0)
		{
			ReleaseTouchCallBackList[ReleaseTouchCallBackList.Count-1](_IsParty,_unitData);
			ReleaseTouchCallBackList.Clear();
		}
		if(PartyChangeCallBack != null){
			PartyChangeCallBack();
		}

		gameObject.SetActive( false );
		_IsParty = false;

	}

	private void TrackTouch(Vector2 _screenPositionRef)
	{
		
		// Centres the fraction and scales it to a 1600-unit-high space, with width scaled by the
		// aspect ratio. For example, a touch at (500,700) on a 900 by 1600 screen gives
		// (0.5,0.46875) and then (0,-50).
		Vector2 contentPos = Vector2.Scale(_screenPositionRef - new Vector2 (0.5f, 0.5f),new Vector2((float )Screen.width/(float )Screen.height*1600.0f, 1600.0f));
		RectTrans.localPosition = contentPos;
	}

}
