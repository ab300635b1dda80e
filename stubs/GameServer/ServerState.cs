// Stand-in for the game's server: everything it keeps. Users and their sessions, the tokens and native
// sessions of the account takeover, the quest rooms it has created, the operator's news and banners,
// and the server settings. Kept in memory while the server runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FFOAPI;

namespace GameServerStandIn
{
	public class ServerState
	{
		public MasterData Master { get; set; }

		/// <summary>The server's clock (local time: a day starts at midnight).</summary>
		public Func<DateTime> Now = () => DateTime.Now;

		/// <summary>CheckEnvironmentVersion's answer: 1 sends the client to the review server (GAME_SERVER_ENVIRONMENT).</summary>
		public int EnvironmentCode;

		/// <summary>The co-op server handed to the clients (GAME_PHOTON_HOST, GAME_PHOTON_PORT).</summary>
		public string PhotonHost = "127.0.0.1";
		public int PhotonPort = 5055;

		public readonly List<UserState> Users = new List<UserState>();
		public readonly HashSet<string> Tokens = new HashSet<string>();
		public readonly Dictionary<string, string> NativeSessions = new Dictionary<string, string>();
		public readonly Dictionary<string, int> Rooms = new Dictionary<string, int>();
		public readonly List<UtilityInformationDetailReturn.InformationDetail> Informations = new List<UtilityInformationDetailReturn.InformationDetail>();
		public readonly Dictionary<string, List<Banner>> Banners = new Dictionary<string, List<Banner>>();
		readonly Dictionary<string, UserState> sessions = new Dictionary<string, UserState>();
		readonly Random random = new Random();
		int lastId;

		public ServerState(MasterData master)
		{
			Master = master;
		}

		/// <summary>The state the settings describe: master data from GAME_DATA_DIR (data/ beside the program).</summary>
		public static ServerState FromSettings()
		{
			string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(dataDir))
			{
				dataDir = Path.Combine(AppContext.BaseDirectory, "data");
			}
			var state = new ServerState(MasterData.Load(dataDir));
			HomeContent.Read(dataDir, state);
			int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_ENVIRONMENT"), out state.EnvironmentCode);
			state.PhotonHost = Environment.GetEnvironmentVariable("GAME_PHOTON_HOST") ?? state.PhotonHost;
			int port;
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_PHOTON_PORT"), out port))
			{
				state.PhotonPort = port;
			}
			return state;
		}

		/// <summary>A new id: users, units, equipment, mails and maps draw from one counter.</summary>
		public int NextId()
		{
			return ++lastId;
		}

		public int Random(int max)
		{
			return random.Next(max);
		}

		public ulong UnixNow
		{
			get { return (ulong)new DateTimeOffset(Now()).ToUnixTimeSeconds(); }
		}

		/// <summary>A new account (the account creation request and tests make them).</summary>
		public UserState CreateUser(string uuid, string name)
		{
			var user = new UserState
			{
				uid = NextId(),
				uuid = uuid,
				hashed_id = Guid.NewGuid().ToString("N"),
				name = name,
				user_code = (100000000 + random.Next(900000000)).ToString(),
				room_id = NewRoomId(),
			};
			MasterData.AreaRow first = Master.Areas.Where(a => !a.is_event).OrderBy(a => a.area_id).FirstOrDefault();
			if (first != null)
			{
				user.OpenAreas.Add(first.area_id);
			}
			Users.Add(user);
			return user;
		}

		/// <summary>A session for the user (login); the user's earlier session ends.</summary>
		public string NewSession(UserState user)
		{
			foreach (var old in sessions.Where(s => s.Value == user).ToList())
			{
				sessions.Remove(old.Key);
			}
			string sid = Guid.NewGuid().ToString("N");
			sessions[sid] = user;
			return sid;
		}

		public UserState UserOfSession(string sid)
		{
			UserState user;
			return sid != null && sessions.TryGetValue(sid, out user) ? user : null;
		}

		public UserState UserByUuid(string uuid)
		{
			return Users.FirstOrDefault(u => u.uuid == uuid);
		}

		public UserState UserById(int uid)
		{
			return Users.FirstOrDefault(u => u.uid == uid);
		}

		/// <summary>A room pass no other user has.</summary>
		public string NewRoomId()
		{
			string id;
			do
			{
				id = random.Next(100000000).ToString("D8");
			}
			while (Users.Any(u => u.room_id == id));
			return id;
		}
	}
}
