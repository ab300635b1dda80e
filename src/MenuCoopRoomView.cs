/*
 * Runs the co-op room lobby screen: it shows the current Photon room's quest, the players in it
 * with their parties and 3D models, and the ready, start, cancel and kick controls. Start reads
 * the room once, and for a map quest the master looks up which owned map it uses. It then marks
 * the local player RoomReady and sets isInitialized, which lets Update run. Each frame, Update
 * counts down any party-change delay. When the static UpdateRequestFlagFromPhoton is set, Update
 * rebuilds every slot from FFOPhotonClient.PlayerInfos. Tap handlers move the local state between
 * RoomReady and RoomComplete, swap the party, change the quest through an HTTP quest-create call,
 * or leave the room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MenuCoopRoomView : MainSubMenuBase
{
	/// <summary>
	/// One unit slot inside a player's panel. UnitIcon is created by UpdatePartyView when a unit
	/// fills the slot, and it is replaced when the unit's user_unit_id changes.
	/// </summary>
	[System.Serializable]
	public class MenberInfo
	{
		public GameObject View;
		public Transform Position;
		public Text Level;
		public RarityIcon Rare;
		public CommonMenuUnit UnitIcon { get; set; }
	}

	/// <summary>
	/// One on-screen player slot. UpdatePlayerInfoView assigns a Photon player to it, or
	/// ClearPlayerDataDisp resets it to the empty, waiting look.
	/// </summary>
	[System.Serializable]
	public class PlayerData
	{
		public FFOAPI.Party PartyData;
		public GameObject Obj;
		public GameObject Leader;
		public GameObject State;
		public GameObject Ready;
		public GameObject Complete;
		public GameObject Wait;
		public GameObject PartyChange;
		public Image UserBackView;
		public Text Name;
		public Text Rank;
		public CommonButton RemoveButton;
		public MenuCoopRoomHukidasi Hukidasi;
		public MenberInfo[] Units;
		public GameObject PageView;
		public Transform PagePosition;
		public RectTransform SelectPage;
		[SerializeField]
		private GameObject Loading;
		/// <summary>
		/// These two flags together drive the Loading object, which stays visible while either one
		/// is true.
		/// </summary>
		bool _IsJoin;
		bool _IsChange;
		public GameObject[] Pages { get; set; }
		public bool IsJoin
		{
			get
			{
				return _IsJoin;
			}
			set
			{
				_IsJoin = value;
				Loading.SetActive(_IsJoin || _IsChange);
			}
		}
		/// <summary>
		/// Setting this also sets every unit view to the same value. UpdatePartyView later shows
		/// those views only when both IsChange and IsJoin are false.
		/// </summary>
		public bool IsChange
		{
			get
			{
				return _IsChange;
			}
			set
			{
				_IsChange = value;
				Loading.SetActive(_IsJoin || _IsChange);
				foreach (var unit in Units)
				{
					unit.View.SetActive(value);
				}
			}
		}
		/// <summary>
		/// Set to true on every slot before a rebuild and cleared by UpdatePlayerView. Any slot
		/// still true at the end of the rebuild had no player and gets cleared.
		/// </summary>
		public bool IsUpdate { get; set; }
		public bool IsMyself { get; set; }
		public int PhotonID { get; set; }
		/// <summary>
		/// Resets only the party reference. The visible state is reset separately by
		/// ClearPlayerDataDisp.
		/// </summary>
		public void Init()
		{
			PartyData = null;
		}
	}

	[SerializeField] Text AreaName;
	[SerializeField] Text QuestName;
	[SerializeField] Image DifficultImage;
	[SerializeField] List<PlayerData> Players;
	[SerializeField] Text Password;
	[SerializeField] GameObject RoomLockOpenIcon;
	[SerializeField] GameObject RoomLockCloseIcon;
	[SerializeField] GameObject[] MasterObjects;
	[SerializeField] GameObject[] GuestObjects;
	[SerializeField] CommonButton MasterStartButton;
	[SerializeField] CommonButton MasterReadyButton;
	[SerializeField] CommonButton GuestReadyButton;
	[SerializeField] CommonButton MasterChancelButton;
	[SerializeField] CommonButton GuestChancelButton;
	[SerializeField] GameObject QuestSelectText;
	[SerializeField] GameObject MenberCompleteText;
	[SerializeField] GameObject MasterStartText;
	[SerializeField] Sprite[] DifficultSprite;
	[SerializeField] MenuCoopRoomDialog RoomPopup;
	[SerializeField] MenuCoopRoomChangeQuestPopup CoopRoomChangeQuestPopup;
	[SerializeField] MenuCoopQuestDetailPopup CoopQuestDetailPopup;
	[SerializeField] GameObject BaseCoopRoomModelView;
	[SerializeField] GameObject BackView;
	[SerializeField] private RawImage BackImage;
	MenuCoopRoomModelView CoopRoomModelView;
	Color PrevAmbientColor;
	[SerializeField] Color AmbientColor;

	int MyPlayerNo;
	/// <summary>
	/// Written by OnTapRemove and read by RemovePlayer once the confirmation popup is accepted.
	/// </summary>
	int KickPlayerID;
	[SerializeField] GameObject BreakupCountDownTime;
	[SerializeField] Image BreakupCountDownTimeGauge;
	[SerializeField] Text BreakupCountDownTimeText;

	[SerializeField] GameObject BasePage;
	[SerializeField] float PageSpace;

	[SerializeField] CommonButton[] OtherButtons;
	[SerializeField] Sprite UserViewSpriteHost;
	[SerializeField] Sprite UserViewSpriteMyself;
	[SerializeField] Sprite UserViewSpriteOther;

	/// <summary>
	/// IsPartyChage and UpdatePartyChangeTime drive the delay after a party swap. Update counts 1.5
	/// seconds down, then ends the change state on the local player's slot.
	/// </summary>
	bool IsPartyChage;
	float UpdatePartyChangeTime;
	/// <summary>
	/// Set by ChangeParty and cleared once the party reported back for the local player's slot
	/// matches MainMenu.SelectedParty. While it is true, CheckActivateStartBtn disables all five
	/// ready, start and cancel buttons.
	/// </summary>
	bool IsNotPartyChangeComplete;
	/// <summary>
	/// True when the master's map quest found no owned map. It blocks the buttons the same way
	/// until ChangeQuestCR clears it.
	/// </summary>
	bool IsNotGoToQuest;
	/// <summary>
	/// Set while a quest change or open/friend switch is in progress, so a second one is ignored.
	/// UpdateRoomAndQuest clears it whenever it reads a room.
	/// </summary>
	bool IsChangeQuest;
	/// <summary>
	/// Last quest id shown. UpdateRoomAndQuest uses it to skip redrawing the same quest, and
	/// ChangeQuestCR uses it to ignore a change to the quest already in place.
	/// </summary>
	int SelectQuestId;
	/// <summary>
	/// Becomes true once the friend-invitation popup calls back. From then on, a quest change
	/// updates the request, and cancelling or starting deletes it first.
	/// </summary>
	bool IsSendRequest;
	/// <summary>
	/// Map id to use for the quest. OnTapStart copies it into MainMenu.QuestData.UserMapId.
	/// </summary>
	int UseUserMapId;

	[SerializeField]
	CommonButton SendRequestButton;

	// プレゼント、研究所
	[SerializeField]
	CommonButton PresentButton;
	[SerializeField]
	GameObject PresentView;
	[SerializeField]
	Text PresentCount;
	[SerializeField]
	GameObject VaultView;
	[SerializeField]
	Text VaultCount;
	[SerializeField]
	SpriteState PresentNormalSprites;
	[SerializeField]
	SpriteState WarehouseMaxSprites;

	/// <summary>
	/// UpdatePlayerInfoView rebuilds only while this is true and sets it back to false. Each time
	/// it is set, one rebuild follows.
	/// </summary>
	public static bool UpdateRequestFlagFromPhoton;

	void Awake()
	{
		Initialized();
	}
	/// <summary>
	/// Runs as a coroutine. Update stays idle until isInitialized is set at the end. If there is no
	/// room info, the method stops early and Update never does any work.
	/// </summary>
	private IEnumerator Start()
	{
		this.isInitialized = false;

		Debug.Log("メインメニュー初期化");
		this._Status = MENUSTATUS.INIT;
		
		MainMenuCommonManager.GetHeader.ReturnButtonActive(false);

		// The model view and background are created before the room check. This way OnDestroy has
		// them to remove in either case.
		LoadModelView();
		// The background is moved under a shared menu parent outside this object, which is why
		// OnDestroy destroys it by hand.
		BackView.transform.SetParent(MainMenu.BackMenuParent, false);

		var roomInfo = FFOPhotonClient.GetCurrentRoomInfo();
		if (roomInfo == null)
		{
			yield break;
		}
		UpdateBreakupCountDown();
		UpdateRoomAndQuest(roomInfo);

		var quest = LocalMasterDataManager.GetQuest(roomInfo.QuestID);

		// Applies only when a map-type quest has no owned map id yet. Only the master looks one
		// up: it takes the last entry in QuestMapList whose first quest id equals the room's
		// quest.
		if (MainMenuUtility.GetQuestType(quest) == MenuEnums.QuestType.Map && MainMenu.QuestData.UserMapId == 0)
		{
			if (PhotonNetwork.masterClient != null && PhotonNetwork.masterClient.isLocal)
			{
				var map = MainMenu.QuestMapList.FindLast(_map => _map.quest_ids[0] == roomInfo.QuestID);
				if (map != null)
				{
					MainMenu.QuestData.UserMapId = map.user_map_id;
				}
		

				// If no map was found, UserMapId stays 0 and the buttons stay disabled until the
				// quest is changed.
				IsNotGoToQuest = MainMenu.QuestData.UserMapId == 0;

				int mapid = 0;
				// If parsing fails, mapid stays 0. If no map record is found, the default label is
				// kept as the map name.
				int.TryParse(quest.map_ids[0], out mapid);
				var mapLM = LocalMasterDataManager.GetMap(mapid);
				string mapName = "地図";
				if (mapLM != null)
				{
					mapName = mapLM.name;
				}

				string text = string.Empty;
				if (IsNotGoToQuest)
				{
					text = string.Format("{0}\nを消費しました。\nクエスト変更してください。", mapName);
				}
				else
				{
					text = string.Format("{0}\nを消費しました。", mapName);
				}

				// This is an information popup only: the null callback means closing it triggers
				// nothing.
				RoomPopup.Show(text, null);
			}
			else
			{
				IsNotGoToQuest = false;
			}
		}
		else
		{
			IsNotGoToQuest = false;
		}

		UseUserMapId = MainMenu.QuestData.UserMapId;

		UpdateHeader();

		MenuCoopRoomRadioChat.SetRadioChat(null);
		// The current ambient light is saved so OnDestroy can put it back.
		PrevAmbientColor = RenderSettings.ambientLight;
		RenderSettings.ambientLight = AmbientColor;

		UpdatePlayerInfo();
		// The local player enters RoomReady here. OnTapReady and ChangeParty act only from that
		// state.
		FFOPhotonClient.UpdateCoopAppState(FFOPhotonClient.CoopAppStates.RoomReady);

		isInitialized = true;
	}

	void Update()
	{
		if (isInitialized == false)
		{
			return;
		}

		if(IsPartyChage)
		{
			// Uses unscaled time so the delay runs even if the time scale changes. With 1.5
			// seconds left, it ends after about 1.5 real seconds.
			UpdatePartyChangeTime -= Time.unscaledDeltaTime;
			if(UpdatePartyChangeTime<0)
			{
				var _me = Players.Find(_ret => _ret.IsMyself);
				if (_me != null)
				{
					_me.IsChange = false;
				}
				IsPartyChage = false;
				// Sends the selected party to Photon again after the delay.
				UpdatePlayerInfo();
			}
		}

		UpdatePlayerInfoView();
		UpdateBreakupCountDown();
	}

	/// <summary>
	/// Restores the ambient light and removes the objects this screen placed under other parents.
	/// </summary>
	void OnDestroy()
	{
		RenderSettings.ambientLight = PrevAmbientColor;
		if (BackView != null)
		{
			GameObject.Destroy(BackView);
		}
		if (CoopRoomModelView != null && CoopRoomModelView.gameObject != null)
		{
			GameObject.Destroy(CoopRoomModelView.gameObject);
		}
		MenuModelManager.ResetParent();
	}

	/// <summary>
	/// Resets every slot to the empty look and hides the header buttons while the lobby is open.
	/// </summary>
	protected override void Init()
	{
		MainMenuCommonManager.GetHeader.PerchaceButtonActive(false);
		foreach (var player in Players)
		{
			player.Init();
			ClearPlayerDataDisp(player);
		}
		MyPlayerNo =0;
		MainMenuCommonManager.GetHeader.ReturnButtonActive(false);
		MainMenuCommonManager.GetHeader.HeaderButtonActive(false);
	}

	/// <summary>
	/// The host tutorial screen is started only on the master client. The status then moves on to
	/// EXEC.
	/// </summary>
	protected override void Fade()
	{
		if (PhotonNetwork.isMasterClient)
		{
			OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.CoopHost);
		}
		this._Status = MENUSTATUS.EXEC;
	}

	/// <summary>
	/// Turns the header buttons back on before closing this menu.
	/// </summary>
	protected override void Exec()
	{
		MainMenuCommonManager.GetHeader.HeaderButtonActive(true);
		MainMenuCommonManager.GetHeader.ReturnButtonActive(true);
		MainMenuCommonManager.GetHeader.PerchaceButtonActive(true);

		MenuClose();
	}

	/// <summary>
	/// While online, the return action goes through the master's dissolve confirmation and returns
	/// false. Otherwise it falls back to the base handling.
	/// </summary>
	public override bool MenuReturn()
	{
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			OnTapMasterCancel();
			return false;
		}
		return base.MenuReturn();
	}

	void LoadModelView()
	{
		var loadobj = FFO.Instantiate(BaseCoopRoomModelView);
		var loadtrans = loadobj.transform;
		loadtrans.SetParent(MainMenu.ThreeDViewParent, false);
		CoopRoomModelView = loadobj.GetComponent<MenuCoopRoomModelView>();
	}

	/// <summary>
	/// Rebuilds every slot from Photon data. When the master is unknown, it returns without
	/// clearing the flag, so the rebuild is tried again on the next frame.
	/// </summary>
	void UpdatePlayerInfoView()
	{
		if (UpdateRequestFlagFromPhoton == false)
		{
			return;
		}
		
		// 接続が切れた場合
		if (PhotonNetwork.masterClient == null)
		{
			return;
		}

		UpdateRequestFlagFromPhoton = false;

		// もしプレイヤー情報がアップデートされていて
		var photonList = FFOPhotonClient.PlayerInfos.Keys.ToArray();
		// The first time any player info exists, the status moves from INIT to FADE.
		if (photonList != null && photonList.Length > 0)
		{
			// まだFadeしていない場合は、Fadeする
			if (_Status == MENUSTATUS.INIT)
			{
				_Status = MENUSTATUS.FADE;
			}
		}

		UpdateRoomAndQuest();

		foreach (var view in Players)
		{
			view.IsUpdate = true;
		}

		// Master・自分・ID順で並べ変える
		List<PhotonPlayer> playerList = new List<PhotonPlayer>();
		foreach (var player in PhotonNetwork.playerList)
		{
			playerList.Add(player);
		}
		// Sorts by ascending Photon ID, then pulls out the master and then the local player. For
		// example, with IDs 1, 2 and 3, master 2 and local 3, the order becomes 2, 3, 1.
		playerList.Sort((_a, _b) => { return _a.ID - _b.ID; });
		int masterId = PhotonNetwork.masterClient.ID;
		int myselfId = PhotonNetwork.player.ID;
		List<PhotonPlayer> sortedPlayerList = new List<PhotonPlayer>();
		PhotonPlayer photonTmp = null;
		// Master→
		photonTmp = playerList.Find(_ret => _ret.ID == masterId);
		if (photonTmp != null)
		{
			playerList.Remove(photonTmp);
			sortedPlayerList.Add(photonTmp);
		}
		// 自分→
		photonTmp = playerList.Find(_ret => _ret.ID == myselfId);
		if (photonTmp != null)
		{
			playerList.Remove(photonTmp);
			sortedPlayerList.Add(photonTmp);
		}
		// 残り→
		foreach (var player in playerList)
		{
			sortedPlayerList.Add(player);
		}
		int count = 0;
		// i walks the sorted players, while count walks the slots. count grows only for players
		// that have a CoopRoomPlayerInfo, so a player without info leaves no gap.
		for (int i = 0; i < Players.Count; i++)
		{
			// 表示がないデータは見ない
			if (photonList == null || photonList.Length <= i) { continue; }
			// 現在の人数を超えたら、データを見ない
			if (sortedPlayerList.Count <= i) { continue; }

			// データ（表示パターンと対応する自分の情報）の取得
			var photonPlayer = sortedPlayerList[i];
			CoopRoomPlayerInfo info = null;
			FFOPhotonClient.PlayerInfos.TryGetValue(photonPlayer.ID, out info);
			if (info == null)
			{
				continue;
			}
			bool isMyself = photonPlayer.ID == PhotonNetwork.player.ID;

			// 自分のスロットの取得
			var view = Players[count];
			// プレイヤーIDの表示
			UpdatePlayerView(view, photonPlayer, info);
			// パーティ情報
			UpdatePartyView(info.Party, view);

			// The model at position count shows the first unit of that player's party.
			CoopRoomModelView.UpdateModel(info.Party.units[0], view.PhotonID, count, true);

			// Only the local slot gets the party page strip. A pending party change ends once the
			// party data shown matches the selected party.
			if (isMyself)
			{
				CreatePartyPage(view);
				if (IsNotPartyChangeComplete == true)
				{
					IsNotPartyChangeComplete = !IsPartyEquals(MainMenu.SelectedParty, view.PartyData);
				}
			}

			count++;
		}
		// エントリーしてない人のデータを初期化する
		foreach (var player in Players)
		{
			if (player.IsUpdate == false) { continue; }
			ClearPlayerDataDisp(player);
			CoopRoomModelView.UpdateModel(null, 0, count, true);
			count++;
		}

		// 鍵の状態
		bool isMaster = PhotonNetwork.isMasterClient;
		if (isMaster)
		{
			RoomLockOpenIcon.SetActive(!MainMenu.CoopPassRoom);
			RoomLockCloseIcon.SetActive(MainMenu.CoopPassRoom);
			Password.text = MainMenu.PassPhrase;
		}
		// スタートボタンの処理
		CheckActivateStartBtn();

		// ルーム主の分岐
		foreach (var obj in MasterObjects)
		{
			obj.SetActive(isMaster);
		}
		foreach (var obj in GuestObjects)
		{
			obj.SetActive(!isMaster);
		}
	}

	/// <summary>
	/// Compares two parties position by position by user_unit_id. Lists of different length are
	/// never equal, so [10,20] and [20,10] are not equal.
	/// </summary>
	bool IsPartyEquals(FFOAPI.Party _party1, FFOAPI.Party _party2)
	{
		if (_party1.units.Length == _party2.units.Length)
		{
			for (int i = 0; i < _party1.units.Length; i++)
			{
				if (_party1.units[i].user_unit_id != _party2.units[i].user_unit_id)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fills one slot from a Photon player and that player's state. It also switches the local
	/// player's own buttons between ready and start/cancel.
	/// </summary>
	void UpdatePlayerView(PlayerData _player, PhotonPlayer _photonPlayer, CoopRoomPlayerInfo _playerInfo)
	{
		// エントリーしたので、アップデートしない 
		_player.IsUpdate = false;
		_player.IsMyself = _photonPlayer.ID == PhotonNetwork.player.ID;
		_player.PhotonID = _photonPlayer.ID;
		_player.Hukidasi.SetTargetID(_photonPlayer.ID);
		_player.Name.text = _playerInfo.PlayerName;
		
		_player.Rank.text = _playerInfo.PlayerRank.ToString();
		_player.State.SetActive(true);
		_player.PageView.SetActive(_player.IsMyself);

		bool isReady = false;
		bool isJoin = false;
		switch (FFOPhotonClient.GetCoopAppState(_photonPlayer))
		{
			// All three of these states count as complete. For another player, they also allow the
			// kick button.
			case FFOPhotonClient.CoopAppStates.RoomComplete:
			case FFOPhotonClient.CoopAppStates.IngameSceneLoading:
			case FFOPhotonClient.CoopAppStates.IngameCharactersLoading:
				isReady = !_player.IsMyself;
				_player.Ready.SetActive(false);
				_player.Complete.SetActive(true);
				_player.PartyChange.SetActive(false);
				if (_player.IsMyself)
				{
					MasterStartButton.gameObject.SetActive(true);
					MasterReadyButton.gameObject.SetActive(false);
					if (MasterChancelButton != null) MasterChancelButton.gameObject.SetActive(true);
					GuestReadyButton.gameObject.SetActive(false);
					if (GuestChancelButton != null) GuestChancelButton.gameObject.SetActive(true);
				}
				break;

			// A loading player has isJoin set, which shows the slot's Loading object and never
			// allows a kick.
			case FFOPhotonClient.CoopAppStates.RoomLoading:
				isJoin = true;
				_player.PartyChange.SetActive(_player.IsMyself);
				_player.Ready.SetActive(true);
				_player.Complete.SetActive(false);
				if (_player.IsMyself)
				{
					MasterStartButton.gameObject.SetActive(false);
					MasterReadyButton.gameObject.SetActive(true);
					if (MasterChancelButton != null) MasterChancelButton.gameObject.SetActive(false);
					GuestReadyButton.gameObject.SetActive(true);
					if (GuestChancelButton != null) GuestChancelButton.gameObject.SetActive(false);
				}
				break;

			case FFOPhotonClient.CoopAppStates.RoomReady:
				isReady = !_player.IsMyself;
				_player.PartyChange.SetActive(_player.IsMyself);
				_player.Ready.SetActive(true);
				_player.Complete.SetActive(false);
				if (_player.IsMyself)
				{
					MasterStartButton.gameObject.SetActive(false);
					MasterReadyButton.gameObject.SetActive(true);
					if (MasterChancelButton != null) MasterChancelButton.gameObject.SetActive(false);
					GuestReadyButton.gameObject.SetActive(true);
					if (GuestChancelButton != null) GuestChancelButton.gameObject.SetActive(false);
				}
				break;

			default:
				_player.PartyChange.SetActive(_player.IsMyself);
				_player.Ready.SetActive(true);
				_player.Complete.SetActive(false);
				break;
		}
		_player.IsJoin = isJoin;

		if (_player.RemoveButton != null)
		{
			// The kick button appears only on the master client, and only for other players in a
			// ready or complete state. The master's own slot never gets one.
			_player.RemoveButton.gameObject.SetActive(PhotonNetwork.isMasterClient && isReady);
		}

		if (_player.Wait != null)
		{
			_player.Wait.SetActive(false);
		}

		_player.Leader.SetActive(_photonPlayer.ID == PhotonNetwork.masterClient.ID);

		// Background sprite priority is host first, then the local player, then everyone else.
		if (_photonPlayer.ID == PhotonNetwork.masterClient.ID)
		{
			_player.UserBackView.sprite = UserViewSpriteHost;
		}
		else if (_player.IsMyself)
		{
			_player.UserBackView.sprite = UserViewSpriteMyself;
		}
		else
		{
			_player.UserBackView.sprite = UserViewSpriteOther;
		}
	}

	/// <summary>
	/// Fills slot i with units[i], or empties it. For a 3-unit party shown in 4 slots, the fourth
	/// icon is destroyed and its level text blanked. Icons are recreated only when a user_unit_id
	/// differs.
	/// </summary>
	void UpdatePartyView(FFOAPI.Party _party, PlayerData _view)
	{
		int count = 0;
		foreach (var unit in _view.Units)
		{
			FFOAPI.Unit unitData = null;

			unit.View.SetActive(_view.IsChange == false && _view.IsJoin == false);

			// ユニット
			if (count < _party.units.Length)
			{
				unitData = _party.units[count];
			}
			if (unitData != null)
			{
				// 描画可能であれば、ユニット表示
				if (unit.Position.gameObject.activeSelf)
				{
					// もしユニットがないかもしくは、IDが違う場合
					if (unit.UnitIcon == null)
					{
						unit.UnitIcon = CommonMenuUnit.Create(unit.Position, Vector2.zero, unitData, null, CommonMenuBase.IconSize.Small);
					}
					else if (unit.UnitIcon.UnitData.user_unit_id != unitData.user_unit_id)
					{
						Destroy(unit.UnitIcon.gameObject);
						unit.UnitIcon = CommonMenuUnit.Create(unit.Position, Vector2.zero, unitData, null, CommonMenuBase.IconSize.Small);
					}
					unit.UnitIcon.ShowSortResult = false;
				}
				unit.Level.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + MainMenuUtility.GetUnitLevel(unitData).ToString();
			}
			else
			{
				if (unit.UnitIcon != null)
				{
					Destroy(unit.UnitIcon.gameObject);
					unit.UnitIcon = null;
				}
				unit.Level.text = string.Empty;
			}

			count++;
		}

		_view.PartyData = _party;
	}

	/// <summary>
	/// Builds the local player's page dots only once. With 3 parties and a PageSpace of 40, the x
	/// positions are -40, 0 and 40, centred on the strip. The marker is then moved onto the page at
	/// PartyNumber.
	/// </summary>
	void CreatePartyPage(PlayerData _view)
	{
		if (_view.Pages != null) { return; }

		_view.Pages = new GameObject[MainMenu.Partys.Length];
		Vector2 firstPos = new Vector2((_view.Pages.Length - 1) * -PageSpace * 0.5f, 0.0f);
		for (int i = 0; i < _view.Pages.Length; i++)
		{
			_view.Pages[i] = FFO.Instantiate(BasePage);
			var page = _view.Pages[i];
			var rect = page.GetComponent<RectTransform>();
			rect.SetParent(_view.PagePosition, false);
			rect.anchoredPosition = firstPos;
			firstPos.x += PageSpace;
		}
		var select = _view.Pages[MainMenu.PartyNumber].GetComponent<RectTransform>();
		_view.SelectPage.anchoredPosition = select.anchoredPosition;
	}

	/// <summary>
	/// Only the master client sees this. A negative timer hides it. For 125.5 seconds left, the
	/// text reads 02:05 and the gauge fill is 125.5/600, about 0.21, so the gauge is full at 600
	/// seconds.
	/// </summary>
	void UpdateBreakupCountDown()
	{
		if (PhotonNetwork.isMasterClient == false)
		{
			BreakupCountDownTime.SetActive(false);
			return;
		}

		var remainSec = FFOPhotonClient.BreakupCountdownWaitTimer;
		if (remainSec < 0)
		{
			BreakupCountDownTime.SetActive(false);
			return;
		}
		string m = Mathf.FloorToInt(remainSec / 60).ToString("D2");
		string s = Mathf.FloorToInt(remainSec % 60).ToString("D2");
		BreakupCountDownTimeGauge.fillAmount = remainSec / 600f;
		BreakupCountDownTime.SetActive(true);
		BreakupCountDownTimeText.text =	m + ":" + s;
	}

	/// <summary>
	/// Returns a slot to the empty look: it destroys icons, blanks the name, shows the rank as "-",
	/// shows Wait and hides all other markers. Clearing IsChange and IsJoin also hides Loading.
	/// </summary>
	void ClearPlayerDataDisp(PlayerData _data)
	{
		foreach (var unit in _data.Units)
		{
			if (unit.UnitIcon != null)
			{
				Destroy(unit.UnitIcon.gameObject);
			}
		}

		_data.PhotonID = 0;
		_data.Name.text = string.Empty;
		_data.Rank.text = "-";
		if (_data.PageView != null)
		{
			_data.PageView.SetActive(false);
		}
		if (_data.PartyChange != null)
		{
			_data.PartyChange.SetActive(false);
		}
		if (_data.RemoveButton != null)
		{
			_data.RemoveButton.gameObject.SetActive(false);
		}
		if (_data.State != null)
		{
			_data.State.SetActive(false);
		}
		if (_data.Wait != null)
		{
			_data.Wait.SetActive(true);
		}
		if (_data.Leader != null)
		{
			_data.Leader.SetActive(false);
		}
		if (_data.Ready != null)
		{
			_data.Ready.SetActive(false);
		}
		if (_data.Complete != null)
		{
			_data.Complete.SetActive(false);
		}
		_data.IsChange = false;
		_data.IsJoin = false;
		_data.UserBackView.sprite = UserViewSpriteOther;
		foreach (var unit in _data.Units)
		{
			unit.View.SetActive(false);
		}
	}

	/// <summary>
	/// Works out which buttons and texts to enable for the local role. Afterwards, any of the three
	/// blocking flags disables all five ready, start and cancel buttons, whatever was computed.
	/// </summary>
	void CheckActivateStartBtn()
	{
		bool isActivateStartBtn = true;
		bool isActivateReadyBtn = true;
		bool isActivateReadyCancelBtn = true;
		bool isActivateReadyBtnG = true;
		bool isActivateReadyCancelBtnG = true;
		bool isViewQuestSelect = false;
		bool isViewRoomMasterStart = false;
		bool isViewMeberStart = false;
		bool isOtherButtonActive = false;
		// 部屋主(自分自身の確認)
		PhotonPlayer[] playerList = PhotonNetwork.playerList;
		// Finds the master in the player list by ID, to check whether the local client is the
		// master.
		PhotonPlayer master = System.Array.Find(playerList, _ply => _ply.ID == PhotonNetwork.masterClient.ID);
		if (master.isLocal)
		{
			// If the master is complete, Start is enabled only when every other player is also
			// RoomComplete. Otherwise the members-not-ready text is shown instead.
			if (FFOPhotonClient.GetCoopAppState(master) == FFOPhotonClient.CoopAppStates.RoomComplete)
			{
				// 準備完了確認
				foreach (var item in playerList)
				{
					if (item.isLocal) { continue; }
					if (FFOPhotonClient.GetCoopAppState(item) != FFOPhotonClient.CoopAppStates.RoomComplete)
					{
						isActivateStartBtn = false;
						isViewMeberStart = true;
						break;
					}
				}

				isActivateReadyBtn = false;
				// Once complete, OtherButtons are disabled (IsActive is the inverse of this flag).
				// The same happens for a complete guest below.
				isOtherButtonActive = true;
			}
			else if (FFOPhotonClient.GetCoopAppState(master) == FFOPhotonClient.CoopAppStates.RoomReady)
			{
				isActivateReadyCancelBtn = false;
				isActivateStartBtn = false;
			}
			else
			{
				isActivateReadyBtn = false;
				isActivateReadyCancelBtn = false;
				isActivateStartBtn = false;
			}
		}
		// メンバー
		else
		{
			PhotonPlayer me = System.Array.Find(playerList, _ply => _ply.isLocal);
			if (FFOPhotonClient.GetCoopAppState(me) == FFOPhotonClient.CoopAppStates.RoomComplete)
			{
				isOtherButtonActive = true;
				isViewRoomMasterStart = true;
				isActivateReadyBtnG = false;
			}
			else if (FFOPhotonClient.GetCoopAppState(me) == FFOPhotonClient.CoopAppStates.RoomReady)
			{
				isActivateReadyCancelBtnG = false;
			}
			else
			{
				isActivateReadyBtnG = false;
				isActivateReadyCancelBtnG = false;
			}
		}

		// メッセージ表示
		QuestSelectText.SetActive(isViewQuestSelect);
		MasterStartText.SetActive(isViewRoomMasterStart);
		MenberCompleteText.SetActive(isViewMeberStart);
		foreach (var other in OtherButtons)
		{
			other.IsActive = !isOtherButtonActive;
		}

		// ボタンアクティブ
		if (IsNotPartyChangeComplete || IsNotGoToQuest || IsChangeQuest)
		{
			MasterStartButton.IsActive = false;
			MasterReadyButton.IsActive = false;
			GuestReadyButton.IsActive = false;
			if (MasterChancelButton != null) MasterChancelButton.IsActive = false;
			if (GuestChancelButton != null) GuestChancelButton.IsActive = false;
		}
		else
		{
			MasterStartButton.IsActive = isActivateStartBtn;
			MasterReadyButton.IsActive = isActivateReadyBtn;
			GuestReadyButton.IsActive = isActivateReadyBtnG;
			if (MasterChancelButton != null) MasterChancelButton.IsActive = isActivateReadyCancelBtn;
			if (GuestChancelButton != null) GuestChancelButton.IsActive = isActivateReadyCancelBtnG;
		}

	}

	Coroutine SetOpenRoom(bool _isOpen)
	{
		return StartCoroutine(SetOpenRoomCR(_isOpen));
	}
	/// <summary>
	/// On the master, it creates the same quest again as "open" or "friend" and sets CoopPassRoom
	/// to the inverse of open. If the result is null or points to a different Photon server, the
	/// room is dissolved and the player logs in again.
	/// </summary>
	IEnumerator SetOpenRoomCR(bool _isOpen)
	{
		if (IsChangeQuest) { yield break; }
		IsChangeQuest = true;
		if (PhotonNetwork.isMasterClient)
		{
			LoadingAnimetion.Start(string.Empty, false);
			FFOAPI.QuestCreateReturn createRet = null;
			string coopTypeStr = _isOpen ? "open" : "friend";
			MainMenu.CoopPassRoom = !_isOpen;
			yield return HttpLitJsonRequest.QuestCreate(SelectQuestId, coopTypeStr,
				_r =>
				{
					createRet = _r;
				});
			if (createRet == null || createRet.photon.url != PhotonNetwork.PhotonServerSettings.ServerAddress)
			{
				LoadingAnimetion.End();
				yield return GlobalDialog.DispGenericDialog_OK("部屋解散", "エラーが発生したため、部屋が解散されました。");
				FFO.LoginAndGotoMainMenu();
				yield break;
			}
			MainMenuCommonManager.AceessHeader(createRet.header);
			FFOPhotonClient.SetRoomChangeQuest(createRet);
			LoadingAnimetion.End();
		}
	}

	Coroutine ChangeQuest(int _QuestId)
	{
		return StartCoroutine(ChangeQuestCR(_QuestId));
	}

	/// <summary>
	/// Ignores the quest already shown and any change already in progress. The room's current
	/// friend/open type is kept, and an invitation already sent is updated before the room is
	/// switched to the new quest.
	/// </summary>
	IEnumerator ChangeQuestCR(int _QuestId)
	{
		if(SelectQuestId == _QuestId) { yield break; }
		if (IsChangeQuest) { yield break; }
		IsChangeQuest = true;
		IsNotGoToQuest = false;
		if (PhotonNetwork.isMasterClient)
		{
			LoadingAnimetion.Start(string.Empty, false);
			FFOAPI.QuestCreateReturn createRet = null;

			var room = FFOPhotonClient.GetCurrentRoomInfo();
			var type = (FFOPhotonClient.FFORoomInfo.CoopTypes)room.CoopType;
			var coopTypeStr = type == FFOPhotonClient.FFORoomInfo.CoopTypes.Friend ? "friend" : "open";

			yield return HttpLitJsonRequest.QuestCreate(_QuestId, coopTypeStr,
				_r =>
				{
					createRet = _r;
				});
			if (createRet == null || createRet.photon.url != PhotonNetwork.PhotonServerSettings.ServerAddress)
			{
				LoadingAnimetion.End();
				yield return GlobalDialog.DispGenericDialog_OK("部屋解散", "エラーが発生したため、部屋が解散されました。");
				FFO.LoginAndGotoMainMenu();
				yield break;
			}
			MainMenuCommonManager.AceessHeader(createRet.header);
			if (IsSendRequest)
			{
				yield return HttpLitJsonRequest.QuestCoopRequestUpdate(null);
			}
			FFOPhotonClient.SetRoomChangeQuest(createRet);
			LoadingAnimetion.End();
		}
	}

	/// <summary>
	/// Falls back to the current room when none is passed. Any room read clears IsChangeQuest, but
	/// the labels, difficulty and background are refreshed only when the quest id changes.
	/// </summary>
	void UpdateRoomAndQuest(FFOPhotonClient.FFORoomInfo _room = null)
	{
		if(_room == null)
		{
			_room = FFOPhotonClient.GetCurrentRoomInfo();
		}
		if(_room == null)
		{
			return;
		}
		IsChangeQuest = false;
		if(SelectQuestId == _room.QuestID) { return; }


		this.SelectQuestId = _room.QuestID;
		var quest = LocalMasterDataManager.GetQuest(_room.QuestID);

		AreaName.text = quest.area_name;
		QuestName.text = quest.name;

		UserData.QuestData.QuestId = (int)_room.QuestID;
		MainMenu.QuestData.Defficulty = MenuEnums.stringToDiffculty(quest.difficulty);
		var questType = MainMenuUtility.GetQuestType(quest);
		// The difficulty image is hidden for map quests. Its sprite is picked by the difficulty
		// enum value used as an array index.
		DifficultImage.gameObject.SetActive(questType != MenuEnums.QuestType.Map);
		DifficultImage.sprite = DifficultSprite[(int)MenuEnums.stringToDiffculty(quest.difficulty)];

		AssetBundleManager.LoadPartyBackgroundSprite(quest.map_image_name, (_ret) =>
		{
			BackImage.texture = _ret;
			BackImage.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// The present badge counts present and unnei mail together. The present button uses
	/// WarehouseMaxSprites once the vault count reaches 190, and the normal sprites below that.
	/// </summary>
	void UpdateHeader() {

		int present_num = MainMenu.Header.mailbox_present_count + MainMenu.Header.mailbox_unnei_count;

		// プレゼントの数
		PresentView.SetActive(present_num > 0);
		PresentCount.text = present_num.ToString(); ;

		// 研究所の数
		VaultView.SetActive(MainMenu.Header.mailbox_vault_count > 0);
		VaultCount.text = MainMenu.Header.mailbox_vault_count.ToString();

		SpriteState itemListState = WarehouseMaxSprites;
		
		if (MainMenu.Header.mailbox_vault_count < 190)
		{
			itemListState = PresentNormalSprites;
		}
		PresentButton.Button.image.sprite = itemListState.highlightedSprite;
		PresentButton.Button.spriteState = itemListState;
	}

	/// <summary>
	/// Acts only if the local player is already in PlayerInfos. It registers the selected party,
	/// name and rank again, keeping that entry's InitialRoomMaster value.
	/// </summary>
	void UpdatePlayerInfo()
	{
		CoopRoomPlayerInfo info = null;
		FFOPhotonClient.PlayerInfos.TryGetValue(PhotonNetwork.player.ID, out info);

		//初期ルームメンバーだった時
		if (info != null)
		{
			FFOPhotonClient.RegistPlayerInfo(MainMenu.SelectedParty, MainMenu.Header.name, MainMenu.Header.rank,info.InitialRoomMaster);
		}
	}

	void RemovePlayer()
	{
		FFOPhotonClient.KickPlayer(KickPlayerID);
	}

	/// <summary>
	/// Disconnects from Photon first, then leaves the screen.
	/// </summary>
	void OnTapChancel()
	{
		FFOPhotonClient.DisconnectNow();
		MainMenu.AccessReturn();
	}

	#region PublicFunction

	/// <summary>
	/// Finds the slot whose Obj matches the tapped object. It stores that slot's Photon ID for
	/// RemovePlayer, then asks for confirmation.
	/// </summary>
	public void OnTapRemove(GameObject _obj)
	{
		var userData = Players.Find(data => data.Obj == _obj);
		if (userData != null && PhotonNetwork.player != null && FFOPhotonClient.IsOnlinePlaying)
		{
			KickPlayerID = userData.PhotonID;
			string name = TextManager.InsertValueOutLabel("txt_w_MenberExitConfirmation", userData.Name.text);
			RoomPopup.Show(name, RemovePlayer);
		}
	}

	public void OnTapGuestCancel()
	{
		string message = TextManager.GetOutGameTextByLabel("txt_w_DissolutionConfirmGuest");
		// If the label has no text, a built-in message is used instead.
		if (string.IsNullOrEmpty(message))
		{
			message = "部屋を退室します。\nよろしいですか？";
		}
		RoomPopup.Show(message, OnTapChancel);
		
	}

	/// <summary>
	/// After confirmation, a pending friend request is deleted first, and only when that call
	/// returns does the player leave.
	/// </summary>
	public void OnTapMasterCancel()
	{
		string message = TextManager.GetOutGameTextByLabel("txt_w_DissolutionConfirm");
		RoomPopup.Show(message,
		() =>
		{
			// もしリクエストを送ってる場合は、処理する
			if (IsSendRequest)
			{
				LoadingAnimetion.Start(string.Empty, false);
				HttpLitJsonRequest.SendQuestCoopRequestDelete((_ret) =>
				{
					LoadingAnimetion.End();
					OnTapChancel();
				});
			}
			else
			{
				OnTapChancel();
			}
		});
	}

	public void OnTapFriendInvitation()
	{
		MenuPopupManager.ShowCoopFriendInvitationPopup(() =>
		{
			IsSendRequest = true;
		});
	}

	/// <summary>
	/// Acts only when the local state is RoomComplete. Every client copies UseUserMapId, but only
	/// the master advances the phase, deletes any pending request and sends the go-to-quest order.
	/// </summary>
	public void OnTapStart()
	{
		if (FFOPhotonClient.MyCoopAppState != FFOPhotonClient.CoopAppStates.RoomComplete)
		{
			return;
		}

		MainMenu.QuestData.UserMapId = UseUserMapId;
		if (PhotonNetwork.isMasterClient)
		{
			SingletonMonoBehaviourFast<PhaseController>.Instance.ChangeState(PhaseController.ConnectPhase.PUSH_START);
			if (IsSendRequest)
			{
				LoadingAnimetion.Start(string.Empty, false);
				HttpLitJsonRequest.SendQuestCoopRequestDelete((_ret) =>
				{
					LoadingAnimetion.End();
					FFOPhotonClient.DispatchGotoQuestOrder();
				});
			}
			else
			{
				FFOPhotonClient.DispatchGotoQuestOrder();
			}
		}
	}

	/// <summary>
	/// Ready moves the state from RoomReady to RoomComplete. OnTapReadyChancel reverses it, and
	/// each does nothing from any other state.
	/// </summary>
	public void OnTapReady()
	{
		if (FFOPhotonClient.MyCoopAppState == FFOPhotonClient.CoopAppStates.RoomReady)
		{
			FFOPhotonClient.UpdateCoopAppState(FFOPhotonClient.CoopAppStates.RoomComplete);
		}
	}

	public void OnTapReadyChancel()
	{
		if (FFOPhotonClient.MyCoopAppState == FFOPhotonClient.CoopAppStates.RoomComplete)
		{
			FFOPhotonClient.UpdateCoopAppState(FFOPhotonClient.CoopAppStates.RoomReady);
		}
	}
	/// <summary>
	/// Works only in RoomReady. The index wraps around: with 3 parties, -1 becomes 2 and 3 becomes
	/// 0. It hides the local model, moves the marker, starts the 1.5-second timer and shows the new
	/// party locally right away.
	/// </summary>
	void ChangeParty(int _index)
	{
		if (FFOPhotonClient.MyCoopAppState != FFOPhotonClient.CoopAppStates.RoomReady)
		{
			return;
		}
		var _me = Players.Find(_ret => _ret.IsMyself);
		if (_me == null)
		{
			return;
		}
		IsNotPartyChangeComplete = true;
		if (_index < 0)
		{
			_index = MainMenu.Partys.Length - 1;
		}
		if (_index >= MainMenu.Partys.Length)
		{
			_index = 0;
		}

		MainMenu.PartyNumber = _index;
		CreatePartyPage(_me);
		_me.IsChange = true;

		CoopRoomModelView.SetCharaShow(_me.PhotonID, false);
		

		var select = _me.Pages[MainMenu.PartyNumber].GetComponent<RectTransform>();
		_me.SelectPage.anchoredPosition = select.anchoredPosition;

		IsPartyChage = true;
		UpdatePartyChangeTime = 1.5f;
		var myself = Players.Find(_view => _view.IsMyself);
		UpdatePartyView(MainMenu.SelectedParty, myself);
	}
	public void OnTapChangePartyRight()
	{
		ChangeParty(MainMenu.PartyNumber + 1);
	}
	public void OnTapChangePartyLeft()
	{
		ChangeParty(MainMenu.PartyNumber - 1);
	}

	public void OnTapShowQuestChangePopup()
	{
		var room = FFOPhotonClient.GetCurrentRoomInfo();
		if (room == null)
		{
			return;
		}
		// The popup callback starts the quest change and records which owned map to use.
		CoopRoomChangeQuestPopup.Show(room.QuestID, (_questId, _quest, _userMapId) =>
		{
			ChangeQuest(_questId);
			UseUserMapId = _userMapId;
		});
	}
	public void OnTapShowQuestDetail()
	{
		var room = FFOPhotonClient.GetCurrentRoomInfo();
		if (room == null)
		{
			return;
		}
		CoopQuestDetailPopup.Show(room.QuestID, (_questId, _quest, _userMapId) =>
		{
			ChangeQuest(_questId);
			UseUserMapId = _userMapId;
		});
	}

	public void OnTapSoul()
	{
		MenuPopupManager.ShowSoulPoup();
	}

	public void OnTapPresent()
	{
		MenuPopupManager.ShowPresentPopup();
		// Refreshes the badge counts when the present popup calls back.
		MenuPopupManager.SetPresentCallBack((bool _b) =>
		{
			UpdateHeader();
		});
	}

	public void OnTapBoost()
	{
		MenuPopupManager.ShowItemPopup(MenuItemPopup.ViewItemType.Boost);
	}

	/// <summary>
	/// Has an effect only on the master client, and not while another quest change is in progress.
	/// </summary>
	public void OnTapSetOpenRoom(bool _isOpen)
	{
		SetOpenRoom(_isOpen);
	}
	#endregion
}
