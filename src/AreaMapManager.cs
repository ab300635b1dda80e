/*
 * Builds the scrolling quest map and plays the area unlock sequence. Init creates one icon per
 * nonzero area id, places each from local master data and centres the view on the current area at
 * once. After every icon texture has loaded, it reports completion; when MainMenu.IsAreaAnime is
 * set, it first starts the unlock sequence from the current area to MainMenu.NextAreaId. Tapping
 * an icon stores its id and, after a short wait, opens quest selection. Scrolling switches map
 * tiles on or off by distance, and multi-touch suspends scrolling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using NORVIRIX;
using UnityEngine.UI;

public class AreaMapManager : MonoBehaviour
{
	[SerializeField]
	GameObject AreaIconPrefab;

	[SerializeField]
	ScrollRect AreaScrollRect;
	
	[SerializeField]
	RawImage[] AreaMaps;

	[SerializeField]
	Vector2 OffsetCenter;
	
	readonly Vector4[] MAP_UV_RECT = {
		new Vector4(0.5f, 0f, 0.5f, 0.5f),
		new Vector4(0.5f, 0.5f, 0.5f, 0.5f),
		new Vector4(0f, 0f, 0.5f, 0.5f),
		new Vector4(0f, 0.5f, 0.5f, 0.5f)
	};
	List<AreaIcon> AreaIconList = new List<AreaIcon>();
	
	readonly Vector3 TO_SCALE = new Vector3(5f, 5f, 5f);
	
	#region variable
	// 紹介の時の待機
	[SerializeField]
	float WaitStandTime;
	
	// クリアマーク表示時間
	[SerializeField]
	float ShowClearTime;
	
	// クリア表示から移る時の待機
	[SerializeField]
	float WaitClearShowTime;
	
	// エリア移動時間
	[SerializeField]
	float MoveAreaTime;
	
	// NEW マーク表示までの待機
	[SerializeField]
	float WaitShowTime;
	
	// NEW マーク表示時間
	[SerializeField]
	float ShowNewTime;
	
	// クエスト一覧まで移行する際の待機
	[SerializeField]
	float WaitNextSceneTime;
	
	Transform __Trans;
	Transform Trans{
		get{
			if(__Trans==null)__Trans = transform;
			return __Trans;
		}
	}
	
	#endregion

	#region Unity lifecycle methods
	bool	isInitialized;

	/// <summary>Use this for initialization.</summary>
	IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		
		yield break;
	}
	//============================================
	/// <summary>This function is called every frame, if the MonoBehaviour is enabled.</summary>
	void Update()
	{
		if( !isInitialized )	return;

		// Two or more touches disable the scroll rect, and it is re-enabled once at most one touch
		// remains. The enabled checks avoid setting it every frame.
		if( Input.touchCount > 1 && AreaScrollRect.enabled)
		{
			AreaScrollRect.enabled = false;
		}
		else if(Input.touchCount <= 1 && !AreaScrollRect.enabled)
		{
			AreaScrollRect.enabled = true;
		}
	}
	
	#endregion
	
	
	private void AreaIconCreate(FFOAPI.QuestAreaReturn _areaReturnData, System.Action _EndCallBack)
	{
		// loadCount counts the icons created in this call. Each LoadIcon completion decrements it,
		// and the completion that brings it to zero fires _EndCallBack. If every area id is 0,
		// nothing loads and _EndCallBack does not run.
		int loadCount = 0;
		foreach(FFOAPI.QuestAreaReturn.AreaList returnAreaData in _areaReturnData.areas)
		{
			if(returnAreaData.area_id == 0){continue;}
			
			//master データからエリアデータめくる
			GameObject areaObj = FFO.Instantiate<GameObject>(AreaIconPrefab);
			
			AreaIcon ret = areaObj.GetComponent<AreaIcon>();

			MenuQuestMapLocalMaster.AreaData IconData = MainMenu.QuestLocalData.AreaList.Find(_r => _r.AreaID == returnAreaData.area_id);

			ret.RectTrans.anchoredPosition = IconData.AreaIonPosition;

			
			// Array.Find returns the first entry with this id, which is returnAreaData itself
			// unless ids repeat.
			FFOAPI.QuestAreaReturn.AreaList _areaData = System.Array.Find (_areaReturnData.areas, _r => _r.area_id == returnAreaData.area_id);
			
			ret.Init (returnAreaData.area_id, _areaData, OnTapAreaIcon);
			
			loadCount++;

			// Passing false keeps the anchored position set above, now measured relative to the
			// scroll content.
			ret.RectTrans.SetParent(AreaScrollRect.content, false);

			AreaIconList.Add(ret);

			ret.gameObject.SetActive(true);
		}

		foreach(AreaIcon icon in AreaIconList)
		{
			icon.LoadIcon(() => 
			              {
				loadCount--;
				if(loadCount == 0)
				{
					if(_EndCallBack != null)_EndCallBack();
				}
			});
		}
	}

	public void Init(FFOAPI.QuestAreaReturn _areaReturnData, System.Action _EndCallBack)
	{
		AreaIconCreate(_areaReturnData, () =>
		               {
			if(MainMenu.IsAreaAnime)
			{
				AreaIcon nowArea = AreaIconList.Find(_r => _r.GetAreaId == UserData.QuestData.AreaId);
				AreaIcon nextArea = AreaIconList.Find(_r => _r.GetAreaId == MainMenu.NextAreaId);
				ShowAreaIcon(nextArea, nowArea);
			}

			if(_EndCallBack != null)_EndCallBack();
		} );
		
		// This runs right after the icons are created but before their textures arrive; the icons
		// are already in AreaIconList, so the centring can find them.
		SetCenteringAreaIcon(UserData.QuestData.AreaId);
	}

	public void OnEnable()
	{
		Trans.localScale = Vector3.one;
	}

	public void CenteringAreaIcon(int _areaId)
	{
		StartCoroutine(CenteringCR(_areaId, 0.3f));
	}

	IEnumerator CenteringCR(int _id, float _time)
	{
		Vector2 nowPos = AreaScrollRect.content.anchoredPosition;
		// Moves the content so the icon lands at OffsetCenter. For example, an icon at (400, -200)
		// with offset (0, 0) gives a content position of (-400, 200).
		Vector2 nextPos = -(AreaIconList.Find(_r => _r.GetAreaId == _id).RectTrans.anchoredPosition) + OffsetCenter;
		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(_f => {
			float current = NORVIRIX.Fade.Lerp(0, 1, _f, NORVIRIX.Easing.QuadOut);
			AreaScrollRect.content.anchoredPosition = Vector2.Lerp(nowPos, nextPos, current);
		}, _time, true));
		// Sets the exact end position after the eased movement.
		AreaScrollRect.content.anchoredPosition = (nextPos);
	}

	public void SetCenteringAreaIcon(int _areaId)
	{
		Vector2 nextPos = -(AreaIconList.Find(_r => _r.GetAreaId == _areaId).RectTrans.anchoredPosition) + OffsetCenter;
		AreaScrollRect.content.anchoredPosition = (nextPos);
	}

	private void MapZoom()
	{
		StartCoroutine(ZoomCR(TO_SCALE, 0.2f));
	}

	IEnumerator ZoomCR(Vector3 _toScale, float _time)
	{
		// Waits _time, then opens quest selection.
		yield return new WaitForSeconds(_time);

		MainMenu.AccessQuestSelect();
	}
	//開放アニメ
	public void ShowAreaIcon(AreaIcon _area, AreaIcon _prevArea, bool _changeScene = true)
	{
		StartCoroutine(ShowAreaIconCR(_area, _prevArea, _changeScene));
	}
	
	IEnumerator ShowAreaIconCR(AreaIcon _area, AreaIcon _prevArea, bool changeScene)
	{
		// Waits until a global fade has started, then blocks UI input for the whole sequence; this
		// method does not re-enable input.
		while(!GlobalFade.IsFading)
		{
			yield return null;
		}
		
		EventSystemUtil.UIEventEnabled = false;
		
		Transform clearTrans = _prevArea.Clear.transform;
		Transform newTrans = _area.New.transform;
		
		// Both markers start hidden at scale zero and each grows to full size at its own step.
		clearTrans.localScale = Vector3.zero;
		newTrans.localScale = Vector3.zero;
		_area.ShowAreaIconInit();
		
		// The order is: centre on the previous area, wait, grow its clear mark, scroll to the new
		// area, wait for its reveal animation to finish, then grow its New mark.
		SetCenteringAreaIcon(_prevArea.GetAreaId);
		yield return new WaitForSeconds(WaitStandTime);
		// mark clear
		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(_f => {
			float current = NORVIRIX.Fade.Lerp(0, 1, _f, NORVIRIX.Easing.Linear);
			clearTrans.localScale = new Vector3(current, current, current);
		}, ShowClearTime, true));
		clearTrans.localScale = Vector3.one;
		AudioController.Play("Map_AreaClear");
		yield return new WaitForSeconds(WaitClearShowTime);
		AudioController.Play("Map_NewArea_Scroll");
		yield return StartCoroutine(CenteringCR(_area.GetAreaId, MoveAreaTime));
		AudioController.Play("Map_NewArea_Appear");
		yield return StartCoroutine(_area.ShowAreaIconStart());
		yield return new WaitForSeconds(WaitShowTime);
		// mark new!
		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(_f => {
			float current = NORVIRIX.Fade.Lerp(0, 1, _f, NORVIRIX.Easing.Linear);
			newTrans.localScale = new Vector3(current, current, current);
		}, ShowNewTime, true));
		newTrans.localScale = Vector3.one;
		
		yield return new WaitForSeconds(WaitNextSceneTime);
		AudioController.Play("Map_NewArea_Enter");
		if(changeScene)
		{
			// Takes the same path as a tap. The icon's callback is OnTapAreaIcon, which stores the
			// id and opens quest selection.
			_area.OnTapSelf();
		}
	}
	
	#region EVENT MESSAGES
	//============================================================================
	#region AreaIcon CALLBACK
	
	public void OnTapAreaIcon(int id)
	{
		Debug.Log(id);
		UserData.QuestData.AreaId = id;
		MapZoom();
	}
	//============================================================================
	#endregion

	public void OnChangeScroll(Vector2 _value)
	{
		foreach(RawImage image in AreaMaps)
		{
			// Compares the negated tile position with the content position. A tile at (3000, 0)
			// with content at (-3000, 0) gives a distance of 0 and stays visible; tiles 2500 units
			// or more away are disabled.
			float distance = Vector2.Distance(-image.rectTransform.localPosition, AreaScrollRect.content.localPosition);
			image.enabled = (distance < 2500);
		}
	}
	
	#endregion

}
