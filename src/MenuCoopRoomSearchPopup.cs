/*
 * Runs the popup that lists open co-op rooms from the Photon lobby, with one view per request
 * type. Show starts ShowCR, which connects to the lobby and waits for the server's co-op request
 * list and the friend list. CreateRoomList then places each joinable room into a RoomViewInfo,
 * whose CreateRooms builds the scroll items. FriendList must be loaded before CreateRoomList runs,
 * and OnTapUpdateRoomCR reuses it without fetching it again. Tapping an item goes through
 * OnTapJoin to JoinCoopRoom, and tab changes are ignored while IsSlide is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;


public class MenuCoopRoomSearchPopup : PopUpBase
{
	/// <summary>
	/// One tab of rooms for a single request type. AddRoomItem collects candidate rooms,
	/// CreateRooms turns up to RoomCount of them into scroll items, and Show toggles the tab
	/// objects.
	/// </summary>
	[Serializable]
	public class RoomViewInfo
	{
		[SerializeField] private FFOPhotonClient.FFORoomInfo.CoopRequestTypes _RequestType;
		/// <summary>
		/// Cap on the items built per view; rooms past this many in sorted order get no item.
		/// </summary>
		[SerializeField] private int RoomCount = 20;
		/// <summary>
		/// Offsets around the player's rank: CreateRooms adds MaxRank and subtracts MinRank to form
		/// the preferred host rank window.
		/// </summary>
		[SerializeField] private int MaxRank = 5;
		[SerializeField] private int MinRank = 10;
		[SerializeField] private ScrollRect ScrollRect;
		[SerializeField] private SortList SortList;
		[SerializeField] private GameObject BaseRoomItem;
		[SerializeField] private GameObject ShowTab;
		[SerializeField] private GameObject State;
		[SerializeField] private GameObject HideTab;
		[SerializeField] private GameObject CountObj;
		[SerializeField] private Text CountText;
		[SerializeField] private GameObject NonRequestText;
		/// <summary>
		/// Passed to every item's Init.
		/// </summary>
		[SerializeField] private bool IsCloseJoin;

		private bool _Show;
		/// <summary>
		/// Filled by AddRoomItem and emptied only by ClearRoomItems.
		/// </summary>
		private List<RoomDataInfo> RoomList = new List<RoomDataInfo>();
		private List<CoopRoomSearchScrollItem> _ItemList = new List<CoopRoomSearchScrollItem>();

		public FFOPhotonClient.FFORoomInfo.CoopRequestTypes RequestType
		{
			get{return this._RequestType;}
		}
		
		public List<CoopRoomSearchScrollItem> ItemList
		{
			get{return this._ItemList;}
		}

		public void AddRoomItem(FFOPhotonClient.FFORoomInfo _ffoRoom, RoomInfo _photonRoom)
		{
			RoomDataInfo roomData = new RoomDataInfo();
			roomData.FFORoom = _ffoRoom;
			roomData.PhotonRoom = _photonRoom;
			RoomList.Add(roomData);
		}
		
		/// <summary>
		/// Sorts the gathered rooms by host rank, instantiates BaseRoomItem under the scroll
		/// content for each room up to the cap, and initialises each item with its room and the
		/// host's friend entry. It then updates the badge and reapplies the sort.
		/// </summary>
		public void CreateRooms(FFOAPI.Friend[] _friends,FFOAPI.CoopRequestsReturn _requests, Action<CoopRoomSearchScrollItem> _JoinCallBack)
		{
			int maxRank = MainMenu.Header.rank + MaxRank;
			int minRank = MainMenu.Header.rank - MinRank;
			
			// Comparison returns b - a, so rooms whose host rank is inside the window sort ahead
			// of those outside it. With rank 30, MaxRank 5 and MinRank 10 the window is 20..35.
			RoomList.Sort(delegate(RoomDataInfo _a, RoomDataInfo _b) {
				// Each room maps to 1 inside the window and 0 outside. List.Sort is not stable, so
				// order within each group is not kept.
				int a = ((minRank <= _a.FFORoom.HostPlayerRank && _a.FFORoom.HostPlayerRank <= maxRank) ? 1 : 0);
				int b = ((minRank <= _b.FFORoom.HostPlayerRank && _b.FFORoom.HostPlayerRank <= maxRank) ? 1 : 0);

				return b - a;
			});
			
			int count = 0;
			foreach(RoomDataInfo room in this.RoomList)
			{
				// With the default cap of 20, a list of 30 rooms yields 20 items and a Count of
				// 20.
				if(RoomCount <= count)
					break;
				
				GameObject obj = FFO.Instantiate<GameObject>(BaseRoomItem);
				Transform trs = obj.transform;
				trs.SetParent(this.ScrollRect.content, false);
				trs.localPosition = Vector3.zero;
				trs.localRotation = Quaternion.identity;
				trs.localScale = Vector3.one;

				// Array.Find returns null when the host is not in the friend list, so Init
				// receives null for such rooms.
				FFOAPI.Friend friend = Array.Find(_friends, delegate(FFOAPI.Friend _ret) {
					return (_ret.uid == room.FFORoom.HostPlayerID);
				});

				CoopRoomSearchScrollItem pCom = obj.GetComponent<CoopRoomSearchScrollItem>();
				pCom.Init(room.FFORoom, room.PhotonRoom, friend, IsCloseJoin, _JoinCallBack);
				ItemList.Add(pCom);
				count ++;
			}
			
			// Shows the number of built items, not the number of rooms gathered.
			this.Count = count;
			
			SortUpdate();
		}
		
		public void ClearRoomItems()
		{
			foreach(CoopRoomSearchScrollItem item in this.ItemList)
			{
				// Destroy takes effect at the end of the frame, so deactivating first removes the
				// item from layout and activeSelf checks right away.
				item.gameObject.SetActive(false);
				GameObject.Destroy(item.gameObject);
			}
			
			this.ItemList.Clear();
			this.RoomList.Clear();
		}
		
		//ソート時
		public void SortUpdate()
		{
			// The sort helper decides which items stay active. The empty message below is based on
			// active items, so it must run after this call.
			MenuSortPopup.UpdateSortSendCoopRequest(this.ItemList, UserData.SortData.ReceRequest, true);
			
			if(this._Show == true)
				NonRequestText.SetActive(ItemList.Exists(delegate(CoopRoomSearchScrollItem _ret){
					return _ret.gameObject.activeSelf;
				}) == false);
			else
				NonRequestText.SetActive(false);
			
			SortList.UpdateScrollSize();
			SortList.Reposition();
		}
		
		/// <summary>
		/// Toggles the tab visuals. Here the empty message uses the raw item count, while
		/// SortUpdate counts only active items.
		/// </summary>
		public bool Show
		{
			get{return this._Show;}
			set
			{
				this._Show = value;
				
				HideTab.SetActive(!value);
				ShowTab.SetActive(value);
				State.SetActive(value);
				ScrollRect.gameObject.SetActive(value);
				
				if(value)
					NonRequestText.SetActive(ItemList.Count <= 0);
				else
					NonRequestText.SetActive(false);
			}
		}
		
		public int Count
		{
			set
			{
				// Views without a count badge skip this. A count of zero hides the badge.
				if(CountObj != null)
				{
					CountObj.SetActive(value > 0);
					this.CountText.text = value.ToString();
				}
			}
		}
		
		public void SetShowScrollView(bool _show)
		{
			ScrollRect.gameObject.SetActive(_show);
		}
		
		/// <summary>
		/// Slides the list in from 1200 units to the right, or out to 1200 units to the left, over
		/// 0.2 seconds, then runs the callback.
		/// </summary>
		public void Slide(bool _show, UnityEngine.Events.UnityAction _callBack)
		{
			this.SortList.Reposition();
			
			if(_show)
				this.SortList.Slide(new Vector3(1200f, 0f, 0f), Vector3.zero, 0.2f, 0, _callBack);
			else
				this.SortList.Slide(Vector3.zero, new Vector3(-1200f, 0f, 0f), 0.2f, 0, _callBack);
		}
	}
	
	[SerializeField] private CommonButton SortButton;
	[SerializeField] private CommonButton UpdateButton;
	[SerializeField] private MenuCoopRoomSearchFaildPopup FaildDialog;
	[SerializeField] private MenuCoopJoinPasswardInputPopup CoopJoinPasswardInputPopup;

	[SerializeField] private List<RoomViewInfo> RoomViewList;

	/// <summary>
	/// Loaded in ShowCR; CreateRoomList reads its consented friends.
	/// </summary>
	private FFOAPI.FriendListReturn FriendList;
	
	[SerializeField] private float UpdateButtonWaitTime;
	/// <summary>
	/// When set, closing the sort popup fetches the rooms again, so the sort button is locked and
	/// greyed along with the update button.
	/// </summary>
	[SerializeField] private bool IsSortUpdateRoom;
	
	private bool IsButtonEnable
	{
		set
		{
			UpdateButton.IsActive = value;
			
			if(IsSortUpdateRoom)
			{
				SortButton.IsActive = value;

				if(value)
					SortButton.Button.targetGraphic.color = Color.white;
				else
					SortButton.Button.targetGraphic.color = Color.gray;
			}
		}
	}
	
	public class RoomDataInfo
	{
		public FFOPhotonClient.FFORoomInfo FFORoom;
		public RoomInfo PhotonRoom;
	}

	/// <summary>
	/// The visible tab. It is set in ShowCR before the dialog opens and changed only in
	/// OnTapChangeTab.
	/// </summary>
	private RoomViewInfo SelecetView;
	/// <summary>
	/// Set while a slide runs and cleared by the slide callback.
	/// </summary>
	private  bool IsSlide = false;

	
	//初期化
	private bool isInitialized;
	private IEnumerator Start()
	{
		isInitialized = false;
		
		// 後始末
		isInitialized = true;
		
		yield break;
	}
	
	
	/*============================================================================*/
	//    更新
	/*============================================================================*/
	private void Update()
	{
		if(!isInitialized)
			return;
	}

	public void ShowPasswardInputPopup(string _coopRoomID)
	{
		this.CoopJoinPasswardInputPopup.Show(_coopRoomID
		                                     , delegate(){
			DestroyPopup(0.3f);
		});
	}

	public void Show(string _coopRoomID)
	{
		StartCoroutine(ShowCR(_coopRoomID));
	}

	IEnumerator ShowCR(string _coopRoomID)
	{
		// A non-empty room ID skips the list entirely and only opens the password popup.
		if(!string.IsNullOrEmpty(_coopRoomID))
		{
			this.CoopJoinPasswardInputPopup.Show(_coopRoomID
			                                     , delegate(){
				DestroyPopup(0.3f);
			});
			yield break;
		}

		this.IsButtonEnable = true;
		
		DestroyItem();
		
		FFOAPI.CoopRequestsReturn requests = null;
		
		// Filters are cleared on every open, so IsQuestFilter excludes nothing on the first load.
		// The sort button is then refreshed to match.
		UserData.SortData.ReceRequest.Filter = new UserData.SortSaveData.SortInfo.FilterInfo[0];
		MenuSortPopup.SetSortButton(MenuSortPopup.SortType.ReceRequest, UserData.SortData.ReceRequest, SortButton);

		LoadingAnimetion.Start(string.Empty,false);
		
		FFOAPI.Photon photon = null;
		yield return HttpLitJsonRequest.GetPhoton((_pr)=>
		{
			photon = _pr.photon;
		});
		
		bool isSuccess = false;
		// A missing Photon address leaves isSuccess false, which leads to the failure dialog.
		if(photon != null)
		{
			FFOPhotonClient.SetServerAddress(photon);
			yield return FFOPhotonClient.ConnectLobby((_ret)=>
			{
				isSuccess = _ret;
			});
		}
		
		if(!isSuccess)
		{
			LoadingAnimetion.End();
			
			this.FaildDialog.SetMessage("接続に失敗しました。");
			this.FaildDialog.Show(null);
			yield break;
		}
		
		HttpLitJsonRequest.GetQuestCoopRequest((_requests) => 
		                                       {
			requests = _requests;
		});
				
		// Polls once per frame until the callback has set the result.
		while(requests == null)
			yield return null;
		
		// Cleared first so the wait below cannot pass on a list left over from an earlier open.
		FriendList = null;
		HttpLitJsonRequest.FriendList(0, delegate (FFOAPI.FriendListReturn _ret){
			FriendList = _ret;
		});
		
		while(FriendList == null)
			yield return null;
		
		LoadingAnimetion.End();

		CreateRoomList(requests);

		foreach(RoomViewInfo roomView in this.RoomViewList)
		{
			roomView.Show = false;
		}

		// Opens on the tab whose type matches the header's coop_request value, or falls back to
		// the first view.
		this.SelecetView = this.RoomViewList.Find(delegate(RoomViewInfo _ret){
			return (int)_ret.RequestType == MainMenu.Header.coop_request;
		});
		
		if(this.SelecetView == null)
			this.SelecetView = this.RoomViewList[0];

		this.SelecetView.Show = true;
		// The scroll view stays hidden until DialogShow slides it in.
		this.SelecetView.SetShowScrollView(false);

		this.DispGenericDialog_Close(true, ShowStyle.Fade);

		if(!string.IsNullOrEmpty(_coopRoomID))
		{
			this.CoopJoinPasswardInputPopup.Show(_coopRoomID
			                                     , delegate(){
				DestroyPopup(0.3f);
			});
		}
	}
	
	/// <summary>
	/// Skips lobby rooms that fail to parse, are full or are closed. The request type comes from
	/// the server request whose uid matches the host, or else from the room itself. Each remaining
	/// room goes to the view for that type unless the quest filter excludes it.
	/// </summary>
	private void CreateRoomList(FFOAPI.CoopRequestsReturn _requests)
	{
		//部屋再生成
		foreach(RoomInfo photonRoom in PhotonNetwork.GetRoomList())
		{
			FFOPhotonClient.FFORoomInfo room = FFOPhotonClient.FFORoomInfo.MakeRoomInfoFromPhotonRoom(photonRoom);
			
			if(room == null)
				continue;
			
			if(photonRoom.playerCount >= photonRoom.maxPlayers)
				continue;
			
			if(photonRoom.open == false)
				continue;
			
			FFOAPI.CoopRequestsReturn.Request requestRet = Array.Find(_requests.requests, delegate(FFOAPI.CoopRequestsReturn.Request _ret){
				return _ret.uid == room.HostPlayerID;
			});
			
			FFOPhotonClient.FFORoomInfo.CoopRequestTypes RequestType = FFOPhotonClient.FFORoomInfo.CoopRequestTypes.None;
			
			if(requestRet != null)
				RequestType = (FFOPhotonClient.FFORoomInfo.CoopRequestTypes)requestRet.type;
			else
				RequestType = room.CoopRequest;
			
			switch(RequestType)
			{
			// Rooms of type None are kept only when CoopType is 2, and any type other than the
			// three listed is dropped.
			case FFOPhotonClient.FFORoomInfo.CoopRequestTypes.None:
					if(room.CoopType != 2)
						continue;
					break;
			case FFOPhotonClient.FFORoomInfo.CoopRequestTypes.Normal:break;
			case FFOPhotonClient.FFORoomInfo.CoopRequestTypes.Emergency:break;
			default:
				continue;
			}
			
			RoomViewInfo roomView = this.RoomViewList.Find(delegate(RoomViewInfo _ret){
				return _ret.RequestType == RequestType;
			});
			
			// Types with no configured view are dropped.
			if(roomView == null)
				continue;
			
			if(!this.IsQuestFilter(room))
				roomView.AddRoomItem(room, photonRoom);
		}

		// Every view is rebuilt, including views that gathered no rooms, so their counts reset.
		foreach(RoomViewInfo roomView in this.RoomViewList)
		{
			roomView.CreateRooms(this.FriendList.friends.consents, _requests, OnTapJoin);
		}
	}

	/// <summary>
	/// Returns true when the room should be left out. A filter group with names starts as a hit,
	/// and any name that matches the quest clears it, so the group excludes the room when none of
	/// its names match. For example, a group holding only QuestTpyeEvent excludes every quest that
	/// is not of type Event. Difficulty names match only quests whose type is not Map.
	/// </summary>
	private bool IsQuestFilter(FFOPhotonClient.FFORoomInfo _room)
	{
		FFO_LocalMaster.questsQuest quest = LocalMasterDataManager.GetQuest(_room.QuestID);
		MenuEnums.QuestType kind = MainMenuUtility.GetQuestType(quest);

		foreach(UserData.SortSaveData.SortInfo.FilterInfo filterInfo in UserData.SortData.ReceRequest.Filter)
		{
			bool hit = (filterInfo.Names.Length > 0);
			
			foreach(MenuSortPopup.FilterName name in filterInfo.Names)
			{
				switch(name)
				{
				case MenuSortPopup.FilterName.DifficultNormal:
					if(quest.difficulty == "NORMAL")
						if(kind != MenuEnums.QuestType.Map)
							hit = false;
					break;
					
				case MenuSortPopup.FilterName.DifficultHard:
					if(quest.difficulty == "HARD")
						if(kind != MenuEnums.QuestType.Map)
							hit = false;
					break;
					
				case MenuSortPopup.FilterName.DifficultExtra:
					if(quest.difficulty == "EXTRA")
						if(kind != MenuEnums.QuestType.Map)
							hit = false;
					break;
					
				case MenuSortPopup.FilterName.QuestTpyeNormal:
					hit = hit && (kind != MenuEnums.QuestType.Normal);
					break;
					
				case MenuSortPopup.FilterName.QuestTpyeMap:
					hit = hit && (kind != MenuEnums.QuestType.Map);
					break;
					
				case MenuSortPopup.FilterName.QuestTpyeEvent:
					hit = hit && (kind != MenuEnums.QuestType.Event);
					break;
				}
			}
			
			// One unmatched group is enough to exclude the room.
			if(hit)
				return true;
		}
		
		return false;
	}

	/// <summary>
	/// Callback from JoinClosedRoom. On failure, the dialog's callback reloads the list. The
	/// loading overlay started in OnTapJoin is ended on both paths.
	/// </summary>
	public void JoinCoopRoom(bool _success)
	{
		if(_success)
		{
			// 入室成功
			
			// ルームへ繋げる
			MainMenu.AccessCoopRoom ();
			
			DestroyPopup(0.3f);
		}
		else
		{
			string message = TextManager.GetOutGameTextByLabel ("txt_w_RoomNotFound2");
			if (string.IsNullOrEmpty (message))
				message = "マルチプレイ部屋への入室に失敗しました。";
			
			this.FaildDialog.SetMessage(message);
			this.FaildDialog.Show(OnTapUpdateRoom);
		}
		
		LoadingAnimetion.End();
	}
	
	private void DestroyItem()
	{
		foreach(RoomViewInfo roomView in this.RoomViewList)
		{
			roomView.ClearRoomItems();
		}
	}

	protected override void DialogShow()
	{
		// Turns on the scroll view that ShowCR left hidden and slides it in.
		this.SelecetView.SetShowScrollView(true);
		this.IsSlide = true;
		
		this.SelecetView.Slide(true, delegate () {
			this.IsSlide = false;
		});
	}

	public void OnTapSort()
	{
		MenuPopupManager.ShowSortPopup(MenuSortPopup.SortType.ReceRequest, UserData.SortData.ReceRequest, SortButton
		                               , delegate(){
			// Either fetches the rooms again or only re-sorts the existing items, then refreshes
			// the sort button to show the new settings.
			if(IsSortUpdateRoom)
			{
				OnTapUpdateRoom();
			}
			else
			{
				foreach(RoomViewInfo roomView in RoomViewList)
				{
					roomView.SortUpdate();
				}
			}
			
			MenuSortPopup.SetSortButton(MenuSortPopup.SortType.ReceRequest, UserData.SortData.ReceRequest, SortButton);
		});
	}

	public void OnTapPassInput()
	{
		this.CoopJoinPasswardInputPopup.Show(string.Empty
		                                     , delegate(){
			DestroyPopup(0.3f);
		});
	}

	private void OnTapJoin(CoopRoomSearchScrollItem _room)
	{
		LoadingAnimetion.Start(string.Empty,false);
		
		// Loads the quest, stores it as the current quest, fetches the Photon address and joins
		// the room, in that order.
		HttpLitJsonRequest.QuestView(_room.RoomInfo.QuestID, delegate(FFOAPI.QuestViewReturn _r){
			// Only the first quest of the first archetype is used, and UserMapId is reset to 0.
			MainMenu.QuestData.Quest = _r.quest_archetypes[0].quests[0];
			MainMenu.QuestData.UserMapId = 0;
			
			HttpLitJsonRequest.GetPhoton((_pr)=>
			                             {
				FFOPhotonClient.SetServerAddress(_pr.photon);
				FFOPhotonClient.JoinClosedRoom(_room.RoomInfo.RoomID, _room.IsCloseJoin, this.JoinCoopRoom);
			});
		});
	}
	
	public void OnTapBoostItem()
	{
		MenuPopupManager.ShowItemPopup(MenuItemPopup.ViewItemType.Boost);
	}
	
	//扉選択
	public void OnTapChangeTab(int _type)
	{
		// A tap during a slide is dropped.
		if(this.IsSlide)
			return;
		
		RoomViewInfo view = this.RoomViewList.Find(delegate(RoomViewInfo _view){
			return (int)_view.RequestType == _type;
		});
		
		if(view == null)
			return;
		
		this.IsSlide = true;
		
		// The view is swapped inside the slide-out callback, so the old tab stays visible until it
		// has left.
		this.SelecetView.Slide(false, delegate () {

			this.SelecetView.Show = false;
			this.SelecetView = view;
			this.SelecetView.Show = true;

			this.SelecetView.Slide(true, delegate () {
				this.IsSlide = false;
			});
		});
	}

	public void OnTapUpdateRoom()
	{
		StartCoroutine(OnTapUpdateRoomCR());
	}

	/// <summary>
	/// Reconnects only when Photon is no longer connected, and reuses the FriendList loaded by
	/// ShowCR.
	/// </summary>
	IEnumerator OnTapUpdateRoomCR()
	{
		DestroyItem();
		
		FFOAPI.CoopRequestsReturn requests = null;

		LoadingAnimetion.Start(string.Empty, false);

		if(!PhotonNetwork.connected)
		{
			FFOAPI.Photon photon = null;
			yield return HttpLitJsonRequest.GetPhoton((_pr)=>
			{
				photon = _pr.photon;
			});
			
			bool isSuccess = false;
			if(photon != null)
			{
				FFOPhotonClient.SetServerAddress(photon);
				yield return FFOPhotonClient.ConnectLobby((_ret)=>
				{
					isSuccess = _ret;
				});
			}
			
			if(!isSuccess)
			{
				LoadingAnimetion.End();
				
				this.FaildDialog.SetMessage("接続に失敗しました。");
				this.FaildDialog.Show(null);
				yield break;
			}
		}

		HttpLitJsonRequest.GetQuestCoopRequest((_requests) => 
		                                       {
			requests = _requests;
		});
		
		while(requests == null)
			yield return null;
		
		LoadingAnimetion.End();
		
		CreateRoomList(requests);
		
		// The buttons stay disabled for UpdateButtonWaitTime seconds after each refresh.
		IsButtonEnable = false;
		yield return new WaitForSeconds(this.UpdateButtonWaitTime);
		IsButtonEnable = true;
	}
}
