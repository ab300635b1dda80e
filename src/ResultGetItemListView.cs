/*
 * Creates one result entry per soul and per map in the quest result, with staggered delays, and
 * shows a no-items message when nothing was gained. Skipping and the show check work on the same
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// クエストで手に入れたアイテム（魂、マップ）を、少しずつ間をあけて出す
/// </summary>
public class ResultGetItemListView : ResultBaseView
{
	[SerializeField]
	private ScrollRect ScrollRect;

	[SerializeField]
	private GameObject NoGetItemMessage;

	private List<ResultItemData> ItemList = new List<ResultItemData>();

	public override void Init()
	{
		FFOAPI.Questitem items = ResultMenu.QuestResultReturn.items;
		if (items != null)
		{
			if (items.souls != null)
			{
				foreach (FFOAPI.Questitem.Questsoul soul in items.souls)
				{
					// ブーストで増えた分も数に入れる
					ResultItemData item = CreateItem(soul.count + soul.bonus_count);
					item.Sprite = MenuIconManager.GetSoulItemIcon(soul.soul_id);
				}
			}
			if (items.maps != null)
			{
				foreach (FFOAPI.Questitem.Questmap map in items.maps)
				{
					// Map entries get their texture later, in the asset bundle callback. A map
					// that local master data does not know gets no image.
					ResultItemData item = CreateItem(map.count);
					FFO_LocalMaster.mapsMap local = LocalMasterDataManager.GetMap(map.map_id);
					if (local != null)
					{
						AssetBundleManager.LoadMapQuestIcon(local.image_name, (Texture2D _ret) =>
						{
							item.Tex2D = _ret;
						});
					}
				}
			}
		}

		NoGetItemMessage.SetActive(ItemList.Count <= 0);
	}

	/// <summary>
	/// 1 個目は 1 秒後、あとは 0.5 秒ずつ遅れて出る
	/// </summary>
	private ResultItemData CreateItem(int _count)
	{
		ResultItemData item = ResultItemData.Create(ScrollRect.content, this);
		// The delay is computed before the entry is added, so index 0 gets 1.0 s and index 2 gets
		// 2.0 s, the same timing as the equipment list.
		item.Init(false, ItemList.Count * 0.5f + 1.0f, _count, null);
		ItemList.Add(item);
		return item;
	}

	public override void UpdateView()
	{
		if (!CanChildAnimation)
		{
			CanChildAnimation = true;
		}
	}

	public override void UpdateSkip()
	{
		foreach (ResultItemData item in ItemList)
		{
			if (!item.IsShow)
			{
				item.ShowItem();
			}
		}
	}

	public override bool IsSkip()
	{
		// Only the last entry is checked, because it has the longest delay.
		return ItemList.Count > 0 && !ItemList[ItemList.Count - 1].IsShow;
	}

	public override bool IsViewShow()
	{
		return ItemList.Count > 0;
	}
}
