/*
 * Menu screen listing campaign areas as banners. Init shows the loading indicator and runs InitCR,
 * which waits for the area list and creates one MenuCampaignQuestItem per area under the scroll
 * content. It then lays out the items, shows the no-event text when none is active, and sets FADE,
 * where the indicator is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

/// <summary>
/// メインメニュー：キャンペーン（イベント）クエストの一覧。イベントごとのバナーを並べる
/// </summary>
public class MenuCampaignQuestList : MainSubMenuBase
{
	[SerializeField]
	private ScrollRect ScrollRect;

	[SerializeField]
	private SortList SortList;

	[SerializeField]
	private GameObject BaseItem;

	/// <summary>
	/// 開催中のイベントがないときの表示
	/// </summary>
	[SerializeField]
	private GameObject NoneTextObj;

	private List<MenuCampaignQuestItem> ItemList = new List<MenuCampaignQuestItem>();

	void Awake()
	{
		Initialized();
	}

	IEnumerator Start()
	{
		isInitialized = false;

		Debug.Log("メインメニュー初期化");
		_Status = MENUSTATUS.INIT;

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if (!isInitialized)
			return;
	}

	protected override void Init()
	{
		LoadingAnimetion.Start(string.Empty, false);
		StartCoroutine(InitCR());
	}

	IEnumerator InitCR()
	{
		QuestAreaReturn areas = null;
		yield return HttpLitJsonRequest.AreaList(1, (_ret) => { areas = _ret; });

		foreach (QuestAreaReturn.AreaList area in areas.areas)
		{
			// バナーのないイベントは出ない
			MenuCampaignQuestItem item;
			// Items are created one after another, waiting for each item's coroutine; an item
			// without a banner stays inactive but is still added to ItemList.
			yield return MenuCampaignQuestItem.Create(ScrollRect.content, BaseItem, area.area_id, out item);
			ItemList.Add(item);
		}
		SortList.UpdatePosition();
		// Only active items count, so inactive items without banners do not hide the no-event
		// text.
		NoneTextObj.SetActive(!ItemList.Exists(_r => _r.gameObject.activeSelf));

		_Status = MENUSTATUS.FADE;
	}

	protected override void Fade()
	{
		LoadingAnimetion.End();
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}
}
