// Stand-in for Photon PUN classic (PhotonNetwork): the static API, acting on the current client.
// Each client talks to the Photon server (PhotonServer) at PhotonServerSettings' address; several
// clients may live in one process. UseClient(id) makes a client current: the PhotonNetwork calls that
// follow act on it, and the objects made while it is current are its own (its callbacks and RPCs
// reach only them). Client 0 is current at the start and after EngineLoop.Reset. Callbacks arrive on
// the engine's next frame.
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static bool EnableLobbyStatistics;
	public static bool autoJoinLobby = true;
	public static bool autoCleanUpPlayerObjects = true;
	public static PhotonLogLevel logLevel;
	public static float BackgroundTimeout = 60f;
	public static ServerSettings PhotonServerSettings = new ServerSettings();

	/// <summary>Makes client id current (a new id is a new, unconnected client).</summary>
	public static void UseClient(int id)
	{
		GameObject.currentClient = PhotonClient.Get(id).id;
	}

	static PhotonClient Current
	{
		get { return PhotonClient.Current; }
	}

	public static bool connected
	{
		get { return Current.Connected; }
	}

	public static ConnectionStateValue connectionState
	{
		get { return new ConnectionStateValue(Current.offline ? "Connected" : Current.state); }
	}

	public static bool offlineMode
	{
		get { return Current.offline; }
		set { Current.SetOffline(value); }
	}

	public static TypedLobby lobby
	{
		get { return Current.lobby; }
	}

	public static Room room
	{
		get { return Current.room; }
	}

	public static bool inRoom
	{
		get { return Current.room != null; }
	}

	public static PhotonPlayer player
	{
		get { return Current.player; }
	}

	public static PhotonPlayer[] playerList
	{
		get { return Current.room != null ? Current.players.Values.ToArray() : new[] { Current.player }; }
	}

	public static PhotonPlayer masterClient
	{
		get { return Current.offline ? Current.player : Current.room == null ? null : Current.Find(Current.masterId); }
	}

	public static bool isMasterClient
	{
		get { return Current.IsMasterClient; }
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		return Current.Connect(gameVersion);
	}

	public static void Disconnect()
	{
		Current.Disconnect();
	}

	/// <summary>Starts this client anew: no connection, no room.</summary>
	public static void ReInitialize()
	{
		Current.Disconnect();
		Current.ClearInbox();
	}

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		return Current.JoinLobby(typedLobby);
	}

	public static RoomInfo[] GetRoomList()
	{
		return Current.inLobby && !Current.offline ? Current.roomList : new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Current.CreateRoom(roomName, roomOptions, typedLobby);
	}

	public static bool JoinRoom(string roomName)
	{
		return Current.JoinRoom(roomName);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		return Current.JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers);
	}

	public static bool LeaveRoom()
	{
		return Current.LeaveRoom();
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		Current.SetPlayerProperties(customProperties);
	}

	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		return Current.CloseConnection(kickPlayer);
	}

	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		Current.RemoveRpcs(targetPlayer);
	}

	public static int AllocateViewID()
	{
		return Current.AllocateViewID();
	}

	public static void UnAllocateViewID(int viewID)
	{
		Current.allocatedViewIds.Remove(viewID);
	}
}
