// Co-op: two clients in one room, through the Photon server stand-in on a loopback port, start a quest
// together (the test's own client, on PhotonNetwork, makes and hosts the room; the game finds it,
// joins and starts with it), and the rules of the room's name, pass phrase and key.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using FFOAPI;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class CoopTests : ServerTest
{
	readonly PhotonServer photon = new PhotonServer();

	public CoopTests() : base(MasterData.Load(Resources.DataDirectory))
	{
		// The co-op server that the game server hands out, as its program runs it.
		state.PhotonPort = FreePort();
		photon.Start(state.PhotonPort);
	}

	public override void Dispose()
	{
		base.Dispose();
		photon.Stop();
	}

	/// <summary>The test's own client: the host's view of the co-op client's RPCs (view 1).</summary>
	class Host : MonoBehaviour
	{
		[PunRPC]
		void PingRPC(int _pingID)
		{
		}
	}

	/// <summary>Runs Photon calls as the test's client; what the server sends arrives in the frames after.</summary>
	static void AsHost(Action _action)
	{
		PhotonNetwork.UseClient(1);
		_action();
		PhotonNetwork.UseClient(0);
		EngineLoop.RunFrames(2);
	}

	[Fact]
	public void TwoClientsInOneRoomStartTheQuestTogether()
	{
		// An earlier test's co-op client, destroyed at its end, cleared these (the game has one for its whole run).
		FFOPhotonClient.PlayerInfos = new Dictionary<int, CoopRoomPlayerInfo>();
		FFOPhotonClient.RoomPhotonPlayers = new SortedList<int, PhotonPlayer>();
		UserState me = GotoMainMenu();

		// The other player makes an open room for quest 101, as the co-op client makes one.
		string roomKey = new Api(state, user, new Args(LitJson.JsonMapper.ToObject("{\"quest_id\":101,\"coop_type\":\"open\"}"))).QuestCreate().room_key;
		string[] key = roomKey.Split(':');
		PhotonView hostView = null;
		AsHost(() =>
		{
			var obj = new GameObject("Host");
			hostView = obj.AddComponent<PhotonView>();
			hostView.viewID = 1;
			obj.AddComponent<Host>();
			PhotonNetwork.PhotonServerSettings.ServerAddress = state.PhotonHost;
			PhotonNetwork.PhotonServerSettings.ServerPort = state.PhotonPort;
			PhotonNetwork.ConnectUsingSettings(FFOPhotonClient.ClientVersion);
		});
		AsHost(() => PhotonNetwork.JoinLobby(new TypedLobby("SamRis" + FFOPhotonClient.ClientVersion, LobbyType.Default)));
		AsHost(() => PhotonNetwork.CreateRoom(uint.Parse(key[2]).ToString("X8") + uint.Parse(key[3]).ToString("X8"), new RoomOptions
		{
			maxPlayers = 4,
			customRoomProperties = new Hashtable { { "q", 101 }, { "c", 2 }, { "r", int.Parse(key[2]) }, { "h_name", user.name }, { "h_rank", 1 }, { "h_id", user.uid },
				{ "h_u_id", 1001 }, { "h_u_lv", 1 }, { "req", 0 }, { "a", roomKey }, { "TotalLossFlg", "No" } },
			customRoomPropertiesForLobby = new[] { "q", "c", "r", "h_name", "h_rank", "h_id", "h_u_id", "h_u_lv", "req" },
		}, null));

		// The game finds it in the room search and joins; the room shows its quest's detail.
		Tap("MainMenuHeader.OnTapCoop");
		Assert.Contains("RoomNone/Scroll/Content/CoopRoomSearchScrollItem(Clone)/UserName: Tester", GameStart.Screen());
		Tap("CoopRoomSearchScrollItem.OnTapJoin");
		Assert.Equal(MenuEnums.SUB_MENUID.COOP_ROOM, MainMenu.GetNowMenuID);
		Tap("MenuCoopRoomView.OnTapShowQuestDetail");
		Assert.Contains("CoopQuestDetailPopup/Dialog/QuestDetail/Detail/Text: 平原に現れた小鬼を退治する。", GameStart.Screen());
		Tap("MenuCoopQuestDetailPopup.OnTapGenericDialogCloseButton");

		// It leaves, and joins again by the pass phrase from a new room search.
		Tap("MenuCoopRoomView.OnTapGuestCancel");
		Tap("MenuCoopRoomDialog.OnTapGenericDialogOKButton");
		Tap("MainMenuHeader.OnTapCoop");
		Tap("MenuCoopRoomSearchPopup.OnTapPassInput");
		Tap("MenuPopupManager/CoopRoomSearchPopup/PasswardInput/Dialog/InputField/InputField.set_text", key[2]);
		Tap("MenuCoopJoinPasswardInputPopup.OnTapGenericDialogYesButton");
		Assert.Equal(MenuEnums.SUB_MENUID.COOP_ROOM, MainMenu.GetNowMenuID);
		// Ready.
		Tap("MenuCoopRoomView.OnTapReady");
		Assert.Equal(FFOPhotonClient.CoopAppStates.RoomComplete, FFOPhotonClient.MyCoopAppState);

		// The host's room has the game's player, ready, as its properties came through the server.
		PhotonPlayer[] players = null;
		AsHost(() => players = PhotonNetwork.playerList);
		Assert.Equal(2, players.Length);
		Assert.Equal(FFOPhotonClient.CoopAppStates.RoomComplete, FFOPhotonClient.GetCoopAppState(players.Single(p => !p.isLocal)));

		// The host orders the start: the game starts the room's quest at the server and goes to it.
		AsHost(() => hostView.RPC("___00GotoQuestOrderRPC", PhotonTargets.Others));
		EngineLoop.RunUntilIdle();
		Tap("GoToQuestConfirmationPopup.OnTapGenericDialogCloseButton");
		Assert.Equal(roomKey, me.StartedRoomKey);
		Assert.True(FFO.IsCoopPlay);
		Assert.NotNull(FFO.QuestStartData);
	}

	[Fact]
	public void TheRoomKeyGivesTheRoomNameThePassPhraseAndTheKeyAgain()
	{
		MainMenu.Header = new Header { name = "Host", rank = 7 };
		MainMenu.Partys = new[] { new Party { units = new[] { new Unit { id = 1001, lv_hp = 1, lv_str = 1 } } } };
		UserData.UserID = 42;
		FFOPhotonClient.FFORoomInfo room = FFOPhotonClient.FFORoomInfo.MakeRoomInfoFromAPI("101:3:012345678:1700000000");
		Assert.Equal(101, room.QuestID);
		Assert.Equal((int)FFOPhotonClient.FFORoomInfo.CoopTypes.Friend, room.CoopType);
		Assert.Equal(12345678u, room.RoomID);
		Assert.Equal("Host", room.HostPlayerName);
		Assert.Equal(42, room.HostPlayerID);
		Assert.Equal(3, room.HostPlayerUnitLevel);

		// The Photon room's name is the room number and the time in hex; its first part is the pass phrase shown.
		Assert.Equal("00BC614E6553F100", room.PhotonRoomName);
		Assert.Equal("00BC614E", room.GetPassPhraseString());
		Assert.Equal(1700000000u, FFOPhotonClient.FFORoomInfo.RoomNameToTimeStamp(room.PhotonRoomName));
		Assert.Equal("101:3:012345678:1700000000", room.GetAPIString());
		Assert.Equal("BC614E", FFOPhotonClient.FFORoomInfo.RoomIDToAPI("12345678"));

		// A key with a part missing or not a number gives no room.
		Assert.Null(FFOPhotonClient.FFORoomInfo.MakeRoomInfoFromAPI("101:3:012345678"));
		Assert.Null(FFOPhotonClient.FFORoomInfo.MakeRoomInfoFromAPI("101:x:012345678:1700000000"));
	}
}
