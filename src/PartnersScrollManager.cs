/*
 * Partner list for quest departure. SetPartnersItem replaces the list with one cloned BaseItem per
 * Rental, hidden at alpha 0 until FadeInItem; FadeOutItem runs the reverse fade and then its
 * callback. Every item shows the description mode held in StatusState, which OnTapChangeStatus
 * cycles for all of them. A selected item stores its Rental in MainMenu.PartnerData before quest
 * ready opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

/// <summary>
/// パートナー選択のリスト：パートナーを並べ、選ばれたらクエスト出撃準備へ
/// </summary>
public class PartnersScrollManager : MonoBehaviour
{
	/// <summary>
	/// 説明欄に出す情報
	/// </summary>
	public enum PartnersStatusState
	{
		None,
		Equipment,		// 装備
		Parameter,		// パラメータ
		MainAbility,	// アビリティ
	}

	const float FADE_TIME = 0.2f;

	[SerializeField]
	GameObject BaseItem;

	[SerializeField]
	ScrollRect ScrollRect;

	[SerializeField]
	SortList SortList;

	[SerializeField]
	CanvasGroup CanvasGroup;

	[SerializeField]
	GameObject NoneTextObj;

	List<PartnersScrollItem> ItemList = new List<PartnersScrollItem>();

	PartnersStatusState StatusState = PartnersStatusState.Equipment;

	bool isInitialized;

	IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// パートナーを並べる（前の項目は消す）。並べ終えたら _endCallBack
	/// </summary>
	public void SetPartnersItem(Rental[] _rentals, Action _endCallBack)
	{
		foreach (PartnersScrollItem item in ItemList)
		{
			// Items are deactivated first because Destroy only takes effect at the end of the
			// frame.
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}
		ItemList.Clear();

		if (_rentals != null)
		{
			foreach (Rental rental in _rentals)
			{
				GameObject obj = FFO.Instantiate<GameObject>(BaseItem);
				obj.SetActive(true);
				PartnersScrollItem item = obj.GetComponent<PartnersScrollItem>();
				item.Init(ScrollRect.content, rental, OnSelectPartner);
				// New items get the current mode so they match the mode already chosen.
				item.StatusChange(StatusState);
				ItemList.Add(item);
			}
		}
		SortList.UpdateScrollSize();
		SortList.Reposition();
		// The empty-list text shows when the rentals array is null or empty.
		NoneTextObj.SetActive(ItemList.Count == 0);

		// 出てくるまでは見せない
		CanvasGroup.alpha = 0f;

		if (_endCallBack != null)
		{
			_endCallBack();
		}
	}

	public PartnersScrollItem GetPartner(int _index)
	{
		// Throws if _index is outside the current list.
		return ItemList[_index];
	}

	public void FadeInItem()
	{
		StartCoroutine(FadeCR(0f, 1f, null));
	}

	public void FadeOutItem(Action _endCallBack)
	{
		StartCoroutine(FadeCR(1f, 0f, _endCallBack));
	}

	IEnumerator FadeCR(float _from, float _to, Action _endCallBack)
	{
		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(_f =>
		{
			CanvasGroup.alpha = NORVIRIX.Fade.Lerp(_from, _to, _f, NORVIRIX.Easing.QuadOut);
		}, FADE_TIME, true));
		// Set again after the fade so it ends exactly on the target value.
		CanvasGroup.alpha = _to;

		if (_endCallBack != null)
		{
			_endCallBack();
		}
	}

	/// <summary>
	/// パートナーが選ばれた：出撃準備へ
	/// </summary>
	void OnSelectPartner(Rental _rental)
	{
		MainMenu.PartnerData = _rental;
		MainMenu.AccessQuestReady();
	}

	/// <summary>
	/// 説明欄の切り替え（装備 → パラメータ → アビリティ）
	/// </summary>
	public void OnTapChangeStatus()
	{
		switch (StatusState)
		{
		case PartnersStatusState.Equipment:		StatusState = PartnersStatusState.Parameter;	break;
		case PartnersStatusState.Parameter:		StatusState = PartnersStatusState.MainAbility;	break;
		// MainAbility and None both wrap around to Equipment.
		default:								StatusState = PartnersStatusState.Equipment;	break;
		}
		foreach (PartnersScrollItem item in ItemList)
		{
			item.StatusChange(StatusState);
		}
	}
}
