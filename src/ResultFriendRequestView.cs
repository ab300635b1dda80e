/*
 * Builds one row per player the quest result allows a request to, lets the user toggle rows, and
 * sends one friend request per selected row. The request button is enabled while any row is
 * selected.
 */
using FFOAPI;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 結果：一緒に遊んだプレイヤー。フレンドでない人を選んでフレンド申請を送る
/// </summary>
public class ResultFriendRequestView : ResultBaseView
{
	[SerializeField]
	private Transform ItemParent;

	[SerializeField]
	private GameObject BaseItem;

	[SerializeField]
	private CommonButton RequestButton;

	private List<ResultFriendItem> ItemList = new List<ResultFriendItem>();

	public override void Init()
	{
		// A missing list counts as empty, which leaves ItemList empty so IsViewShow reports false.
		Friend[] players = ResultMenu.QuestResultReturn.can_send_requests ?? new Friend[0];
		foreach (Friend player in players)
		{
			GameObject obj = FFO.Instantiate(BaseItem);
			obj.transform.SetParent(ItemParent, false);
			obj.SetActive(true);
			ResultFriendItem item = obj.GetComponent<ResultFriendItem>();
			item.Init(player.unit, player.name, player.rank, false, player.last_login);
			ItemList.Add(item);
		}
		UpdateRequestButton();
	}

	public override bool IsViewShow()
	{
		return ItemList.Count > 0;
	}

	/// <summary>
	/// 一人を選ぶ・外す（フレンドは選べない）
	/// </summary>
	public void OnTapSelect(int _index)
	{
		// Indexes outside the list are also ignored.
		if (_index < 0 || _index >= ItemList.Count || ItemList[_index].IsFriend)
		{
			return;
		}
		ItemList[_index].IsSelect = !ItemList[_index].IsSelect;
		UpdateRequestButton();
	}

	/// <summary>
	/// 選んだ人に申請を送る
	/// </summary>
	public void OnTapRequest()
	{
		foreach (ResultFriendItem item in ItemList.FindAll(_item => _item.IsSelect))
		{
			ResultFriendItem target = item;
			// The row is copied into a local first, so each callback deselects its own row. That
			// happens when the response arrives, whatever it contains, and the button is then
			// rechecked.
			HttpLitJsonRequest.FriendRequest(target.UserId, (_ret) =>
			{
				target.IsSelect = false;
				UpdateRequestButton();
			});
		}
	}

	private void UpdateRequestButton()
	{
		RequestButton.IsActive = ItemList.Exists(_item => _item.IsSelect);
	}
}
