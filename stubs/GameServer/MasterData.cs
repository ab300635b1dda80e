// Stand-in for the game's server: the master data it answers from (areas and quests, gachas, shop
// items, login bonuses, missions, maps, sugoroku boards). Load is the one place that reads data/: it
// is to read the master-data files there (FFO_LocalMaster) once they exist; until then the tables are
// empty and the server answers from its per-user state alone. Tests fill the tables they need.
using System.Collections.Generic;
using System.Linq;
using FFOAPI;

namespace GameServerStandIn
{
	public class MasterData
	{
		public class AreaRow
		{
			public int area_id;
			public bool is_event;
			public List<Quest> quests = new List<Quest>();
		}

		public class GachaRow
		{
			public Gacha gacha;
			public bool is_tutorial;
			public int[] unit_ids;
		}

		/// <summary>A shop item: boost supplements (rate in %, for sec seconds) and sugoroku dice.</summary>
		public class ItemRow
		{
			public int id;
			public int price;
			public int rate;
			public int sec;
		}

		public class MissionRow
		{
			public string type;
			public InsideMissionListReturn.InsideMission mission;
		}

		public class MapRow
		{
			public int id;
			public int sec;
			public int[] quest_ids;
		}

		public readonly List<AreaRow> Areas = new List<AreaRow>();
		public readonly List<GachaRow> Gachas = new List<GachaRow>();
		public readonly List<ItemRow> Supplements = new List<ItemRow>();
		public readonly List<ItemRow> Dice = new List<ItemRow>();
		public readonly List<LoginBonuses> LoginBonuses = new List<LoginBonuses>();
		public readonly List<MissionRow> Missions = new List<MissionRow>();
		public readonly List<MapRow> Maps = new List<MapRow>();
		public readonly List<int> Sugorokus = new List<int>();

		public static MasterData Load(string dataDir)
		{
			return new MasterData();
		}

		public Quest FindQuest(int questId)
		{
			return Areas.SelectMany(a => a.quests).FirstOrDefault(q => q.id == questId);
		}
	}
}
