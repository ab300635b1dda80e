// Stand-in for the game's server: its own tables, which the local master files don't describe
// (gachas, dice prices, missions, payment products, the operator's presents, the event areas). Each
// is a list of MasterData read from data/Server/<list name>.json (LitJson) when that file exists. A
// gacha that names no units draws from every unit of the local master; the shop's supplements are
// the local master's, at its price and rate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FFOAPI;
using LitJson;

namespace GameServerStandIn
{
	public partial class MasterData
	{
		/// <summary>How long a boost supplement lasts once used.</summary>
		public const int SupplementSec = 3600;

		/// <summary>A present of the operator's: every user finds it once in the box of its category.</summary>
		public class PresentRow
		{
			public int id;
			public string category;
			public string title;
			public string message;
			public string kind;
			public int item_id;
			public int count;
		}

		public readonly List<PaymentListReturn.PaymentProduct> Products = new List<PaymentListReturn.PaymentProduct>();
		public readonly List<PresentRow> Presents = new List<PresentRow>();
		/// <summary>The areas that are events (campaigns) rather than the world's.</summary>
		public readonly List<int> EventAreas = new List<int>();

		void LoadServerTables(string dataDir)
		{
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				string path = Path.Combine(dataDir, "Server", field.Name + ".json");
				if (!File.Exists(path) || !(field.GetValue(this) is IList))
				{
					continue;
				}
				var rows = (IList)JsonMapper.ToObject(File.ReadAllText(path), field.FieldType);
				var list = (IList)field.GetValue(this);
				foreach (object row in rows)
				{
					list.Add(row);
				}
			}
			foreach (AreaRow area in Areas)
			{
				area.is_event = EventAreas.Contains(area.area_id);
			}
			int[] units = Local.UnitsLM != null ? Local.UnitsLM.Items.Select(u => u.id).ToArray() : new int[0];
			foreach (GachaRow gacha in Gachas.Where(g => g.unit_ids == null))
			{
				gacha.unit_ids = units;
			}
			if (Supplements.Count == 0 && Local.Supplements != null)
			{
				Supplements.AddRange(Local.Supplements.Items.Select(s => new ItemRow { id = s.id, price = s.price, rate = s.rate, sec = SupplementSec }));
			}
		}
	}
}
