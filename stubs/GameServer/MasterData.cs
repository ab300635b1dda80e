// Stand-in for the game's server: the master data it answers from (areas and quests, gachas, shop
// items, login bonuses, missions, maps, sugoroku boards). Load is the one place that reads data/: the
// local master files (Resources/LocalMaster/<table>.xml, the FFO_LocalMaster tables) give the units
// and equipment (Local) and the areas with their quests. The tables those files don't describe
// (gachas, shop prices, bonuses, missions, maps) come from data/Server where it has them
// (MasterDataServer.cs), or stay empty; the maps are the local master's, each lasting MapSec. Tests
// fill the tables they need.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using FFOAPI;
using FFO_LocalMaster;
using UnityEngine;

namespace GameServerStandIn
{
	public partial class MasterData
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

		/// <summary>A mission of a type (normal, daily, event); condition names what it counts (UNIT, QUEST_CLEAR, LOGIN).</summary>
		public class MissionRow
		{
			public string type;
			public string condition;
			public InsideMissionListReturn.InsideMission mission;
		}

		public class MapRow
		{
			public int id;
			public int sec;
			public int[] quest_ids;
			public int gil;
		}

		public readonly List<AreaRow> Areas = new List<AreaRow>();
		public readonly List<GachaRow> Gachas = new List<GachaRow>();
		public readonly List<ItemRow> Supplements = new List<ItemRow>();
		public readonly List<ItemRow> Dice = new List<ItemRow>();
		public readonly List<LoginBonuses> LoginBonuses = new List<LoginBonuses>();
		public readonly List<MissionRow> Missions = new List<MissionRow>();
		public readonly List<MapRow> Maps = new List<MapRow>();
		public readonly List<int> Sugorokus = new List<int>();

		/// <summary>The local master tables (units, weapons, ...); null when none were read.</summary>
		public LocalMasterData Local;

		/// <summary>Reads the local master files of dataDir: every table there, then the areas and their quests.</summary>
		public static MasterData Load(string dataDir)
		{
			var master = new MasterData();
			string folder = Path.Combine(dataDir, "Resources", "LocalMaster");
			if (!Directory.Exists(folder))
			{
				return master;
			}
			master.Local = ScriptableObject.CreateInstance<LocalMasterData>();
			foreach (FieldInfo field in typeof(LocalMasterData).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				string path = Path.Combine(folder, field.FieldType.Name + ".xml");
				if (File.Exists(path))
				{
					using (var reader = new StreamReader(path))
					{
						field.SetValue(master.Local, new XmlSerializer(field.FieldType).Deserialize(reader));
					}
				}
			}
			master.AddAreas();
			master.AddMaps();
			if (master.Local.SugorokusLM != null)
			{
				master.Sugorokus.AddRange(master.Local.SugorokusLM.Items.Select(s => s.sugoroku_id));
			}
			master.LoadServerTables(dataDir);
			return master;
		}

		/// <summary>Each area with its quests (by area name) in id order, each opened by clearing the one before.</summary>
		void AddAreas()
		{
			if (Local.Area == null || Local.QuestsLM == null)
			{
				return;
			}
			foreach (areasArea area in Local.Area.Items.OrderBy(a => a.id))
			{
				var row = new AreaRow { area_id = area.id };
				int prev = 0;
				foreach (questsQuest quest in Local.QuestsLM.Items.Where(q => q.area_name == area.name).OrderBy(q => q.id))
				{
					row.quests.Add(new Quest
					{
						id = quest.id,
						quest_archetype_id = quest.id,
						prev_quest_archetype_id = prev,
						difficulty = quest.difficulty,
						rank = quest.rank,
						missions = new QuestMission[0],
						map_ids = (quest.map_ids ?? new string[0]).Select(int.Parse).ToArray(),
					});
					prev = quest.id;
				}
				Areas.Add(row);
			}
		}

		/// <summary>How long a map found lasts before it is sold (the local master doesn't say).</summary>
		public const int MapSec = 3 * 24 * 60 * 60;

		/// <summary>Each map of the local master with the quests that name it.</summary>
		void AddMaps()
		{
			if (Local.MapLM == null || Local.QuestsLM == null)
			{
				return;
			}
			foreach (mapsMap map in Local.MapLM.Items)
			{
				int[] quests = Local.QuestsLM.Items.Where(q => (q.map_ids ?? new string[0]).Contains(map.id.ToString())).Select(q => q.id).ToArray();
				Maps.Add(new MapRow { id = map.id, sec = MapSec, quest_ids = quests, gil = map.gil });
			}
		}

		public Quest FindQuest(int questId)
		{
			return Areas.SelectMany(a => a.quests).FirstOrDefault(q => q.id == questId);
		}
	}
}
