// Stand-in for the game's server: gacha, the item shop and items in use, the present box, missions,
// and the sugoroku board.
using System;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using LitJson;

namespace GameServerStandIn
{
	public partial class Api
	{
		bool IsOpen(Gacha gacha)
		{
			return gacha.start_at <= state.UnixNow && (gacha.close_at == 0 || state.UnixNow < gacha.close_at);
		}

		/// <summary>The gacha as this user sees it: the tickets it holds, no free draw once today's is used.</summary>
		Gacha ForUser(Gacha master)
		{
			Gacha gacha = JsonMapper.ToObject<Gacha>(JsonMapper.ToJson(master));
			GachaConsumes consumes = gacha.consumes ?? new GachaConsumes();
			foreach (GachaConsumes.GachaConsumeItem ticket in consumes.ITEM ?? new GachaConsumes.GachaConsumeItem[0])
			{
				ticket.usable_amount = Count(user.Tickets, ticket.item_id);
			}
			DateTime last;
			if (user.FreeGachaDates.TryGetValue(gacha.id, out last) && last == state.Now().Date)
			{
				consumes.DAILY_FREE = null;
			}
			return gacha;
		}

		public GachaListReturn GachaList()
		{
			var open = Master.Gachas.Where(g => !g.is_tutorial && IsOpen(g.gacha)).Select(g => ForUser(g.gacha)).ToList();
			return new GachaListReturn
			{
				header = Header(),
				gachas = new GachaListReturn.Gachas { area_gacha = open.Where(g => g.event_id == 0).ToArray(), event_gacha = open.Where(g => g.event_id != 0).ToArray() },
				paid_gem = user.paid_gem,
				units = user.Units.ToArray(),
			};
		}

		/// <summary>Draws by the way the player pays (MainMenuConst.GachaType): gems, paid gems, the daily free draw or a ticket.</summary>
		public GachaStartReturn GachaStart()
		{
			MasterData.GachaRow row = Master.Gachas.FirstOrDefault(g => !g.is_tutorial && g.gacha.id == args.Int("gacha_id"));
			var units = new List<Unit>();
			if (row != null && IsOpen(row.gacha) && row.unit_ids.Length > 0)
			{
				GachaConsumes consumes = row.gacha.consumes ?? new GachaConsumes();
				int draws = 1;
				switch (args.Int("gacha_type"))
				{
				case 0:
					Require(consumes.SINGLE);
					SpendGem(consumes.SINGLE.consume_amount);
					break;
				case 1:
					Require(consumes.SEQUENTIAL);
					SpendGem(consumes.SEQUENTIAL.consume_amount);
					draws = Math.Max(1, consumes.SEQUENTIAL.sequence_count);
					break;
				case 2:
					Require(consumes.PAY_SINGLE);
					if (user.paid_gem < consumes.PAY_SINGLE.consume_amount)
					{
						throw ApiError.Refused("not enough paid gems");
					}
					user.paid_gem -= consumes.PAY_SINGLE.consume_amount;
					break;
				case 3:
					Require(consumes.DAILY_FREE);
					DateTime last;
					if (user.FreeGachaDates.TryGetValue(row.gacha.id, out last) && last == state.Now().Date)
					{
						throw ApiError.Refused("free draw used today");
					}
					user.FreeGachaDates[row.gacha.id] = state.Now().Date;
					break;
				case 4:
					var ticket = (consumes.ITEM ?? new GachaConsumes.GachaConsumeItem[0]).FirstOrDefault(i => i.item_id == args.Int("ticket_id"));
					Require(ticket);
					for (int i = 0; i < ticket.consume_amount; i++)
					{
						Take(user.Tickets, ticket.item_id);
					}
					break;
				default:
					throw ApiError.Refused("unknown gacha type");
				}
				for (int i = 0; i < draws; i++)
				{
					units.Add(NewUnit(row.unit_ids[state.Random(row.unit_ids.Length)]));
				}
			}
			return new GachaStartReturn
			{
				header = Header(),
				is_failed = units.Count == 0,
				acquisitions = units.ToArray(),
				consumes = row != null ? ForUser(row.gacha).consumes : null,
				achievement_notices = new AchievementNotice[0],
				paid_gem = user.paid_gem,
				units = user.Units.ToArray(),
			};
		}

		static void Require(object consume)
		{
			if (consume == null)
			{
				throw ApiError.Refused("this gacha can't be drawn that way");
			}
		}

		MasterData.GachaRow TutorialGachaRow()
		{
			MasterData.GachaRow row = Master.Gachas.FirstOrDefault(g => g.is_tutorial);
			if (row == null || row.unit_ids.Length == 0)
			{
				throw ApiError.Refused("no tutorial gacha");
			}
			return row;
		}

		[NoSession]
		public UserGachaListReturn TutorialGachaList()
		{
			return new UserGachaListReturn { hashed_id = user != null ? user.hashed_id : null, tutorial_gacha = TutorialGachaRow().gacha };
		}

		/// <summary>The tutorial's free draw (fixed_count units); they join the user when there is one.</summary>
		[NoSession]
		public UserGachaReturn TutorialGacha()
		{
			MasterData.GachaRow row = TutorialGachaRow();
			var units = Enumerable.Range(0, Math.Max(1, row.gacha.fixed_count)).Select(i =>
			{
				int unitId = row.unit_ids[state.Random(row.unit_ids.Length)];
				return user != null ? NewUnit(unitId) : new Unit { id = unitId, user_unit_id = state.NextId() };
			});
			return new UserGachaReturn
			{
				hashed_id = user != null ? user.hashed_id : null,
				acquisitions = units.ToArray(),
				consumes = row.gacha.consumes,
				achievement_notices = new AchievementNotice[0],
			};
		}

		static int Count(Dictionary<int, int> counts, int id)
		{
			int have;
			counts.TryGetValue(id, out have);
			return have;
		}

		public ItemProductReturn ItemProduct()
		{
			return new ItemProductReturn
			{
				header = Header(),
				supplements = Master.Supplements.Select(s => new ProductSupplement { id = s.id, price = s.price, user_count = Count(user.Supplements, s.id) }).ToArray(),
				dice = Master.Dice.Select(d => new ProductDice { id = d.id, price = d.price, user_count = Count(user.Dice, d.id) }).ToArray(),
			};
		}

		MasterData.ItemRow Product(List<MasterData.ItemRow> rows, int id)
		{
			MasterData.ItemRow row = rows.FirstOrDefault(r => r.id == id);
			if (row == null)
			{
				throw ApiError.Refused("no item " + id);
			}
			return row;
		}

		public ItemPurchaseSupplementReturn ItemPurchaseSupplement()
		{
			MasterData.ItemRow row = Product(Master.Supplements, args.Int("supplement_id"));
			SpendGem(row.price);
			Add(user.Supplements, row.id, 1);
			return new ItemPurchaseSupplementReturn
			{
				header = Header(),
				supplements = user.Supplements.Select(s => new Supplement { supplement_id = s.Key, count = s.Value }).ToArray(),
			};
		}

		public ItemPurchaseDieReturn ItemPurchaseDice()
		{
			MasterData.ItemRow row = Product(Master.Dice, args.Int("die_id"));
			SpendGem(row.price);
			Add(user.Dice, row.id, 1);
			return new ItemPurchaseDieReturn { header = Header(), dice = user.Dice.Select(d => new Die { die_id = d.Key, count = d.Value }).ToArray() };
		}

		/// <summary>A supplement boosts the rewards by its rate for its time (the header's item_boost).</summary>
		public ItemUseSupplementReturn ItemUsedSupplement()
		{
			MasterData.ItemRow row = Product(Master.Supplements, args.Int("supplement_id"));
			Take(user.Supplements, row.id);
			user.ItemBoost = new Boost { type = "SUPPLEMENT", rate = row.rate, supplement_id = row.id, close_ts = (int)state.UnixNow + row.sec };
			return new ItemUseSupplementReturn { header = Header() };
		}

		/// <summary>A die is set for the next sugoroku throw (the header's die_id).</summary>
		public ItemUseDieReturn ItemUsedDice()
		{
			int id = args.Int("die_id");
			Take(user.Dice, id);
			user.DieId = id;
			return new ItemUseDieReturn { header = Header() };
		}

		/// <summary>The operator's presents this user has not yet found go into the box.</summary>
		void DeliverPresents()
		{
			foreach (MasterData.PresentRow present in Master.Presents.Where(p => !user.DeliveredPresents.Contains(p.id)))
			{
				user.DeliveredPresents.Add(present.id);
				user.Mails.Add(new UserState.StoredMail
				{
					category = present.category,
					mail = new Mail { id = state.NextId(), title = present.title, message = present.message, kind = present.kind, item_id = present.item_id, count = present.count, created_at = state.UnixNow },
				});
			}
		}

		MailboxCountReturn.MailCategory MailCategories()
		{
			return new MailboxCountReturn.MailCategory { present = user.MailCount("present"), vault = user.MailCount("vault"), unnei = user.MailCount("unnei") };
		}

		public MailboxCountReturn MailCount()
		{
			return new MailboxCountReturn { category = MailCategories() };
		}

		/// <summary>A page of a category's mails, unread or opened, all or of one kind, newest first.</summary>
		public MailboxListReturn MailList()
		{
			bool opened = args.Str("target") == "opened";
			string category = args.Str("category"), filter = args.Str("filter");
			var mails = user.Mails.Where(m => m.category == category && !m.mail.is_deleted && m.mail.is_opened == opened
					&& (filter == "all" || string.Equals(m.mail.kind, filter, StringComparison.OrdinalIgnoreCase)))
				.Select(m => m.mail).OrderByDescending(m => m.created_at).ToList();
			int page = args.Int("page");
			return new MailboxListReturn { mails = Page(mails, page), page = page, max_page = PageCount(mails.Count) };
		}

		/// <summary>Receives the mails: what each holds is given; those that can't be are answered as failed.</summary>
		public MailboxOpenReturn MailOpen()
		{
			string category = args.Str("category");
			var failed = new List<Mail>();
			foreach (int id in args.Ints("mail_ids"))
			{
				UserState.StoredMail stored = user.Mails.FirstOrDefault(m => m.mail.id == id && m.category == category && !m.mail.is_opened && !m.mail.is_deleted);
				if (stored == null)
				{
					failed.Add(new Mail { id = id });
					continue;
				}
				Grant(stored.mail.kind, stored.mail.item_id, stored.mail.count);
				stored.mail.is_opened = true;
				stored.mail.opened_at = state.UnixNow;
			}
			MailboxCountReturn.MailCategory counts = MailCategories();
			return new MailboxOpenReturn
			{
				header = Header(),
				category = new MailboxOpenReturn.MailCategory { present = counts.present, vault = counts.vault, unnei = counts.unnei },
				failed = failed.ToArray(),
			};
		}

		/// <summary>A mission's count: what its condition counts in the user's state, else what was counted for it.</summary>
		int Progress(MasterData.MissionRow row)
		{
			switch (row.condition)
			{
			case "UNIT":
				return user.Units.Count;
			case "QUEST_CLEAR":
				return user.ClearedQuests.Count;
			case "LOGIN":
				return user.LoginDays;
			default:
				return Count(user.MissionProgress, row.mission.mission_id);
			}
		}

		InsideMissionListReturn.InsideMission MissionOf(MasterData.MissionRow row)
		{
			InsideMissionListReturn.InsideMission master = row.mission;
			int progress = Progress(row);
			return new InsideMissionListReturn.InsideMission
			{
				mission_id = master.mission_id,
				title = master.title,
				mission_param = master.mission_param,
				current_param = Math.Min(progress, master.mission_param),
				start_at = master.start_at,
				is_cleared = progress >= master.mission_param,
				is_received = user.ReceivedMissions.Contains(master.mission_id),
				reward = master.reward,
			};
		}

		IEnumerable<InsideMissionListReturn.InsideMission> Missions(string type)
		{
			return Master.Missions.Where(m => m.type == type).Select(MissionOf);
		}

		int MissionsToReceive(string type)
		{
			return Missions(type).Count(m => m.is_cleared && !m.is_received);
		}

		public InsideMissionListReturn InsideMissionsList()
		{
			var missions = Missions(args.Str("type")).ToList();
			int page = args.Int("page");
			return new InsideMissionListReturn { page = page, total_count = missions.Count, missions = Page(missions, page) };
		}

		/// <summary>Receives the rewards of cleared missions; nothing is given unless all can be.</summary>
		public InsideMissionReceiveReturn InsideMissionsReceive()
		{
			var missions = Missions(args.Str("type")).ToList();
			int[] ids = args.Ints("mission_ids");
			var chosen = missions.Where(m => ids.Contains(m.mission_id)).ToList();
			bool success = ids.Length > 0 && chosen.Count == ids.Distinct().Count() && chosen.All(m => m.is_cleared && !m.is_received);
			if (success)
			{
				foreach (var mission in chosen)
				{
					Grant(mission.reward.kind, mission.reward.item_id, mission.reward.count);
					user.ReceivedMissions.Add(mission.mission_id);
				}
			}
			return new InsideMissionReceiveReturn { header = Header(), is_success = success };
		}

		/// <summary>Throws come back one every CastRecoverySec, up to CastPointMax.</summary>
		void RecoverCastPoints()
		{
			if (user.CastPoint >= CastPointMax)
			{
				user.CastRecoveredTime = state.UnixNow;
				return;
			}
			int recovered = (int)((state.UnixNow - user.CastRecoveredTime) / CastRecoverySec);
			user.CastPoint = Math.Min(CastPointMax, user.CastPoint + recovered);
			user.CastRecoveredTime += (ulong)recovered * CastRecoverySec;
		}

		Sugoroku Board()
		{
			if (user.SugorokuId == 0 && Master.Sugorokus.Count > 0)
			{
				ShiftBoard(Master.Sugorokus[0]);
			}
			return new Sugoroku
			{
				sugoroku_id = user.SugorokuId,
				lap_count = user.SugorokuLap,
				stay_position = user.SugorokuPosition,
				start_at = user.SugorokuStart,
				stay_counts = user.SugorokuStayCounts,
				is_facility_levelup = user.SugorokuFacilityLevelUp,
				friends = state.Users.Where(u => user.Friends.Contains(u.uid) && u.SugorokuId == user.SugorokuId && u.SugorokuId != 0)
					.Select(u => new Sugoroku.SugorokuFriend { uid = u.uid, name = u.name, rank = u.rank, last_login = u.LastLogin, unit = u.Leader, sttay_position = u.SugorokuPosition })
					.ToArray(),
			};
		}

		void ShiftBoard(int sugorokuId)
		{
			user.SugorokuId = sugorokuId;
			user.SugorokuLap = 0;
			user.SugorokuPosition = 0;
			user.SugorokuStayCounts = new int[Squares(sugorokuId).Length];
			user.SugorokuStart = state.UnixNow;
		}

		ulong NextCastTime()
		{
			return user.CastPoint < CastPointMax ? user.CastRecoveredTime + CastRecoverySec : 0;
		}

		public SugorokuDataReturn SugorokuData()
		{
			Header header = Header();
			Sugoroku board = Board();
			return new SugorokuDataReturn
			{
				header = header,
				sugoroku = board,
				current_sugoroku_id = user.SugorokuId,
				next_item_die_id = user.DieId,
				next_cast_time = NextCastTime(),
				is_shifted = user.SugorokuShifted,
				need_gem = CastGem,
				cast_point = user.CastPoint,
				cast_recovered_time = user.CastRecoveredTime,
				cast_recovery_sec = CastRecoverySec,
			};
		}

		/// <summary>Moves the user to another board of the master's, from its start.</summary>
		public SugorokuShiftReturn SugorokuShift()
		{
			int id = args.Int("sugoroku_id");
			if (!Master.Sugorokus.Contains(id))
			{
				throw ApiError.Refused("no sugoroku " + id);
			}
			if (id != user.SugorokuId)
			{
				ShiftBoard(id);
				user.SugorokuShifted = true;
			}
			return new SugorokuShiftReturn
			{
				header = Header(),
				sugoroku = Board(),
				current_sugoroku_id = user.SugorokuId,
				next_item_die_id = user.DieId,
				next_cast_time = NextCastTime(),
				is_shifted = user.SugorokuShifted,
			};
		}
	}
}
