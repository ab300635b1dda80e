// Co-op: two clients in one room start a quest together (the game makes the room and hosts it; the
// second client is the test's own, on PhotonNetwork), and the rules of the room's name, pass phrase
// and key.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using FFOAPI;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class CoopTests : ServerTest
{
	public CoopTests() : base(MasterData.Load(Resources.DataDirectory))
	{
	}

	/// <summary>The second client's object: the views of the co-op client's RPCs (1) and of the room's stamps (2).</summary>
	class Guest : MonoBehaviour
	{
		public bool IsOrdered;

		[PunRPC]
		void PingRPC(int _pingID)
		{
		}

		[PunRPC]
		void ___00GotoQuestOrderRPC()
		{
			IsOrdered = true;
		}
	}

	/// <summary>Runs Photon calls as the second client; what the server sends arrives in the frames after.</summary>
	static void AsGuest(Action _action)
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
		UserState host = GotoMainMenu();

		// The game makes a room for quest 101 (with a pass, for friends).
		MainMenu.QuestData.Quest = state.Master.FindQuest(101);
		MainMenu.AccessCoopQuestReady();
		EngineLoop.RunUntilIdle();
		Assert.Null(GameStart.Tap("QuestReadyManager.OnTapPasswordButton", null));
		Assert.Null(GameStart.Tap("QuestReadyManager.OnTapCoopCreate", null));
		EngineLoop.RunUntilIdle();
		Assert.True(PhotonNetwork.inRoom);

		// The second client joins by the host's room pass and is ready.
		Guest guest = null;
		AsGuest(() =>
		{
			var obj = new GameObject("Guest");
			obj.AddComponent<PhotonView>().viewID = 1;
			guest = obj.AddComponent<Guest>();
			PhotonNetwork.ConnectUsingSettings(FFOPhotonClient.ClientVersion);
		});
		AsGuest(() => PhotonNetwork.JoinLobby(new TypedLobby("SamRis" + FFOPhotonClient.ClientVersion, LobbyType.Default)));
		AsGuest(() => PhotonNetwork.JoinRandomRoom(new Hashtable { { "r", int.Parse(host.room_id) } }, 4));
		AsGuest(() => PhotonNetwork.SetPlayerCustomProperties(new Hashtable
		{
			{ FFOPhotonClient.PlayerPropKey_CoopAppState, (byte)FFOPhotonClient.CoopAppStates.RoomComplete },
			{ FFOPhotonClient.PlayerPropKey_PlayerInfo, Ionic.Zlib.GZipStream.CompressString(LitJson.JsonMapper.ToJson(
				new CoopRoomPlayerInfo { Party = host.Party(0), PlayerName = user.name, PlayerRank = user.rank })) },
		}));
		EngineLoop.RunUntilIdle();
		Assert.Contains("Player2/Name: Tester", GameStart.Screen());

		// The host is ready and starts: the order goes to the guest, and both start at the server.
		Assert.Null(GameStart.Tap("MenuCoopRoomView.OnTapReady", null));
		EngineLoop.RunUntilIdle();
		Assert.Null(GameStart.Tap("MenuCoopRoomView.OnTapStart", null));
		EngineLoop.RunUntilIdle();
		Assert.True(guest.IsOrdered);
		Assert.Equal(host.CurrentRoomKey, host.StartedRoomKey);
		Assert.Null(GameStart.Tap("GoToQuestConfirmationPopup.OnTapGenericDialogCloseButton", null));
		EngineLoop.RunUntilIdle();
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
