/*
 * XmlSerializer shape of one quest row: each scalar field is read from a child element of the same
 * name, and each of the three arrays is read from a wrapper element that holds its repeated
 * children.
 */
using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "quest" row of the quests table.
	/// </summary>
	[Serializable]
	public class questsQuest
	{
		public int id;
		public string name;
		public string description;
		public string area_name;
		public string difficulty;
		public int rank;
		public string quest_scene_name;
		public string map_scene_name;
		public string map_image_name;
		public int map_bgm_id;
		/// <summary>
		/// The map_id children are kept as strings, not ints.
		/// </summary>
		[XmlArrayItem( "map_id" )]
		public string[] map_ids;
		public string play_conditions_mode;
		public string prologue_drama_id;
		public string epilogue_drama_id;
		public questsQuestItems items;
		[XmlArrayItem( "quest_boss" )]
		public questsQuestQuest_boss[] quest_bosses;
		[XmlArrayItem( "race" )]
		public race[] races;
	}
}
