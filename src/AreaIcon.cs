/*
 * Drives one area marker on the quest map. Init stores the area id and tap callback, checks that
 * the area exists in local master data and fills three clear counters, and LoadIcon then fetches
 * the icon texture asynchronously. The clear counts switch on at most one status marker (new,
 * complete or clear). During the unlock sequence, ShowAreaIconInit sets the starting pose and
 * ShowAreaIconStart plays the tweens, then waits until AreaIconAnimeEnd is called. A tap runs a
 * short scale-and-fade pulse on a copy of the icon before reporting the area id.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using NORVIRIX;

/// <summary>
/// エリアのアイコン
/// </summary>
public class AreaIcon : MonoBehaviour 
{
	/// <summary>
	/// Pairs two labels with the counts they show for one difficulty; SetClearState writes the text
	/// and the number together so they stay in step.
	/// </summary>
	[Serializable]
	public class QuestClearedState
	{
		[SerializeField]
		Text Now;
		[SerializeField]
		Text Max;
	
		int NowCount;
		int MaxCount;

		public int GetNowCount
		{
			get{return NowCount;}
		}

		public int GetMaxCount
		{
			get{return MaxCount;}
		}

		/// <summary>
		/// True when both counts match, including 0 of 0; a count above the maximum does not count
		/// as clear.
		/// </summary>
		public bool IsClear
		{
			get{return NowCount == MaxCount;}
		}

		public void SetClearState(int _now, int _max)
		{
			Now.text = _now.ToString();
			NowCount = _now;
			Max.text = _max.ToString();
			MaxCount = _max;
		}
	}
	//************************************************************************
	
	#region variable
	const float MIN_ALPHA = 0.6f;
	
	[SerializeField]
	RawImage SymbolIcon;

	[SerializeField]
	RawImage EffectSymbolIcon;

	[SerializeField]
	GameObject Complete;

	[SerializeField]
	GameObject _Clear;
	public GameObject Clear{get{return _Clear;}}

	[SerializeField]
	GameObject _New;
	public GameObject New{get{return _New;}}

	[SerializeField]
	GameObject Ping;

	[SerializeField]
	QuestClearedState Normal;

	[SerializeField]
	QuestClearedState Hard;

	[SerializeField]
	QuestClearedState Extra;

	[SerializeField]
	RectTransform FadeParent;

	public RectTransform GetFadeTrans{get{return FadeParent;}}

	[SerializeField]
	UnityEngine.UI.TweenPos TweenPos;
	
	[SerializeField]
	UnityEngine.UI.TweenRot TweenRot;
	
	[SerializeField]
	UnityEngine.UI.TweenScale TweenScaleMission;

	[SerializeField]
	GameObject ParticleObj;
	
	System.Action<int> TapSelfCallBack;
	
	/// <summary>
	/// Scale targets for the two pulse phases in EffectIconCR: first 1 to 1.3, then 1.3 to 4.
	/// </summary>
	readonly Vector3 TO_SCALE_FILST = new Vector3(1.3f, 1.3f);
	readonly Vector3 TO_SCALE_SECOND = new Vector3(4f, 4f);

	int AreaId;
	public int GetAreaId{get{return AreaId;}}
	
	RectTransform	__RectTrans;
	public RectTransform	RectTrans{
		get{
			// Looks the component up on first use and reuses it after that.
			if(__RectTrans==null)__RectTrans = GetComponent<RectTransform>();
			return __RectTrans;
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
	bool IsAnime = false;
	//============================================
	/// <summary>This function is called every frame, if the MonoBehaviour is enabled.</summary>
	void Update()
	{
		if( !isInitialized )	return;
	}
	
	#endregion
	
	
	#region public methods

	public void Init(int _AreaId, FFOAPI.QuestAreaReturn.AreaList _area, Action<int> _tapSelfCallBack)
	{
		TapSelfCallBack = _tapSelfCallBack;
		
		AreaId = _AreaId;
		
		FFO_LocalMaster.areasArea tempData = LocalMasterDataManager.GetAreas(AreaId) as FFO_LocalMaster.areasArea;
		
		// With no master entry, the id and callback are still kept, but the icon is not activated
		// and no counts or markers are set.
		if (tempData == null)
		{
			return;
		}
		SymbolIcon.gameObject.SetActive(true);
		EffectSymbolIcon.GetComponent<CanvasGroup>().alpha = 1f;
		SymbolIcon.GetComponent<CanvasGroup>().alpha = 1f;
		SetClearedState(_area);
	}

	void SetClearedState(FFOAPI.QuestAreaReturn.AreaList _area)
	{
		// Every difficulty uses this area's local quest count as its maximum.
		MenuQuestMapLocalMaster.AreaData Area = MainMenu.QuestLocalData.AreaList.Find(_r => _r.AreaID == AreaId);

		Normal.SetClearState(_area.clear_quest_counts.NORMAL, Area.QuestList.Count);

		Hard.SetClearState(_area.clear_quest_counts.HARD, Area.QuestList.Count);
		
		Extra.SetClearState(_area.clear_quest_counts.EXTRA, Area.QuestList.Count);

		// Markers are checked in priority order and at most one is activated. No normal clears
		// shows New even when the other counts are nonzero; all three full shows Complete; only
		// normal full shows Clear. Markers that are already active are not turned off here.
		if(Normal.GetNowCount == 0)
		{
			New.gameObject.SetActive(true);
			return;
		}
		if(Normal.IsClear && Hard.IsClear && Extra.IsClear)
		{
			Complete.gameObject.SetActive(true);
			return;
		}

		if(Normal.IsClear)
		{
			Clear.gameObject.SetActive(true);
			return;
		}
	}

	public void LoadIcon(Action _endLoadCallBack)
	{
		// The callback runs when the texture arrives. Both images share that texture and are set
		// to 512 by 512 before the caller learns the load is done.
		AssetBundleManager.LoadAreaIcon(AreaId, ret =>
		{
			SymbolIcon.texture = ret;
			EffectSymbolIcon.texture = ret;
			SymbolIcon.rectTransform.sizeDelta = new Vector2(512, 512);
			EffectSymbolIcon.rectTransform.sizeDelta = SymbolIcon.rectTransform.sizeDelta;

			if(_endLoadCallBack != null)
			{
				_endLoadCallBack.Invoke();
			}
		});
	}

	private void SymbolEffect()
	{
		StartCoroutine(EffectIconCR());
	}

	IEnumerator EffectIconCR()
	{
		float current = 0f;
		int next = 1;
		int now = 0;
		EffectSymbolIcon.gameObject.SetActive(true);
		CanvasGroup EffCanvas = EffectSymbolIcon.GetComponent<CanvasGroup>();
		// Starts half transparent, but the second phase sets alpha from 1 down to 0 as the copy
		// grows to four times its size, so it flashes and then vanishes.
		EffCanvas.alpha = 0.5f;
			
		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(_f => 
		                                           {
			current = NORVIRIX.Fade.Lerp(now, next, _f, Easing.Linear);
			Vector3 targetScale = Vector3.Lerp(Vector3.one, TO_SCALE_FILST, current);
			EffectSymbolIcon.transform.localScale = targetScale;
		                                          }, 0.05f, true));
		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(_f => 
		                                           {
			current = NORVIRIX.Fade.Lerp(now, next, _f,Easing.Linear);
			Vector3 targetScale = Vector3.Lerp(TO_SCALE_FILST, TO_SCALE_SECOND, current);
			EffectSymbolIcon.transform.localScale = targetScale;
			EffCanvas.alpha = 1 - current;
		                                          }, 0.15f, true));
		
		EffectSymbolIcon.gameObject.SetActive(false);
		// Resets the scale so the next tap's pulse starts again from 1.
		EffectSymbolIcon.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Fades the main icon's alpha from 1 to 0 over _time with quad in-out easing.
	/// </summary>
	IEnumerator SymbolEffectCR(float _time)
	{
		float current = 0f;
		int next = 1;
		int now = 0;
		CanvasGroup IconCanvas = SymbolIcon.GetComponent<CanvasGroup>();
		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(_f =>
		                                               {
			current = NORVIRIX.Fade.Lerp(now,next,_f,Easing.QuadInOut);
			IconCanvas.alpha = 1 - current;
		}, _time, true));
	}
	
	public void ShowAreaIconInit()
	{
		// Records this area as the current one in user data.
		UserData.QuestData.AreaId = AreaId;
		SymbolIcon.gameObject.transform.localPosition = new Vector3(0,-350f,0);
		// Flattens the mission object to zero height; TweenScaleMission is played again in
		// AreaIconAnimeEnd.
		TweenScaleMission.gameObject.transform.localScale = new Vector3(1f,0f,1f);
	}
	
	public IEnumerator ShowAreaIconStart()
	{
		TweenPos.Play();
		TweenRot.Play();
		ParticleObj.SetActive(true);
		IsAnime = true;
		// Holds the caller until AreaIconAnimeEnd clears IsAnime; if that method is never called,
		// this coroutine never finishes.
		while(IsAnime)
		{
			yield return null;
		}
	}
	
	
	public void OnTapSelf()
	{
		SymbolEffect();
		// Reports AreaId to the callback passed to Init, after the pulse has been started.
		if( TapSelfCallBack != null )TapSelfCallBack(AreaId);
	}
	
	
	public void AreaIconAnimeEnd()
	{
		// Releases the wait in ShowAreaIconStart and plays the mission scale tween.
		TweenScaleMission.Play();
		IsAnime = false;
	}
	#endregion
}
