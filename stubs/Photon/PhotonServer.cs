// Stand-in for the Photon server that PUN classic connects to: it serves on a loopback port (the game
// server stand-in's program runs one at the address it hands out; a test may run one on a free port)
// and keeps the rooms, their players' properties and buffered RPCs, and the lobbies' room lists.
// What a client sends (PhotonClient, over PhotonWire) it passes on to the others in its room. Each
// operation is answered, after all that it made the server send, by "ack".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

public class PhotonServer
{
	/// <summary>One client's connection and what the server keeps of it.</summary>
	class Peer
	{
		public Stream stream;
		public string version;
		public string lobby;
		public bool inLobby;
		public Hashtable props = new Hashtable();
		public ServerRoom room;
		public int actor;
	}

	class ServerRoom
	{
		public string name;
		public string version;
		public string lobby;
		public int maxPlayers;
		public bool open = true;
		public bool visible = true;
		public Hashtable props;
		public string[] lobbyProps;
		public readonly List<Peer> members = new List<Peer>();
		public readonly List<object[]> buffer = new List<object[]>();
		public int nextActor = 1;
		public int masterId;
	}

	TcpListener listener;
	readonly List<Peer> peers = new List<Peer>();
	readonly List<ServerRoom> rooms = new List<ServerRoom>();

	public void Start(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Stop();
		lock (rooms)
		{
			foreach (Peer p in peers)
			{
				p.stream.Close();
			}
		}
	}

	void Accept()
	{
		while (true)
		{
			TcpClient tcp;
			try
			{
				tcp = listener.AcceptTcpClient();
			}
			catch (Exception)
			{
				return;
			}
			tcp.NoDelay = true;
			var peer = new Peer { stream = tcp.GetStream() };
			new Thread(() => Serve(peer)) { IsBackground = true }.Start();
		}
	}

	/// <summary>Handles a client's operations one by one until it goes; then it leaves its room.</summary>
	void Serve(Peer p)
	{
		lock (rooms)
		{
			peers.Add(p);
		}
		try
		{
			while (true)
			{
				object[] op = PhotonWire.Receive(p.stream);
				lock (rooms)
				{
					Handle(p, op);
					Send(p, "ack");
				}
			}
		}
		catch (IOException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
		lock (rooms)
		{
			Leave(p);
			peers.Remove(p);
		}
		p.stream.Close();
	}

	static void Send(Peer p, params object[] message)
	{
		try
		{
			PhotonWire.Send(p.stream, message);
		}
		catch (IOException)
		{
		}
		catch (ObjectDisposedException)
		{
		}
	}

	void Handle(Peer p, object[] op)
	{
		ServerRoom room = p.room;
		string name = (string)op[0];
		if (room == null && new[] { "kick", "roomProps", "flags", "rpc", "unbuffer", "serialize" }.Contains(name))
		{
			return;
		}
		switch (name)
		{
			case "connect":
				p.version = (string)op[1];
				p.props = (Hashtable)op[2];
				Send(p, "connected");
				break;
			case "lobby":
				p.lobby = (string)op[1];
				p.inLobby = true;
				Send(p, "lobby", RoomList(p));
				break;
			case "create":
				if (rooms.Any(r => r.name == (string)op[1] && r.version == p.version))
				{
					Send(p, "failed", "OnPhotonCreateRoomFailed", (short)32766, "A game with the specified id already exist.");
					break;
				}
				room = new ServerRoom
				{
					name = (string)op[1], version = p.version, maxPlayers = (byte)op[2], visible = (bool)op[3],
					props = (Hashtable)op[4], lobbyProps = (string[])op[5], lobby = (string)op[6]
				};
				rooms.Add(room);
				Enter(p, room, true);
				break;
			case "join":
				room = rooms.FirstOrDefault(r => r.name == (string)op[1] && r.version == p.version);
				if (room == null)
				{
					Send(p, "failed", "OnPhotonJoinRoomFailed", (short)32758, "Game does not exist");
				}
				else if (!room.open)
				{
					Send(p, "failed", "OnPhotonJoinRoomFailed", (short)32764, "Game closed");
				}
				else if (room.maxPlayers > 0 && room.members.Count >= room.maxPlayers)
				{
					Send(p, "failed", "OnPhotonJoinRoomFailed", (short)32765, "Game full");
				}
				else
				{
					Enter(p, room, false);
				}
				break;
			case "random":
				// The oldest room that is open, visible, not full and has every expected property.
				var expected = (Hashtable)op[1];
				byte maxPlayers = (byte)op[2];
				room = rooms.FirstOrDefault(r => r.version == p.version && r.lobby == p.lobby && r.open && r.visible
					&& (r.maxPlayers == 0 || r.members.Count < r.maxPlayers) && (maxPlayers == 0 || r.maxPlayers == maxPlayers)
					&& (expected == null || expected.All(e => Equals(r.props[e.Key], e.Value))));
				if (room == null)
				{
					Send(p, "failed", "OnPhotonRandomJoinFailed", (short)32760, "No match found");
				}
				else
				{
					Enter(p, room, false);
				}
				break;
			case "leave":
				Leave(p);
				break;
			case "kick":
				Peer kicked = room.members.FirstOrDefault(o => o.actor == (int)op[1] && o != p);
				if (kicked != null)
				{
					Send(kicked, "kicked");
				}
				break;
			case "playerProps":
				Merge(p.props, (Hashtable)op[1]);
				foreach (Peer o in room == null ? new List<Peer>() : room.members)
				{
					Send(o, "playerProps", p.actor, op[1]);
				}
				break;
			case "roomProps":
				Merge(room.props, (Hashtable)op[1]);
				foreach (Peer o in room.members)
				{
					Send(o, "roomProps", p.actor, op[1]);
				}
				if (((Hashtable)op[1]).Keys.Any(k => room.lobbyProps.Contains(k)))
				{
					ListChanged(room);
				}
				break;
			case "flags":
				room.open = (bool)op[1];
				room.visible = (bool)op[2];
				foreach (Peer o in room.members.Where(o => o != p))
				{
					Send(o, "flags", room.open, room.visible);
				}
				ListChanged(room);
				break;
			case "rpc":
				// viewID, method, arguments, time; to: 0 the others, -1 all, else that actor; buffered or not.
				object[] rpc = { "rpc", op[1], op[2], op[3], op[4] };
				int to = (int)op[5];
				if ((bool)op[6])
				{
					room.buffer.Add(new object[] { p.actor, rpc });
				}
				foreach (Peer o in room.members.Where(o => to == 0 ? o != p : to == -1 || o.actor == to))
				{
					Send(o, rpc);
				}
				break;
			case "unbuffer":
				room.buffer.RemoveAll(b => (int)b[0] == (int)op[1]);
				break;
			case "serialize":
				foreach (Peer o in room.members.Where(o => o != p))
				{
					Send(o, "serialize", op[1], op[2]);
				}
				break;
		}
	}

	static void Merge(Hashtable into, Hashtable changes)
	{
		foreach (var pair in changes)
		{
			if (pair.Value == null)
			{
				into.Remove(pair.Key);
			}
			else
			{
				into[pair.Key] = pair.Value;
			}
		}
	}

	/// <summary>The visible rooms of the peer's lobby, with only their lobby properties.</summary>
	object[] RoomList(Peer p)
	{
		return rooms.Where(r => r.version == p.version && r.lobby == p.lobby && r.visible).Select(r =>
		{
			var props = new Hashtable();
			foreach (string key in r.lobbyProps.Where(k => r.props.ContainsKey(k)))
			{
				props[key] = r.props[key];
			}
			return (object)new object[] { r.name, r.maxPlayers, r.members.Count, r.open, props };
		}).ToArray();
	}

	/// <summary>A room changed: every peer in its lobby gets the new list.</summary>
	void ListChanged(ServerRoom r)
	{
		foreach (Peer p in peers.Where(p => p.inLobby && p.version == r.version && p.lobby == r.lobby))
		{
			Send(p, "roomList", RoomList(p));
		}
	}

	/// <summary>The peer enters the room: it gets the room, its players and buffered RPCs; the others hear of it.</summary>
	void Enter(Peer p, ServerRoom room, bool created)
	{
		int actor = room.nextActor++;
		if (room.members.Count == 0)
		{
			room.masterId = actor;
		}
		foreach (Peer o in room.members)
		{
			Send(o, "playerJoined", actor, p.props);
		}
		object[] others = room.members.SelectMany(o => new object[] { o.actor, o.props }).ToArray();
		room.members.Add(p);
		p.room = room;
		p.actor = actor;
		p.inLobby = false;
		Send(p, "joined", created, room.name, room.maxPlayers, room.open, room.visible, room.props, room.masterId, actor, others);
		foreach (object[] buffered in room.buffer)
		{
			Send(p, (object[])buffered[1]);
		}
		ListChanged(room);
	}

	/// <summary>The peer leaves its room; the others hear of it (and of a new master).</summary>
	void Leave(Peer p)
	{
		ServerRoom room = p.room;
		if (room == null)
		{
			return;
		}
		room.members.Remove(p);
		p.room = null;
		if (room.members.Count == 0)
		{
			rooms.Remove(room);
		}
		else if (room.masterId == p.actor)
		{
			room.masterId = room.members.Min(o => o.actor);
		}
		foreach (Peer o in room.members)
		{
			Send(o, "playerLeft", p.actor, room.masterId);
		}
		ListChanged(room);
	}
}
