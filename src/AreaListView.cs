/*
 * Runs a slide-out list of areas. SetAreaList builds one row per nonzero area id, highlights the
 * current area, and shows the scroll arrows only when the rows overflow the view. The panel starts
 * parked at END_POS and moves between END_POS and START_POS. IsOpen tracks which position it is
 * in, and the close button is shown only while the panel is open. Tapping a row closes the panel,
 * then passes the area id to the callback given to SetAreaList.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class AreaListView : MonoBehaviour 
{
	[SerializeField]
	GameObject AreaScrollItemPrefab;
	
	[SerializeField]
	ScrollRect ScrollRect;

	[SerializeField]
	RectTransform ParentRectTrans;

	[SerializeField]
	GameObject TapCloseButton;

	[SerializeField]
	GameObject UpArrow;

	[SerializeField]
	GameObject DownArrow;

	[SerializeField]
	Sprite SelectAreaScrollItemSprite;
	
	/// <summary>
	/// START_POS is where the open panel sits and END_POS is where the closed panel sits.
	/// </summary>
	readonly Vector2 START_POS = new Vector2(-335, 69);
	readonly Vector2 END_POS = new Vector2(264, 69);

	System.Action<int> ListAreaCallBack;

	bool IsOpen;
	
	#region Unity lifecycle methods
	bool	isInitialized;
	
	List<AreaScrollItem> AreaList = new List<AreaScrollItem>();

	/// <summary>Use this for initialization.</summary>
	IEnumerator Start()
	{
		isInitialized = false;
		
		ParentRectTrans.anchoredPosition = END_POS;
		
		isInitialized = true;
		
		yield break;
	}
	//============================================
	/// <summary>This function is called every frame, if the MonoBehaviour is enabled.</summary>
	void Update()
	{
		if( !isInitialized )	return;
	}
	
	#endregion
	
	AreaScrollItem CreateAreaScrollItem(int _areaId)
	{
		GameObject _obj = FFO.Instantiate<GameObject>(AreaScrollItemPrefab);
		AreaScrollItem ret = _obj.GetComponent<AreaScrollItem>();
		ret.Init(ScrollRect.content, _areaId, onTapArea);
		ret.gameObject.SetActive(true);
		return ret;
	}
	
	#region public methods
	
	public void SetAreaList(FFOAPI.QuestAreaReturn _QuestReturn, System.Action<int> _listAreaCallBack = null)
	{
		ListAreaCallBack = _listAreaCallBack;
		
		foreach(FFOAPI.QuestAreaReturn.AreaList _area in _QuestReturn.areas)
		{
			if(_area.area_id != 0){
				
				AreaScrollItem item = CreateAreaScrollItem(_area.area_id);
				// Only the row for the area stored in user data gets the selected frame.
				if(UserData.QuestData.AreaId == _area.area_id)
				{
					item.SetSelectSprite(SelectAreaScrollItemSprite);
				}
				AreaList.Add(item);
			}
		}

		// Arrows appear only when the content is taller than the scroll view; equal heights hide
		// them.
		if(ScrollRect.GetComponent<RectTransform>().sizeDelta.y < ScrollRect.content.sizeDelta.y)
		{
			DownArrow.SetActive(true);
			UpArrow.SetActive(true);
		}
		else
		{
			DownArrow.SetActive(false);
			UpArrow.SetActive(false);
		}
	}
	
	private void SlideIn(float _time)
	{
		StartCoroutine(SlideCR(START_POS, _time));
	}

	private void SlideOut(float _time)
	{
		StartCoroutine(SlideCR(END_POS, _time));
	}

	IEnumerator SlideCR(Vector2 targetPos, float time)
	{
		Vector2 pos = ParentRectTrans.anchoredPosition;

		float maxTime = time;
		while (time > 0f)
		{
			time -= Time.unscaledDeltaTime;
			// time counts down, so time/maxTime falls from 1 to 0 and the panel moves from its
			// start position toward the target. For example, with 0.2 s, after 0.05 s the ratio is
			// 0.75, a quarter of the way. Unscaled time keeps the slide moving even when the time
			// scale is zero.
			ParentRectTrans.anchoredPosition = Vector2.Lerp(targetPos, pos, time / maxTime);
			yield return null;
		}
		// Snaps exactly to the target, because the last step usually leaves time just below zero.
		ParentRectTrans.anchoredPosition = targetPos;
	}
	//============================================================================
	#region ScrollItems CALLBACK

	void onTapArea(int _areaId)
	{
		OnTapClose();

		if( ListAreaCallBack != null ) ListAreaCallBack(_areaId);
	}
	void FinishFadeIn()
	{
		SlideIn(0.2f);
	}
	//============================================================================

	#endregion
	
	#region EVENT MESSAGES

	public void OnTapClose()
	{
		// When the panel is already closed this does nothing, so row taps can call it
		// unconditionally.
		if(IsOpen)
		{
			SlideOut(0.2f);
			IsOpen = false;
			TapCloseButton.SetActive(false);
		}
	}
	
	public void OnTapShowAreaList()
	{
		if(IsOpen)
		{
			SlideOut(0.2f);
			IsOpen = false;
			TapCloseButton.SetActive(false);
		}
		else
		{
			SlideIn(0.2f);
			IsOpen = true;
			TapCloseButton.SetActive(true);
		}
	}

	#endregion
	
	#endregion
}
