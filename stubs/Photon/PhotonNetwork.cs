// Stand-in for Photon PUN classic (PhotonNetwork): the static API, acting on the current client.
// The server is in the process (PhotonServer); several clients may live in it and see one another.
// UseClient(id) makes a client current: the PhotonNetwork calls that follow act on it, and the
// objects made while it is current are its own (its callbacks and RPCs reach only them). Client 0 is
// current at the start and after EngineLoop.Reset. Callbacks arrive on the engine's next frame.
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
		GameObject.currentClient = PhotonServer.Client(id).id;
	}

	static PhotonClient Current
	{
		get { return PhotonServer.Current; }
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
		set { PhotonServer.SetOffline(Current, value); }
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
		return PhotonServer.Connect(Current, gameVersion);
	}

	public static void Disconnect()
	{
		PhotonServer.Disconnect(Current);
	}

	/// <summary>Starts this client anew: no connection, no room.</summary>
	public static void ReInitialize()
	{
		PhotonServer.Disconnect(Current);
		Current.ClearInbox();
	}

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		return PhotonServer.JoinLobby(Current, typedLobby);
	}

	public static RoomInfo[] GetRoomList()
	{
		return Current.inLobby && !Current.offline ? Current.roomList : new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return PhotonServer.CreateRoom(Current, roomName, roomOptions, typedLobby);
	}

	public static bool JoinRoom(string roomName)
	{
		return PhotonServer.JoinRoom(Current, roomName);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		return PhotonServer.JoinRandomRoom(Current, expectedCustomRoomProperties, expectedMaxPlayers);
	}

	public static bool LeaveRoom()
	{
		return PhotonServer.LeaveRoom(Current);
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		PhotonServer.SetPlayerProperties(Current, customProperties);
	}

	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		return PhotonServer.CloseConnection(Current, kickPlayer);
	}

	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		PhotonServer.RemoveRpcs(Current, targetPlayer);
	}

	public static int AllocateViewID()
	{
		return PhotonServer.AllocateViewID(Current);
	}

	public static void UnAllocateViewID(int viewID)
	{
		Current.allocatedViewIds.Remove(viewID);
	}
}
