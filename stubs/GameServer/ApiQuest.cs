// Stand-in for the game's server: areas, quests and maps, creating and starting a quest, continues,
// and co-op (the co-op server, requests to friends, the friend list).
using System;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;

namespace GameServerStandIn
{
	public partial class Api
	{
		/// <summary>type 0: the areas the user has opened; type 1: the event areas.</summary>
		public QuestAreaReturn AreaList()
		{
			bool events = args.Int("type") == 1;
			var areas = Master.Areas.Where(a => a.is_event == events && (events || user.OpenAreas.Contains(a.area_id)));
			return new QuestAreaReturn { areas = areas.Select(AreaOf).ToArray() };
		}

		QuestAreaReturn.AreaList AreaOf(MasterData.AreaRow area)
		{
			Func<string, int> clearedQuests = d => area.quests.Count(q => q.difficulty == d && user.ClearedQuests.Contains(q.id));
			Func<string, int> clearedMissions = d => area.quests.Where(q => q.difficulty == d)
				.Sum(q => (q.missions ?? new QuestMission[0]).Count(m => user.ClearedMissions.Contains(m.id)));
			return new QuestAreaReturn.AreaList
			{
				area_id = area.area_id,
				is_cleared = area.quests.All(q => user.ClearedQuests.Contains(q.id)),
				clear_quest_counts = new QuestAreaReturn.AreaList.questClearCount { NORMAL = clearedQuests("NORMAL"), HARD = clearedQuests("HARD"), EXTRA = clearedQuests("EXTRA") },
				clear_mission_counts = new QuestAreaReturn.AreaList.missionClearCount { NORMAL = clearedMissions("NORMAL"), HARD = clearedMissions("HARD"), EXTRA = clearedMissions("EXTRA") },
			};
		}

		/// <summary>The user's view of a quest: cleared, playable once the archetype before it is cleared.</summary>
		Quest QuestOf(Quest master)
		{
			bool prevCleared = master.prev_quest_archetype_id == 0 || Master.Areas.SelectMany(a => a.quests)
				.Any(q => q.quest_archetype_id == master.prev_quest_archetype_id && user.ClearedQuests.Contains(q.id));
			return new Quest
			{
				id = master.id,
				quest_archetype_id = master.quest_archetype_id,
				prev_quest_archetype_id = master.prev_quest_archetype_id,
				difficulty = master.difficulty,
				rank = master.rank,
				missions = (master.missions ?? new QuestMission[0]).Select(m => new QuestMission
				{
					id = m.id, type = m.type, param = m.param, kind = m.kind, item_id = m.item_id, gem = m.gem, user_count = m.user_count,
					is_cleared = user.ClearedMissions.Contains(m.id),
				}).ToArray(),
				is_cleared = user.ClearedQuests.Contains(master.id),
				is_playable = prevCleared,
				is_rental_npc = master.is_rental_npc,
				map_ids = master.map_ids,
				close_at = master.close_at,
			};
		}

		/// <summary>The quests of an area by archetype; an area that isn't there (an ended event) has none.</summary>
		public QuestListReturn QuestList()
		{
			MasterData.AreaRow area = Master.Areas.FirstOrDefault(a => a.area_id == args.Int("area_id"));
			var quests = area != null ? area.quests.Select(QuestOf).ToList() : new List<Quest>();
			return new QuestListReturn
			{
				header = Header(),
				parties = Parties(),
				rentals = Rentals(),
				quest_archetypes = quests.GroupBy(q => q.quest_archetype_id)
					.Select(g => new QuestListReturn.QuestArchetypes { quest_archetype_id = g.Key, quests = g.ToArray() }).ToArray(),
				pass_phrase = user.room_id,
				is_quest_non_cleared = quests.Any(q => !q.is_cleared),
			};
		}

		public QuestViewReturn QuestView()
		{
			Quest master = Master.FindQuest(args.Int("quest_id"));
			if (master == null)
			{
				throw ApiError.Refused("no quest " + args.Int("quest_id"));
			}
			Quest quest = QuestOf(master);
			return new QuestViewReturn
			{
				header = Header(),
				parties = Parties(),
				rentals = Rentals(),
				quest_archetypes = new[] { new QuestViewReturn.QuestArchetypes { quest_archetype_id = quest.quest_archetype_id, quests = new[] { quest } } },
				pass_phrase = user.room_id,
			};
		}

		/// <summary>The user's maps; those past their time are sold at once and listed in sale.</summary>
		public QuestMapReturn QuestMap()
		{
			MapQuest[] sale = user.Maps.Where(m => m.close_ts <= state.UnixNow).ToArray();
			int gil = SellMaps(sale);
			return new QuestMapReturn { maps = user.Maps.ToArray(), sale = sale, gil = gil, header = Header() };
		}

		public MapSellReturn QuestMapSell()
		{
			int[] ids = args.Ints("user_map_ids");
			MapQuest[] maps = user.Maps.Where(m => ids.Contains(m.user_map_id)).ToArray();
			if (maps.Length != ids.Distinct().Count())
			{
				throw ApiError.Refused("no such map");
			}
			int gil = SellMaps(maps);
			return new MapSellReturn { header = Header(), gil = gil, maps = user.Maps.ToArray() };
		}

		/// <summary>Each map sells for its master price (a map the master lacks, for nothing).</summary>
		int SellMaps(MapQuest[] maps)
		{
			int gil = 0;
			foreach (MapQuest map in maps)
			{
				user.Maps.Remove(map);
				gil += Master.Maps.Where(m => m.id == map.id).Sum(m => m.gil);
			}
			user.gil += gil;
			return gil;
		}

		static readonly Dictionary<string, int> CoopTypes = new Dictionary<string, int> { { "solo", 1 }, { "open", 2 }, { "friend", 3 } };

		/// <summary>A room for the quest; its key is quest id:coop type:room number:time, as the co-op rooms read it. The room number is the user's room pass, so friends join by it.</summary>
		public QuestCreateReturn QuestCreate()
		{
			int questId = args.Int("quest_id");
			int coopType;
			if (Master.FindQuest(questId) == null || !CoopTypes.TryGetValue(args.Str("coop_type"), out coopType))
			{
				throw ApiError.Refused("cannot create quest " + questId);
			}
			string roomKey = questId + ":" + coopType + ":" + uint.Parse(user.room_id).ToString("D9") + ":" + state.UnixNow;
			state.Rooms[roomKey] = questId;
			user.CurrentRoomKey = roomKey;
			return new QuestCreateReturn { header = Header(), room_key = roomKey, photon = Photon() };
		}

		/// <summary>Starts the quest of a room; a map, when one is named, is used up.</summary>
		public QuestStartReturn QuestStart()
		{
			string roomKey = args.Str("room_key");
			if (!state.Rooms.ContainsKey(roomKey))
			{
				throw ApiError.Refused("no room " + roomKey);
			}
			int userMapId = args.Has("user_map_id") ? args.Int("user_map_id") : 0;
			if (userMapId != 0)
			{
				MapQuest map = user.Maps.FirstOrDefault(m => m.user_map_id == userMapId);
				if (map == null)
				{
					throw ApiError.Refused("no map " + userMapId);
				}
				user.Maps.Remove(map);
			}
			user.StartedRoomKey = roomKey;
			user.PartnerUid = args.Has("partner_uid") ? args.Int("partner_uid") : 0;
			return QuestBattle(state.Rooms[roomKey]);
		}

		public QuestContinueReturn SendQuestContinueRequest()
		{
			if (user.StartedRoomKey == null)
			{
				throw ApiError.Refused("no quest started");
			}
			SpendGem(ContinueGem);
			return new QuestContinueReturn { header = Header() };
		}

		public QuestPhotonReture GetPhoton()
		{
			return new QuestPhotonReture { photon = Photon() };
		}

		/// <summary>The co-op requests friends have sent this user.</summary>
		public CoopRequestsReturn GetQuestCoopRequest()
		{
			return new CoopRequestsReturn
			{
				header = Header(),
				requests = ReceivedCoopRequests().Select(r => new CoopRequestsReturn.Request { uid = r.Key, type = r.Value.type, send_ts = r.Value.send_ts }).ToArray(),
			};
		}

		/// <summary>The requests this user has sent now ask to the room of the quest created last.</summary>
		public CoopRequestUpdateReturn QuestCoopRequestUpdate()
		{
			foreach (UserState.CoopRequest request in user.SentCoopRequests.Values)
			{
				request.room_key = user.CurrentRoomKey;
				request.send_ts = state.UnixNow;
			}
			return new CoopRequestUpdateReturn { is_success = user.SentCoopRequests.Count > 0 };
		}

		public CoopRequestDeleteReturn SendQuestCoopRequestDelete()
		{
			bool any = user.SentCoopRequests.Count > 0;
			user.SentCoopRequests.Clear();
			return new CoopRequestDeleteReturn { is_success = any };
		}

		Friend FriendOf(UserState other)
		{
			return new Friend { uid = other.uid, name = other.name, rank = other.rank, last_login = other.LastLogin, unit = other.Leader };
		}

		/// <summary>Friends, requests both ways, and players to recommend (page 0: all).</summary>
		public FriendListReturn FriendList()
		{
			int page = args.Int("page");
			var others = state.Users.Where(u => u != user).ToList();
			return new FriendListReturn
			{
				friends = new FriendListReturn.Friends
				{
					consents = Page(others.Where(u => user.Friends.Contains(u.uid)).Select(FriendOf), page),
					requests = others.Where(u => u.SentFriendRequests.Contains(user.uid)).Select(FriendOf).ToArray(),
					sent_requests = others.Where(u => user.SentFriendRequests.Contains(u.uid)).Select(FriendOf).ToArray(),
				},
				recommended = others.Where(u => !user.Friends.Contains(u.uid) && !user.SentFriendRequests.Contains(u.uid))
					.Take(RentalCount).Select(FriendOf).ToArray(),
			};
		}
	}
}
