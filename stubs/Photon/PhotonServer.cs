// Stand-in for the Photon server that PUN classic talks to, kept in the process: rooms, their
// players, properties and buffered RPCs, and the lobby's room lists. Several clients may live in one
// process (PhotonNetwork.UseClient); what the server sends a client reaches it on the engine's next
// frame, as over a network, and the client passes it to its own objects (PUN's callbacks, sent to
// every MonoBehaviour by message) and to its own PhotonViews (RPCs, serialization).
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>A room on the server.</summary>
internal class ServerRoom
{
	public string name;
	public string version;
	public TypedLobby lobby;
	public int maxPlayers;
	public bool open = true;
	public bool visible = true;
	public Hashtable props = new Hashtable();
	public string[] lobbyProps = new string[0];
	public readonly List<PhotonClient> members = new List<PhotonClient>();
	public readonly List<BufferedRpc> buffer = new List<BufferedRpc>();
	public int nextActor = 1;
	public int masterId;
}

internal class BufferedRpc
{
	public int actor;
	public int viewID;
	public string method;
	public object[] args;
	public double time;
}

/// <summary>One client's connection and what it knows of the server.</summary>
internal class PhotonClient
{
	public readonly int id;
	public readonly PhotonPlayer player = new PhotonPlayer(true, -1);
	public readonly SortedDictionary<int, PhotonPlayer> players = new SortedDictionary<int, PhotonPlayer>();
	public string state = "Disconnected";
	public bool offline;
	public string version;
	public TypedLobby lobby = new TypedLobby();
	public bool inLobby;
	public RoomInfo[] roomList = new RoomInfo[0];
	public Room room;
	public int masterId;
	public int lastViewSubId;
	public readonly HashSet<int> allocatedViewIds = new HashSet<int>();

	// The server's side: the room it has put this client in, under which actor number.
	public ServerRoom serverRoom;
	public int serverActor;

	List<Action> inbox = new List<Action>();

	public PhotonClient(int id)
	{
		this.id = id;
	}

	public bool Connected
	{
		get { return offline || state == "Connected"; }
	}

	public bool IsMasterClient
	{
		get { return offline || (room != null && masterId == player.ID); }
	}

	public PhotonPlayer Find(int actorId)
	{
		PhotonPlayer p;
		if (players.TryGetValue(actorId, out p))
		{
			return p;
		}
		return offline && actorId == player.ID ? player : null;
	}

	/// <summary>Something the server sends: it arrives on the next frame.</summary>
	public void Post(Action message)
	{
		inbox.Add(message);
	}

	/// <summary>A message about a room: dropped if the client has left that room by the time it arrives.</summary>
	public void PostInRoom(ServerRoom r, Action message)
	{
		Post(() =>
		{
			if (serverRoom == r && room != null)
			{
				message();
			}
		});
	}

	public void Send(string callback, object arg = null)
	{
		Post(() => Callback(callback, arg));
	}

	public void ClearInbox()
	{
		inbox.Clear();
	}

	public void Deliver()
	{
		if (inbox.Count == 0)
		{
			return;
		}
		List<Action> arrived = inbox;
		inbox = new List<Action>();
		PhotonServer.As(this, () =>
		{
			foreach (Action message in arrived)
			{
				message();
			}
		});
	}

	/// <summary>A PUN callback: sent by message to every active object of this client.</summary>
	public void Callback(string callback, object arg = null)
	{
		foreach (GameObject go in GameObject.sceneObjects.ToList())
		{
			if (go.client == id && go.activeInHierarchy)
			{
				go.SendMessage(callback, arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

internal static class PhotonServer
{
	static readonly Dictionary<int, PhotonClient> clients = new Dictionary<int, PhotonClient>();
	static readonly List<ServerRoom> rooms = new List<ServerRoom>();
	static float serializeWait;

	static PhotonServer()
	{
		EngineLoop.FixedStep += Tick;
		EngineLoop.Resetting += Reset;
	}

	public static PhotonClient Client(int id)
	{
		PhotonClient c;
		if (!clients.TryGetValue(id, out c))
		{
			c = new PhotonClient(id);
			clients[id] = c;
		}
		return c;
	}

	public static PhotonClient Current
	{
		get { return Client(GameObject.currentClient); }
	}

	/// <summary>Runs an action as that client: objects it makes and PhotonNetwork calls are that client's.</summary>
	public static void As(PhotonClient c, Action action)
	{
		int before = GameObject.currentClient;
		GameObject.currentClient = c.id;
		try
		{
			action();
		}
		finally
		{
			GameObject.currentClient = before;
		}
	}

	static void Reset()
	{
		clients.Clear();
		rooms.Clear();
		PhotonView.views.Clear();
		GameObject.currentClient = 0;
		serializeWait = 0f;
	}

	static void Tick()
	{
		foreach (PhotonClient c in clients.Values.ToList())
		{
			c.Deliver();
		}
		serializeWait -= Time.unscaledDeltaTime;
		if (serializeWait <= 0f)
		{
			serializeWait = 1f / Math.Max(1, PhotonNetwork.sendRateOnSerialize);
			foreach (PhotonClient c in clients.Values.ToList())
			{
				Serialize(c);
			}
		}
	}

	internal static object Copy(object value)
	{
		if (value is Hashtable h)
		{
			var copy = new Hashtable();
			foreach (var pair in h)
			{
				copy[pair.Key] = Copy(pair.Value);
			}
			return copy;
		}
		if (value is Array a)
		{
			return a.Clone();
		}
		return value;
	}

	static void Merge(Hashtable into, Hashtable changes)
	{
		foreach (var pair in changes.ToList())
		{
			if (pair.Value == null)
			{
				into.Remove(pair.Key);
			}
			else
			{
				into[pair.Key] = Copy(pair.Value);
			}
		}
	}

	// ---- Connection and lobby ----

	public static bool Connect(PhotonClient c, string version)
	{
		if (c.offline || c.state != "Disconnected")
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + c.state);
			return false;
		}
		c.state = "Connecting";
		c.version = version;
		c.Post(() =>
		{
			c.state = "Connected";
			c.Callback("OnConnectedToPhoton");
			ToMaster(c);
		});
		return true;
	}

	/// <summary>On the master server (after connecting or leaving a room): into the lobby, or told so.</summary>
	static void ToMaster(PhotonClient c)
	{
		if (PhotonNetwork.autoJoinLobby)
		{
			EnterLobby(c);
		}
		else
		{
			c.Callback("OnConnectedToMaster");
		}
	}

	static void EnterLobby(PhotonClient c)
	{
		c.inLobby = true;
		c.roomList = RoomList(c);
		c.Callback("OnJoinedLobby");
		c.Callback("OnReceivedRoomListUpdate");
	}

	public static void Disconnect(PhotonClient c)
	{
		if (!c.offline && c.state == "Disconnected")
		{
			return;
		}
		LeaveServerRoom(c);
		c.ClearInbox();
		c.offline = false;
		c.state = "Disconnected";
		c.inLobby = false;
		c.room = null;
		c.players.Clear();
		c.player.actorId = -1;
		c.Send("OnDisconnectedFromPhoton");
	}

	public static void SetOffline(PhotonClient c, bool value)
	{
		if (value == c.offline)
		{
			return;
		}
		if (value && c.Connected)
		{
			Debug.LogError("Can't start OFFLINE mode while connected!");
			return;
		}
		c.offline = value;
		c.room = null;
		c.players.Clear();
		c.player.actorId = value ? 1 : -1;
		if (value)
		{
			c.Send("OnConnectedToMaster");
		}
	}

	public static bool JoinLobby(PhotonClient c, TypedLobby lobby)
	{
		if (c.offline || !c.Connected || c.serverRoom != null)
		{
			return false;
		}
		c.lobby = lobby ?? new TypedLobby();
		c.Post(() => EnterLobby(c));
		return true;
	}

	/// <summary>The visible rooms of the client's lobby, with only their lobby properties.</summary>
	static RoomInfo[] RoomList(PhotonClient c)
	{
		var list = new List<RoomInfo>();
		foreach (ServerRoom r in rooms)
		{
			if (r.version != c.version || !r.lobby.Same(c.lobby) || !r.visible)
			{
				continue;
			}
			var info = new RoomInfo { roomName = r.name, maxPlayersField = r.maxPlayers, playerCountField = r.members.Count, openField = r.open };
			foreach (string key in r.lobbyProps.Where(k => r.props.ContainsKey(k)))
			{
				info.props[key] = Copy(r.props[key]);
			}
			list.Add(info);
		}
		return list.ToArray();
	}

	/// <summary>A room changed: every client in its lobby gets the new list.</summary>
	static void ListChanged(ServerRoom r)
	{
		foreach (PhotonClient c in clients.Values)
		{
			if (c.inLobby && c.version == r.version && c.lobby.Same(r.lobby))
			{
				RoomInfo[] list = RoomList(c);
				c.Post(() =>
				{
					c.roomList = list;
					c.Callback("OnReceivedRoomListUpdate");
				});
			}
		}
	}

	// ---- Rooms ----

	static bool CanMatch(PhotonClient c, string operation)
	{
		if (!c.Connected || c.serverRoom != null || c.room != null)
		{
			Debug.LogError(operation + " failed. Client is not connected to the master server or is already in a room.");
			return false;
		}
		return true;
	}

	/// <summary>Offline mode: a room of this client alone, made at once.</summary>
	static bool OfflineRoom(PhotonClient c, string name, bool created)
	{
		c.Post(() =>
		{
			c.room = new Room { client = c, roomName = name };
			c.players.Clear();
			c.players[c.player.ID] = c.player;
			if (created)
			{
				c.Callback("OnCreatedRoom");
			}
			c.Callback("OnJoinedRoom");
		});
		return true;
	}

	public static bool CreateRoom(PhotonClient c, string name, RoomOptions options, TypedLobby lobby)
	{
		options = options ?? new RoomOptions();
		if (c.offline)
		{
			return c.room == null && OfflineRoom(c, name, true);
		}
		if (!CanMatch(c, "CreateRoom"))
		{
			return false;
		}
		if (rooms.Any(r => r.name == name && r.version == c.version))
		{
			c.Send("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
			return true;
		}
		var room = new ServerRoom
		{
			name = name,
			version = c.version,
			lobby = lobby ?? c.lobby,
			maxPlayers = options.maxPlayers,
			visible = options.isVisible,
			props = (Hashtable)Copy(options.customRoomProperties ?? new Hashtable()),
			lobbyProps = options.customRoomPropertiesForLobby ?? new string[0]
		};
		rooms.Add(room);
		Enter(c, room, true);
		return true;
	}

	public static bool JoinRoom(PhotonClient c, string name)
	{
		if (c.offline)
		{
			return c.room == null && OfflineRoom(c, name, false);
		}
		if (!CanMatch(c, "JoinRoom"))
		{
			return false;
		}
		ServerRoom room = rooms.FirstOrDefault(r => r.name == name && r.version == c.version);
		if (room == null)
		{
			c.Send("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
		}
		else if (!room.open)
		{
			c.Send("OnPhotonJoinRoomFailed", new object[] { (short)32764, "Game closed" });
		}
		else if (room.maxPlayers > 0 && room.members.Count >= room.maxPlayers)
		{
			c.Send("OnPhotonJoinRoomFailed", new object[] { (short)32765, "Game full" });
		}
		else
		{
			Enter(c, room, false);
		}
		return true;
	}

	public static bool JoinRandomRoom(PhotonClient c, Hashtable expected, byte maxPlayers)
	{
		if (c.offline)
		{
			return c.room == null && OfflineRoom(c, "offline room", false);
		}
		if (!CanMatch(c, "JoinRandomRoom"))
		{
			return false;
		}
		// The oldest room that is open, visible, not full and has every expected property.
		ServerRoom room = rooms.FirstOrDefault(r => r.version == c.version && r.lobby.Same(c.lobby) && r.open && r.visible
			&& (r.maxPlayers == 0 || r.members.Count < r.maxPlayers) && (maxPlayers == 0 || r.maxPlayers == maxPlayers)
			&& (expected == null || expected.All(e => Equals(r.props[e.Key], e.Value))));
		if (room == null)
		{
			c.Send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
		}
		else
		{
			Enter(c, room, false);
		}
		return true;
	}

	/// <summary>The server puts the client in the room; the client and the others in it hear of it.</summary>
	static void Enter(PhotonClient c, ServerRoom room, bool created)
	{
		int actor = room.nextActor++;
		if (room.members.Count == 0)
		{
			room.masterId = actor;
		}
		var others = room.members.Select(o => new KeyValuePair<int, Hashtable>(o.serverActor, (Hashtable)Copy(o.player.props))).ToList();
		var roomProps = (Hashtable)Copy(room.props);
		var buffered = room.buffer.ToList();
		int master = room.masterId;
		Hashtable myProps = (Hashtable)Copy(c.player.props);
		foreach (PhotonClient o in room.members)
		{
			o.PostInRoom(room, () =>
			{
				var p = new PhotonPlayer(false, actor) { props = (Hashtable)Copy(myProps) };
				o.players[actor] = p;
				o.Callback("OnPhotonPlayerConnected", p);
			});
		}
		room.members.Add(c);
		c.serverRoom = room;
		c.serverActor = actor;
		c.inLobby = false;
		c.Post(() =>
		{
			if (c.serverRoom != room)
			{
				return;
			}
			c.room = new Room { client = c, roomName = room.name, maxPlayersField = room.maxPlayers, openField = room.open, visibleField = room.visible, props = roomProps };
			c.masterId = master;
			c.player.actorId = actor;
			c.players.Clear();
			c.players[actor] = c.player;
			foreach (var other in others)
			{
				c.players[other.Key] = new PhotonPlayer(false, other.Key) { props = other.Value };
			}
			if (created)
			{
				c.Callback("OnCreatedRoom");
			}
			c.Callback("OnJoinedRoom");
			foreach (BufferedRpc rpc in buffered)
			{
				ReceiveRpc(c, rpc.viewID, rpc.method, (object[])Copy(rpc.args), rpc.time);
			}
		});
		ListChanged(room);
	}

	public static bool LeaveRoom(PhotonClient c)
	{
		if (c.offline)
		{
			if (c.room == null)
			{
				return false;
			}
			c.room = null;
			c.players.Clear();
			c.Send("OnLeftRoom");
			return true;
		}
		if (c.serverRoom == null)
		{
			Debug.LogWarning("PhotonNetwork.LeaveRoom() called, while not in a room.");
			return false;
		}
		LeaveServerRoom(c);
		c.room = null;
		c.players.Clear();
		c.player.actorId = -1;
		c.Post(() =>
		{
			c.Callback("OnLeftRoom");
			ToMaster(c);
		});
		return true;
	}

	/// <summary>The server takes the client out of its room; the others hear of it, a new master first.</summary>
	static void LeaveServerRoom(PhotonClient c)
	{
		ServerRoom room = c.serverRoom;
		if (room == null)
		{
			return;
		}
		int actor = c.serverActor;
		room.members.Remove(c);
		c.serverRoom = null;
		if (room.members.Count == 0)
		{
			rooms.Remove(room);
		}
		else if (room.masterId == actor)
		{
			room.masterId = room.members.Min(o => o.serverActor);
		}
		int master = room.masterId;
		foreach (PhotonClient o in room.members)
		{
			o.PostInRoom(room, () =>
			{
				PhotonPlayer left = o.Find(actor);
				if (o.masterId != master)
				{
					o.masterId = master;
					o.Callback("OnMasterClientSwitched", o.Find(master));
				}
				o.players.Remove(actor);
				if (left != null)
				{
					o.Callback("OnPhotonPlayerDisconnected", left);
				}
			});
		}
		ListChanged(room);
	}

	public static bool CloseConnection(PhotonClient c, PhotonPlayer target)
	{
		if (!c.IsMasterClient || target == null)
		{
			Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
			return false;
		}
		PhotonClient kicked = c.serverRoom == null ? null : c.serverRoom.members.FirstOrDefault(o => o.serverActor == target.ID && o != c);
		if (kicked != null)
		{
			ServerRoom room = c.serverRoom;
			kicked.PostInRoom(room, () => LeaveRoom(kicked));
		}
		return kicked != null;
	}

	// ---- Properties ----

	public static void SetPlayerProperties(PhotonClient c, Hashtable changes)
	{
		if (changes == null)
		{
			return;
		}
		var changed = (Hashtable)Copy(changes);
		Merge(c.player.props, changed);
		ServerRoom room = c.serverRoom;
		if (room == null)
		{
			c.Send("OnPhotonPlayerPropertiesChanged", new object[] { c.player, changed });
			return;
		}
		int actor = c.serverActor;
		foreach (PhotonClient o in room.members)
		{
			o.PostInRoom(room, () =>
			{
				PhotonPlayer p = o.Find(actor);
				if (p == null)
				{
					return;
				}
				if (o != c)
				{
					Merge(p.props, changed);
				}
				o.Callback("OnPhotonPlayerPropertiesChanged", new object[] { p, Copy(changed) });
			});
		}
	}

	public static void SetRoomProperties(PhotonClient c, Hashtable changes)
	{
		if (changes == null || c.room == null)
		{
			return;
		}
		var changed = (Hashtable)Copy(changes);
		Merge(c.room.props, changed);
		ServerRoom room = c.serverRoom;
		if (room == null)
		{
			c.Send("OnPhotonCustomRoomPropertiesChanged", changed);
			return;
		}
		Merge(room.props, changed);
		foreach (PhotonClient o in room.members)
		{
			o.PostInRoom(room, () =>
			{
				if (o != c)
				{
					Merge(o.room.props, changed);
				}
				o.Callback("OnPhotonCustomRoomPropertiesChanged", Copy(changed));
			});
		}
		if (changed.Keys.Any(k => room.lobbyProps.Contains(k)))
		{
			ListChanged(room);
		}
	}

	public static void SetRoomFlags(PhotonClient c, bool open, bool visible)
	{
		ServerRoom room = c.serverRoom;
		if (room == null)
		{
			return;
		}
		room.open = open;
		room.visible = visible;
		foreach (PhotonClient o in room.members.Where(o => o != c))
		{
			o.PostInRoom(room, () =>
			{
				o.room.openField = open;
				o.room.visibleField = visible;
			});
		}
		ListChanged(room);
	}

	// ---- RPCs ----

	public static void Rpc(PhotonView view, string method, PhotonTargets target, PhotonPlayer player, object[] args)
	{
		PhotonClient c = view.Client;
		if (!c.Connected)
		{
			Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
			return;
		}
		if (view.viewID < 1)
		{
			Debug.LogError("Illegal view ID:" + view.viewID + " method: " + method + " GO:" + view.gameObject.name);
		}
		if (c.room == null)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + method + "\" gets executed locally only, if at all.");
		}
		double time = Time.unscaledTime;
		if (player != null)
		{
			if (player.ID == c.player.ID)
			{
				As(c, () => view.ExecuteRpc(method, args, new PhotonMessageInfo(time)));
			}
			else
			{
				SendRpc(c, view.viewID, method, args, time, o => o.serverActor == player.ID, false);
			}
			return;
		}
		switch (target)
		{
			case PhotonTargets.Others:
				SendRpc(c, view.viewID, method, args, time, o => o != c, false);
				break;
			case PhotonTargets.OthersBuffered:
				SendRpc(c, view.viewID, method, args, time, o => o != c, true);
				break;
			case PhotonTargets.AllBuffered:
				SendRpc(c, view.viewID, method, args, time, o => o != c, true);
				As(c, () => view.ExecuteRpc(method, args, new PhotonMessageInfo(time)));
				break;
			case PhotonTargets.AllViaServer:
				if (c.offline)
				{
					As(c, () => view.ExecuteRpc(method, args, new PhotonMessageInfo(time)));
				}
				SendRpc(c, view.viewID, method, args, time, o => true, false);
				break;
		}
	}

	static void SendRpc(PhotonClient c, int viewID, string method, object[] args, double time, Func<PhotonClient, bool> to, bool buffer)
	{
		ServerRoom room = c.serverRoom;
		if (room == null)
		{
			return;
		}
		args = (object[])Copy(args);
		if (buffer)
		{
			room.buffer.Add(new BufferedRpc { actor = c.serverActor, viewID = viewID, method = method, args = args, time = time });
		}
		foreach (PhotonClient o in room.members.Where(to))
		{
			o.PostInRoom(room, () => ReceiveRpc(o, viewID, method, (object[])Copy(args), time));
		}
	}

	static void ReceiveRpc(PhotonClient c, int viewID, string method, object[] args, double time)
	{
		List<PhotonView> found = PhotonView.views.Where(v => v != null && v.gameObject.client == c.id && v.viewID == viewID).ToList();
		if (found.Count == 0)
		{
			Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewID + " but this PhotonView does not exist!");
		}
		foreach (PhotonView v in found)
		{
			v.ExecuteRpc(method, args, new PhotonMessageInfo(time));
		}
	}

	public static void RemoveRpcs(PhotonClient c, PhotonPlayer player)
	{
		if (!player.isLocal && !c.IsMasterClient)
		{
			Debug.LogError("Error; Only the MasterClient can call RemoveRPCs for other players.");
			return;
		}
		c.serverRoom?.buffer.RemoveAll(b => b.actor == player.ID);
	}

	// ---- Views ----

	public static int AllocateViewID(PhotonClient c)
	{
		int offset = c.player.ID * PhotonNetwork.MAX_VIEW_IDS;
		for (int i = 1; i < PhotonNetwork.MAX_VIEW_IDS; i++)
		{
			int sub = (c.lastViewSubId + i) % PhotonNetwork.MAX_VIEW_IDS;
			int id = sub + offset;
			if (sub == 0 || c.allocatedViewIds.Contains(id) || PhotonView.views.Any(v => v != null && v.gameObject.client == c.id && v.viewID == id))
			{
				continue;
			}
			c.lastViewSubId = sub;
			c.allocatedViewIds.Add(id);
			return id;
		}
		throw new Exception("AllocateViewID() failed. User " + c.player.ID + " is out of subIds, as all viewIDs are used.");
	}

	/// <summary>Every few frames (sendRateOnSerialize a second) the views a client owns send what their observed components write.</summary>
	static void Serialize(PhotonClient c)
	{
		ServerRoom room = c.serverRoom;
		if (room == null || c.room == null)
		{
			return;
		}
		foreach (PhotonView v in PhotonView.views.ToList())
		{
			if (v == null || v.gameObject.client != c.id || v.viewID < 1 || v.synchronization == ViewSynchronization.Off
				|| !v.gameObject.activeInHierarchy || !v.isMine)
			{
				continue;
			}
			var stream = new PhotonStream(true, new List<object>());
			double time = Time.unscaledTime;
			As(c, () => v.Serialize(stream, new PhotonMessageInfo(time)));
			if (stream.data.Count == 0 || (v.lastSent != null && v.lastSent.SequenceEqual(stream.data)))
			{
				continue;
			}
			v.lastSent = stream.data;
			int viewID = v.viewID;
			foreach (PhotonClient o in room.members.Where(o => o != c))
			{
				o.PostInRoom(room, () =>
				{
					foreach (PhotonView w in PhotonView.views.Where(w => w != null && w.gameObject.client == o.id && w.viewID == viewID).ToList())
					{
						w.Serialize(new PhotonStream(false, stream.data), new PhotonMessageInfo(time));
					}
				});
			}
		}
	}
}
