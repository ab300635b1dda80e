// Stand-in for PUN classic's client side: one client's connection to the Photon server (PhotonServer,
// over a loopback socket to PhotonNetwork.PhotonServerSettings' address) and what it knows of it.
// Several clients may live in one process (PhotonNetwork.UseClient), each with its own connection.
// An operation waits for the server's "ack", by which the server has sent all that the operation
// made it send; what has arrived reaches the client on the engine's next frame, and the client passes
// it to its own objects (PUN's callbacks, sent to every MonoBehaviour by message) and to its own
// PhotonViews (RPCs, serialization).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;

internal class PhotonClient
{
	static readonly Dictionary<int, PhotonClient> clients = new Dictionary<int, PhotonClient>();
	static float serializeWait;

	static PhotonClient()
	{
		EngineLoop.FixedStep += Tick;
		EngineLoop.Resetting += Reset;
	}

	/// <summary>A connection to the server: what its reader has received and not yet handed on.</summary>
	class Link
	{
		public TcpClient tcp;
		public NetworkStream stream;
		public readonly List<object[]> arrived = new List<object[]>();
		public readonly SemaphoreSlim acks = new SemaphoreSlim(0);
		public volatile bool lost;
	}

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

	// A room asked of the server or entered there, until the client leaves it.
	bool inServerRoom;
	Link link;
	List<Action> inbox = new List<Action>();

	PhotonClient(int id)
	{
		this.id = id;
	}

	public static PhotonClient Get(int id)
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
		get { return Get(GameObject.currentClient); }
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
		foreach (PhotonClient c in clients.Values)
		{
			c.Close();
		}
		clients.Clear();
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
				c.Serialize();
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

	// ---- The connection ----

	/// <summary>Sends an operation and waits until the server has done it.</summary>
	void Request(params object[] op)
	{
		Link l = link;
		if (l == null || l.lost)
		{
			return;
		}
		try
		{
			PhotonWire.Send(l.stream, op);
		}
		catch (IOException)
		{
			l.lost = true;
			return;
		}
		// The caller waits here for up to five seconds, until the reader releases an ack or the
		// link drops. PUN classic instead queues an operation and returns at once, sending it
		// later from its service loop.
		if (!l.acks.Wait(5000))
		{
			Debug.LogError("The Photon server did not answer " + op[0]);
		}
	}

	/// <summary>The reader: what the server sends, until the connection ends.</summary>
	static void Listen(Link l)
	{
		try
		{
			while (true)
			{
				object[] message = PhotonWire.Receive(l.stream);
				if ((string)message[0] == "ack")
				{
					l.acks.Release();
					continue;
				}
				lock (l.arrived)
				{
					l.arrived.Add(message);
				}
			}
		}
		catch (IOException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		l.lost = true;
		l.acks.Release();
	}

	void Close()
	{
		if (link != null)
		{
			link.tcp.Close();
			link = null;
		}
	}

	/// <summary>Something the client hears: it arrives on the next frame.</summary>
	public void Post(Action message)
	{
		inbox.Add(message);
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
		if (link != null)
		{
			lock (link.arrived)
			{
				foreach (object[] message in link.arrived)
				{
					Post(() => Receive(message));
				}
				link.arrived.Clear();
			}
			if (link.lost)
			{
				Post(Lost);
			}
		}
		if (inbox.Count == 0)
		{
			return;
		}
		List<Action> arrived = inbox;
		inbox = new List<Action>();
		As(this, () =>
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

	/// <summary>What the server sent, handled; what is about a room is dropped once the client has left it.</summary>
	void Receive(object[] m)
	{
		string name = (string)m[0];
		if (room == null && name != "connected" && name != "lobby" && name != "roomList" && name != "failed" && name != "joined")
		{
			return;
		}
		switch (name)
		{
			case "connected":
				state = "Connected";
				Callback("OnConnectedToPhoton");
				ToMaster();
				break;
			case "lobby":
				inLobby = true;
				roomList = RoomList((object[])m[1]);
				Callback("OnJoinedLobby");
				Callback("OnReceivedRoomListUpdate");
				break;
			case "roomList":
				roomList = RoomList((object[])m[1]);
				Callback("OnReceivedRoomListUpdate");
				break;
			case "failed":
				inServerRoom = false;
				Callback((string)m[1], new object[] { m[2], m[3] });
				break;
			case "joined":
				Joined(m);
				break;
			case "playerJoined":
				var joined = new PhotonPlayer(false, (int)m[1]) { props = (Hashtable)m[2] };
				players[joined.ID] = joined;
				Callback("OnPhotonPlayerConnected", joined);
				break;
			case "playerLeft":
				PhotonPlayer left = Find((int)m[1]);
				if (masterId != (int)m[2])
				{
					masterId = (int)m[2];
					Callback("OnMasterClientSwitched", Find(masterId));
				}
				players.Remove((int)m[1]);
				if (left != null)
				{
					Callback("OnPhotonPlayerDisconnected", left);
				}
				break;
			case "kicked":
				LeaveRoom();
				break;
			case "playerProps":
				PhotonPlayer p = Find((int)m[1]);
				if (p == null)
				{
					break;
				}
				if (p != player)
				{
					Merge(p.props, (Hashtable)m[2]);
				}
				Callback("OnPhotonPlayerPropertiesChanged", new object[] { p, m[2] });
				break;
			case "roomProps":
				if ((int)m[1] != player.ID)
				{
					Merge(room.props, (Hashtable)m[2]);
				}
				Callback("OnPhotonCustomRoomPropertiesChanged", m[2]);
				break;
			case "flags":
				room.openField = (bool)m[1];
				room.visibleField = (bool)m[2];
				break;
			case "rpc":
				ReceiveRpc((int)m[1], (string)m[2], (object[])m[3], (double)m[4]);
				break;
			case "serialize":
				object[] views = (object[])m[1];
				for (int i = 0; i < views.Length; i += 2)
				{
					foreach (PhotonView w in PhotonView.views.Where(w => w != null && w.gameObject.client == id && w.viewID == (int)views[i]).ToList())
					{
						w.Serialize(new PhotonStream(false, ((object[])views[i + 1]).ToList()), new PhotonMessageInfo((double)m[2]));
					}
				}
				break;
		}
	}

	static RoomInfo[] RoomList(object[] rooms)
	{
		return rooms.Cast<object[]>().Select(r => new RoomInfo
		{
			roomName = (string)r[0], maxPlayersField = (int)r[1], playerCountField = (int)r[2], openField = (bool)r[3], props = (Hashtable)r[4]
		}).ToArray();
	}

	/// <summary>The server has put the client in the room: its players, then its buffered RPCs (which follow).</summary>
	void Joined(object[] m)
	{
		if (!inServerRoom)
		{
			return;
		}
		room = new Room { client = this, roomName = (string)m[2], maxPlayersField = (int)m[3], openField = (bool)m[4], visibleField = (bool)m[5], props = (Hashtable)m[6] };
		masterId = (int)m[7];
		player.actorId = (int)m[8];
		players.Clear();
		players[player.ID] = player;
		object[] others = (object[])m[9];
		for (int i = 0; i < others.Length; i += 2)
		{
			players[(int)others[i]] = new PhotonPlayer(false, (int)others[i]) { props = (Hashtable)others[i + 1] };
		}
		if ((bool)m[1])
		{
			Callback("OnCreatedRoom");
		}
		Callback("OnJoinedRoom");
	}

	/// <summary>The connection broke: the client is disconnected, as PUN tells it.</summary>
	void Lost()
	{
		if (state == "Disconnected")
		{
			return;
		}
		Drop();
		// The cause is always DisconnectByServer, whatever broke the link (a read error or a
		// closed socket). PUN reports the cause it detected, such as a timeout or an exception.
		Callback("OnConnectionFail", DisconnectCause.DisconnectByServer);
		Callback("OnDisconnectedFromPhoton");
	}

	void Drop()
	{
		Close();
		inServerRoom = false;
		state = "Disconnected";
		inLobby = false;
		room = null;
		players.Clear();
		player.actorId = -1;
	}

	// ---- Connection and lobby ----

	public bool Connect(string version)
	{
		if (offline || state != "Disconnected")
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
			return false;
		}
		this.version = version;
		ServerSettings settings = PhotonNetwork.PhotonServerSettings;
		// A plain TCP socket goes straight to the address and port in the settings, with no name
		// server or region step. PUN classic connects over UDP by default.
		var l = new Link { tcp = new TcpClient { NoDelay = true } };
		try
		{
			l.tcp.Connect(settings.ServerAddress, settings.ServerPort);
		}
		catch (Exception e)
		{
			Debug.LogWarning("Connect to the Photon server " + settings.ServerAddress + ":" + settings.ServerPort + " failed: " + e.Message);
			l.tcp.Close();
			Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			return true;
		}
		l.stream = l.tcp.GetStream();
		new Thread(() => Listen(l)) { IsBackground = true }.Start();
		link = l;
		state = "Connecting";
		Request("connect", version, player.props);
		return true;
	}

	/// <summary>On the master server (after connecting or leaving a room): into the lobby, or told so.</summary>
	void ToMaster()
	{
		if (PhotonNetwork.autoJoinLobby)
		{
			Request("lobby", lobby.Key);
		}
		else
		{
			Callback("OnConnectedToMaster");
		}
	}

	public void Disconnect()
	{
		if (!offline && state == "Disconnected")
		{
			return;
		}
		Drop();
		ClearInbox();
		offline = false;
		Send("OnDisconnectedFromPhoton");
	}

	public void SetOffline(bool value)
	{
		if (value == offline)
		{
			return;
		}
		if (value && Connected)
		{
			Debug.LogError("Can't start OFFLINE mode while connected!");
			return;
		}
		offline = value;
		room = null;
		players.Clear();
		player.actorId = value ? 1 : -1;
		if (value)
		{
			Send("OnConnectedToMaster");
		}
	}

	public bool JoinLobby(TypedLobby typedLobby)
	{
		if (offline || !Connected || inServerRoom)
		{
			return false;
		}
		lobby = typedLobby ?? new TypedLobby();
		Request("lobby", lobby.Key);
		return true;
	}

	// ---- Rooms ----

	bool CanMatch(string operation)
	{
		if (!Connected || inServerRoom || room != null)
		{
			Debug.LogError(operation + " failed. Client is not connected to the master server or is already in a room.");
			return false;
		}
		return true;
	}

	/// <summary>Offline mode: a room of this client alone, made at once.</summary>
	bool OfflineRoom(string name, bool created)
	{
		// The offline room and its OnCreatedRoom and OnJoinedRoom callbacks only come at this
		// client's next delivery, on a later frame. PUN classic enters its offline room and sends
		// these callbacks within the CreateRoom or JoinRoom call itself.
		Post(() =>
		{
			room = new Room { client = this, roomName = name };
			players.Clear();
			players[player.ID] = player;
			if (created)
			{
				Callback("OnCreatedRoom");
			}
			Callback("OnJoinedRoom");
		});
		return true;
	}

	public bool CreateRoom(string name, RoomOptions options, TypedLobby typedLobby)
	{
		options = options ?? new RoomOptions();
		if (offline)
		{
			return room == null && OfflineRoom(name, true);
		}
		if (!CanMatch("CreateRoom"))
		{
			return false;
		}
		inServerRoom = true;
		Request("create", name, options.maxPlayers, options.isVisible, options.customRoomProperties ?? new Hashtable(),
			options.customRoomPropertiesForLobby ?? new string[0], (typedLobby ?? lobby).Key);
		return true;
	}

	public bool JoinRoom(string name)
	{
		if (offline)
		{
			return room == null && OfflineRoom(name, false);
		}
		if (!CanMatch("JoinRoom"))
		{
			return false;
		}
		inServerRoom = true;
		Request("join", name);
		return true;
	}

	public bool JoinRandomRoom(Hashtable expected, byte maxPlayers)
	{
		if (offline)
		{
			return room == null && OfflineRoom("offline room", false);
		}
		if (!CanMatch("JoinRandomRoom"))
		{
			return false;
		}
		inServerRoom = true;
		Request("random", expected, maxPlayers);
		return true;
	}

	public bool LeaveRoom()
	{
		if (offline)
		{
			if (room == null)
			{
				return false;
			}
			room = null;
			players.Clear();
			Send("OnLeftRoom");
			return true;
		}
		if (!inServerRoom)
		{
			Debug.LogWarning("PhotonNetwork.LeaveRoom() called, while not in a room.");
			return false;
		}
		inServerRoom = false;
		Request("leave");
		room = null;
		players.Clear();
		player.actorId = -1;
		Post(() =>
		{
			Callback("OnLeftRoom");
			ToMaster();
		});
		return true;
	}

	public bool CloseConnection(PhotonPlayer target)
	{
		if (!IsMasterClient || target == null)
		{
			Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
			return false;
		}
		if (!inServerRoom || target.ID == player.ID || !players.ContainsKey(target.ID))
		{
			return false;
		}
		Request("kick", target.ID);
		return true;
	}

	// ---- Properties ----

	public void SetPlayerProperties(Hashtable changes)
	{
		if (changes == null)
		{
			return;
		}
		var changed = (Hashtable)Copy(changes);
		Merge(player.props, changed);
		Request("playerProps", changed);
		if (!inServerRoom)
		{
			Send("OnPhotonPlayerPropertiesChanged", new object[] { player, changed });
		}
	}

	public void SetRoomProperties(Hashtable changes)
	{
		if (changes == null || room == null)
		{
			return;
		}
		var changed = (Hashtable)Copy(changes);
		Merge(room.props, changed);
		if (!inServerRoom)
		{
			Send("OnPhotonCustomRoomPropertiesChanged", changed);
			return;
		}
		Request("roomProps", changed);
	}

	public void SetRoomFlags(bool open, bool visible)
	{
		if (inServerRoom)
		{
			Request("flags", open, visible);
		}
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
				c.SendRpc(view.viewID, method, args, time, player.ID, false);
			}
			return;
		}
		// Only these four targets are handled here; any other target neither runs the RPC locally
		// nor sends it. PUN also handles All, which runs at once on the sender and goes to the
		// others, and MasterClient, which goes to the master client.
		switch (target)
		{
			case PhotonTargets.Others:
				c.SendRpc(view.viewID, method, args, time, 0, false);
				break;
			case PhotonTargets.OthersBuffered:
				c.SendRpc(view.viewID, method, args, time, 0, true);
				break;
			case PhotonTargets.AllBuffered:
				c.SendRpc(view.viewID, method, args, time, 0, true);
				As(c, () => view.ExecuteRpc(method, args, new PhotonMessageInfo(time)));
				break;
			case PhotonTargets.AllViaServer:
				if (c.offline)
				{
					As(c, () => view.ExecuteRpc(method, args, new PhotonMessageInfo(time)));
				}
				c.SendRpc(view.viewID, method, args, time, -1, false);
				break;
		}
	}

	/// <summary>To: 0 the others in the room, -1 all of them, else that actor.</summary>
	void SendRpc(int viewID, string method, object[] args, double time, int to, bool buffer)
	{
		if (inServerRoom)
		{
			Request("rpc", viewID, method, args, time, to, buffer);
		}
	}

	void ReceiveRpc(int viewID, string method, object[] args, double time)
	{
		List<PhotonView> found = PhotonView.views.Where(v => v != null && v.gameObject.client == id && v.viewID == viewID).ToList();
		if (found.Count == 0)
		{
			Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewID + " but this PhotonView does not exist!");
		}
		foreach (PhotonView v in found)
		{
			v.ExecuteRpc(method, args, new PhotonMessageInfo(time));
		}
	}

	public void RemoveRpcs(PhotonPlayer target)
	{
		if (!target.isLocal && !IsMasterClient)
		{
			Debug.LogError("Error; Only the MasterClient can call RemoveRPCs for other players.");
			return;
		}
		if (inServerRoom)
		{
			Request("unbuffer", target.ID);
		}
	}

	// ---- Views ----

	public int AllocateViewID()
	{
		int offset = player.ID * PhotonNetwork.MAX_VIEW_IDS;
		for (int i = 1; i < PhotonNetwork.MAX_VIEW_IDS; i++)
		{
			int sub = (lastViewSubId + i) % PhotonNetwork.MAX_VIEW_IDS;
			int viewID = sub + offset;
			if (sub == 0 || allocatedViewIds.Contains(viewID) || PhotonView.views.Any(v => v != null && v.gameObject.client == id && v.viewID == viewID))
			{
				continue;
			}
			lastViewSubId = sub;
			allocatedViewIds.Add(viewID);
			return viewID;
		}
		throw new Exception("AllocateViewID() failed. User " + player.ID + " is out of subIds, as all viewIDs are used.");
	}

	/// <summary>Every few frames (sendRateOnSerialize a second) the views this client owns send what their observed components write.</summary>
	void Serialize()
	{
		if (!inServerRoom || room == null)
		{
			return;
		}
		var sent = new List<object>();
		double time = Time.unscaledTime;
		foreach (PhotonView v in PhotonView.views.ToList())
		{
			if (v == null || v.gameObject.client != id || v.viewID < 1 || v.synchronization == ViewSynchronization.Off
				|| !v.gameObject.activeInHierarchy || !v.isMine)
			{
				continue;
			}
			var stream = new PhotonStream(true, new List<object>());
			As(this, () => v.Serialize(stream, new PhotonMessageInfo(time)));
			// Every synchronization mode except Off skips a view whose data equal what it last
			// sent. In PUN only the OnChange and delta-compressed modes skip unchanged data, while
			// Unreliable sends on each serialization tick.
			if (stream.data.Count == 0 || (v.lastSent != null && v.lastSent.SequenceEqual(stream.data)))
			{
				continue;
			}
			v.lastSent = stream.data;
			sent.Add(v.viewID);
			sent.Add(stream.data.ToArray());
		}
		if (sent.Count > 0)
		{
			Request("serialize", sent.ToArray(), time);
		}
	}
}
