// Stand-in for the game's server: the answers. Each public method of Api answers the request of the
// same name (see GameServer.Handle); this file holds what they share: the header, spending and
// granting, parties, rentals, paging, and the request's arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using LitJson;

namespace GameServerStandIn
{
	public partial class Api
	{
		// Up to 3 throws in stock, one back every 3 hours (as SugorokuDiceTableView counts them).
		public const int CastPointMax = 3;
		public const int CastRecoverySec = 10800;
		public const int CastGem = 50;
		public const int ContinueGem = 100;
		public const int PowerUpGil = 100;
		public const int PerPage = 10;
		public const int RentalCount = 10;
		public const string GuestName = "Guest";

		readonly ServerState state;
		readonly UserState user;
		readonly Args args;

		public Api(ServerState state, UserState user, Args args)
		{
			this.state = state;
			this.user = user;
			this.args = args;
		}

		MasterData Master
		{
			get { return state.Master; }
		}

		Header Header()
		{
			RecoverCastPoints();
			DeliverPresents();
			var counts = new Header.InsideMissionCounts
			{
				normal = MissionsToReceive("normal"),
				daily = MissionsToReceive("daily"),
				campaign = MissionsToReceive("event"),
			};
			UserState.CoopRequest newest = ReceivedCoopRequests().Select(r => r.Value).OrderByDescending(r => r.send_ts).FirstOrDefault();
			return new Header
			{
				title = user.title,
				name = user.name,
				rank = user.rank,
				exp = user.exp,
				gil = user.gil,
				mana = user.mana,
				gem = user.gem + user.paid_gem,
				item_boost = ItemBoost(),
				die_id = user.DieId,
				quest_request_count = ReceivedCoopRequests().Count(),
				mailbox_present_count = user.MailCount("present"),
				mailbox_vault_count = user.MailCount("vault"),
				mailbox_unnei_count = user.MailCount("unnei"),
				friend_request_count = state.Users.Count(u => u.SentFriendRequests.Contains(user.uid)),
				sugoroku_point = user.CastPoint,
				map_pos_count = user.Maps.Count,
				inside_mission_counts = counts,
				coop_request = newest != null ? newest.type : 0,
			};
		}

		/// <summary>The boost in use, with the seconds it has left; null once it has run out.</summary>
		Boost ItemBoost()
		{
			Boost boost = user.ItemBoost;
			if (boost == null || (ulong)boost.close_ts <= state.UnixNow)
			{
				user.ItemBoost = null;
				return null;
			}
			boost.now_ts = (int)state.UnixNow;
			boost.sec = boost.close_ts - boost.now_ts;
			return boost;
		}

		/// <summary>Gems: free ones first, then paid ones.</summary>
		void SpendGem(int amount)
		{
			if (user.gem + user.paid_gem < amount)
			{
				throw ApiError.Refused("not enough gems");
			}
			int free = Math.Min(user.gem, amount);
			user.gem -= free;
			user.paid_gem -= amount - free;
		}

		void SpendGil(int amount)
		{
			if (user.gil < amount)
			{
				throw ApiError.Refused("not enough gil");
			}
			user.gil -= amount;
		}

		static void Add(Dictionary<int, int> counts, int id, int count)
		{
			int have;
			counts.TryGetValue(id, out have);
			counts[id] = have + count;
		}

		static void Take(Dictionary<int, int> counts, int id)
		{
			int have;
			if (!counts.TryGetValue(id, out have) || have < 1)
			{
				throw ApiError.Refused("no item " + id);
			}
			counts[id] = have - 1;
		}

		Unit NewUnit(int unitId)
		{
			var unit = new Unit { id = unitId, user_id = user.uid, user_unit_id = state.NextId(), create_ts = (int)state.UnixNow, accessories = new Accessoryset() };
			user.Units.Add(unit);
			return unit;
		}

		/// <summary>Gives a reward (present, mission, login bonus) by its kind.</summary>
		void Grant(string kind, int itemId, int count)
		{
			int ts = (int)state.UnixNow;
			switch (kind)
			{
			case "UNIT":
				for (int i = 0; i < count; i++) NewUnit(itemId);
				break;
			case "WEAPON":
				for (int i = 0; i < count; i++) user.Weapons.Add(new Weapon { id = itemId, user_id = user.uid, user_weapon_id = state.NextId(), labels = new string[0], create_ts = ts });
				break;
			case "ARMOR":
				for (int i = 0; i < count; i++) user.Armors.Add(new Armor { id = itemId, user_id = user.uid, user_armor_id = state.NextId(), labels = new string[0], create_ts = ts });
				break;
			case "ACCESSORY":
				for (int i = 0; i < count; i++) user.Accessories.Add(new Accessory { id = itemId, user_id = user.uid, user_accessory_id = state.NextId(), create_ts = ts });
				break;
			case "MAP":
				MasterData.MapRow map = Master.Maps.FirstOrDefault(m => m.id == itemId);
				int sec = map != null ? map.sec : 0;
				for (int i = 0; i < count; i++)
				{
					user.Maps.Add(new MapQuest
					{
						user_map_id = state.NextId(),
						id = itemId,
						sec = sec,
						start_ts = state.UnixNow,
						close_ts = state.UnixNow + (ulong)sec,
						quest_ids = map != null ? map.quest_ids : new int[0],
						create_ts = state.UnixNow,
						is_playable = true,
					});
				}
				break;
			case "SOUL":
				Add(user.Souls, itemId, count);
				break;
			case "DIE":
				Add(user.Dice, itemId, count);
				break;
			case "SUPPLEMENT":
				Add(user.Supplements, itemId, count);
				break;
			case "ITEM":
				Add(user.Tickets, itemId, count);
				break;
			case "PARAMETER":
				// 1 gem, 2 gil, 3 mana, 4 exp (the present box's icons)
				if (itemId == 1) user.gem += count;
				if (itemId == 2) user.gil += count;
				if (itemId == 3) user.mana += count;
				if (itemId == 4) user.exp += count;
				break;
			default:
				throw ApiError.Refused("unknown reward kind " + kind);
			}
		}

		Party[] Parties()
		{
			return Enumerable.Range(0, user.Parties.Length).Select(user.Party).ToArray();
		}

		/// <summary>
		/// Partners to take along: friends first, then other players; while there are fewer players
		/// than the list holds, guests (no player: uid 0) bring the master's units, one a job.
		/// </summary>
		Rental[] Rentals()
		{
			var rentals = state.Users.Where(u => u != user && u.Leader != null && !u.precreated)
				.OrderByDescending(u => user.Friends.Contains(u.uid))
				.Take(RentalCount)
				.Select(u => new Rental { uid = u.uid, name = u.name, rank = u.rank, unit = u.Leader, friend = user.Friends.Contains(u.uid) })
				.ToList();
			if (Master.Local != null && Master.Local.UnitsLM != null)
			{
				rentals.AddRange(Master.Local.UnitsLM.Items.GroupBy(u => u.job_id).Select(g => g.OrderBy(u => u.id).First())
					.Take(RentalCount - rentals.Count)
					.Select(u => new Rental { name = GuestName, rank = user.rank, unit = new Unit { id = u.id, create_ts = (int)state.UnixNow } }));
			}
			return rentals.ToArray();
		}

		FFOAPI.Photon Photon()
		{
			return new FFOAPI.Photon { url = state.PhotonHost, port = state.PhotonPort, username = user.uid.ToString() };
		}

		IEnumerable<KeyValuePair<int, UserState.CoopRequest>> ReceivedCoopRequests()
		{
			return state.Users.Where(u => u.SentCoopRequests.ContainsKey(user.uid))
				.Select(u => new KeyValuePair<int, UserState.CoopRequest>(u.uid, u.SentCoopRequests[user.uid]));
		}

		/// <summary>Page n (from 1) of PerPage rows; page 0 is all of them.</summary>
		static T[] Page<T>(IEnumerable<T> rows, int page)
		{
			return page <= 0 ? rows.ToArray() : rows.Skip((page - 1) * PerPage).Take(PerPage).ToArray();
		}

		static int PageCount(int rows)
		{
			return (rows + PerPage - 1) / PerPage;
		}
	}

	/// <summary>The arguments of a request (its JSON body).</summary>
	public class Args
	{
		readonly JsonData data;

		public Args(JsonData data)
		{
			this.data = data;
		}

		public bool Has(string key)
		{
			return data.IsObject && data.ContainsKey(key) && data[key] != null;
		}

		JsonData Get(string key)
		{
			if (!Has(key))
			{
				throw ApiError.Refused("missing " + key);
			}
			return data[key];
		}

		static int ToInt(JsonData value)
		{
			if (value.IsString)
			{
				return int.Parse((string)value);
			}
			return value.IsLong ? (int)(long)value : (int)value;
		}

		public int Int(string key)
		{
			return ToInt(Get(key));
		}

		public string Str(string key)
		{
			JsonData value = Get(key);
			return value.IsString ? (string)value : value.ToJson();
		}

		public int[] Ints(string key)
		{
			JsonData value = Get(key);
			return Enumerable.Range(0, value.Count).Select(i => ToInt(value[i])).ToArray();
		}

		public int[][] IntRows(string key)
		{
			JsonData value = Get(key);
			return Enumerable.Range(0, value.Count).Select(i => Enumerable.Range(0, value[i].Count).Select(j => ToInt(value[i][j])).ToArray()).ToArray();
		}
	}
}
