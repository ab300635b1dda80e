/*
 * Runs the friend screen. On start it loads friends, received requests, sent requests and
 * recommended users in one request, builds the four tab contents and picks the first tab. Each
 * action calls the server and rebuilds the lists from the friend data in the response, so the
 * screen mirrors the server's lists rather than editing them locally. These actions are accept,
 * decline, cancel a sent request, send a request, and remove a friend through the static
 * FriendDeletionAPI. The static _instance lets that removal path refresh this screen when one is
 * open.
 */
using FFOAPI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインメニュー：フレンド画面
/// フレンド一覧（解除）、届いた申請（承認・拒否）、送った申請（取り消し）、検索（申請）の四つのタブ
/// </summary>
public class MenuFriendList : MainSubMenuBase
{
	/// <summary>
	/// OnTapTab casts the int from the tab buttons to this enum, so the order of these values must
	/// match the button arguments.
	/// </summary>
	public enum TabType
	{
		Friend,
		Request,
		SentRequest,
		Search,
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points to this object, so a newer
	/// screen's reference is not wiped by an older one.
	/// </summary>
	private static MenuFriendList _instance;

	[SerializeField]
	private FriendListView FriendView;

	[SerializeField]
	private ScrollRect RequestScroll;

	[SerializeField]
	private ScrollRect SentRequestScroll;

	[SerializeField]
	private GameObject SearchView;

	[SerializeField]
	private ScrollRect SearchScroll;

	[SerializeField]
	private InputField SearchInput;

	[SerializeField]
	private GameObject NotFoundText;

	/// <summary>届いた申請：はいで承認、いいえで拒否</summary>
	[SerializeField]
	private FriendConfirmationPopup ConsentDialog;

	/// <summary>検索した人に申請するか</summary>
	[SerializeField]
	private FriendConfirmationPopup RequestDialog;

	/// <summary>送った申請を取り消すか</summary>
	[SerializeField]
	private FriendConfirmationPopup RequestCancelDialog;

	/// <summary>
	/// The rows created by CreateItems for each scroll. A list is destroyed and rebuilt in full on
	/// every refresh of its tab.
	/// </summary>
	private List<FriendScrollItem> RequestItems = new List<FriendScrollItem>();
	private List<FriendScrollItem> SentRequestItems = new List<FriendScrollItem>();
	private List<FriendScrollItem> SearchItems = new List<FriendScrollItem>();

	void Awake()
	{
		_instance = this;
	}

	private IEnumerator Start()
	{
		isInitialized = false;
		_Status = MENUSTATUS.INIT;

		// If the request gives no result, the coroutine stops here with the status still INIT and
		// isInitialized still false.
		LoadingAnimetion.Start(string.Empty, false);
		FriendListReturn list = null;
		yield return HttpLitJsonRequest.FriendList(0, (_ret) =>
		{
			list = _ret;
		});
		LoadingAnimetion.End();
		if (list == null)
		{
			yield break;
		}

		FriendView.Init(list.friends.consents);
		UpdateRequests(list.friends.requests, list.friends.sent_requests);
		CreateItems(SearchScroll, SearchItems, list.recommended, OnTapSearchItem);
		NotFoundText.SetActive(false);

		// ホームの申請表示から来たときは届いた申請から
		bool isRequestView = MainMenu.IsFrinedRequestView && list.friends.requests.Length > 0;
		MainMenu.IsFrinedRequestView = false;
		ChangeTab(isRequestView ? TabType.Request : TabType.Friend);

		_Status = MENUSTATUS.FADE;
		isInitialized = true;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	protected override void Fade()
	{
		FriendView.FadeInItem();
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}

	/// <summary>
	/// フレンド解除（FriendListView の削除確認から）
	/// </summary>
	public static void FriendDeletionAPI(int _uid, Action<FriendDropReturn> _callBack)
	{
		// The lists are refreshed only when a friend screen exists, and the caller's callback runs
		// afterwards in both cases.
		HttpLitJsonRequest.FriendDrop(_uid, (_ret) =>
		{
			if (_instance != null)
			{
				_instance.UpdateLists(_ret.friends.consents, _ret.friends.requests, _ret.friends.sent_requests);
			}
			if (_callBack != null)
			{
				_callBack(_ret);
			}
		});
	}

	#region タブ

	public void OnTapTab(int _tab)
	{
		// FriendView decides whether switching is allowed at this moment; when it refuses, the tap
		// is ignored.
		if (!FriendView.IsChangeTab())
		{
			return;
		}
		ChangeTab((TabType)_tab);
	}

	private void ChangeTab(TabType _tab)
	{
		// After each call exactly one of the four views is active.
		FriendView.gameObject.SetActive(_tab == TabType.Friend);
		RequestScroll.gameObject.SetActive(_tab == TabType.Request);
		SentRequestScroll.gameObject.SetActive(_tab == TabType.SentRequest);
		SearchView.SetActive(_tab == TabType.Search);
	}

	#endregion

	#region 一覧

	private void UpdateLists(Friend[] _consents, Friend[] _requests, Friend[] _sentRequests)
	{
		FriendView.FriendListUpdata(_consents);
		UpdateRequests(_requests, _sentRequests);
	}

	private void UpdateRequests(Friend[] _requests, Friend[] _sentRequests)
	{
		CreateItems(RequestScroll, RequestItems, _requests, OnTapRequestItem);
		CreateItems(SentRequestScroll, SentRequestItems, _sentRequests, OnTapSentRequestItem);
	}

	private void CreateItems(ScrollRect _scroll, List<FriendScrollItem> _items, Friend[] _friends, Action<Friend> _callBack)
	{
		foreach (FriendScrollItem item in _items)
		{
			// The row is deactivated first because Unity's Destroy only takes effect at the end of
			// the frame, and the old row should disappear from the layout at once.
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}
		_items.Clear();
		foreach (Friend friend in _friends)
		{
			FriendScrollItem item = FriendScrollItem.Create();
			item.InitByList(_scroll.content, friend, false, _callBack);
			_items.Add(item);
		}
	}

	/// <summary>
	/// 申請・承認で断られた理由（フレンドが一杯など）
	/// </summary>
	private bool IsError(string _errorType)
	{
		// A null or empty error type means the server accepted the request. Otherwise the message
		// label is built by appending the type to txt_w_FriendError_, shown in an OK dialog, and
		// true is returned.
		if (string.IsNullOrEmpty(_errorType))
		{
			return false;
		}
		GlobalDialog.DispGenericDialog_OK(TextManager.GetOutGameTextByLabel("wrd_t_Friend"), TextManager.GetOutGameTextByLabel("txt_w_FriendError_" + _errorType), false, null);
		return true;
	}

	#endregion

	#region 届いた申請

	private void OnTapRequestItem(Friend _friend)
	{
		// Yes accepts using the uid the dialog hands back; No declines using the tapped friend's
		// own uid.
		ConsentDialog.Show(_friend, (_uid) =>
		{
			HttpLitJsonRequest.FriendConsent(_uid, (_ret) =>
			{
				// Here the header and lists are updated even after an error dialog, while
				// OnTapSearchItem returns early on an error.
				IsError(_ret.error_type);
				MainMenuCommonManager.AceessHeader(_ret.header);
				UpdateLists(_ret.friends.consents, _ret.friends.requests, _ret.friends.sent_requests);
			});
		},
		() =>
		{
			HttpLitJsonRequest.FriendCancel(_friend.uid, (_ret) =>
			{
				MainMenuCommonManager.AceessHeader(_ret.header);
				UpdateLists(_ret.friends.consents, _ret.friends.requests, _ret.friends.sent_requests);
			});
		});
	}

	#endregion

	#region 送った申請

	private void OnTapSentRequestItem(Friend _friend)
	{
		RequestCancelDialog.Show(_friend, (_uid) =>
		{
			// No action is given for No, so declining the dialog leaves the sent request in place.
			HttpLitJsonRequest.FriendRequestCancel(_uid, (_ret) =>
			{
				UpdateLists(_ret.friends.consents, _ret.friends.requests, _ret.friends.sent_requests);
			});
		}, null);
	}

	#endregion

	#region 検索

	public void OnTapSearch()
	{
		// Surrounding spaces are trimmed, and a blank search sends no request.
		string word = SearchInput.text.Trim();
		if (word.Length == 0)
		{
			return;
		}
		HttpLitJsonRequest.FriendSearch(word, (_ret) =>
		{
			CreateItems(SearchScroll, SearchItems, _ret.result, OnTapSearchItem);
			// The not-found text is shown only when the result is empty, and the previous rows
			// have already been replaced.
			NotFoundText.SetActive(_ret.result.Length == 0);
		});
	}

	private void OnTapSearchItem(Friend _friend)
	{
		RequestDialog.Show(_friend, (_uid) =>
		{
			HttpLitJsonRequest.FriendRequest(_uid, (_ret) =>
			{
				// When the server refuses, the lists and the search results stay as they are.
				if (IsError(_ret.error_type))
				{
					return;
				}
				UpdateLists(_ret.friends.consents, _ret.friends.requests, _ret.friends.sent_requests);
				// 申請した人は検索結果から外す
				FriendScrollItem item = SearchItems.Find(_item => _item.GetFriendData.uid == _uid);
				if (item != null)
				{
					SearchItems.Remove(item);
					Destroy(item.gameObject);
				}
			});
		}, null);
	}

	#endregion
}
