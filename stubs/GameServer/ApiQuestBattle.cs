// Stand-in for the game's server: the battle of a started quest and its end. QuestStart hands out the
// quest's enemies (a spawn of zako per race of the quest, then its bosses) with the quest's drops spread
// over them; QuestResult pays what the defeated enemies give (gil, mana and exp by the quest's rank,
// raised by the boost item in use, their drops, the part rewards, the first-clear gems), clears the
// quest and its missions, raises the rank and tells the gil and mana paid; QuestGameover and
// QuestAnnihilation end the quest with nothing paid.
using System;
using System.Collections.Generic;
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;

namespace GameServerStandIn
{
	public partial class Api
	{
		public const int ZakoPerSpawn = 3;
		public const int EnemyGil = 20;
		public const int EnemyMana = 10;
		public const int EnemyExp = 5;
		public const int BossRate = 5;
		public const int FirstClearGem = 5;

		/// <summary>The enemies of a quest and their drops; the user keeps them until the quest ends.</summary>
		QuestStartReturn QuestBattle(int questId)
		{
			var enemies = new List<Enemy>();
			var items = new List<QuestStartReturn.Treasureitems>();
			questsQuest quest = LocalQuest(questId);
			if (quest != null && Master.Local.EnemiesLM != null)
			{
				foreach (race race in quest.races ?? new race[0])
				{
					enemiesEnemy zako = Master.Local.EnemiesLM.Items.FirstOrDefault(e => e.race == race.race1 && e.is_boss == 0);
					if (zako != null)
					{
						enemies.Add(new Enemy { spawn_id = enemies.Count + 1, enemy_id = zako.id, count = ZakoPerSpawn, treasures = new Enemy.Treasuredrop[0], parts = new Part[0] });
					}
				}
				foreach (questsQuestQuest_boss boss in quest.quest_bosses ?? new questsQuestQuest_boss[0])
				{
					enemies.Add(new Enemy { spawn_id = enemies.Count + 1, enemy_id = boss.enemy_id, count = 1, treasures = new Enemy.Treasuredrop[0], parts = new Part[0] });
				}
				// the drops go one each to the spawns in turn
				item[] drops = quest.items != null && quest.items.drops != null ? quest.items.drops : new item[0];
				for (int i = 0; i < drops.Length && enemies.Count > 0; i++)
				{
					Enemy enemy = enemies[i % enemies.Count];
					int id = AddTreasure(items, drops[i]);
					enemy.treasures = enemy.treasures.Concat(new[] { new Enemy.Treasuredrop { drop_count = 1, treasure_item_id = id } }).ToArray();
				}
			}
			var ret = new QuestStartReturn { header = Header(), enemies = enemies.ToArray(), treasures = new Treasure[0], items = items.ToArray() };
			user.StartedQuest = ret;
			user.StartedQuestId = questId;
			return ret;
		}

		int AddTreasure(List<QuestStartReturn.Treasureitems> items, item drop)
		{
			int id = items.Count + 1;
			items.Add(new QuestStartReturn.Treasureitems { treasure_item_id = id, treasure_item = new Treasureitem { kind = drop.kind, item_id = drop.item_id, count = 1 } });
			return id;
		}

		questsQuest LocalQuest(int questId)
		{
			if (Master.Local == null || Master.Local.QuestsLM == null)
			{
				return null;
			}
			return Master.Local.QuestsLM.Items.FirstOrDefault(q => q.id == questId);
		}

		bool IsBoss(int enemyId)
		{
			enemiesEnemy enemy = Master.Local.EnemiesLM.Items.FirstOrDefault(e => e.id == enemyId);
			return enemy != null && enemy.is_boss == 1;
		}

		/// <summary>
		/// The drops of the first `defeated` enemies of a spawn: the spawn's drops, each drop_count times,
		/// go to its enemies in turn (as the game hands them out when they fall).
		/// </summary>
		static List<Treasureitem> DropsOf(Enemy enemy, int defeated, QuestStartReturn quest)
		{
			var got = new List<Treasureitem>();
			int slots = Math.Max(enemy.count, 1), index = 0;
			foreach (Enemy.Treasuredrop drop in enemy.treasures ?? new Enemy.Treasuredrop[0])
			{
				QuestStartReturn.Treasureitems found = quest.items.FirstOrDefault(t => t.treasure_item_id == drop.treasure_item_id);
				for (int i = 0; i < drop.drop_count; i++, index++)
				{
					if (found != null && index % slots < defeated)
					{
						got.Add(found.treasure_item);
					}
				}
			}
			return got;
		}

		public QuestResultReturn QuestResult()
		{
			QuestStartReturn started = user.StartedQuest;
			if (started == null)
			{
				throw ApiError.Refused("no quest started");
			}
			questsQuest quest = LocalQuest(user.StartedQuestId);
			int rank = quest != null ? Math.Max(quest.rank, 1) : 1;
			var items = new Questitem();
			int gil = 0, mana = 0, exp = 0;
			int gilBefore = user.gil, manaBefore = user.mana;
			foreach (int[] row in args.IntRows("defeats"))
			{
				Enemy enemy = started.enemies.FirstOrDefault(e => e.spawn_id == row[0]);
				if (enemy == null || row[1] < 0 || row[1] > enemy.count)
				{
					throw ApiError.Refused("no such defeat " + string.Join(",", row));
				}
				int rate = IsBoss(enemy.enemy_id) ? BossRate : 1;
				gil += EnemyGil * rank * rate * row[1];
				mana += EnemyMana * rank * rate * row[1];
				exp += EnemyExp * rank * rate * row[1];
				foreach (Treasureitem drop in DropsOf(enemy, row[1], started))
				{
					GrantInto(items, drop.kind, drop.item_id, drop.count);
				}
			}
			// the boost in use adds its rate (percent) to the reward of its type
			Boost boost = ItemBoost();
			supplementsSupplement supplement = boost != null && Master.Local.Supplements != null ? Master.Local.Supplements.Items.FirstOrDefault(s => s.id == boost.supplement_id) : null;
			if (supplement != null)
			{
				if (supplement.type == "GIL") gil += gil * supplement.rate / 100;
				if (supplement.type == "MANA") mana += mana * supplement.rate / 100;
				if (supplement.type == "EXP") exp += exp * supplement.rate / 100;
			}
			// a reward for each broken part, from the quest's part rewards in turn
			var parts = new Questitem();
			item[] partRewards = quest != null && quest.items != null && quest.items.parts != null ? quest.items.parts : new item[0];
			for (int i = 0; i < args.Int("parts_break") && partRewards.Length > 0; i++)
			{
				GrantInto(parts, partRewards[i % partRewards.Length].kind, partRewards[i % partRewards.Length].item_id, 1);
			}
			user.gil += gil;
			user.mana += mana;
			user.exp += exp;
			RankUp();

			var clearItems = new QuestResultReturn.Rewards { area_clear = new QuestResultReturn.Rewards.Areaclear[0] };
			if (!user.ClearedQuests.Contains(user.StartedQuestId))
			{
				user.ClearedQuests.Add(user.StartedQuestId);
				user.gem += FirstClearGem;
				clearItems.first_clear = new QuestResultReturn.Rewards.Firstclear { gem = FirstClearGem };
			}
			QuestMission[] missions = QuestMissions(user.StartedQuestId, args.Int("clear_time"), args.Int("max_chain"));

			var ret = new QuestResultReturn
			{
				gil = gil,
				mana = mana,
				exp = exp,
				quests = new Questitem(),
				items = items,
				parts = parts,
				points = new Questitem[0],
				user_points = new QuestResultReturn.UserPoint[0],
				missions = missions,
				clear_mission_ids = missions.Where(m => m.is_cleared && !user.ClearedMissions.Contains(m.id)).Select(m => m.id).ToArray(),
				clear_items = clearItems,
				clear_time = args.Int("clear_time"),
				next_area_id = OpenNextArea(),
				achievement_notices = new AchievementNotice[0],
				can_send_requests = PartnerToRequest(),
			};
			foreach (QuestMission mission in missions.Where(m => ret.clear_mission_ids.Contains(m.id)))
			{
				user.ClearedMissions.Add(mission.id);
				if (mission.gem > 0)
				{
					user.gem += mission.gem;
				}
				else if (!string.IsNullOrEmpty(mission.kind))
				{
					Grant(mission.kind, mission.item_id, 1);
				}
			}
			EndQuest();
			// all that the clear paid (the result page counts these)
			ret.bonus_gil = user.gil - gilBefore;
			ret.bonus_mana = user.mana - manaBefore;
			ret.header = Header();
			return ret;
		}

		/// <summary>Grants a drop and lists it in the result's items.</summary>
		void GrantInto(Questitem into, string kind, int itemId, int count)
		{
			int before = NewestId();
			Grant(kind, itemId, count);
			switch (kind)
			{
			case "SOUL":
				into.souls = (into.souls ?? new Questitem.Questsoul[0]).Concat(new[] { new Questitem.Questsoul { soul_id = itemId, count = count } }).ToArray();
				break;
			case "WEAPON":
				into.weapons = (into.weapons ?? new Weapon[0]).Concat(user.Weapons.Where(w => w.user_weapon_id > before)).ToArray();
				break;
			case "ARMOR":
				into.armors = (into.armors ?? new Armor[0]).Concat(user.Armors.Where(a => a.user_armor_id > before)).ToArray();
				break;
			case "ACCESSORY":
				into.accessories = (into.accessories ?? new Accessory[0]).Concat(user.Accessories.Where(a => a.user_accessory_id > before)).ToArray();
				break;
			case "MAP":
				into.maps = (into.maps ?? new Questitem.Questmap[0]).Concat(new[] { new Questitem.Questmap { map_id = itemId, count = count } }).ToArray();
				break;
			case "PARAMETER":
				if (itemId == 2) into.gil += count;
				if (itemId == 3) into.mana += count;
				if (itemId == 4) into.exp += count;
				break;
			default:
				into.items = (into.items ?? new Questitem.Questnormalitem[0]).Concat(new[] { new Questitem.Questnormalitem { item_id = itemId, count = count } }).ToArray();
				break;
			}
		}

		int NewestId()
		{
			return new[] { 0 }.Concat(user.Weapons.Select(w => w.user_weapon_id)).Concat(user.Armors.Select(a => a.user_armor_id))
				.Concat(user.Accessories.Select(a => a.user_accessory_id)).Max();
		}

		/// <summary>The rank whose exp the user has reached.</summary>
		void RankUp()
		{
			if (Master.Local == null || Master.Local.RanksLM == null)
			{
				return;
			}
			foreach (rank_dataRank_datum row in Master.Local.RanksLM.Items.OrderBy(r => r.rank))
			{
				if (row.exp <= user.exp && row.rank > user.rank)
				{
					user.rank = row.rank;
				}
			}
		}

		/// <summary>
		/// The quest's missions as they stand after this clear: CLEARTIME (within param seconds), CHAIN
		/// (a chain of param), CLEARCOUNT (param clears), ALL (every other one cleared).
		/// </summary>
		QuestMission[] QuestMissions(int questId, int clearTime, int maxChain)
		{
			Quest master = Master.FindQuest(questId);
			if (master == null || master.missions == null)
			{
				return new QuestMission[0];
			}
			var missions = master.missions.Select(m => new QuestMission
			{
				id = m.id, type = m.type, param = m.param, kind = m.kind, item_id = m.item_id, gem = m.gem,
				user_count = m.user_count, is_cleared = user.ClearedMissions.Contains(m.id),
			}).ToArray();
			foreach (QuestMission mission in missions)
			{
				switch (mission.type)
				{
				case "CLEARTIME":
					mission.is_cleared |= clearTime <= mission.param;
					break;
				case "CHAIN":
					mission.is_cleared |= maxChain >= mission.param;
					break;
				case "CLEARCOUNT":
					int count;
					user.MissionProgress.TryGetValue(mission.id, out count);
					user.MissionProgress[mission.id] = ++count;
					mission.user_count = count;
					mission.is_cleared |= count >= mission.param;
					break;
				}
			}
			foreach (QuestMission mission in missions.Where(m => m.type == "ALL"))
			{
				mission.is_cleared |= missions.All(m => m == mission || m.is_cleared);
			}
			return missions;
		}

		/// <summary>Once every quest of an area is cleared, the next area opens; 0 when none does.</summary>
		int OpenNextArea()
		{
			MasterData.AreaRow area = Master.Areas.FirstOrDefault(a => a.quests.Any(q => q.id == user.StartedQuestId));
			if (area == null || !area.quests.All(q => user.ClearedQuests.Contains(q.id)))
			{
				return 0;
			}
			MasterData.AreaRow next = Master.Areas.Where(a => !a.is_event && a.area_id > area.area_id).OrderBy(a => a.area_id).FirstOrDefault();
			if (next == null || user.OpenAreas.Contains(next.area_id))
			{
				return 0;
			}
			user.OpenAreas.Add(next.area_id);
			return next.area_id;
		}

		/// <summary>The partner taken along, when not yet a friend.</summary>
		Friend[] PartnerToRequest()
		{
			UserState partner = state.UserById(user.PartnerUid);
			if (partner == null || user.Friends.Contains(partner.uid) || user.SentFriendRequests.Contains(partner.uid))
			{
				return new Friend[0];
			}
			return new[] { FriendOf(partner) };
		}

		void EndQuest()
		{
			user.StartedQuest = null;
			user.StartedQuestId = 0;
			user.StartedRoomKey = null;
		}

		public QuestGameoverReturn QuestGameover()
		{
			EndQuest();
			return new QuestGameoverReturn();
		}

		public QuestAnnihilationReturn QuestAnnihilation()
		{
			bool started = user.StartedQuest != null;
			EndQuest();
			return new QuestAnnihilationReturn { is_success = started };
		}
	}
}
