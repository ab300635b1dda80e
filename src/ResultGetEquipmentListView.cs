/*
 * Creates one result entry per weapon, armor and accessory in the quest result, each set to appear
 * later than the one before, and shows a no-items message when there are none. UpdateView lets the
 * entries animate, UpdateSkip reveals every hidden entry at once, and IsSkip stays true until the
 * last entry is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// クエストで手に入れた装備（武器、防具、装飾品の順）を、少しずつ間をあけて出す
/// </summary>
public class ResultGetEquipmentListView : ResultBaseView
{
	[SerializeField]
	private ScrollRect ScrollRect;

	[SerializeField]
	private GameObject NoGetItemMessage;

	private List<ResultEquipmentData> EquipmentList = new List<ResultEquipmentData>();

	public override void Init()
	{
		FFOAPI.Questitem items = ResultMenu.QuestResultReturn.items;
		if (items != null)
		{
			if (items.weapons != null)
			{
				foreach (FFOAPI.Weapon weapon in items.weapons)
				{
					// NextTime is read after CreateEquipment has added the entry, so the first
					// entry gets 1.0 s, the second 1.5 s and the third 2.0 s.
					CreateEquipment().Init(false, NextTime, weapon);
				}
			}
			if (items.armors != null)
			{
				foreach (FFOAPI.Armor armor in items.armors)
				{
					CreateEquipment().Init(false, NextTime, armor);
				}
			}
			if (items.accessories != null)
			{
				foreach (FFOAPI.Accessory accessory in items.accessories)
				{
					CreateEquipment().Init(false, NextTime, accessory);
				}
			}
		}

		NoGetItemMessage.SetActive(EquipmentList.Count <= 0);
	}

	/// <summary>
	/// 1 個目は 1 秒後、あとは 0.5 秒ずつ遅れて出る（CreateEquipment の後に読む）
	/// </summary>
	private float NextTime
	{
		get { return (EquipmentList.Count - 1) * 0.5f + 1.0f; }
	}

	private ResultEquipmentData CreateEquipment()
	{
		ResultEquipmentData equipment = ResultEquipmentData.Create(ScrollRect.content, this);
		EquipmentList.Add(equipment);
		return equipment;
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
		foreach (ResultEquipmentData equipment in EquipmentList)
		{
			if (!equipment.IsShow)
			{
				equipment.ShowEquipment();
			}
		}
	}

	public override bool IsSkip()
	{
		// Delays rise with each entry, so checking only the last one tells whether any entry is
		// still waiting.
		return EquipmentList.Count > 0 && !EquipmentList[EquipmentList.Count - 1].IsShow;
	}

	public override bool IsViewShow()
	{
		return EquipmentList.Count > 0;
	}
}
