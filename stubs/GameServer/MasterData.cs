// Stand-in for the game's server: the master data it answers from (areas and quests, gachas, shop
// items, login bonuses, missions, maps, sugoroku boards). Load is the one place that reads data/: the
// local master data (FFO_LocalMaster tables, data/Resources/LocalMaster/*.xml), and the areas with
// their quests made from it; the other tables are empty until their data exists. Tests fill the
// tables they need.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using FFOAPI;
using FFO_LocalMaster;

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

		/// <summary>The game's local master data (the same files the game reads).</summary>
		public LocalMasterData Local = UnityEngine.ScriptableObject.CreateInstance<LocalMasterData>();

		public static MasterData Load(string dataDir)
		{
			var master = new MasterData();
			foreach (FieldInfo field in typeof(LocalMasterData).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				string file = Path.Combine(dataDir, "Resources", "LocalMaster", field.FieldType.Name + ".xml");
				if (File.Exists(file))
				{
					using (var reader = new StreamReader(file))
					{
						field.SetValue(master.Local, new XmlSerializer(field.FieldType).Deserialize(reader));
					}
				}
			}
			if (master.Local.Area != null && master.Local.QuestsLM != null)
			{
				// An area's quests in order; each opens once the one before it is cleared.
				foreach (areasArea area in master.Local.Area.Items)
				{
					var row = new AreaRow { area_id = area.id };
					foreach (questsQuest quest in master.Local.QuestsLM.Items.Where(q => q.area_name == area.name))
					{
						row.quests.Add(new Quest
						{
							id = quest.id,
							quest_archetype_id = quest.id,
							prev_quest_archetype_id = row.quests.Count > 0 ? row.quests[row.quests.Count - 1].id : 0,
							difficulty = quest.difficulty,
							rank = quest.rank,
							missions = new QuestMission[0],
							map_ids = (quest.map_ids ?? new string[0]).Select(int.Parse).ToArray(),
						});
					}
					master.Areas.Add(row);
				}
			}
			return master;
		}

		public Quest FindQuest(int questId)
		{
			return Areas.SelectMany(a => a.quests).FirstOrDefault(q => q.id == questId);
		}
	}
}
