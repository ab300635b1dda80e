// Stand-in for the game's server: what it keeps of one user. Units and equipment are kept in their
// FFOAPI shapes; parties are the user_unit_ids of 5 parties x 3 slots (0 = empty).
using System;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;

namespace GameServerStandIn
{
	public class UserState
	{
		public class StoredMail
		{
			public string category;
			public Mail mail;
		}

		/// <summary>A gem purchase: made before the store is paid, paid once the store's receipt comes.</summary>
		public class Payment
		{
			public int id;
			public string product_id;
			public int money;
			public bool is_paid;
			public DateTime paid_at;
		}

		public class CoopRequest
		{
			public int type;
			public string room_key;
			public ulong send_ts;
		}

		public int uid;
		public string uuid;
		public string hashed_id;
		public string name;
		public string title = string.Empty;
		public int rank = 1;
		public int exp;
		public int gil;
		public int mana;
		public int gem;
		public int paid_gem;
		public string user_code;
		public string room_id;
		/// <summary>The tutorial step last saved (TutorialSequence.MustTutorialStates); pre-created until named at its end.</summary>
		public int tutorial;
		public bool precreated;

		public readonly List<Unit> Units = new List<Unit>();
		public readonly List<Weapon> Weapons = new List<Weapon>();
		public readonly List<Armor> Armors = new List<Armor>();
		public readonly List<Accessory> Accessories = new List<Accessory>();
		public int[][] Parties = Enumerable.Range(0, 5).Select(i => new int[3]).ToArray();
		public readonly Dictionary<int, int> Souls = new Dictionary<int, int>();
		public readonly Dictionary<int, int> Supplements = new Dictionary<int, int>();
		public readonly Dictionary<int, int> Dice = new Dictionary<int, int>();
		public readonly Dictionary<int, int> Tickets = new Dictionary<int, int>();
		public readonly Dictionary<int, DateTime> FreeGachaDates = new Dictionary<int, DateTime>();
		public Boost ItemBoost;
		public int DieId;

		public readonly List<StoredMail> Mails = new List<StoredMail>();
		public readonly Dictionary<int, int> MissionProgress = new Dictionary<int, int>();
		public readonly HashSet<int> ReceivedMissions = new HashSet<int>();
		public readonly HashSet<int> SentNotices = new HashSet<int>();
		public readonly HashSet<int> ReadInformations = new HashSet<int>();
		public readonly HashSet<int> DeliveredPresents = new HashSet<int>();

		public readonly HashSet<int> Friends = new HashSet<int>();
		public readonly HashSet<int> SentFriendRequests = new HashSet<int>();
		public readonly Dictionary<int, CoopRequest> SentCoopRequests = new Dictionary<int, CoopRequest>();

		public readonly HashSet<int> OpenAreas = new HashSet<int>();
		public readonly HashSet<int> ClearedQuests = new HashSet<int>();
		public readonly HashSet<int> ClearedMissions = new HashSet<int>();
		public readonly List<MapQuest> Maps = new List<MapQuest>();
		public string CurrentRoomKey;
		public string StartedRoomKey;
		public QuestStartReturn StartedQuest;
		public int StartedQuestId;
		public int PartnerUid;

		public int BirthYear;
		public int BirthMonth;
		public readonly List<Payment> Payments = new List<Payment>();
		public DateTime LoginBonusDate;
		public int LoginDays;
		public ulong LastLogin;

		public int SugorokuId;
		public int SugorokuLap;
		public int SugorokuPosition;
		public int[] SugorokuStayCounts = new int[0];
		public ulong SugorokuStart;
		public bool SugorokuShifted;
		public int CastPoint = Api.CastPointMax;
		public ulong CastRecoveredTime;
		public readonly Dictionary<int, int> FacilityLevels = new Dictionary<int, int>();
		public bool SugorokuFacilityLevelUp;

		public Unit FindUnit(int userUnitId)
		{
			return Units.FirstOrDefault(u => u.user_unit_id == userUnitId);
		}

		/// <summary>The units of a party, its filled slots in order.</summary>
		public Party Party(int index)
		{
			return new Party { units = Parties[index].Where(id => id != 0).Select(FindUnit).Where(u => u != null).ToArray() };
		}

		/// <summary>The unit shown for the user to others: the first of the first party.</summary>
		public Unit Leader
		{
			get { return Party(0).units.FirstOrDefault() ?? Units.FirstOrDefault(); }
		}

		public int MailCount(string category)
		{
			return Mails.Count(m => m.category == category && !m.mail.is_opened && !m.mail.is_deleted);
		}
	}
}
