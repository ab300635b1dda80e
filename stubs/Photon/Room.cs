// Stand-in for Photon PUN classic: rooms, players and the options and kinds that go with them, as a
// client sees them. What a client changes goes to the Photon server (PhotonServer), which passes it
// on to the other clients in the room.
using System;
using ExitGames.Client.Photon;

/// <summary>A room as the lobby lists it: only the properties named for the lobby are in it.</summary>
public class RoomInfo
{
	internal string roomName;
	internal int maxPlayersField;
	internal int playerCountField;
	internal bool openField = true;
	internal Hashtable props = new Hashtable();

	public string name
	{
		get { return roomName; }
	}

	public int maxPlayers
	{
		get { return maxPlayersField; }
	}

	public int playerCount
	{
		get { return playerCountField; }
	}

	public bool open
	{
		get { return openField; }
	}

	public Hashtable customProperties
	{
		get { return props; }
	}
}

/// <summary>The room this client is in. Setting a value here sends it to the others.</summary>
public class Room : RoomInfo
{
	internal PhotonClient client;
	internal bool visibleField = true;

	public new bool open
	{
		get { return openField; }
		set
		{
			openField = value;
			client.SetRoomFlags(value, visibleField);
		}
	}

	public bool visible
	{
		get { return visibleField; }
		set
		{
			visibleField = value;
			client.SetRoomFlags(openField, value);
		}
	}

	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		client.SetRoomProperties(propertiesToSet);
	}
}

public class PhotonPlayer
{
	public readonly bool isLocal;
	internal int actorId;
	internal Hashtable props = new Hashtable();

	internal PhotonPlayer(bool isLocal, int actorId)
	{
		this.isLocal = isLocal;
		this.actorId = actorId;
	}

	public int ID
	{
		get { return actorId; }
	}

	public Hashtable customProperties
	{
		get { return props; }
	}

	public override string ToString()
	{
		return "#" + actorId.ToString("00");
	}
}

public class RoomOptions
{
	public byte maxPlayers;
	public bool isVisible = true;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby = new string[0];
}

public class TypedLobby
{
	public string Name = "";
	public LobbyType Type;

	public TypedLobby()
	{
	}

	public TypedLobby(string name, LobbyType type)
	{
		Name = name ?? "";
		Type = type;
	}

	/// <summary>The lobby as the server tells lobbies apart.</summary>
	internal string Key
	{
		get { return Name + "/" + Type; }
	}
}

public enum LobbyType : byte
{
	Default = 0
}

public enum PhotonTargets
{
	Others,
	AllBuffered,
	OthersBuffered,
	AllViaServer
}

public enum PhotonLogLevel
{
	ErrorsOnly
}

public enum DisconnectCause
{
	DisconnectByServerUserLimit = 1042,
	TimeoutDisconnect = 1040,
	DisconnectByServer = 1041,
	InvalidAuthentication = 32767,
	MaxCcuReached = 32757,
	AuthenticationTicketExpired = 32753,
	ExceptionOnConnect = 1023
}

public enum ViewSynchronization
{
	Off,
	UnreliableOnChange = 3
}

public enum OwnershipOption
{
	Fixed,
	Takeover
}

/// <summary>
/// What PhotonNetwork.connectionState gives. PUN's ConnectionState enum is compiled with the game
/// (src/Enums.cs), which this assembly cannot name, so the state is kept by its name and compares
/// equal to the enum value of that name.
/// </summary>
public struct ConnectionStateValue
{
	readonly string state;

	internal ConnectionStateValue(string state)
	{
		this.state = state;
	}

	public static bool operator ==(ConnectionStateValue a, Enum b)
	{
		return b != null && a.state == b.ToString();
	}

	public static bool operator !=(ConnectionStateValue a, Enum b)
	{
		return !(a == b);
	}

	public override string ToString()
	{
		return state;
	}
}

/// <summary>PhotonServerSettings: where the client connects (the game sets it from the game server's answer).</summary>
public class ServerSettings
{
	public string ServerAddress = "";
	public int ServerPort = 5055;
}
